// Stand-in for the Silverlight 5 runtime: the element tree. Each element knows its parent;
// DataContext is inherited from the parent; Loaded is raised once an element joins a tree
// that the host shows; names are found in the name scope of the XAML that created them.
// An element takes its style when Style is set, or else, once it is in a tree, the implicit style
// for its type from the resources of its ancestors or of the application (no styling engine: the
// setters' values are applied as they are).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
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
        /// <summary>
        /// Settable here so the stub can fill it in when it raises Loaded and Unloaded; in
        /// Silverlight this property has only a getter.
        /// </summary>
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

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(null));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty MarginProperty =
            DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), new PropertyMetadata(new Thickness(0)));

        public static readonly DependencyProperty HorizontalAlignmentProperty =
            DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));

        public static readonly DependencyProperty VerticalAlignmentProperty =
            DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));

        public static readonly DependencyProperty StyleProperty =
            DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), new PropertyMetadata(null, OnStyleChanged));

        private ResourceDictionary resources;
        private bool isLoaded;
        private Style appliedStyle;

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        // Never raised: there is no layout, so sizes do not change.
        public event SizeChangedEventHandler SizeChanged;

        // Raised when the effective (inherited or local) DataContext changes.
        internal event EventHandler DataContextChanged;

        // Raised on an element and all below it when it joins or leaves a parent: bindings that look up
        // the tree (RelativeSource, ElementName) resolve again.
        internal event EventHandler AncestorsChanged;

        public DependencyObject Parent { get; private set; }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

        public Style Style
        {
            get { return (Style)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        // No layout: an element is as large as its Width and Height say, else 0.
        public double ActualWidth
        {
            get { return double.IsNaN(Width) ? 0 : Width; }
        }

        public double ActualHeight
        {
            get { return double.IsNaN(Height) ? 0 : Height; }
        }

        public ResourceDictionary Resources
        {
            get
            {
                if (resources == null)
                {
                    resources = new ResourceDictionary();
                    resources.Owner = this;
                }
                return resources;
            }
        }

        internal NameScope NameScope { get; set; }

        // The element's children in the tree: containers override it.
        internal virtual IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Enumerable.Empty<DependencyObject>(); }
        }

        // The children that inherit DataContext, loading and enabled state: the logical children and,
        // for a control, the root of its template.
        internal virtual IEnumerable<DependencyObject> TreeChildren
        {
            get { return LogicalChildren; }
        }

        internal override UIElement ParentElement
        {
            get { return Parent as UIElement; }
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
            // When no name scope up the parent chain holds the name, this stub walks the logical
            // tree below this element and returns the first element whose Name matches;
            // Silverlight's FindName looks only in the name scope and gives null in that case.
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

        // A resource by key from this element's resources, its ancestors' and then the application's.
        internal static object FindResource(DependencyObject start, object key)
        {
            for (DependencyObject element = start; element != null; element = (element as FrameworkElement)?.Parent)
            {
                var fe = element as FrameworkElement;
                if (fe != null && fe.resources != null && fe.resources.Contains(key))
                {
                    return fe.resources[key];
                }
            }
            Application application = Application.Current;
            return application != null && application.Resources.Contains(key) ? application.Resources[key] : null;
        }

        protected virtual Size MeasureOverride(Size availableSize)
        {
            return new Size(0, 0);
        }

        protected virtual Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        internal override Size MeasureCore(Size availableSize)
        {
            Size wanted = MeasureOverride(availableSize);
            // Margin is not added and the available size does not limit the result, unlike
            // Silverlight, whose desired size includes the element's margin.
            return new Size(double.IsNaN(Width) ? wanted.Width : Width, double.IsNaN(Height) ? wanted.Height : Height);
        }

        internal override void ArrangeCore(Rect finalRect)
        {
            // Only the rectangle's size reaches ArrangeOverride: its position, Margin and the
            // alignments are not applied, unlike Silverlight's arrange pass.
            ArrangeOverride(new Size(finalRect.Width, finalRect.Height));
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
            foreach (var child in TreeChildren.OfType<FrameworkElement>().ToList())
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
            element.RaiseAncestorsChanged();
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
            element.RaiseAncestorsChanged();
            if (!ReferenceEquals(oldContext, element.DataContext))
            {
                element.RaiseDataContextChanged();
            }
            element.SetUnloaded();
        }

        private void RaiseAncestorsChanged()
        {
            OnAncestorsChanged();
            AncestorsChanged?.Invoke(this, EventArgs.Empty);
            foreach (var child in TreeChildren.OfType<FrameworkElement>().ToList())
            {
                child.RaiseAncestorsChanged();
            }
        }

        internal virtual void OnAncestorsChanged()
        {
            UpdateImplicitStyle();
        }

        // The host marks the root it shows (RootVisual, open popups and child windows) as loaded.
        internal void SetLoaded()
        {
            if (isLoaded)
            {
                return;
            }
            isLoaded = true;
            UpdateImplicitStyle();
            foreach (var child in TreeChildren.OfType<FrameworkElement>().ToList())
            {
                child.SetLoaded();
            }
            OnLoaded();
            Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            if (!IsMeasureValid)
            {
                InvalidateMeasure();
            }
        }

        internal void SetUnloaded()
        {
            if (!isLoaded)
            {
                return;
            }
            isLoaded = false;
            foreach (var child in TreeChildren.OfType<FrameworkElement>().ToList())
            {
                child.SetUnloaded();
            }
            Unloaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        internal virtual void OnLoaded()
        {
        }

        // The key of the implicit style this element takes when it has no Style of its own.
        internal virtual object ImplicitStyleKey
        {
            get { return GetType(); }
        }

        private void UpdateImplicitStyle()
        {
            if (ReadLocalValue(StyleProperty) != DependencyProperty.UnsetValue)
            {
                return;
            }
            Style style = FindResource(Parent, GetType()) as Style;
            if (style == null && !Equals(ImplicitStyleKey, GetType()))
            {
                style = FindResource(Parent, ImplicitStyleKey) as Style;
            }
            if (style != null && style != appliedStyle)
            {
                ApplyStyle(style);
            }
        }

        private static void OnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FrameworkElement)d).ApplyStyle((Style)e.NewValue);
        }

        private void ApplyStyle(Style style)
        {
            ClearStyleValues();
            appliedStyle = style;
            if (style == null)
            {
                return;
            }
            foreach (Setter setter in style.Setters.OfType<Setter>())
            {
                DependencyProperty dp = setter.ResolveProperty(GetType());
                if (dp != null)
                {
                    SetStyleValue(dp, ValueConversion.ToType(setter.Value, dp.PropertyType));
                }
            }
        }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    /// <summary>
    /// Carries no NewSize or PreviousSize, unlike the Silverlight class, which gives both.
    /// </summary>
    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
        internal SizeChangedEventArgs()
        {
        }
    }
}
