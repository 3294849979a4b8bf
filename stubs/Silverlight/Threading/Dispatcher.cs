// Stand-in for the Silverlight 5 runtime: the UI thread's dispatcher.
// One thread runs queued work in order; a SynchronizationContext posts to it so that
// 'await' returns to the UI thread. The host makes the thread and runs the loop.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherOperation
    {
        internal DispatcherOperation(Delegate method, object[] args)
        {
            Method = method;
            Args = args;
        }

        internal Delegate Method { get; private set; }

        internal object[] Args { get; private set; }
    }

    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher current;

        private readonly Queue<DispatcherOperation> queue = new Queue<DispatcherOperation>();
        private readonly Thread thread;
        private bool shutdown;
        private bool executing;
        private DateTime lastActivity = DateTime.UtcNow;

        /// <summary>
        /// Silverlight's Dispatcher has no public constructor. Here the constructing thread becomes
        /// the thread that CheckAccess accepts, and each new instance replaces Main, that thread's
        /// current dispatcher and its SynchronizationContext.
        /// </summary>
        public Dispatcher()
        {
            thread = Thread.CurrentThread;
            current = this;
            Main = this;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
        }

        // The UI thread's dispatcher (the host creates one per run).
        public static Dispatcher Main { get; private set; }

        internal static Dispatcher CurrentOrMain
        {
            get { return current ?? Main; }
        }

        // Raised on the UI thread when queued work throws; Application turns it into UnhandledException.
        public static event EventHandler<UnhandledExceptionEventArgs> UnhandledException;

        // True once the run ended: the loop runs nothing more.
        internal bool HasShutdownStarted
        {
            get
            {
                lock (queue)
                {
                    return shutdown;
                }
            }
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == thread;
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            return BeginInvoke((Delegate)a);
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            var operation = new DispatcherOperation(d, args);
            lock (queue)
            {
                queue.Enqueue(operation);
                Monitor.PulseAll(queue);
            }
            return operation;
        }

        // Runs queued work until InvokeShutdown; waits while the queue is empty.
        public void Run()
        {
            while (true)
            {
                DispatcherOperation operation;
                lock (queue)
                {
                    while (queue.Count == 0 && !shutdown)
                    {
                        Monitor.Wait(queue);
                    }
                    if (shutdown)
                    {
                        return;
                    }
                    operation = queue.Dequeue();
                    executing = true;
                }
                Execute(operation);
                lock (queue)
                {
                    executing = false;
                    lastActivity = DateTime.UtcNow;
                }
            }
        }

        // For the host: nothing is queued or running, and nothing ran for the given time.
        internal bool IsIdleFor(TimeSpan quiet)
        {
            lock (queue)
            {
                return queue.Count == 0 && !executing && DateTime.UtcNow - lastActivity >= quiet;
            }
        }

        /// <summary>
        /// Silverlight's Dispatcher has neither Run nor InvokeShutdown. Here shutdown makes Run
        /// return at its next check even with work still queued, and later BeginInvoke calls still
        /// enqueue without error but never run.
        /// </summary>
        public void InvokeShutdown()
        {
            lock (queue)
            {
                shutdown = true;
                Monitor.PulseAll(queue);
            }
        }

        private static void Execute(DispatcherOperation operation)
        {
            try
            {
                operation.Method.DynamicInvoke(operation.Args);
            }
            catch (Exception e)
            {
                Exception inner = e is Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                if (UnhandledException == null)
                {
                    throw;
                }
                UnhandledException(null, new UnhandledExceptionEventArgs(inner, false));
            }
        }
    }

    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            dispatcher.BeginInvoke(new Action(() => d(state)));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (dispatcher.CheckAccess())
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                }));
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
