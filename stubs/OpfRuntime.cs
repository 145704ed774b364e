// Stand-in for the OPF (OpenGL Presentation Foundation) runtime, which this repository does not hold: only the members that the designer calls.
// Instead of an OpenGL window and the mouse, Application.Run prints the main window's elements and reads the names of the elements to click from standard input.
using System.Collections.Generic; using System.ComponentModel; using System.Diagnostics; using System.Globalization; using System.Linq; using System.Windows.Controls;

namespace System.Windows {
  /// <summary>An element: its name, enabled state, dock and child elements.</summary>
  public class UIElement {
    public string Name { get; set; }
    public bool IsEnabled { get; set; } = true;
    internal string Dock;
    internal readonly List<UIElement> Children = new List<UIElement>();
    internal virtual string Text { get { return null; } }
    internal virtual string Values { get { return (Dock != null ? ", dock " + Dock : "") + (IsEnabled ? "" : ", disabled"); } }
    internal virtual void OnClick() { }
    internal UIElement Find(string name) { return Name == name ? this : Children.Select(child => child.Find(name)).FirstOrDefault(found => found != null); }
    internal void Print(string indent) {
      Console.WriteLine(indent + GetType().Name + " " + Name + (Text != null ? " '" + Text + "'" : "") + Values);
      foreach(var child in Children) child.Print(indent + "  ");
    }
  }

  public class Window : UIElement {
    public double Width { get; set; }
    public double Height { get; set; }
    public string Title { get; set; }
    internal bool IsClosed;
    internal override string Text { get { return Title; } }
    internal override string Values { get { return ", size " + Width + " x " + Height + base.Values; } }
    public void Close() { IsClosed = true; Console.WriteLine("Window '" + Title + "' closed."); }
    /// <summary>Frees the window's OpenGL resources; the stand-in holds none.</summary>
    public void Dispose() { }
  }

  public class Application {
    public static Application Current { get; private set; }
    public Window MainWindow { get; set; }
    public Application() { Current = this; }
    /// <summary>Prints the main window, then clicks the element that each line of standard input names, until the main window has closed or the input ends.</summary>
    public void Run() {
      MainWindow.Print("");
      Console.WriteLine("Type an element's name to click it.");
      string name;
      while(!MainWindow.IsClosed && (name = Console.ReadLine()) != null) {
        var element = MainWindow.Find(name.Trim());
        if(element == null) Console.WriteLine("No element is named '" + name.Trim() + "'.");
        else if(!element.IsEnabled) Console.WriteLine("'" + element.Name + "' is disabled.");
        else { Console.WriteLine("Click on '" + element.Name + "'."); element.OnClick(); }
      }
    }
  }

  public class RoutedEventArgs : EventArgs { }
  public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

  /// <summary>Converts a font size text, such as "16", to the size.</summary>
  public class FontSizeConverter : TypeConverter {
    /// <summary>
    /// Only plain invariant numbers are read here, and the culture is ignored; WPF's
    /// FontSizeConverter also takes unit suffixes such as "12pt".
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) { return double.Parse((string)value, CultureInfo.InvariantCulture); }
  }

  public static class SimpleLog {
    public static void LogLine(TraceEventType type, string format, params object[] args) {
      Console.WriteLine(type + ": " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
    }
  }

  public static class DependencyObjectExtension { public static void RegisterToParent(UIElement parent, UIElement child) { parent.Children.Add(child); } }
  public static class DockPanelExtension { public static void SetDock(UIElement element, string dock) { element.Dock = dock; } }
  public static class UIElementExtension { public static bool IsUIElement(object element) { return element is UIElement; } }
  public static class ControlExtension { public static bool IsControl(object element) { return element is Control; } }
}

namespace System.Windows.Controls {
  public class Control : UIElement {
    private double? _fontSize;
    public double FontSize { get { return _fontSize ?? 12.0; } set { _fontSize = value; } }
    internal override string Values { get { return base.Values + (_fontSize.HasValue ? ", font size " + _fontSize : ""); } }
  }
  public class DockPanel : UIElement { }
  public class Menu : UIElement { }
  public class MenuItem : UIElement {
    public object Header { get; set; }
    internal override string Text { get { return Header == null ? null : Header.ToString(); } }
  }
  public class Button : Control {
    public object Content { get; set; }
    public event RoutedEventHandler Click;
    internal override string Text { get { return Content == null ? null : Content.ToString(); } }
    internal override void OnClick() { if(Click != null) Click(this, new RoutedEventArgs()); }
  }
}

namespace System.Windows.Markup {
  public interface IComponentConnector {
    void Connect(int connectionId, object target);
    void InitializeComponent();
  }
}
