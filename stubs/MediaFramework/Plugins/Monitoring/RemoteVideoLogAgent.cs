// Stand-in for the Silverlight Media Framework (monitoring): the log agent that batches the logs
// it is given and hands each batch to the configured batch agent. Logs are collected for 10 seconds
// from the first one queued; then all queued logs go out as one batch, on the UI thread. A batch the
// batch agent refuses or completes with an error is queued again for the next batch.
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Microsoft.SilverlightMediaFramework.Logging;

namespace Microsoft.SilverlightMediaFramework.Plugins.Monitoring
{
    public class BatchingConfig
    {
        public IBatchAgent BatchAgent { get; set; }
    }

    public class RemoteVideoLogAgent : ILogAgent
    {
        private static readonly TimeSpan BatchInterval = TimeSpan.FromSeconds(10);

        private readonly BatchingConfig config;
        private readonly List<Log> queue = new List<Log>();
        private DispatcherTimer timer;

        public RemoteVideoLogAgent(BatchingConfig config)
        {
            this.config = config;
            config.BatchAgent.LogBatchCompleted += OnLogBatchCompleted;
        }

        public void LogEntry(Log log)
        {
            queue.Add(log);
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Interval = BatchInterval;
                timer.Tick += OnTimerTick;
            }
            if (!timer.IsEnabled)
            {
                timer.Start();
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            timer.Stop();
            if (queue.Count == 0)
            {
                return;
            }
            var batch = new Batch(queue);
            queue.Clear();
            if (!config.BatchAgent.LogBatchAsync(batch))
            {
                Requeue(batch);
            }
        }

        private void OnLogBatchCompleted(object sender, LogBatchCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Requeue(e.Batch);
            }
        }

        private void Requeue(Batch batch)
        {
            queue.InsertRange(0, batch.Logs);
            timer.Start();
        }
    }
}
