// Stand-in for the Silverlight 5 runtime (and the SDK's PagedCollectionView): views over a
// collection. A view lists its source's items that pass Filter, ordered by SortDescriptions; it
// tells its users to read it again (a Reset) when the source changes, when the filter or the order
// changes and on Refresh. CollectionViewSource makes such a view of its Source, asking its Filter event.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace System.ComponentModel
{
    public struct SortDescription
    {
        public SortDescription(string propertyName, ListSortDirection direction)
            : this()
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; private set; }

        public ListSortDirection Direction { get; private set; }
    }

    public sealed class SortDescriptionCollection : Collection<SortDescription>
    {
        internal event EventHandler Changed;

        /// <summary>
        /// Only inserting raises Changed, so removing, replacing or clearing a sort description
        /// does not refresh a view. Silverlight's SortDescriptionCollection raises a change for
        /// each of these.
        /// </summary>
        protected override void InsertItem(int index, SortDescription item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public interface ICollectionView : IEnumerable, INotifyCollectionChanged
    {
    }
}

namespace System.Windows.Data
{
    public sealed class PagedCollectionView : ICollectionView
    {
        private readonly IEnumerable source;
        private readonly SortDescriptionCollection sortDescriptions;
        private Predicate<object> filter;

        public PagedCollectionView(IEnumerable source)
            : this(source, new SortDescriptionCollection())
        {
        }

        internal PagedCollectionView(IEnumerable source, SortDescriptionCollection sortDescriptions)
        {
            this.source = source ?? new object[0];
            this.sortDescriptions = sortDescriptions;
            sortDescriptions.Changed += (s, e) => Refresh();
            var notifying = this.source as INotifyCollectionChanged;
            if (notifying != null)
            {
                notifying.CollectionChanged += (s, e) => Refresh();
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool CanFilter
        {
            get { return true; }
        }

        public Predicate<object> Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
                Refresh();
            }
        }

        public void Refresh()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator GetEnumerator()
        {
            IEnumerable<object> items = source.Cast<object>().ToList();
            Predicate<object> test = filter;
            if (test != null)
            {
                items = items.Where(item => test(item));
            }
            IOrderedEnumerable<object> ordered = null;
            foreach (SortDescription sort in sortDescriptions.ToList())
            {
                Func<object, object> key = item => SortKey(item, sort.PropertyName);
                bool descending = sort.Direction == ListSortDirection.Descending;
                if (ordered == null)
                {
                    ordered = descending ? items.OrderByDescending(key, Comparer<object>.Default) : items.OrderBy(key, Comparer<object>.Default);
                }
                else
                {
                    ordered = descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default);
                }
            }
            return (ordered ?? items).ToList().GetEnumerator();
        }

        private static object SortKey(object item, string propertyName)
        {
            if (item == null || string.IsNullOrEmpty(propertyName))
            {
                return item;
            }
            PropertyInfo property = item.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            return property == null ? null : property.GetValue(item);
        }
    }

    public delegate void FilterEventHandler(object sender, FilterEventArgs e);

    public class FilterEventArgs : EventArgs
    {
        internal FilterEventArgs(object item)
        {
            Item = item;
            Accepted = true;
        }

        public object Item { get; private set; }

        public bool Accepted { get; set; }
    }

    public class CollectionViewSource : DependencyObject
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(object), typeof(CollectionViewSource), new PropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(ICollectionView), typeof(CollectionViewSource), new PropertyMetadata(null));

        private readonly SortDescriptionCollection sortDescriptions = new SortDescriptionCollection();

        public event FilterEventHandler Filter;

        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public ICollectionView View
        {
            get { return (ICollectionView)GetValue(ViewProperty); }
        }

        public SortDescriptionCollection SortDescriptions
        {
            get { return sortDescriptions; }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewSource = (CollectionViewSource)d;
            var items = e.NewValue as IEnumerable;
            if (items == null)
            {
                viewSource.SetLocalValue(ViewProperty, null);
                return;
            }
            var view = new PagedCollectionView(items, viewSource.sortDescriptions);
            view.Filter = viewSource.Accepts;
            viewSource.SetLocalValue(ViewProperty, view);
        }

        private bool Accepts(object item)
        {
            FilterEventHandler handlers = Filter;
            if (handlers == null)
            {
                return true;
            }
            var args = new FilterEventArgs(item);
            handlers(this, args);
            return args.Accepted;
        }
    }
}
