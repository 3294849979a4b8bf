namespace RenbeRia.Silverlight.Play.Common.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Interactivity;
    using Microsoft.Practices.Prism.Events;
    using CommonServiceLocator;
    using RenbeRia.Silverlight.Play.Common.Events;

    public class ResizeControlBehavior : Behavior<FrameworkElement>
    {
        private IEventAggregator eventAggregator;

        /// <summary>
        /// The subscription is made at construction, before OnAttached, so an event can arrive
        /// while AssociatedObject is still null.
        /// </summary>
        public ResizeControlBehavior()
        {
            this.eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            this.eventAggregator.GetEvent<ResizeControlEvent>().Subscribe(this.resizeControl);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
        }
        
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        private double Height { get; set; }

        private double Width { get; set; }

        public void resizeControl(bool resize)
        {
            var fe = this.AssociatedObject;

            // Only true acts on an attached element: the current size is kept in Width/Height and
            // the element is collapsed to 0 by 0; false, or no element, changes nothing.
            if (resize && fe != null)
            {
                this.Width = fe.Width;
                this.Height = fe.Height;
                fe.Height = 0;
                fe.Width = 0;
            }
        }
    }
}
