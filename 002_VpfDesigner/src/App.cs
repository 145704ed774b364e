/*
 * Starts the application: Main logs the start, builds the App, lets InitializeComponent create the
 * main window, then runs it. Any exception is logged with its stack trace before the main window
 * is released and the finish is logged.
 */
using System; using System.Collections.Generic; using System.Diagnostics; using System.Linq; using System.Runtime.CompilerServices; using System.Text; using System.Windows; using System.Windows.Markup;

namespace OpfDesigner {
  /// <summary>One component of a Xaml-Based Application.</summary>
  public partial class App : System.Windows.Application {
    [STAThread()]
    public static void Main() {
      try {
        SimpleLog.LogLine(TraceEventType.Information, typeof(App) + "::Main() Start.", null);
        var app = new App();
        // This creates and sizes MainWindow, so it has to run before Run.
        app.InitializeComponent();
        app.Run();
      } catch (System.Exception ex) {
        SimpleLog.LogLine(TraceEventType.Error, typeof(App) + "::Main() {0}\n{1}.", new object[] { ex.Message, ex.StackTrace });
      } finally { if(Application.Current.MainWindow != null) Application.Current.MainWindow.Dispose(); Application.Current.MainWindow = null; }
      SimpleLog.LogLine(TraceEventType.Information, typeof(App) + "::Main() Finished.", null);
    }
  }
}
