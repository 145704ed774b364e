using System.Windows;
using System.Windows.Markup;

namespace OpfDesigner {
  /// <summary>Interaction logic for App.xaml</summary>
  public partial class App : Application, IComponentConnector {
    /// <summary>
    /// Parameterless so Main can create the application before InitializeComponent builds its main
    /// window.
    /// </summary>
    public App() { }

    /// <summary>Connects the XAML created elements in the application lifetime.</summary>
    /// <param name="connectionId">An Identifier passed back from the compiler during XAML parsing, unique to the current document.</param>
    /// <param name="target">the target element of the based element.</param>
    public void Connect(int connectionId, object target) { }
  }
}
