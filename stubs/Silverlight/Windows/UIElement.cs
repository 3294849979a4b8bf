// Stand-in for the Silverlight 5 runtime: UIElement, the base of everything shown. It holds the
// visibility and opacity, the keyboard and mouse events (key and button events bubble up the parent
// chain until handled; enter and leave stay on the element) which the host raises through the
// internal Raise… methods, and the layout calls, with no positions here: Measure asks the element
// for its size and remembers it; an element whose measure is invalidated (or that is loaded before
// its first measure) is measured again on the dispatcher, or at once by UpdateLayout, with the size
// it was last given (unbounded before that); InvalidateArrange has nothing to redo.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Input;

namespace System.Windows
{
    public sealed class RoutedEvent
    {
        internal RoutedEvent(bool bubbles)
        {
            Bubbles = bubbles;
        }

        internal bool Bubbles { get; private set; }
    }

    public abstract class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        public static readonly RoutedEvent KeyDownEvent = new RoutedEvent(true);

        internal static readonly RoutedEvent KeyUpEvent = new RoutedEvent(true);

        internal static readonly RoutedEvent MouseLeftButtonDownEvent = new RoutedEvent(true);

        internal static readonly RoutedEvent MouseLeftButtonUpEvent = new RoutedEvent(true);

        internal static readonly RoutedEvent MouseMoveEvent = new RoutedEvent(true);

        internal static readonly RoutedEvent MouseEnterEvent = new RoutedEvent(false);

        internal static readonly RoutedEvent MouseLeaveEvent = new RoutedEvent(false);

        private Dictionary<RoutedEvent, List<Handler>> handlers;
        private bool measureValid;
        private bool measurePending;
        private Size lastAvailableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public event KeyEventHandler KeyUp
        {
            add { AddHandler(KeyUpEvent, value, false); }
            remove { RemoveHandler(KeyUpEvent, value); }
        }

        public event MouseButtonEventHandler MouseLeftButtonDown
        {
            add { AddHandler(MouseLeftButtonDownEvent, value, false); }
            remove { RemoveHandler(MouseLeftButtonDownEvent, value); }
        }

        public event MouseButtonEventHandler MouseLeftButtonUp
        {
            add { AddHandler(MouseLeftButtonUpEvent, value, false); }
            remove { RemoveHandler(MouseLeftButtonUpEvent, value); }
        }

        public event MouseEventHandler MouseMove
        {
            add { AddHandler(MouseMoveEvent, value, false); }
            remove { RemoveHandler(MouseMoveEvent, value); }
        }

        public event MouseEventHandler MouseEnter
        {
            add { AddHandler(MouseEnterEvent, value, false); }
            remove { RemoveHandler(MouseEnterEvent, value); }
        }

        public event MouseEventHandler MouseLeave
        {
            add { AddHandler(MouseLeaveEvent, value, false); }
            remove { RemoveHandler(MouseLeaveEvent, value); }
        }

        public Size DesiredSize { get; private set; }

        // A handler added with handledEventsToo also runs after an element below marked the event handled.
        public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            // A null handler is ignored here, also when it comes through an event's add accessor,
            // while Silverlight's AddHandler throws ArgumentNullException.
            if (handler == null)
            {
                return;
            }
            if (handlers == null)
            {
                handlers = new Dictionary<RoutedEvent, List<Handler>>();
            }
            List<Handler> list;
            if (!handlers.TryGetValue(routedEvent, out list))
            {
                list = new List<Handler>();
                handlers[routedEvent] = list;
            }
            list.Add(new Handler { Method = handler, HandledEventsToo = handledEventsToo });
        }

        /// <summary>
        /// RemoveHandler is internal here, so program code can remove a handler only through an
        /// event's remove accessor; Silverlight's UIElement.RemoveHandler is public.
        /// </summary>
        internal void RemoveHandler(RoutedEvent routedEvent, Delegate handler)
        {
            List<Handler> list;
            if (handlers == null || handler == null || !handlers.TryGetValue(routedEvent, out list))
            {
                return;
            }
            int index = list.FindLastIndex(h => Equals(h.Method, handler));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }

        /// <summary>
        /// Measure here always calls MeasureCore again and stores its result, and Visibility plays
        /// no part; Silverlight skips an element whose measure is still valid for the same size,
        /// and gives a collapsed element a zero size.
        /// </summary>
        public void Measure(Size availableSize)
        {
            measureValid = true;
            lastAvailableSize = availableSize;
            DesiredSize = MeasureCore(availableSize);
        }

        /// <summary>
        /// Arrange only calls ArrangeCore: no RenderSize or position is kept, unlike Silverlight.
        /// </summary>
        public void Arrange(Rect finalRect)
        {
            ArrangeCore(finalRect);
        }

        public void InvalidateMeasure()
        {
            measureValid = false;
            if (measurePending || Dispatcher == null)
            {
                return;
            }
            measurePending = true;
            Dispatcher.BeginInvoke(new Action(UpdateLayout));
        }

        /// <summary>
        /// Silverlight marks the arrange invalid here and arranges again on the next layout pass;
        /// this stub does nothing.
        /// </summary>
        public void InvalidateArrange()
        {
        }

        /// <summary>
        /// Only this element is measured again; Silverlight's UpdateLayout runs the whole pending
        /// measure and arrange pass.
        /// </summary>
        public void UpdateLayout()
        {
            measurePending = false;
            if (!measureValid)
            {
                Measure(lastAvailableSize);
            }
        }

        internal bool IsMeasureValid
        {
            get { return measureValid; }
        }

        internal virtual Size MeasureCore(Size availableSize)
        {
            return new Size(0, 0);
        }

        internal virtual void ArrangeCore(Rect finalRect)
        {
        }

        // The element an event bubbles to next.
        internal virtual UIElement ParentElement
        {
            get { return null; }
        }

        // The host's keyboard and mouse: each raises the event on this element (bubbling as Silverlight does).
        internal void RaiseKeyDown(Key key)
        {
            RaiseEvent(KeyDownEvent, new KeyEventArgs(key) { OriginalSource = this });
        }

        internal void RaiseKeyUp(Key key)
        {
            RaiseEvent(KeyUpEvent, new KeyEventArgs(key) { OriginalSource = this });
        }

        internal void RaiseMouseLeftButtonDown()
        {
            RaiseEvent(MouseLeftButtonDownEvent, new MouseButtonEventArgs { OriginalSource = this });
        }

        internal void RaiseMouseLeftButtonUp()
        {
            RaiseEvent(MouseLeftButtonUpEvent, new MouseButtonEventArgs { OriginalSource = this });
        }

        internal void RaiseMouseMove()
        {
            RaiseEvent(MouseMoveEvent, new MouseEventArgs { OriginalSource = this });
        }

        internal void RaiseMouseLeave()
        {
            RaiseEvent(MouseLeaveEvent, new MouseEventArgs { OriginalSource = this });
        }

        private void RaiseEvent(RoutedEvent routedEvent, RoutedEventArgs args)
        {
            for (UIElement element = this; element != null; element = routedEvent.Bubbles ? element.ParentElement : null)
            {
                element.OnEvent(routedEvent, args);
                List<Handler> list;
                if (element.handlers != null && element.handlers.TryGetValue(routedEvent, out list))
                {
                    foreach (Handler handler in list.ToArray())
                    {
                        if (!IsHandled(args) || handler.HandledEventsToo)
                        {
                            Invoke(handler.Method, element, args);
                        }
                    }
                }
            }
        }

        // Controls react to input before the handlers of the element run (a button clicks on mouse up).
        internal virtual void OnEvent(RoutedEvent routedEvent, RoutedEventArgs args)
        {
        }

        private static bool IsHandled(RoutedEventArgs args)
        {
            var key = args as KeyEventArgs;
            if (key != null)
            {
                return key.Handled;
            }
            var mouse = args as MouseButtonEventArgs;
            return mouse != null && mouse.Handled;
        }

        private static void Invoke(Delegate handler, object sender, RoutedEventArgs args)
        {
            var keyHandler = handler as KeyEventHandler;
            if (keyHandler != null)
            {
                keyHandler(sender, (KeyEventArgs)args);
                return;
            }
            var buttonHandler = handler as MouseButtonEventHandler;
            if (buttonHandler != null)
            {
                buttonHandler(sender, (MouseButtonEventArgs)args);
                return;
            }
            var mouseHandler = handler as MouseEventHandler;
            if (mouseHandler != null)
            {
                mouseHandler(sender, (MouseEventArgs)args);
                return;
            }
            try
            {
                handler.DynamicInvoke(sender, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        private sealed class Handler
        {
            internal Delegate Method;
            internal bool HandledEventsToo;
        }
    }
}
