using System; using System.Diagnostics; using System.Windows; using System.Windows.Controls; using System.Windows.Markup;
namespace OpfDesigner {
  public partial class MainWindow : Window {
    /// <summary>Initialize a new instance of the MainWindow class.</summary>
    public MainWindow() {
      // Builds the controls and binds Button3's Click to Button3_Click.
      InitializeComponent();
    }
    /// <summary>
    /// Looked up by name through reflection, so renaming it makes InitializeComponent throw.
    /// </summary>
    private void Button3_Click(object sender, RoutedEventArgs e) { Close(); }
  }
}
