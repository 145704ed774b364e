/*
 * Builds the main window's element tree in code: a DockPanel under the window, holding a File/Edit
 * menu docked at the top and three buttons. Each block runs only if its parent exists, and names
 * are set by reflection, with a warning logged when absent. App's InitializeComponent creates this
 * window and sets its size and title.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace OpfDesigner {
  public partial class MainWindow : Window, IComponentConnector {
    public DockPanel MainDock;
    public Menu MainMenu;
    public MenuItem File_MainMenuItem;
    public MenuItem Edit_MainMenuItem;
    public Button Button1;
    public Button Button2;
    public Button Button3;

    /// <summary>Connects the XAML created elements in the MainWindow lifetime.</summary>
    /// <param name="connectionId">An Identifier passed back from the compiler during XAML parsing, unique to the current document.</param>
    /// <param name="target">the target element of the based element.</param>
    public void Connect(int connectionId, object target) { }

    #region Xaml based initialization
    /// <summary>Initialize the XAML designer controls of the application.</summary>
    public void InitializeComponent() {
      if(this != null && !SetPropertyValue(this, "Name", "MainWindow")) { SimpleLog.LogLine(TraceEventType.Warning, "Can't determine 'Name' property to assign value 'this'. Continue anyway.", new object[0]); }
      if(this != null) {
        MainDock = new DockPanel(); if(MainDock != null) DependencyObjectExtension.RegisterToParent(this, MainDock);
        if(!SetPropertyValue(MainDock, "Name", "MainDock")) { SimpleLog.LogLine(TraceEventType.Warning, "Can't determine 'Name' property to assign value 'MainDock'. Continue anyway.", new object[0]); }
      }
      // MainDock: 
      if(MainDock != null) {
        MainMenu = new Menu(); if(MainMenu != null) DependencyObjectExtension.RegisterToParent(MainDock, MainMenu);
        if(!SetPropertyValue(MainMenu, "Name", "MainMenu")) { SimpleLog.LogLine(TraceEventType.Warning, "Can't determine 'Name' property to assign value 'MainMenu'. Continue anyway.", new object[0]); }
        if(MainDock != null) DockPanelExtension.SetDock(MainMenu, "Top");
      }
      // MainMenu: 
      if(MainMenu != null) {
        File_MainMenuItem = new MenuItem(); if(File_MainMenuItem != null) DependencyObjectExtension.RegisterToParent(MainMenu, File_MainMenuItem);
        if(!SetPropertyValue(File_MainMenuItem, "Name", "File_MainMenuItem")) { SimpleLog.LogLine(TraceEventType.Warning, "Can't determine 'Name' property to assign value 'File_MainMenuItem'. Continue anyway.", new object[0]); }
        File_MainMenuItem.Header = "File";
      }
      // MainMenu: 
      if(MainMenu != null) {
        Edit_MainMenuItem = new MenuItem(); if(Edit_MainMenuItem != null) DependencyObjectExtension.RegisterToParent(MainMenu, Edit_MainMenuItem);
        if(!SetPropertyValue(Edit_MainMenuItem, "Name", "Edit_MainMenuItem")) { SimpleLog.LogLine(TraceEventType.Warning, "Can't determine 'Name' property to assign value 'Edit_MainMenuItem'. Continue anyway.", new object[0]); }
        Edit_MainMenuItem.Header = "Edit";
      }
      // MainDock: 
      if(MainDock != null) {
        Button1 = new Button(); if(Button1 != null) DependencyObjectExtension.RegisterToParent(MainDock, Button1);
        if(!SetPropertyValue(Button1, "Name", "Button1")) { SimpleLog.LogLine(TraceEventType.Warning, "Can't determine 'Name' property to assign value 'Button1'. Continue anyway.", new object[0]); }
        Button1.Content = "Button 1";
        if(UIElementExtension.IsUIElement(Button1)) Button1.GetType().GetProperty("IsEnabled").SetValue(Button1, new BooleanConverter().ConvertFrom("False"), null);
      }
      // MainDock: 
      if(MainDock != null) {
        Button2 = new Button(); if(Button2 != null) DependencyObjectExtension.RegisterToParent(MainDock, Button2);
        if(!SetPropertyValue(Button2, "Name", "Button2")) { SimpleLog.LogLine(TraceEventType.Warning, "Can't determine 'Name' property to assign value 'Button2'. Continue anyway.", new object[0]); }
        Button2.Content = "Button 2";
      }
      // MainDock: 
      if(MainDock != null) {
        Button3 = new Button(); if(Button3 != null) DependencyObjectExtension.RegisterToParent(MainDock, Button3);
        if(!SetPropertyValue(Button3, "Name", "Button3")) { SimpleLog.LogLine(TraceEventType.Warning, "Can't determine 'Name' property to assign value 'Button3'. Continue anyway.", new object[0]); }
        Button3.Content = "Click me to close the window!";
        if(ControlExtension.IsControl(Button3)) Button3.GetType().GetProperty("FontSize").SetValue(Button3, new FontSizeConverter().ConvertFrom("16"), null);
        EventInfo clickEvent = Button3.GetType().GetEvent("Click");
        if(clickEvent != null) clickEvent.AddEventHandler(Button3, Delegate.CreateDelegate(typeof(RoutedEventHandler), this, GetType().GetMethod("Button3_Click", BindingFlags.Instance | BindingFlags.NonPublic)));
        else { SimpleLog.LogLine(TraceEventType.Error, "Can't determine 'Click' event to assign value 'Button3_Click'. This might cause subsequent errors. Continue anyway.", new object[0]); }
      }
    }

    /// <summary>Assigns a value to a named property of the target, if the target has such a property.</summary>
    private static bool SetPropertyValue(object target, string propertyName, object value) {
      // Looks up a public instance property by name, and returns false without setting anything
      // when the type has none.
      PropertyInfo property = target.GetType().GetProperty(propertyName);
      if(property == null) return false;
      property.SetValue(target, value, null);
      return true;
    }
    #endregion Xaml based initialization
  }
  public partial class App : System.Windows.Application {
    /// <summary>Initialize the XAML designer controls of the application.</summary>
    public void InitializeComponent() {
      this.MainWindow = new global::OpfDesigner.MainWindow();
      this.MainWindow.Width = 525.0;
      this.MainWindow.Height = 350.0;
      this.MainWindow.Title = "MainWindow";
      this.MainWindow.Name = "µµOpfDesigner_MainWindow";
    }
  }
}
