using System;
using System.IO;
using Xunit;

namespace OpfTests
{
	/// <summary>
	/// Start the designer as the program runs, and click its buttons by their names on standard input.
	/// </summary>
	public class DesignerTests
	{
		[Fact]
		public void DesignerShowsItsWindowAndButton3ClosesIt ()
		{
			TextWriter console = Console.Out;
			TextReader keyboard = Console.In;
			StringWriter output = new StringWriter ();
			StringReader input = new StringReader ("Button1\nButton3\nunread\n");
			Console.SetOut (output);
			Console.SetIn (input);
			// Console is restored in finally, since it is shared by every test in the process.
			try { OpfDesigner.App.Main (); }
			finally { Console.SetOut (console); Console.SetIn (keyboard); }

			// Line ends are normalized so that the expected text also holds on Windows.
			Assert.Equal (string.Join ("\n",
				"Information: OpfDesigner.App::Main() Start.",
				"MainWindow µµOpfDesigner_MainWindow 'MainWindow', size 525 x 350",
				"  DockPanel MainDock",
				"    Menu MainMenu, dock Top",
				"      MenuItem File_MainMenuItem 'File'",
				"      MenuItem Edit_MainMenuItem 'Edit'",
				"    Button Button1 'Button 1', disabled",
				"    Button Button2 'Button 2'",
				"    Button Button3 'Click me to close the window!', font size 16",
				"Type an element's name to click it.",
				"'Button1' is disabled.",
				"Click on 'Button3'.",
				"Window 'MainWindow' closed.",
				"Information: OpfDesigner.App::Main() Finished.", ""), output.ToString ().Replace ("\r\n", "\n"));
			// The run ended because the window closed, not because the input ran out
			Assert.Equal ("unread", input.ReadLine ());
		}
	}
}
