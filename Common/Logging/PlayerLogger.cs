/*
 * Collects timestamped byte-count samples published through DataDownloadedViewEvent and, on a
 * 30-second timer, computes the bytes received over the latest five-second window and then
 * discards all samples. Start subscribes to the event and creates the timer. Stop disposes the
 * timer, unsubscribes and clears the list, so Stop must come after Start or the null timer throws.
 * The aggregator callback and the timer callback can run on different threads, so every read or
 * write of the sample list happens inside a lock on threadLocker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Common.Logging.Events;

namespace RenbeRia.Silverlight.Play.Common.Logging
{
    public class PlayerLogger
    {
        private IEventAggregator eventAggregator;
        private SubscriptionToken dataDownloadedViewEventToken;
        private Timer timer;

        private string logServiceUrl = "api.stats.example/stat/save.stat?session={0}&dataIn={1}&dataOut=02&contentName={2}&transmissionQuality={3}&bufferingNumber={4}&latitude=0&longtitude=0&randstr={5}";
        private readonly object threadLocker = new object();
        private List<BytesDownloadedEntry> bytesDownloadedEntries = new List<BytesDownloadedEntry>();
        /// <summary>
        /// The timer's due time and interval in milliseconds: 30 seconds gives 30000.
        /// </summary>
        private long period = (long)TimeSpan.FromSeconds(30).TotalMilliseconds;
        /// <summary>
        /// Width of the window measured back from the newest sample's time.
        /// </summary>
        private TimeSpan measureInterval = TimeSpan.FromSeconds(5);

        [ImportingConstructor]
        private PlayerLogger(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
        }

        public void Start()
        {
            lock (threadLocker)
            {
                SubscribeAll();
                // The first callback fires one period after Start and then once every period on a
                // thread-pool thread, which is why SendLog takes the same lock.
                timer = new Timer(SendLog, null, period, period);

            }
        }

        public void Stop()
        {
            lock (threadLocker)
            {
                timer.Dispose();
                UnsubscribeAll();
                bytesDownloadedEntries.Clear();
            }
        }

        private void SendLog(object state)
        {
            lock (threadLocker)
            {
                GetBytesCountForLog();
                bytesDownloadedEntries.Clear();
            }
        }

        private long GetBytesCountForLog()
        {
            // At least two samples are needed to form a difference, so an empty or single-sample
            // list yields 0.
            if (bytesDownloadedEntries.Count < 2) return 0;

            // Samples are appended in arrival order, so the last entry is the newest.
            var maxElement = bytesDownloadedEntries.LastOrDefault();

            var fromDate = maxElement.MeasureDate - measureInterval;

            // Picks the last sample strictly older than the cutoff; when every sample lies inside
            // the window the oldest sample is taken.
            var minElement = bytesDownloadedEntries.LastOrDefault(fitem => fitem.MeasureDate < fromDate) ?? bytesDownloadedEntries.First();

            // Treats each published value as a running total. Example: samples (t=0, 1000), (t=3,
            // 1500), (t=8, 4000), (t=12, 6000) give cutoff t=7 and baseline t=3, so the result is
            // 6000 - 1500 = 4500.
            return maxElement.BytesDownloaded - minElement.BytesDownloaded;
        }

        private void SubscribeAll()
        {
            dataDownloadedViewEventToken = eventAggregator.GetEvent<DataDownloadedViewEvent>().Subscribe(BytesDownloaded);
        }

        private void UnsubscribeAll()
        {
            eventAggregator.GetEvent<DataDownloadedViewEvent>().Unsubscribe(dataDownloadedViewEventToken);
        }

        private void BytesDownloaded(long bytesDownloaded)
        {
            lock (threadLocker)
            {
                // DateTime.Now stamps the time the event arrives, not the time the bytes were
                // counted.
                bytesDownloadedEntries.Add(new BytesDownloadedEntry()
                {
                    MeasureDate = DateTime.Now,
                    BytesDownloaded = bytesDownloaded
                });
            }
        }
    }
}
