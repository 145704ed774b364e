using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;


namespace XamlPreprozessor
{
	// ##################################################################################################
	// #### H E L P E R   C L A S S
	// ##################################################################################################

	/// <summary>
	/// Generate the backend code statements for the nodes of a XAML file.
	/// </summary>
	internal static class XamlPreprocessorHelper
	{
		// ##################################################################################################
		// #### M E T H O D S
		// ##################################################################################################

		/// <summary>
		/// Generate the resources of a 'xxx.Resources' node.
		/// </summary>
		/// <param name="node">The 'xxx.Resources' node.</param>
		/// <param name="resourceInstance">The code, that creates and sets up the resource objects.</param>
		/// <param name="namespaces">The XML namespaces by prefix.</param>
		/// <returns>The C# expression of each resource key.</returns>
		public static Dictionary<string, string> ParseResourceDictionary (XmlNode node, ref string resourceInstance, Dictionary<string, string> namespaces)
		{
			// Values are C# expressions: a verbatim string literal for a text resource, else the
			// name of the local variable that holds the object.
			Dictionary<string, string> resources = new Dictionary<string, string> ();

			foreach (XmlNode resourceNode in node.ChildNodes)
			{
				// Comment and whitespace nodes have no attributes, and elements without 'x:Key'
				// are skipped, so an unkeyed resource generates no code.
				XmlAttribute key = (resourceNode.Attributes == null) ? null : resourceNode.Attributes["x:Key"];
				if (key == null)
					continue;

				// A text element, like '<sys:String x:Key="Caption">Hello</sys:String>', is a string literal
				if (resourceNode.FirstChild is XmlText)
				{
					// Quotes are doubled for the verbatim literal, so 'Say "Hello"' becomes @"Say
					// ""Hello""". A repeated key makes Add throw.
					resources.Add (key.Value, "@\"" + resourceNode.InnerText.Replace ("\"", "\"\"") + "\"");
					continue;
				}

				// Any other element is an object, created and set up before the controls
				string typeName = resourceNode.LocalName;
				string clrNamespace;
				// A namespace value that holds ':', like a schema URI, leaves the type name
				// unqualified; otherwise the part before ';' is the CLR namespace, so
				// 'Demo.Controls' turns 'Gauge' into 'global::Demo.Controls.Gauge'.
				if (namespaces.TryGetValue (resourceNode.Prefix, out clrNamespace) && !clrNamespace.Contains (":"))
					typeName = "global::" + clrNamespace.Split (';')[0] + "." + typeName;

				// The count includes text resources, which need no variable, so the numbers can
				// skip: after 'Caption' the first object is 'µµResource_1'.
				string resourceName = "µµResource_" + resources.Count;
				string childDefinition = "";
				string resourceInitialization = "";
				resourceInstance += "\t\t\t" + typeName + " " + resourceName + " = new " + typeName + " ();\n";
				// The empty parent name makes the resource itself be set up in place, with its
				// children registered to it. A '{StaticResource}' here finds only keys added
				// before this one.
				ParseClassInstance (resourceName, ref childDefinition, ref resourceInitialization, "", "\t\t\t", resourceNode, namespaces, resources);
				// The resource's child controls are no fields of the class, but local variables declared before their creation code
				resourceInstance += childDefinition.Replace ("\t\tpublic ", "\t\t\t").Replace (";\n", " = null;\n") + resourceInitialization;
				// The key is added only after its code is generated, so a resource can't refer to
				// itself.
				resources.Add (key.Value, resourceName);
			}
			return resources;
		}

		/// <summary>
		/// Generate the application manifest and the main window creation of an 'Application' root node.
		/// </summary>
		/// <param name="instanceName">The application instance.</param>
		/// <param name="appClassInstance">The body of the application manifest class.</param>
		/// <param name="instanceDefinition">The control attribute definitions.</param>
		/// <param name="instanceInitialization">The control creation code.</param>
		/// <param name="parentName">The parent instance, empty for the root node.</param>
		/// <param name="folderPath">The folder of the XAML file, to find the main window XAML file in.</param>
		/// <param name="rootNode">The 'Application' root node.</param>
		/// <param name="namespaces">The XML namespaces by prefix.</param>
		/// <param name="resources">The C# expression of each resource key.</param>
		public static void ParseXamlRoot (string instanceName, ref string appClassInstance, ref string instanceDefinition, ref string instanceInitialization,
			string parentName, string folderPath, XmlNode rootNode, Dictionary<string, string> namespaces, Dictionary<string, string> resources)
		{
			XmlAttribute startupUri = rootNode.Attributes["StartupUri"];

			// The manifest: main window XAML file and application class name

			appClassInstance += "\t\tprivate string _startupUri = @\"" + ((startupUri == null) ? "" : startupUri.Value) + "\";\n";
			// 'x:Class' is required: without it the attribute is null and this line throws.
			appClassInstance += "\t\tprivate string _startupClass = @\"" + rootNode.Attributes["x:Class"].Value + "\";\n\n";
			appClassInstance += "\t\tpublic ApplicationManifest ()\n";
			appClassInstance += "\t\t{\n";
			appClassInstance += "\t\t}\n\n";
			appClassInstance += "\t\t/// <summary>Gets Uri (as string) to main window.</summary>\n";
			appClassInstance += "\t\tpublic string StartupUri { get { return this._startupUri; } }\n\n";
			appClassInstance += "\t\t/// <summary>Gets full name of main application class.</summary>\n";
			appClassInstance += "\t\tpublic string StartupClass { get { return this._startupClass; } }\n\n";

			// The main window: an instance of the root class of the StartupUri XAML file

			if (startupUri == null)
				return;

			// A missing file leaves the document empty, and that is reported below as an error
			// instead of throwing.
			XmlDocument windowXaml = new XmlDocument ();
			// StartupUri is taken relative to the XAML file's folder, not to the current
			// directory.
			string windowPath = Path.Combine (folderPath, startupUri.Value);
			if (File.Exists (windowPath))
				windowXaml.Load (windowPath);

			XmlAttribute windowClassName = (windowXaml.DocumentElement == null) ? null : windowXaml.DocumentElement.Attributes["x:Class"];
			if (windowClassName == null || String.IsNullOrEmpty (windowClassName.Value))
			{
				Console.WriteLine ("ERROR: " + typeof(XamlPreprocessorHelper).Name + "::ParseXamlRoot (): StartupUri '" + startupUri.Value + "' names no XAML file with a root node's class name in attribute 'x:Class'.");
				return;
			}
			instanceInitialization += "\t\t\t" + instanceName + ".MainWindow = new global::" + windowClassName.Value + " ();\n";
			// The name is derived from the class, so 'OpfDesigner.MainWindow' gives
			// 'µµOpfDesigner_MainWindow'.
			instanceInitialization += "\t\t\t" + instanceName + ".MainWindow.Name = \"µµ" + windowClassName.Value.Replace ('.', '_') + "\";\n";
		}

		/// <summary>
		/// Generate the code of a node and, recursively, of its child controls.
		/// </summary>
		/// <param name="instanceName">The instance of the node.</param>
		/// <param name="instanceDefinition">The control attribute definitions.</param>
		/// <param name="instanceInitialization">The control creation code.</param>
		/// <param name="parentName">The parent instance, empty for a node that exists already (like the root node).</param>
		/// <param name="indent">The indent of the generated code.</param>
		/// <param name="node">The node to generate the code for.</param>
		/// <param name="namespaces">The XML namespaces by prefix.</param>
		/// <param name="resources">The C# expression of each resource key.</param>
		public static void ParseClassInstance (string instanceName, ref string instanceDefinition, ref string instanceInitialization,
			string parentName, string indent, XmlNode node, Dictionary<string, string> namespaces, Dictionary<string, string> resources)
		{
			// A node that exists already, like the root 'this', gets its statements at 'indent'; a
			// child's statements go one tab deeper, inside its parent check.
			string statementIndent = indent;

			// ##########################
			// # Child control: definition, creation and registration to the parent

			if (!String.IsNullOrEmpty (parentName))
			{
				string typeName = node.LocalName;
				string clrNamespace;
				if (namespaces.TryGetValue (node.Prefix, out clrNamespace) && !clrNamespace.Contains (":"))
					typeName = "global::" + clrNamespace.Split (';')[0] + "." + typeName;

				// ParseResourceDictionary rewrites this exact form into a local variable, so
				// change both together.
				instanceDefinition += "\t\tpublic " + typeName + " " + instanceName + ";\n";

				statementIndent = indent + "\t";
				instanceInitialization += indent + "// " + parentName + ": " + node.Name + " " + instanceName + "\n";
				// If the parent was never created, the child stays null and is skipped, and so are
				// its own children, which each check their parent in turn.
				instanceInitialization += indent + "if (" + parentName + " != null)\n";
				instanceInitialization += indent + "{\n";
				instanceInitialization += statementIndent + instanceName + " = new " + typeName + " ();\n";
				instanceInitialization += statementIndent + "DependencyObjectExtension.RegisterToParent (" + parentName + ", " + instanceName + ");\n";
				instanceInitialization += statementIndent + instanceName + ".Name = \"" + instanceName + "\";\n";
			}

			// ##########################
			// # Attributes

			foreach (XmlAttribute attribute in node.Attributes)
			{
				string property = attribute.LocalName;

				// Namespaces, 'x:Class' and 'x:Key', the name of a child control (set on creation) and the application's 'StartupUri'
				if (attribute.Name.StartsWith ("xmlns") || (attribute.Prefix == "x" && property != "Name") ||
					(property == "Name" && !String.IsNullOrEmpty (parentName)) || (node.Name == "Application" && property == "StartupUri"))
					continue;

				string value = "@\"" + attribute.Value.Replace ("\"", "\"\"") + "\"";
				// '{StaticResource ' is 16 characters, so '{StaticResource Caption}' gives the key
				// 'Caption'. The resource expression is used as it is, without quoting.
				if (attribute.Value.StartsWith ("{StaticResource "))
				{
					string key = attribute.Value.Substring (16).TrimEnd ('}').Trim ();
					if (!resources.TryGetValue (key, out value))
					{
						Console.WriteLine ("ERROR: " + typeof(XamlPreprocessorHelper).Name + "::ParseClassInstance (): Resource '" + key + "' of '" + instanceName + "." + property + "' not found.");
						// An unknown key drops only this attribute, and the rest of the file is
						// still generated.
						continue;
					}
				}

				// Typed values are converted from their text
				string converter = (property == "IsEnabled") ? "BooleanConverter" : (property == "FontSize") ? "FontSizeConverter" :
					(property == "Width" || property == "Height") ? "DoubleConverter" : null;
				// The converter and the guard go by the property name alone. The generated code
				// checks the element type at run time, and FontSize needs a Control.
				string guard = (property == "FontSize") ? "ControlExtension.IsControl" : "UIElementExtension.IsUIElement";

				// Attached property, like 'DockPanel.Dock'
				if (property.Contains ("."))
					instanceInitialization += statementIndent + property.Replace (".", "Extension.Set") + " (" + instanceName + ", " + value + ");\n";
				else if (property == "Click")
				{
					// Each child's statements sit in their own braces, so every child can declare
					// its own 'clickEvent'.
					instanceInitialization += statementIndent + "EventInfo clickEvent = " + instanceName + ".GetType ().GetEvent (\"Click\");\n";
					// The handler is looked up by name on the generated class, whether it is
					// public or not.
					instanceInitialization += statementIndent + "if (clickEvent != null) clickEvent.AddEventHandler (" + instanceName + ", Delegate.CreateDelegate (typeof(RoutedEventHandler), this, " +
						"GetType ().GetMethod (" + value + ", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)));\n";
					instanceInitialization += statementIndent + "else SimpleLog.LogLine (TraceEventType.Error, \"Can't determine 'Click' event to assign value '" + attribute.Value + "'. Continue anyway.\", null);\n";
				}
				else if (converter != null)
					instanceInitialization += statementIndent + "if (" + guard + " (" + instanceName + ")) " + instanceName + ".GetType ().GetProperty (\"" + property + "\").SetValue (" +
						instanceName + ", new " + converter + " ().ConvertFrom (" + value + "), null);\n";
				else
					instanceInitialization += statementIndent + instanceName + "." + property + " = " + value + ";\n";
			}

			// This closes the block opened for a child. Grandchildren follow outside it, each with
			// its own parent check.
			if (!String.IsNullOrEmpty (parentName))
				instanceInitialization += indent + "}\n";

			// ##########################
			// # Child controls, named by 'x:Name' or 'Name', else by a generated unique name

			int childIndex = 0;
			foreach (XmlNode child in node.ChildNodes)
			{
				// Property elements, like 'xxx.Resources', are no controls
				if (!(child is XmlElement) || child.Name.Contains ("."))
					continue;

				XmlAttribute childName = (child.Attributes["x:Name"] != null) ? child.Attributes["x:Name"] : child.Attributes["Name"];
				// The generated name chains the parent's, with the leading 'µ' trimmed so that
				// prefixes don't pile up: 'this' gives 'µµthis_StackPanel_0', and its first button
				// 'µµthis_StackPanel_0_Button_0'.
				string childInstanceName = (childName != null) ? childName.Value : "µµ" + instanceName.TrimStart ('µ') + "_" + child.LocalName + "_" + childIndex;
				// Named children are counted too, so the index is the position among the controls.
				childIndex++;

				// The indent stays the same: children are generated one after another, not nested,
				// and all fields go into the one definition list.
				ParseClassInstance (childInstanceName, ref instanceDefinition, ref instanceInitialization, instanceName, indent, child, namespaces, resources);
			}
		}
	}
}
