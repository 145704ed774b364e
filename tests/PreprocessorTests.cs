/*
 * Runs the preprocessor's command-line entry on XAML files written into a temporary folder, then
 * checks the generated ".g.cs" files and the console text by substring. Each test writes its
 * inputs, calls Preprocess with a folder path, and reads the outputs beside the inputs. Preprocess
 * puts Console.Out back in a finally block, so a run that throws still leaves the console intact.
 */
using System;
using System.IO;
using Xunit;
using XamlPreprozessor;

// The tests swap Console.Out, Console.In and the current folder
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace OpfTests
{
	/// <summary>
	/// Run the XAML preprocessor as its command line does, on XAML files in a temporary folder.
	/// </summary>
	public class PreprocessorTests
	{
		/// <summary>
		/// StartupUri names MainWindow.xaml, so the window creation in App.g.cs appears only when
		/// that file is in the same folder.
		/// </summary>
		private const string AppXaml = @"<Application x:Class=""OpfDesigner.App""
             xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
             xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
             StartupUri=""MainWindow.xaml"">
</Application>";

		/// <summary>
		/// Named nested elements, an attached DockPanel.Dock, typed IsEnabled and FontSize values
		/// and a Click handler reach every branch of attribute generation in one file.
		/// </summary>
		private const string MainWindowXaml = @"<Window x:Class=""OpfDesigner.MainWindow""
        xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
        xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
        Title=""MainWindow"" Width=""525"" Height=""350"">
	<DockPanel x:Name=""MainDock"">
		<Menu x:Name=""MainMenu"" DockPanel.Dock=""Top"">
			<MenuItem x:Name=""File_MainMenuItem"" Header=""File""/>
			<MenuItem x:Name=""Edit_MainMenuItem"" Header=""Edit""/>
		</Menu>
		<Button x:Name=""Button1"" Content=""Button 1"" IsEnabled=""False""/>
		<Button x:Name=""Button2"" Content=""Button 2""/>
		<Button x:Name=""Button3"" Content=""Click me to close the window!"" FontSize=""16"" Click=""Button3_Click""/>
	</DockPanel>
</Window>";

		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own fresh folder with
		/// the prefix "opf".
		/// </summary>
		private readonly string _folder = Directory.CreateTempSubdirectory ("opf").FullName;

		private static string Preprocess (string path)
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter ();
			Console.SetOut (output);
			// The folder is passed as "path=<folder>", and relative forms are resolved against the
			// current folder, as the last test shows.
			try { MainClass.Main (new[] { "path=" + path }); }
			finally { Console.SetOut (console); }
			// Error lines land here too, so tests can assert on them.
			return output.ToString ();
		}

		[Fact]
		public void DesignerXamlGivesWindowAndApplicationClasses ()
		{
			File.WriteAllText (Path.Combine (_folder, "App.xaml"), AppXaml);
			File.WriteAllText (Path.Combine (_folder, "MainWindow.xaml"), MainWindowXaml);

			// One run handles both files, so App.xaml finds MainWindow.xaml when it resolves
			// StartupUri.
			Preprocess (_folder);

			string window = File.ReadAllText (Path.Combine (_folder, "MainWindow.g.cs"));
			Assert.Contains ("public partial class MainWindow : System.Windows.Markup.IComponentConnector", window);
			foreach (string field in new[] { "DockPanel MainDock", "Menu MainMenu", "MenuItem File_MainMenuItem", "MenuItem Edit_MainMenuItem", "Button Button1", "Button Button2", "Button Button3" })
				Assert.Contains ("public " + field + ";", window);
			Assert.Contains ("this.Title = @\"MainWindow\";", window);
			// The four tabs are the generated indent inside the "if (parent != null)" block, and
			// the root window registers its children to "this".
			Assert.Contains ("MainDock = new DockPanel ();\n\t\t\t\tDependencyObjectExtension.RegisterToParent (this, MainDock);", window);
			Assert.Contains ("File_MainMenuItem = new MenuItem ();\n\t\t\t\tDependencyObjectExtension.RegisterToParent (MainMenu, File_MainMenuItem);", window);
			Assert.Contains ("Button3 = new Button ();\n\t\t\t\tDependencyObjectExtension.RegisterToParent (MainDock, Button3);\n\t\t\t\tButton3.Name = \"Button3\";", window);
			Assert.Contains ("DockPanelExtension.SetDock (MainMenu, @\"Top\");", window);
			Assert.Contains ("if (UIElementExtension.IsUIElement (Button1)) Button1.GetType ().GetProperty (\"IsEnabled\").SetValue (Button1, new BooleanConverter ().ConvertFrom (@\"False\"), null);", window);
			Assert.Contains ("if (ControlExtension.IsControl (Button3)) Button3.GetType ().GetProperty (\"FontSize\").SetValue (Button3, new FontSizeConverter ().ConvertFrom (@\"16\"), null);", window);
			Assert.Contains ("clickEvent.AddEventHandler (Button3, Delegate.CreateDelegate (typeof(RoutedEventHandler), this, GetType ().GetMethod (@\"Button3_Click\"", window);
			// x-prefixed attributes other than Name are skipped, so no x:Class may appear in the
			// assignments.
			Assert.DoesNotContain ("x:Class", window.Substring (window.IndexOf ("InitializeComponent")));

			string app = File.ReadAllText (Path.Combine (_folder, "App.g.cs"));
			Assert.Contains ("private string _startupUri = @\"MainWindow.xaml\";", app);
			Assert.Contains ("private string _startupClass = @\"OpfDesigner.App\";", app);
			Assert.Contains ("this.MainWindow = new global::OpfDesigner.MainWindow ();", app);
			Assert.Contains ("public static void Main()", app);
			// StartupUri goes into the manifest field, never into a property assignment.
			Assert.DoesNotContain ("StartupUri =", app);
		}

		[Fact]
		public void ResourcesAndClrNamespaceElements ()
		{
			File.WriteAllText (Path.Combine (_folder, "Resources.xaml"), @"<Window x:Class=""Demo.ResourceWindow""
	xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
	xmlns:sys=""clr-namespace:System;assembly=mscorlib"" xmlns:local=""clr-namespace:Demo.Controls"">
	<Window.Resources>
		<sys:String x:Key=""Caption"">Say ""Hello""</sys:String>
		<local:Gauge x:Key=""Shared"" Level=""3""/>
		<Menu x:Key=""SharedMenu""><MenuItem Header=""Open""/></Menu>
	</Window.Resources>
	<StackPanel>
		<Button Content=""{StaticResource Caption}"" Tag=""{StaticResource Shared}""/>
		<local:Gauge x:Name=""Gauge""/>
	</StackPanel>
</Window>");

			Preprocess (_folder);

			string window = File.ReadAllText (Path.Combine (_folder, "Resources.g.cs"));
			// The Caption literal was added first as a string with no variable, so Gauge gets
			// count 1; its clr-namespace "Demo.Controls" makes a global::-qualified type name.
			Assert.Contains ("global::Demo.Controls.Gauge µµResource_1 = new global::Demo.Controls.Gauge ();\n\t\t\tµµResource_1.Level = @\"3\";", window);
			// The quotes around Hello are doubled inside the verbatim literal.
			Assert.Contains ("this.Resources.Add(\"Caption\", @\"Say \"\"Hello\"\"\");", window);
			Assert.Contains ("this.Resources.Add(\"Shared\", µµResource_1);", window);
			// A resource's child controls become local variables set to null before their creation
			// code, and the unnamed MenuItem is named from the resource, its type and index 0.
			Assert.Contains ("Menu µµResource_2 = new Menu ();\n\t\t\tMenuItem µµResource_2_MenuItem_0 = null;\n\t\t\t// µµResource_2: MenuItem µµResource_2_MenuItem_0", window);
			// Unnamed controls take the parent name without leading µ, their type and index:
			// "this" gives µµthis_StackPanel_0, then µµthis_StackPanel_0_Button_0.
			Assert.Contains ("µµthis_StackPanel_0_Button_0.Content = @\"Say \"\"Hello\"\"\";", window);
			Assert.Contains ("µµthis_StackPanel_0_Button_0.Tag = µµResource_1;", window);
			Assert.Contains ("public global::Demo.Controls.Gauge Gauge;", window);
			Assert.Contains ("Gauge = new global::Demo.Controls.Gauge ();\n\t\t\t\tDependencyObjectExtension.RegisterToParent (µµthis_StackPanel_0, Gauge);", window);
			Assert.DoesNotContain ("Key", window.Substring (window.IndexOf ("// Controls")));
		}

		[Fact]
		public void ErrorsAndRelativePaths ()
		{
			// A root without x:Class gives an error line and no output file.
			File.WriteAllText (Path.Combine (_folder, "NoClass.xaml"), "<Window xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Title=\"None\"/>");
			string output = Preprocess (_folder);
			Assert.Contains ("ERROR: MainClass::PreProcessXamlFile (): XAML file 'NoClass.xaml' is missing the root node's class name in attribute 'x:Class'.", output);
			Assert.False (File.Exists (Path.Combine (_folder, "NoClass.g.cs")));

			// A missing folder is reported by its path as given.
			Assert.Contains ("ERROR: XamlPreprocessor: Folder '" + Path.Combine (_folder, "missing") + "' doesn't exist!", Preprocess (Path.Combine (_folder, "missing")));

			// Saved so the finally can restore it even if an assertion fails; later tests would
			// otherwise resolve paths from the wrong folder.
			string currentFolder = Directory.GetCurrentDirectory ();
			string deepFolder = Directory.CreateDirectory (Path.Combine (_folder, "a", "b", "c", "d")).FullName;
			File.WriteAllText (Path.Combine (_folder, "a", "MainWindow.xaml"), MainWindowXaml);
			try
			{
				Directory.SetCurrentDirectory (_folder);
				// "./a" resolves against the current folder, and the reported folder no longer
				// contains "./".
				Assert.Contains ("Processing folder '" + Path.Combine (_folder, "a") + "'.", Preprocess ("./a"));
				Directory.SetCurrentDirectory (deepFolder);
				// From four levels down, "../../../../" comes back to the temporary folder, and
				// the reported path keeps the trailing separator.
				Assert.Contains ("Processing folder '" + _folder + "/'.", Preprocess ("../../../../"));
			}
			finally { Directory.SetCurrentDirectory (currentFolder); }
			// The "./a" run processed the window file copied into "a".
			Assert.True (File.Exists (Path.Combine (_folder, "a", "MainWindow.g.cs")));
		}
	}
}
