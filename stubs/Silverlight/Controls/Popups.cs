// Stand-in for the Silverlight 5 runtime (and the SDK's ChildWindow): content shown over the page.
// An open popup or child window is a root the host shows (HostBridge.OpenRoots). A child window
// closes once: Close (or setting DialogResult) asks OnClosing, which may cancel; a Close while
// closing or after closing does nothing, so Closed is raised once per Show.
using System.Collections.Generic;
using System.ComponentModel;

namespace System.Windows.Controls.Primitives
{
    public sealed class Popup : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty =
            DependencyProperty.Register("Child", typeof(UIElement), typeof(Popup), new PropertyMetadata(null, OnChildChanged));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup), new PropertyMetadata(false, OnIsOpenChanged));

        public event EventHandler Closed;

        public UIElement Child
        {
            get { return (UIElement)GetValue(ChildProperty); }
            set { SetValue(ChildProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get
            {
                if (Child != null)
                {
                    yield return Child;
                }
            }
        }

        private static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var popup = (Popup)d;
            popup.RemoveLogicalChild(e.OldValue);
            popup.AddLogicalChild(e.NewValue);
        }

        // A popup that is not inside a shown tree is a root of its own while open.
        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var popup = (Popup)d;
            if ((bool)e.NewValue)
            {
                HostBridge.AddRoot(popup);
                if (popup.Parent == null)
                {
                    popup.SetLoaded();
                }
            }
            else
            {
                HostBridge.RemoveRoot(popup);
                if (popup.Parent == null)
                {
                    popup.SetUnloaded();
                }
                popup.Closed?.Invoke(popup, EventArgs.Empty);
            }
        }
    }
}

namespace System.Windows.Controls
{
    public class ChildWindow : ContentControl
    {
        private bool? dialogResult;
        private bool isOpen;
        private bool closing;

        public event EventHandler Closed;

        // Setting the result closes the window.
        public bool? DialogResult
        {
            get
            {
                return dialogResult;
            }
            set
            {
                dialogResult = value;
                Close();
            }
        }

        public void Show()
        {
            if (isOpen)
            {
                return;
            }
            isOpen = true;
            HostBridge.AddRoot(this);
            SetLoaded();
        }

        public void Close()
        {
            if (!isOpen || closing)
            {
                return;
            }
            closing = true;
            try
            {
                var args = new CancelEventArgs();
                OnClosing(args);
                if (args.Cancel)
                {
                    return;
                }
                isOpen = false;
                HostBridge.RemoveRoot(this);
                SetUnloaded();
            }
            finally
            {
                closing = false;
            }
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The base OnClosing here does nothing, unlike the SDK's ChildWindow, whose OnClosing
        /// raises a public Closing event; this stub has no Closing event, so only an override can
        /// cancel a close.
        /// </summary>
        protected virtual void OnClosing(CancelEventArgs e)
        {
        }
    }

    /// <summary>
    /// Only stores the tooltip value as an attached property; unlike Silverlight, nothing here
    /// shows it when the pointer rests on the element.
    /// </summary>
    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(ToolTipService), new PropertyMetadata(null));

        public static object GetToolTip(DependencyObject element)
        {
            return element.GetValue(ToolTipProperty);
        }

        public static void SetToolTip(DependencyObject element, object value)
        {
            element.SetValue(ToolTipProperty, value);
        }
    }
}
