using System;

namespace OpfDesigner
{
    /// <summary>Represents configuration of OpenGL application.</summary>
    public class ApplicationManifest
    {
        /// <summary>
        /// Fixed defaults: nothing assigns these fields again, so both properties always return
        /// them.
        /// </summary>
        private string _startupUri = "MainWindow.xaml";
        /// <summary>
        /// Equals the full name of App.
        /// </summary>
        private string _startupClass = "OpfDesigner.App";

        public ApplicationManifest()
        {
        }

        /// <summary>Gets Uri (as string) to main window.</summary>
        public string StartupUri { get { return this._startupUri; } }

        /// <summary>Gets full name of main application class.</summary>
        public string StartupClass { get { return this._startupClass; } }
    }
}
