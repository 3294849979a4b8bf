// Stand-in for the Silverlight 5 runtime: what the browser plug-in (here the console host in
// stubs/SilverlightHost, and the tests) sets and reads. The settings: out-of-browser mode and the file
// that keeps the install state. The output: message boxes and browser links since the host last took
// it. The roots the host shows: RootVisual, then the open child windows, popups that are not inside
// another element, and shown windows' contents, in the order they opened. The host drives the program
// through Application.RaiseStartup/RaiseExit, UIElement.Raise… (keys and mouse), ButtonBase.PerformClick,
// Selector.SelectedIndex, TextBox.Text and the other public members.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;

[assembly: InternalsVisibleTo("SilverlightHost")]
[assembly: InternalsVisibleTo("RenbeRia.Silverlight.Play.Tests")]

namespace System.Windows
{
    internal static class HostBridge
    {
        private static readonly object gate = new object();
        private static readonly List<string> output = new List<string>();
        private static readonly List<object> roots = new List<object>();

        static HostBridge()
        {
            IsRunningOutOfBrowser = true;
        }

        // Out of browser (the default) or in the browser page (the install page).
        internal static bool IsRunningOutOfBrowser { get; set; }

        // Where the install state is kept; null keeps nothing (installed out of browser, not in the browser).
        internal static string InstallStateFile { get; set; }

        // A line for the host's output ("MessageBox: …", "browser: …"); any thread may write.
        internal static void Write(string line)
        {
            lock (gate)
            {
                output.Add(line);
            }
        }

        // The lines written since the last call.
        internal static List<string> TakeOutput()
        {
            lock (gate)
            {
                var lines = new List<string>(output);
                output.Clear();
                return lines;
            }
        }

        internal static List<FrameworkElement> OpenRoots
        {
            get
            {
                var result = new List<FrameworkElement>();
                Application application = Application.Current;
                var rootVisual = application == null ? null : application.RootVisual as FrameworkElement;
                if (rootVisual != null)
                {
                    result.Add(rootVisual);
                }
                lock (gate)
                {
                    foreach (object root in roots)
                    {
                        var popup = root as Popup;
                        var window = root as Window;
                        if (popup != null)
                        {
                            if (popup.Parent == null)
                            {
                                result.Add(popup);
                            }
                        }
                        else if (window != null)
                        {
                            if (window.Content != null)
                            {
                                result.Add(window.Content);
                            }
                        }
                        else
                        {
                            result.Add((FrameworkElement)root);
                        }
                    }
                }
                return result;
            }
        }

        // Forgets the output and the open roots (a new run in the same process).
        internal static void Reset()
        {
            lock (gate)
            {
                output.Clear();
                roots.Clear();
            }
        }

        internal static void AddRoot(object root)
        {
            lock (gate)
            {
                if (!roots.Contains(root))
                {
                    roots.Add(root);
                }
            }
        }

        internal static void RemoveRoot(object root)
        {
            lock (gate)
            {
                roots.Remove(root);
            }
        }
    }
}
