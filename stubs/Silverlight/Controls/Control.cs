// Stand-in for the Silverlight 5 runtime: the base controls that hold other elements.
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

        public event DependencyPropertyChangedEventHandler IsEnabledChanged;

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Control)d).IsEnabledChanged?.Invoke(d, e);
        }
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

        protected override void SetItem(int index, UIElement item)
        {
            owner.RemoveLogicalChild(this[index]);
            base.SetItem(index, item);
            owner.AddLogicalChild(item);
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
