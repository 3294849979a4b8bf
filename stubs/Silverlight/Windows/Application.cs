// Stand-in for the Silverlight 5 runtime: the application object. The host creates the program's
// App (which makes itself Current), raises Startup and, on close, Exit. Out-of-browser mode and the
// install state come from the host's settings (HostBridge): the install state is kept in a file, and
// Install() installs at once (no prompt) and reports InstallStateChanged. The update check finds no
// update. Exceptions that escape work on the UI thread's dispatcher go to UnhandledException; if no
// handler marks them handled they are thrown on to the host. Resources of the program are the .xaml
// files it embeds, read through the XAML loader.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public enum InstallState
    {
        NotInstalled,
        Installed
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class StartupEventArgs : EventArgs
    {
        internal StartupEventArgs()
        {
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public delegate void CheckAndDownloadUpdateCompletedEventHandler(object sender, CheckAndDownloadUpdateCompletedEventArgs e);

    public class CheckAndDownloadUpdateCompletedEventArgs : EventArgs
    {
        internal CheckAndDownloadUpdateCompletedEventArgs(bool updateAvailable)
        {
            UpdateAvailable = updateAvailable;
        }

        public bool UpdateAvailable { get; private set; }
    }

    public class Application
    {
        private static EventHandler<UnhandledExceptionEventArgs> dispatcherExceptionRoute;

        private readonly Window mainWindow;
        private readonly WindowCollection windows = new WindowCollection();
        private readonly SilverlightHost host = new SilverlightHost();
        private ResourceDictionary resources = new ResourceDictionary();
        private UIElement rootVisual;
        private bool exited;

        public Application()
        {
            Current = this;
            mainWindow = new Window();
            windows.Add(mainWindow);
            if (dispatcherExceptionRoute != null)
            {
                Dispatcher.UnhandledException -= dispatcherExceptionRoute;
            }
            dispatcherExceptionRoute = OnDispatcherException;
            Dispatcher.UnhandledException += dispatcherExceptionRoute;
        }

        public static Application Current { get; private set; }

        public event StartupEventHandler Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public event EventHandler InstallStateChanged;

        public event CheckAndDownloadUpdateCompletedEventHandler CheckAndDownloadUpdateCompleted;

        // Setting the root shows that tree: its elements are loaded.
        public UIElement RootVisual
        {
            get
            {
                return rootVisual;
            }
            set
            {
                var old = rootVisual as FrameworkElement;
                rootVisual = value;
                if (old != null && old != value)
                {
                    old.SetUnloaded();
                }
                var root = value as FrameworkElement;
                if (root != null)
                {
                    root.SetLoaded();
                }
            }
        }

        public ResourceDictionary Resources
        {
            get { return resources; }
        }

        public bool IsRunningOutOfBrowser
        {
            get { return HostBridge.IsRunningOutOfBrowser; }
        }

        // Out of browser the application runs with elevated trust.
        public bool HasElevatedPermissions
        {
            get { return HostBridge.IsRunningOutOfBrowser; }
        }

        // Installed when the install-state file says so, or when running out of browser (only an
        // installed application can).
        public InstallState InstallState
        {
            get
            {
                string file = HostBridge.InstallStateFile;
                if (file != null && File.Exists(file) && File.ReadAllText(file).Trim() == InstallState.Installed.ToString())
                {
                    return InstallState.Installed;
                }
                return HostBridge.IsRunningOutOfBrowser ? InstallState.Installed : InstallState.NotInstalled;
            }
        }

        public Window MainWindow
        {
            get { return mainWindow; }
        }

        public WindowCollection Windows
        {
            get { return windows; }
        }

        public SilverlightHost Host
        {
            get { return host; }
        }

        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            Stream stream = XamlLoader.OpenResource(uriResource);
            return stream == null ? null : new StreamResourceInfo(stream);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.LoadComponent(component, resourceLocator);
        }

        // Installs without a prompt: the state is saved and InstallStateChanged follows on the UI thread.
        public bool Install()
        {
            if (InstallState != InstallState.NotInstalled)
            {
                throw new InvalidOperationException("The application is already installed.");
            }
            string file = HostBridge.InstallStateFile;
            if (file != null)
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(file));
                Directory.CreateDirectory(folder);
                File.WriteAllText(file, InstallState.Installed.ToString());
            }
            Post(() => InstallStateChanged?.Invoke(this, EventArgs.Empty));
            return true;
        }

        // There is never an update: completes on the UI thread with UpdateAvailable false.
        public void CheckAndDownloadUpdateAsync()
        {
            Post(() => CheckAndDownloadUpdateCompleted?.Invoke(this, new CheckAndDownloadUpdateCompletedEventArgs(false)));
        }

        // Host: the plug-in has loaded the application.
        internal void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        // Host (or the main window's close): the application ends; Exit is raised once.
        internal void RaiseExit()
        {
            if (exited)
            {
                return;
            }
            exited = true;
            Exit?.Invoke(this, EventArgs.Empty);
        }

        internal bool HasExited
        {
            get { return exited; }
        }

        // Offers an exception to UnhandledException; true when a handler marked it handled.
        internal bool RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        private void OnDispatcherException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = (Exception)e.ExceptionObject;
            if (!RaiseUnhandledException(exception))
            {
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }

        private static void Post(Action action)
        {
            Dispatcher dispatcher = Dispatcher.Main;
            if (dispatcher == null)
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }

    public sealed class WindowCollection : IEnumerable<Window>
    {
        private readonly List<Window> windows = new List<Window>();

        internal void Add(Window window)
        {
            if (!windows.Contains(window))
            {
                windows.Add(window);
            }
        }

        internal void Remove(Window window)
        {
            windows.Remove(window);
        }

        public IEnumerator<Window> GetEnumerator()
        {
            return new List<Window>(windows).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        private readonly Content content = new Content();

        internal SilverlightHost()
        {
        }

        public Content Content
        {
            get { return content; }
        }
    }

    // The plug-in's display area; full screen is only remembered.
    public sealed class Content
    {
        internal Content()
        {
        }

        public bool IsFullScreen { get; set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        internal StreamResourceInfo(System.IO.Stream stream)
        {
            Stream = stream;
        }

        public System.IO.Stream Stream { get; private set; }
    }
}
