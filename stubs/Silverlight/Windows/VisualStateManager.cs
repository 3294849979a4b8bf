// Stand-in for the Silverlight 5 runtime: visual states. An element holds groups of states
// (VisualStateManager.VisualStateGroups); GoToState looks for the state in the groups of a user
// control's content, of a control's template root, and of the control itself. Entering a state stops
// the storyboard of the group's previous state (its values come off) and begins the new state's
// storyboard at once (no transitions). Each group remembers its current state.
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public class VisualStateManager : DependencyObject
    {
        public static readonly DependencyProperty VisualStateGroupsProperty =
            DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), new PropertyMetadata(null));

        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = obj.GetValue(VisualStateGroupsProperty) as IList;
            if (groups == null)
            {
                groups = new VisualStateGroupCollection(obj);
                obj.SetValue(VisualStateGroupsProperty, groups);
            }
            return groups;
        }

        /// <summary>
        /// useTransitions is ignored and a state is entered at once; Silverlight plays the group's
        /// VisualTransitions when it is true.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            var userControl = control as UserControl;
            FrameworkElement[] holders =
            {
                userControl != null ? userControl.Content as FrameworkElement : null,
                control.TemplateRoot,
                control
            };
            foreach (FrameworkElement holder in holders.Where(h => h != null))
            {
                var groups = holder.GetValue(VisualStateGroupsProperty) as IList;
                if (groups == null)
                {
                    continue;
                }
                foreach (VisualStateGroup group in groups)
                {
                    VisualState state = group.States.Cast<VisualState>().FirstOrDefault(s => s.Name == stateName);
                    if (state != null)
                    {
                        group.GoTo(state, holder);
                        return true;
                    }
                }
            }
            return false;
        }

        private sealed class VisualStateGroupCollection : Collection<VisualStateGroup>
        {
            private readonly FrameworkElement owner;

            internal VisualStateGroupCollection(FrameworkElement owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, VisualStateGroup item)
            {
                base.InsertItem(index, item);
                item.InheritanceContext = owner;
            }
        }
    }

    public sealed class VisualStateGroup : DependencyObject
    {
        private readonly Collection<VisualState> states = new Collection<VisualState>();

        public string Name { get; set; }

        public IList States
        {
            get { return states; }
        }

        public VisualState CurrentState { get; private set; }

        internal void GoTo(VisualState state, FrameworkElement scope)
        {
            if (CurrentState == state)
            {
                return;
            }
            if (CurrentState != null && CurrentState.Storyboard != null)
            {
                CurrentState.Storyboard.Stop();
            }
            CurrentState = state;
            if (state.Storyboard != null)
            {
                state.Storyboard.Apply(scope);
            }
        }
    }

    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }

        public Storyboard Storyboard { get; set; }
    }
}
