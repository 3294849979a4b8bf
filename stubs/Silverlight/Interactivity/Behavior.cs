// Stand-in for Blend's System.Windows.Interactivity: behaviours. A behaviour attached to an element
// gets it as AssociatedObject and OnAttached runs.

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        private DependencyObject associatedObject;

        protected DependencyObject AssociatedObject
        {
            get { return associatedObject; }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        internal void Attach(DependencyObject element)
        {
            associatedObject = element;
            OnAttached();
        }
    }

    public abstract class Behavior<T> : Behavior
        where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
