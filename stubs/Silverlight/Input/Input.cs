// Stand-in for the Silverlight 5 runtime: keyboard and mouse event data. The host raises the events
// (UIElement.RaiseKeyDown and the others); handlers may mark button events handled.
namespace System.Windows.Input
{
    public enum Key
    {
        Enter = 3,
        Escape = 8
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }

        public bool Handled { get; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        internal MouseEventArgs()
        {
        }
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public sealed class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs()
        {
        }

        public bool Handled { get; set; }
    }
}
