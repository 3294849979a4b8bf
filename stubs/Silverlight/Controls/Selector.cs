// Stand-in for the Silverlight 5 runtime (and the SDK's TabControl): lists with a selected item.
// SelectedItem and SelectedIndex follow each other; an item that is not in the list selects nothing.
// A change of the selection marks the containers (ListBoxItem.IsSelected) and raises
// SelectionChanged; setting a container's IsSelected, or a mouse press on it, selects its item. When
// the items change, a selected item that is gone is unselected.
using System.Collections;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// Silverlight's Selector also has SelectedValue and SelectedValuePath; this stub keeps only
    /// SelectedItem and SelectedIndex.
    /// </summary>
    public abstract class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), new PropertyMetadata(null, OnSelectedItemChanged));

        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Selector), new PropertyMetadata(-1, OnSelectedIndexChanged));

        private object selected;
        private bool syncing;

        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        internal override void OnItemsRefreshed()
        {
            if (selected == null)
            {
                return;
            }
            int index = Items.IndexOf(selected);
            if (index < 0)
            {
                ApplySelection(null, -1);
            }
            else
            {
                ApplySelection(selected, index);
            }
        }

        // A container's IsSelected was set.
        internal void OnContainerSelected(DependencyObject container, bool isSelected)
        {
            var generated = Generated;
            for (int i = 0; i < generated.Count; i++)
            {
                if (ReferenceEquals(generated[i].Value, container))
                {
                    if (isSelected)
                    {
                        ApplySelection(generated[i].Key, i);
                    }
                    else if (SelectedIndex == i)
                    {
                        ApplySelection(null, -1);
                    }
                    return;
                }
            }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (Selector)d;
            if (selector.syncing)
            {
                return;
            }
            object item = e.NewValue;
            int index = item == null ? -1 : selector.Items.IndexOf(item);
            selector.ApplySelection(index < 0 ? null : item, index);
        }

        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (Selector)d;
            if (selector.syncing)
            {
                return;
            }
            int index = (int)e.NewValue;
            if (index < 0 || index >= selector.Items.Count)
            {
                selector.ApplySelection(null, -1);
            }
            else
            {
                selector.ApplySelection(selector.Items[index], index);
            }
        }

        private void ApplySelection(object item, int index)
        {
            object old = selected;
            selected = item;
            syncing = true;
            try
            {
                if (!Equals(GetValue(SelectedItemProperty), item))
                {
                    SetLocalValue(SelectedItemProperty, item);
                }
                if (SelectedIndex != index)
                {
                    SetLocalValue(SelectedIndexProperty, index);
                }
            }
            finally
            {
                syncing = false;
            }
            var generated = Generated;
            for (int i = 0; i < generated.Count; i++)
            {
                var container = generated[i].Value as ListBoxItem;
                if (container != null)
                {
                    container.SetIsSelected(i == index);
                }
            }
            if (!Equals(old, item))
            {
                IList removed = old == null ? new object[0] : new[] { old };
                IList added = item == null ? new object[0] : new[] { item };
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(removed, added) { OriginalSource = this });
            }
        }
    }
}

namespace System.Windows.Controls
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }

        public IList RemovedItems { get; private set; }
    }

    /// <summary>
    /// This stub supports only single selection. Silverlight's ListBox also has SelectionMode and
    /// SelectedItems for selecting several items, and ScrollIntoView, none of which exist here.
    /// </summary>
    public class ListBox : Selector
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListBoxItem;
        }
    }

    // SDK: tabs, one of them selected (the program binds SelectedItem only).
    public class TabControl : Selector
    {
    }

    public class ListBoxItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ListBoxItem), new PropertyMetadata(false, OnIsSelectedChanged));

        private bool settingFromSelector;

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        internal void SetIsSelected(bool isSelected)
        {
            settingFromSelector = true;
            try
            {
                SetLocalValue(IsSelectedProperty, isSelected);
            }
            finally
            {
                settingFromSelector = false;
            }
        }

        // A mouse press on the item (not already taken by a button inside it) selects it.
        internal override void OnEvent(RoutedEvent routedEvent, RoutedEventArgs args)
        {
            var mouse = args as Input.MouseButtonEventArgs;
            if (routedEvent == MouseLeftButtonDownEvent && mouse != null && !mouse.Handled && IsEnabled)
            {
                mouse.Handled = true;
                IsSelected = true;
            }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (ListBoxItem)d;
            var selector = item.Parent as Selector;
            if (!item.settingFromSelector && selector != null)
            {
                selector.OnContainerSelected(item, (bool)e.NewValue);
            }
        }
    }
}
