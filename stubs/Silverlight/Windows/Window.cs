// Stand-in for the Silverlight 5 runtime: out-of-browser windows, the message box, the browser page
// and the design-mode flag. The main window's Close asks Closing (which may cancel) and then ends
// the application (Exit). Another window, once shown, is a root the host shows until it closes.
// A message box does not block: its text goes to the host's output and it answers OK. There is no
// HTML page: script evaluation does nothing.

namespace System.Windows
{
    public enum WindowStyle
    {
        SingleBorderWindow
    }

    public enum WindowState
    {
        Normal
    }

    public sealed class Window : DependencyObject
    {
        public FrameworkElement Content { get; set; }

        public string Title { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public WindowStyle WindowStyle { get; set; }

        public WindowState WindowState { get; set; }

        public event EventHandler<ComponentModel.ClosingEventArgs> Closing;

        public void Show()
        {
            Application.Current.Windows.Add(this);
            HostBridge.AddRoot(this);
            if (Content != null)
            {
                Content.SetLoaded();
            }
        }

        public void Close()
        {
            var args = new ComponentModel.ClosingEventArgs(true);
            Closing?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            Application application = Application.Current;
            if (application != null && application.MainWindow == this)
            {
                application.RaiseExit();
                return;
            }
            if (application != null)
            {
                application.Windows.Remove(this);
            }
            HostBridge.RemoveRoot(this);
            if (Content != null)
            {
                Content.SetUnloaded();
            }
        }
    }

    public enum MessageBoxButton
    {
        OKCancel = 1
    }

    public enum MessageBoxResult
    {
        OK = 1
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            HostBridge.Write("MessageBox: " + messageBoxText);
            return MessageBoxResult.OK;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(messageBoxText);
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();

        public static HtmlWindow Window
        {
            get { return window; }
        }
    }

    public sealed class HtmlWindow
    {
        internal HtmlWindow()
        {
        }

        public object Eval(string code)
        {
            return null;
        }
    }
}

namespace System.ComponentModel
{
    using System.Windows;

    public class ClosingEventArgs : CancelEventArgs
    {
        internal ClosingEventArgs(bool isCancelable)
        {
            IsCancelable = isCancelable;
        }

        public bool IsCancelable { get; private set; }
    }

    // The program never runs inside a designer.
    public static class DesignerProperties
    {
        public static bool IsInDesignTool
        {
            get { return false; }
        }

        public static bool GetIsInDesignMode(DependencyObject element)
        {
            return false;
        }
    }
}
