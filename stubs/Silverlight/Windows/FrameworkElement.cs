// Stand-in for the Silverlight 5 runtime: the element tree. Each element knows its parent;
// DataContext is inherited from the parent; Loaded is raised once an element joins a tree
// that the host shows; names are found in the name scope of the XAML that created them.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public sealed class Deployment
    {
        private static readonly Deployment current = new Deployment();

        public static Deployment Current
        {
            get { return current; }
        }

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.Main; }
        }
    }

    // Names registered by the XAML loader for one loaded document or template.
    internal class NameScope
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
    }

    public abstract class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(null));

        public static readonly DependencyProperty TagProperty =
            DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));

        private ResourceDictionary resources;
        private bool isLoaded;

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        // Raised when the effective (inherited or local) DataContext changes.
        internal event EventHandler DataContextChanged;

        public DependencyObject Parent { get; private set; }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public object Tag
        {
            get { return GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        internal bool IsLoaded
        {
            get { return isLoaded; }
        }

        internal NameScope NameScope { get; set; }

        // The element's children in the tree: containers override it.
        internal virtual IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Enumerable.Empty<DependencyObject>(); }
        }

        public object FindName(string name)
        {
            for (DependencyObject element = this; element != null; element = (element as FrameworkElement)?.Parent)
            {
                var scope = (element as FrameworkElement)?.NameScope;
                object found;
                if (scope != null && scope.Names.TryGetValue(name, out found))
                {
                    return found;
                }
            }
            return FindInTree(this, name);
        }

        private static object FindInTree(DependencyObject element, string name)
        {
            var fe = element as FrameworkElement;
            if (fe == null)
            {
                return null;
            }
            if (fe.Name == name)
            {
                return fe;
            }
            foreach (var child in fe.LogicalChildren)
            {
                var found = FindInTree(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal override object GetDefaultValue(DependencyProperty dp)
        {
            if (dp == DataContextProperty)
            {
                var parent = Parent as FrameworkElement;
                return parent != null ? parent.DataContext : null;
            }
            return base.GetDefaultValue(dp);
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnValueChanged(dp, oldValue, newValue);
            if (dp == DataContextProperty && !ReferenceEquals(oldValue, newValue))
            {
                RaiseDataContextChanged();
            }
        }

        private void RaiseDataContextChanged()
        {
            DataContextChanged?.Invoke(this, EventArgs.Empty);
            foreach (var child in LogicalChildren.OfType<FrameworkElement>().ToList())
            {
                if (child.ReadLocalValue(DataContextProperty) == DependencyProperty.UnsetValue)
                {
                    child.RaiseDataContextChanged();
                }
            }
        }

        // Containers call these when a child joins or leaves them.
        internal void AddLogicalChild(object child)
        {
            var element = child as FrameworkElement;
            if (element == null)
            {
                return;
            }
            object oldContext = element.DataContext;
            element.Parent = this;
            if (!ReferenceEquals(oldContext, element.DataContext))
            {
                element.RaiseDataContextChanged();
            }
            if (isLoaded)
            {
                element.SetLoaded();
            }
        }

        internal void RemoveLogicalChild(object child)
        {
            var element = child as FrameworkElement;
            if (element == null || element.Parent != this)
            {
                return;
            }
            object oldContext = element.DataContext;
            element.Parent = null;
            if (!ReferenceEquals(oldContext, element.DataContext))
            {
                element.RaiseDataContextChanged();
            }
            element.SetUnloaded();
        }

        // The host marks the root it shows (RootVisual, open popups and child windows) as loaded.
        internal void SetLoaded()
        {
            if (isLoaded)
            {
                return;
            }
            isLoaded = true;
            foreach (var child in LogicalChildren.OfType<FrameworkElement>().ToList())
            {
                child.SetLoaded();
            }
            OnLoaded();
            Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        internal void SetUnloaded()
        {
            if (!isLoaded)
            {
                return;
            }
            isLoaded = false;
            foreach (var child in LogicalChildren.OfType<FrameworkElement>().ToList())
            {
                child.SetUnloaded();
            }
            Unloaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        internal virtual void OnLoaded()
        {
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public bool Contains(object key)
        {
            return ContainsKey(key);
        }
    }
}
