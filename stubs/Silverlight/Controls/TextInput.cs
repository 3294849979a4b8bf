// Stand-in for the Silverlight 5 runtime (and the SDK's AutoCompleteBox): text entry. TextBox and
// PasswordBox hold what the user typed (the host's "type" sets Text or Password) and raise their
// change events. An AutoCompleteBox has no drop-down here: typing the text of one of its items
// selects that item; selecting an item puts its text in the box.
using System.Collections;
using System.Linq;

namespace System.Windows.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs
    {
        internal TextChangedEventArgs()
        {
        }
    }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty, OnTextChanged));

        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (TextBox)d;
            box.TextChanged?.Invoke(box, new TextChangedEventArgs { OriginalSource = box });
        }
    }

    public sealed class PasswordBox : Control
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata(string.Empty, OnPasswordChanged));

        public event RoutedEventHandler PasswordChanged;

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (PasswordBox)d;
            box.PasswordChanged?.Invoke(box, new RoutedEventArgs { OriginalSource = box });
        }
    }

    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoCompleteBox), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(AutoCompleteBox), new PropertyMetadata(null, OnSelectedItemChanged));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(AutoCompleteBox), new PropertyMetadata(string.Empty, OnTextChanged));

        private bool syncing;

        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            if (box.syncing)
            {
                return;
            }
            string text = (string)e.NewValue ?? string.Empty;
            IEnumerable source = box.ItemsSource;
            object match = text.Length == 0 || source == null
                ? null
                : source.Cast<object>().FirstOrDefault(item => item != null && string.Equals(item.ToString(), text, StringComparison.OrdinalIgnoreCase));
            box.syncing = true;
            try
            {
                box.SetLocalValue(SelectedItemProperty, match);
            }
            finally
            {
                box.syncing = false;
            }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            if (!box.syncing && e.NewValue != null)
            {
                box.syncing = true;
                try
                {
                    box.SetLocalValue(TextProperty, e.NewValue.ToString());
                }
                finally
                {
                    box.syncing = false;
                }
            }
            IList removed = e.OldValue == null ? new object[0] : new[] { e.OldValue };
            IList added = e.NewValue == null ? new object[0] : new[] { e.NewValue };
            box.SelectionChanged?.Invoke(box, new SelectionChangedEventArgs(removed, added) { OriginalSource = box });
        }
    }
}
