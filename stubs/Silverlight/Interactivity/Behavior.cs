// Stand-in for Blend's System.Windows.Interactivity: behaviours. A behaviour added to an element's
// Interaction.Behaviors (XAML: <i:Interaction.Behaviors>) is attached to it: AssociatedObject is set
// and OnAttached runs; removing it runs OnDetaching.
using System.Collections.ObjectModel;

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

        internal void Detach()
        {
            OnDetaching();
            associatedObject = null;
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

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }

    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }

        protected override void RemoveItem(int index)
        {
            Behavior item = this[index];
            base.RemoveItem(index);
            item.Detach();
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(owner);
        }

        protected override void ClearItems()
        {
            var items = new Behavior[Count];
            CopyTo(items, 0);
            base.ClearItems();
            foreach (Behavior item in items)
            {
                item.Detach();
            }
        }
    }
}
