// Stand-in for the Silverlight 5 runtime (and the SDK's AutoCompleteBox): text entry. TextBox and
// PasswordBox hold what the user typed (the host's "type" sets Text or Password). An AutoCompleteBox's item text is its ValueMemberPath property (else ToString()):
// typing the text of one of its items selects that item; selecting an item puts its text in the box.
// While the typed text starts the text of some items (case-insensitive, the SDK's default filter), a
// drop-down list below the box shows those items through ItemTemplate; a mouse press on one selects
// it and closes the drop-down.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace System.Windows.Controls
{
    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }

    public sealed class PasswordBox : Control
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata(string.Empty));

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }
    }

    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoCompleteBox), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(AutoCompleteBox), new PropertyMetadata(null, OnSelectedItemChanged));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(AutoCompleteBox), new PropertyMetadata(string.Empty, OnTextChanged));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(AutoCompleteBox), new PropertyMetadata(null));

        private bool syncing;
        private ListBox dropDown;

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

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        // The item property whose value is the item's text ("Title").
        public string ValueMemberPath { get; set; }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get
            {
                if (dropDown != null)
                {
                    yield return dropDown;
                }
            }
        }

        private string ValueOf(object item)
        {
            if (item == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(ValueMemberPath))
            {
                return item.ToString();
            }
            // Only a single property name is read here, so a dotted ValueMemberPath finds no
            // property and the item's text is null; the SDK's AutoCompleteBox builds a binding
            // from the path and so also follows nested properties.
            Reflection.PropertyInfo property = item.GetType().GetProperty(ValueMemberPath);
            object value = property == null ? null : property.GetValue(item);
            return value == null ? null : value.ToString();
        }

        // Opens the drop-down with the items the text starts, or closes it when there are none.
        private void UpdateDropDown()
        {
            string text = Text ?? string.Empty;
            List<object> matches = text.Length == 0 || ItemsSource == null
                ? new List<object>()
                : ItemsSource.Cast<object>().Where(item => item != null && (ValueOf(item) ?? string.Empty).StartsWith(text, StringComparison.CurrentCultureIgnoreCase)).ToList();
            if (matches.Count == 0)
            {
                CloseDropDown();
                return;
            }
            if (dropDown == null)
            {
                dropDown = new ListBox { ItemTemplate = ItemTemplate };
                dropDown.SelectionChanged += OnDropDownSelectionChanged;
                AddLogicalChild(dropDown);
            }
            dropDown.ItemsSource = matches;
        }

        private void CloseDropDown()
        {
            if (dropDown != null)
            {
                ListBox closed = dropDown;
                dropDown = null;
                closed.SelectionChanged -= OnDropDownSelectionChanged;
                RemoveLogicalChild(closed);
            }
        }

        private void OnDropDownSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object chosen = ((ListBox)sender).SelectedItem;
            if (chosen != null)
            {
                CloseDropDown();
                SelectedItem = chosen;
            }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            if (box.dropDown != null)
            {
                box.UpdateDropDown();
            }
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
                : source.Cast<object>().FirstOrDefault(item => item != null && string.Equals(box.ValueOf(item), text, StringComparison.OrdinalIgnoreCase));
            box.syncing = true;
            try
            {
                box.SetLocalValue(SelectedItemProperty, match);
            }
            finally
            {
                box.syncing = false;
            }
            box.UpdateDropDown();
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            if (!box.syncing && e.NewValue != null)
            {
                box.syncing = true;
                try
                {
                    box.SetLocalValue(TextProperty, box.ValueOf(e.NewValue));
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
