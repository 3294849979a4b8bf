// Stand-in for the Silverlight 5 runtime: a timer that ticks on the UI thread. A thread-pool timer
// posts each tick to the UI thread's dispatcher (the one of the run that made the timer); a tick still
// waiting there is not posted twice, and a tick that arrives after Stop (or after a restart) is dropped;
// once that dispatcher has shut down (the run ended) the timer stops.
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        private readonly object gate = new object();
        private readonly Dispatcher dispatcher = Dispatcher.CurrentOrMain;
        private Timer timer;
        private int generation;
        private bool tickPending;

        public event EventHandler Tick;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; private set; }

        public void Start()
        {
            lock (gate)
            {
                StopTimer();
                IsEnabled = true;
                generation++;
                int started = generation;
                long period = Math.Max(1, (long)Interval.TotalMilliseconds);
                timer = new Timer(state => Post(started), null, period, period);
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                StopTimer();
                IsEnabled = false;
                generation++;
            }
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        private void Post(int started)
        {
            Dispatcher target = dispatcher ?? Dispatcher.Main;
            lock (gate)
            {
                if (target != null && target.HasShutdownStarted)
                {
                    StopTimer();
                    IsEnabled = false;
                    return;
                }
                if (started != generation || tickPending || target == null)
                {
                    return;
                }
                tickPending = true;
            }
            target.BeginInvoke(new Action(() => RaiseTick(started)));
        }

        private void RaiseTick(int started)
        {
            lock (gate)
            {
                tickPending = false;
                if (started != generation)
                {
                    return;
                }
            }
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
