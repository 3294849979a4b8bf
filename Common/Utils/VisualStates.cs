using System;
using System.Windows;
using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Utils
{
    public static class VisualStates
    {
        /// <summary>
        /// Setting this attached property on a control moves it to the named visual state; a value
        /// may name one state of each of several groups, separated by commas.
        /// </summary>
        public static readonly DependencyProperty CurrentStateProperty = DependencyProperty.RegisterAttached("CurrentState", typeof(string), typeof(VisualStates), new PropertyMetadata(TransitionToState));

        public static string GetCurrentState(DependencyObject obj)
        {
            return (string)obj.GetValue(CurrentStateProperty);
        }
        public static void SetCurrentState(DependencyObject obj, string value)
        {
            obj.SetValue(CurrentStateProperty, value);
        }

        /// <summary>
        /// Runs on every value change; transitions are animated.
        /// </summary>
        private static void TransitionToState(object sender, DependencyPropertyChangedEventArgs args)
        {
            Control control = sender as Control;
            if (control != null)
            {
                foreach (string state in ((string)args.NewValue ?? String.Empty).Split(','))
                    VisualStateManager.GoToState(control, state, true);
            }
            else
            {
                // Only Control can host visual states, so any other element is rejected loudly.
                throw new ArgumentException("CurrentState is only supported on the Control type");
            }
        }
    }
}
