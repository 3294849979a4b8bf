// Stand-in for the Silverlight 5 runtime: the base controls that hold other elements.
// A control's Template (given directly or by a style's setter) is built at once; its root is kept
// for the template's visual states. IsEnabled is inherited: a disabled control disables the
// controls below it.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Windows
{
    // A template's content is built by the XAML loader each time LoadContent is called.
    public abstract class FrameworkTemplate : DependencyObject
    {
        internal Func<DependencyObject> ContentFactory { get; set; }

        public DependencyObject LoadContent()
        {
            return ContentFactory == null ? null : ContentFactory();
        }
    }

    public class DataTemplate : FrameworkTemplate
    {
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true, OnIsEnabledChanged));

        public static readonly DependencyProperty TemplateProperty =
            DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), new PropertyMetadata(null, OnTemplateChanged));

        private bool lastEnabled = true;

        // Effective value: false when set false, when a control above is disabled, or (for a button)
        // when its command cannot execute.
        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public ControlTemplate Template
        {
            get { return (ControlTemplate)GetValue(TemplateProperty); }
            set { SetValue(TemplateProperty, value); }
        }

        // The resource key of the control's default style (looked up like an implicit style).
        protected object DefaultStyleKey { get; set; }

        // The root of the element tree built from Template; it holds the template's visual states.
        // It is below the control (DataContext, names) but not one of its logical children.
        internal FrameworkElement TemplateRoot { get; private set; }

        internal override IEnumerable<DependencyObject> TreeChildren
        {
            get
            {
                foreach (DependencyObject child in LogicalChildren)
                {
                    yield return child;
                }
                if (TemplateRoot != null)
                {
                    yield return TemplateRoot;
                }
            }
        }

        internal override object ImplicitStyleKey
        {
            // This stub has no separate theme style from generic.xaml: a set DefaultStyleKey takes
            // the place of the type as the implicit-style key. Silverlight applies the theme style
            // found by DefaultStyleKey and also an implicit style keyed by the control's type.
            get { return DefaultStyleKey ?? GetType(); }
        }

        // A button's command that cannot execute disables it.
        internal virtual bool CanBeEnabled
        {
            get { return true; }
        }

        internal override object CoerceValue(DependencyProperty dp, object value)
        {
            if (dp == IsEnabledProperty && (bool)value)
            {
                return CanBeEnabled && !IsInsideDisabledControl();
            }
            return value;
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == IsEnabledProperty)
            {
                lastEnabled = (bool)newValue;
            }
            base.OnValueChanged(dp, oldValue, newValue);
        }

        internal override void OnAncestorsChanged()
        {
            base.OnAncestorsChanged();
            UpdateIsEnabled();
        }

        // Re-evaluates the effective IsEnabled after something it depends on changed.
        internal void UpdateIsEnabled()
        {
            bool enabled = IsEnabled;
            if (enabled != lastEnabled)
            {
                OnValueChanged(IsEnabledProperty, lastEnabled, enabled);
            }
        }

        private bool IsInsideDisabledControl()
        {
            for (DependencyObject element = Parent; element != null; element = (element as FrameworkElement)?.Parent)
            {
                var control = element as Control;
                if (control != null)
                {
                    return !control.IsEnabled;
                }
            }
            return false;
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UpdateControlsBelow((Control)d);
        }

        private static void UpdateControlsBelow(FrameworkElement element)
        {
            foreach (FrameworkElement child in element.TreeChildren.OfType<FrameworkElement>().ToList())
            {
                var control = child as Control;
                if (control != null)
                {
                    control.UpdateIsEnabled();
                }
                else
                {
                    UpdateControlsBelow(child);
                }
            }
        }

        /// <summary>
        /// The template is built as soon as Template changes, and this stub has no OnApplyTemplate
        /// or GetTemplateChild. Silverlight builds the template later, in ApplyTemplate or during
        /// layout, and then calls OnApplyTemplate.
        /// </summary>
        private static void OnTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (Control)d;
            if (control.TemplateRoot != null)
            {
                control.RemoveLogicalChild(control.TemplateRoot);
                control.TemplateRoot = null;
            }
            var template = (ControlTemplate)e.NewValue;
            if (template != null)
            {
                control.TemplateRoot = template.LoadContent() as FrameworkElement;
                control.AddLogicalChild(control.TemplateRoot);
            }
        }
    }

    public sealed class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null, OnContentChanged));

        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), new PropertyMetadata(null, OnContentChanged));

        private FrameworkElement templatedContent;

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get
            {
                if (Content is UIElement)
                {
                    yield return (UIElement)Content;
                }
                else if (templatedContent != null)
                {
                    yield return templatedContent;
                }
            }
        }

        protected virtual void OnContentChanged(object oldContent, object newContent)
        {
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ContentControl)d;
            object oldContent = e.Property == ContentProperty ? e.OldValue : control.Content;
            control.RemoveLogicalChild(oldContent);
            if (control.templatedContent != null)
            {
                control.RemoveLogicalChild(control.templatedContent);
                control.templatedContent = null;
            }
            object content = control.Content;
            // Non-visual content with no ContentTemplate gets no element here. Silverlight's
            // ContentPresenter shows such content as text from ToString().
            if (content is UIElement)
            {
                control.AddLogicalChild(content);
            }
            else if (content != null && control.ContentTemplate != null)
            {
                // A non-visual content is shown through the template, with the content as its DataContext.
                control.templatedContent = control.ContentTemplate.LoadContent() as FrameworkElement;
                if (control.templatedContent != null)
                {
                    control.templatedContent.DataContext = content;
                    control.AddLogicalChild(control.templatedContent);
                }
            }
            if (e.Property == ContentProperty)
            {
                control.OnContentChanged(e.OldValue, e.NewValue);
            }
        }
    }

    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(null, OnContentChanged));

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get
            {
                if (Content != null)
                {
                    yield return Content;
                }
            }
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (UserControl)d;
            control.RemoveLogicalChild(e.OldValue);
            control.AddLogicalChild(e.NewValue);
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.AddLogicalChild(item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            owner.RemoveLogicalChild(item);
        }

        protected override void ClearItems()
        {
            List<UIElement> items = this.ToList();
            base.ClearItems();
            foreach (UIElement item in items)
            {
                owner.RemoveLogicalChild(item);
            }
        }
    }

    public abstract class Panel : FrameworkElement
    {
        private UIElementCollection children;

        public UIElementCollection Children
        {
            get { return children ?? (children = new UIElementCollection(this)); }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Children; }
        }
    }
}
