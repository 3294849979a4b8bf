// Stand-in for Rx's Silverlight dispatcher scheduler (System.Reactive.Linq.DispatcherObservable):
// ObserveOnDispatcher delivers each notification on the UI thread, in order, through the UI
// thread's dispatcher (as known when the subscription is made).
using System.Windows.Threading;

namespace System.Reactive.Linq
{
    public static class DispatcherObservable
    {
        public static IObservable<TSource> ObserveOnDispatcher<TSource>(this IObservable<TSource> source)
        {
            return Observable.Create<TSource>(observer =>
            {
                Dispatcher dispatcher = Dispatcher.Main;
                if (dispatcher == null)
                {
                    return source.Subscribe(observer);
                }
                return source.ObserveOn(new DispatcherSynchronizationContext(dispatcher)).Subscribe(observer);
            });
        }
    }
}
