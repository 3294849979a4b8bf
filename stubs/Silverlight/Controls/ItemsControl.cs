// Stand-in for the Silverlight 5 runtime (and the SDK's HeaderedItemsControl): lists of items.
// Items come from ItemsSource (followed through INotifyCollectionChanged, on the UI thread) or from
// Items. Each item gets a container element below the list: an element item is its own container;
// any other item gets a container (ContentPresenter, or ListBoxItem in a ListBox) whose DataContext
// and Content are the item and whose content is built from ItemTemplate. A container is kept while
// its item stays in the list. ItemsPanel is kept but not built: there is no layout to do.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace System.Windows.Controls
{
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), new PropertyMetadata(null, OnItemTemplateChanged));

        /// <summary>
        /// The default here is null. Silverlight's ItemsControl instead supplies a default panel
        /// template that builds a StackPanel.
        /// </summary>
        public static readonly DependencyProperty ItemsPanelProperty =
            DependencyProperty.Register("ItemsPanel", typeof(ItemsPanelTemplate), typeof(ItemsControl), new PropertyMetadata(null));

        private readonly ItemCollection items;
        private readonly ItemContainerGenerator generator;
        private List<KeyValuePair<object, DependencyObject>> generated = new List<KeyValuePair<object, DependencyObject>>();
        private INotifyCollectionChanged observedSource;

        public ItemsControl()
        {
            items = new ItemCollection(this);
            generator = new ItemContainerGenerator(this);
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public ItemsPanelTemplate ItemsPanel
        {
            get { return (ItemsPanelTemplate)GetValue(ItemsPanelProperty); }
            set { SetValue(ItemsPanelProperty, value); }
        }

        public ItemCollection Items
        {
            get { return items; }
        }

        public ItemContainerGenerator ItemContainerGenerator
        {
            get { return generator; }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return generated.Select(pair => pair.Value).ToList(); }
        }

        // The containers in item order, with their items.
        internal IList<KeyValuePair<object, DependencyObject>> Generated
        {
            get { return generated; }
        }

        protected virtual DependencyObject GetContainerForItemOverride()
        {
            return new ContentPresenter();
        }

        protected virtual bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // In this stub ContentPresenter derives from ContentControl, while Silverlight's
            // ContentPresenter is a plain FrameworkElement. That is why this one cast covers both
            // container kinds here.
            var container = element as ContentControl;
            if (container == null || ReferenceEquals(container, item))
            {
                return;
            }
            container.DataContext = item;
            container.ContentTemplate = ItemTemplate;
            container.Content = item;
        }

        // After the items changed: a selector keeps its selection in step.
        internal virtual void OnItemsRefreshed()
        {
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ItemsControl)d;
            if (control.observedSource != null)
            {
                control.observedSource.CollectionChanged -= control.OnSourceCollectionChanged;
            }
            control.observedSource = e.NewValue as INotifyCollectionChanged;
            if (control.observedSource != null)
            {
                control.observedSource.CollectionChanged += control.OnSourceCollectionChanged;
            }
            control.RefreshItems();
        }

        private static void OnItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ItemsControl)d;
            control.RemoveAllContainers();
            control.RefreshItems();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This stub queues changes raised off the UI thread on the dispatcher. Silverlight
            // instead throws an invalid cross-thread access exception when a bound collection
            // changes on another thread.
            if (CheckAccess())
            {
                RefreshItems();
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(RefreshItems));
            }
        }

        // Rebuilds the list of containers from the current items, keeping each surviving item's container.
        internal void RefreshItems()
        {
            IEnumerable source = ItemsSource;
            List<object> current = source != null ? source.Cast<object>().ToList() : items.ToList();
            if (source != null)
            {
                items.Reflect(current);
            }
            var old = generated;
            var reused = new bool[old.Count];
            var next = new List<KeyValuePair<object, DependencyObject>>(current.Count);
            var created = new List<KeyValuePair<object, DependencyObject>>();
            foreach (object item in current)
            {
                int index = FindUnused(old, reused, item);
                if (index >= 0)
                {
                    reused[index] = true;
                    next.Add(old[index]);
                    continue;
                }
                DependencyObject container = IsItemItsOwnContainerOverride(item) ? (DependencyObject)item : GetContainerForItemOverride();
                var pair = new KeyValuePair<object, DependencyObject>(item, container);
                next.Add(pair);
                created.Add(pair);
            }
            generated = next;
            for (int i = 0; i < old.Count; i++)
            {
                if (!reused[i])
                {
                    RemoveLogicalChild(old[i].Value);
                }
            }
            foreach (var pair in created)
            {
                AddLogicalChild(pair.Value);
                PrepareContainerForItemOverride(pair.Value, pair.Key);
            }
            OnItemsRefreshed();
        }

        private void RemoveAllContainers()
        {
            foreach (var pair in generated)
            {
                RemoveLogicalChild(pair.Value);
            }
            generated = new List<KeyValuePair<object, DependencyObject>>();
        }

        private static int FindUnused(List<KeyValuePair<object, DependencyObject>> old, bool[] reused, object item)
        {
            for (int i = 0; i < old.Count; i++)
            {
                if (!reused[i] && ReferenceEquals(old[i].Key, item))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    // The items of an ItemsControl: added to directly, or (read-only) the items of ItemsSource.
    public sealed class ItemCollection : Collection<object>
    {
        private readonly ItemsControl owner;
        private bool reflecting;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        internal void Reflect(IList<object> sourceItems)
        {
            reflecting = true;
            try
            {
                Clear();
                foreach (object item in sourceItems)
                {
                    Add(item);
                }
            }
            finally
            {
                reflecting = false;
            }
        }

        protected override void InsertItem(int index, object item)
        {
            CheckWritable();
            base.InsertItem(index, item);
            Refresh();
        }

        protected override void RemoveItem(int index)
        {
            CheckWritable();
            base.RemoveItem(index);
            Refresh();
        }

        protected override void ClearItems()
        {
            CheckWritable();
            base.ClearItems();
            Refresh();
        }

        private void CheckWritable()
        {
            if (!reflecting && owner.ItemsSource != null)
            {
                throw new InvalidOperationException("Operation not supported while ItemsSource is set.");
            }
        }

        private void Refresh()
        {
            if (!reflecting)
            {
                owner.RefreshItems();
            }
        }
    }

    /// <summary>
    /// Silverlight's generator also offers ContainerFromItem, ItemFromContainer and
    /// IndexFromContainer; this stub defines only ContainerFromIndex.
    /// </summary>
    public sealed class ItemContainerGenerator
    {
        private readonly ItemsControl owner;

        internal ItemContainerGenerator(ItemsControl owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// In this stub a container exists as soon as its item does. In Silverlight, containers are
        /// made when the items panel is generated during layout, so ContainerFromIndex can return
        /// null before then.
        /// </summary>
        public DependencyObject ContainerFromIndex(int index)
        {
            var generated = owner.Generated;
            return index >= 0 && index < generated.Count ? generated[index].Value : null;
        }
    }

    // The container of an item in a plain ItemsControl.
    public class ContentPresenter : ContentControl
    {
    }

    public sealed class ItemsPanelTemplate : FrameworkTemplate
    {
    }

    // SDK: a list with a header (the program only names one in XAML).
    public class HeaderedItemsControl : ItemsControl
    {
    }
}
