// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): a region, the named place in the UI
// that holds views, joined to the element it was declared on (RegionManager.RegionName).
// - ContentControl: one active view at a time, shown as its Content; the others stay in Views.
//   Adding a view while none is active activates it; activating one deactivates the previous;
//   deactivating leaves Content empty.
// - ItemsControl (Items) and Panel (Children): every view is active and shown, ordered by
//   [ViewSortHint] (views without a hint after those with one, in the order added); Deactivate
//   throws InvalidOperationException, as in Prism.
// A deactivated view whose KeepAlive is false (IRegionMemberLifetime or [RegionMemberLifetime],
// on the view or its DataContext) is removed from the region.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Prism 4's IRegion also exposes Views, Name, Remove, RequestNavigate and more, but code
    /// holding this IRegion sees only these five members.
    /// </summary>
    public interface IRegion
    {
        IEnumerable<object> ActiveViews { get; }

        void Add(object view, string viewName);

        void Activate(object view);

        void Deactivate(object view);

        object GetView(string viewName);
    }

    internal class Region : IRegion
    {
        private readonly DependencyObject host;
        private readonly List<object> views = new List<object>();
        private readonly List<object> activeViews = new List<object>();
        private readonly Dictionary<string, object> namedViews = new Dictionary<string, object>();
        private readonly RegionNavigationService navigationService;

        public Region(string name, DependencyObject host)
        {
            // This stub also accepts a Panel, while Prism 4's default region adapters cover only
            // ContentControl, Selector and ItemsControl, so a Panel region there needs a custom
            // adapter.
            if (!(host is ContentControl) && !(host is ItemsControl) && !(host is Panel))
            {
                throw new InvalidOperationException("Region '" + name + "': a region can be a ContentControl, an ItemsControl or a Panel, not a " + host.GetType().Name + ".");
            }
            Name = name;
            this.host = host;
            navigationService = new RegionNavigationService(this);
        }

        public string Name { get; private set; }

        public IEnumerable<object> Views
        {
            get { return views.ToList(); }
        }

        public IEnumerable<object> ActiveViews
        {
            get { return activeViews.ToList(); }
        }

        internal RegionNavigationService Navigation
        {
            get { return navigationService; }
        }

        private bool IsSingleActive
        {
            // A Selector such as a ListBox or TabControl counts as an ItemsControl here, so all
            // its views stay active; in Prism 4 a Selector region follows the selected item and
            // allows Deactivate.
            get { return host is ContentControl; }
        }

        public void Add(object view)
        {
            Add(view, null);
        }

        /// <summary>
        /// Prism 4 returns the region's IRegionManager from Add and throws ArgumentException for an
        /// empty viewName; here Add returns nothing and an empty name is stored like any other.
        /// </summary>
        public void Add(object view, string viewName)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            if (views.Contains(view))
            {
                throw new InvalidOperationException("Region '" + Name + "' already holds this " + view.GetType().Name + ".");
            }
            if (viewName != null)
            {
                if (namedViews.ContainsKey(viewName))
                {
                    throw new InvalidOperationException("Region '" + Name + "' already holds a view named '" + viewName + "'.");
                }
                namedViews.Add(viewName, view);
            }
            if (IsSingleActive)
            {
                views.Add(view);
                if (activeViews.Count == 0)
                {
                    Activate(view);
                }
                return;
            }
            int index = SortedIndex(view);
            views.Insert(index, view);
            activeViews.Add(view);
            var itemsControl = host as ItemsControl;
            if (itemsControl != null)
            {
                itemsControl.Items.Insert(index, view);
            }
            else
            {
                ((Panel)host).Children.Insert(index, AsElement(view));
            }
        }

        public void Remove(object view)
        {
            if (!views.Contains(view))
            {
                throw new ArgumentException("Region '" + Name + "' does not hold this view.", "view");
            }
            views.Remove(view);
            activeViews.Remove(view);
            foreach (string name in namedViews.Where(pair => ReferenceEquals(pair.Value, view)).Select(pair => pair.Key).ToList())
            {
                namedViews.Remove(name);
            }
            if (IsSingleActive)
            {
                var contentControl = (ContentControl)host;
                if (ReferenceEquals(contentControl.Content, view))
                {
                    contentControl.Content = null;
                }
                return;
            }
            var itemsControl = host as ItemsControl;
            if (itemsControl != null)
            {
                itemsControl.Items.Remove(view);
            }
            else
            {
                ((Panel)host).Children.Remove(AsElement(view));
            }
        }

        public void Activate(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            if (!views.Contains(view))
            {
                throw new ArgumentException("Region '" + Name + "' does not hold this view.", "view");
            }
            if (activeViews.Contains(view))
            {
                return;
            }
            foreach (object previous in activeViews.ToList())
            {
                Deactivate(previous);
            }
            activeViews.Add(view);
            ((ContentControl)host).Content = view;
        }

        public void Deactivate(object view)
        {
            if (!IsSingleActive)
            {
                throw new InvalidOperationException("Region '" + Name + "' shows all its views: they cannot be deactivated.");
            }
            if (!activeViews.Remove(view))
            {
                return;
            }
            var contentControl = (ContentControl)host;
            if (ReferenceEquals(contentControl.Content, view))
            {
                contentControl.Content = null;
            }
            if (!KeepAlive(view))
            {
                Remove(view);
            }
        }

        public object GetView(string viewName)
        {
            object view;
            // A null name gives null in this stub, unlike Prism 4, which throws ArgumentException
            // for a null or empty viewName.
            return viewName != null && namedViews.TryGetValue(viewName, out view) ? view : null;
        }

        // Where a view goes among the shown views: before the first view with no hint or a
        // greater hint; a view without a hint goes last.
        private int SortedIndex(object view)
        {
            string hint = SortHint(view);
            if (hint == null)
            {
                return views.Count;
            }
            for (int i = 0; i < views.Count; i++)
            {
                string other = SortHint(views[i]);
                if (other == null || string.CompareOrdinal(other, hint) > 0)
                {
                    return i;
                }
            }
            return views.Count;
        }

        private static string SortHint(object view)
        {
            var attribute = view.GetType().GetCustomAttribute<ViewSortHintAttribute>(true);
            return attribute == null ? null : attribute.Hint;
        }

        private UIElement AsElement(object view)
        {
            var element = view as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("Region '" + Name + "' is a Panel: its views must be UIElements, not " + view.GetType().Name + ".");
            }
            return element;
        }

        private static bool KeepAlive(object view)
        {
            var element = view as FrameworkElement;
            return KeepAlivePart(view) && (element == null || element.DataContext == null || KeepAlivePart(element.DataContext));
        }

        private static bool KeepAlivePart(object part)
        {
            var lifetime = part as IRegionMemberLifetime;
            if (lifetime != null && !lifetime.KeepAlive)
            {
                return false;
            }
            var attribute = part.GetType().GetCustomAttribute<RegionMemberLifetimeAttribute>(true);
            return attribute == null || attribute.KeepAlive;
        }
    }
}
