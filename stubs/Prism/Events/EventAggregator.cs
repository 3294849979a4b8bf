// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events): the event aggregator and its
// publish/subscribe events. GetEvent<T> keeps one event object per type. Publish delivers to each
// subscriber whose filter accepts the payload: PublisherThread at once, UIThread posted to the UI
// dispatcher (so it runs later, even when published on the UI thread), BackgroundThread on the
// thread pool. Subscribers are held strongly (keepSubscriberReferenceAlive changes nothing)
// until Unsubscribe.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class SubscriptionToken
    {
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            var subscription = new Subscription(action, threadOption, filter ?? (payload => true));
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        /// <summary>
        /// This stub removes subscriptions only by token; Prism 4 also offers Unsubscribe by the
        /// subscribed action and Contains checks by action or token.
        /// </summary>
        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        public virtual void Publish(TPayload payload)
        {
            List<Subscription> current;
            lock (subscriptions)
            {
                current = new List<Subscription>(subscriptions);
            }
            foreach (Subscription subscription in current)
            {
                if (subscription.Filter(payload))
                {
                    Deliver(subscription, payload);
                }
            }
        }

        private static void Deliver(Subscription subscription, TPayload payload)
        {
            Action<TPayload> action = subscription.Action;
            switch (subscription.ThreadOption)
            {
                case ThreadOption.UIThread:
                    Dispatcher dispatcher = Deployment.Current.Dispatcher;
                    if (dispatcher == null)
                    {
                        throw new InvalidOperationException("A UIThread subscriber needs the UI thread's Dispatcher: create it before publishing.");
                    }
                    dispatcher.BeginInvoke(new Action(() => action(payload)));
                    break;
                case ThreadOption.BackgroundThread:
                    // Like a background worker: an exception stays on the worker and is dropped.
                    Task.Run(() => action(payload));
                    break;
                default:
                    action(payload);
                    break;
            }
        }

        private class Subscription
        {
            public Subscription(Action<TPayload> action, ThreadOption threadOption, Predicate<TPayload> filter)
            {
                Action = action;
                ThreadOption = threadOption;
                Filter = filter;
                Token = new SubscriptionToken();
            }

            public Action<TPayload> Action { get; private set; }

            public ThreadOption ThreadOption { get; private set; }

            public Predicate<TPayload> Filter { get; private set; }

            public SubscriptionToken Token { get; private set; }
        }
    }
}
