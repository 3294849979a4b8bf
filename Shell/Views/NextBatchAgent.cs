/*
 * Converts Smooth Streaming monitoring log batches into stats records saved through the
 * DataService. A trace-event handler counts underflow rebuffers. LogBatchAsync resets the counters
 * whenever a batch contains a video-start log, then spreads the bytes downloaded since the last
 * reported batch evenly over the batch's quality logs for the current start log. The rebuffer
 * count goes into each record and is cleared after saving, and both return paths raise
 * LogBatchCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using Microsoft.SilverlightMediaFramework.Diagnostics;
using Microsoft.SilverlightMediaFramework.Logging;
using Microsoft.SilverlightMediaFramework.Plugins.Monitoring.Logs;
using Microsoft.SilverlightMediaFramework.Plugins.SmoothStreaming;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Shell.Views
{
    public class NextBatchAgent : IBatchAgent
    {
        public event EventHandler<LogBatchCompletedEventArgs> LogBatchCompleted;

        public NextBatchAgent()
        {
            TraceMonitor.ReportTraceEvent += onReportTraceEvent;
            this.dataService = ServiceLocator.Current.GetInstance<DataService>();
        }

        private void onReportTraceEvent(SmoothStreamingEvent obj)
        {
            // Only underflow rebuffers are counted; all other trace events are ignored.
            if("RebufferingDueToUnderflow".Equals(obj.Data1))
            {
                this.rebufferCount++;
            }
        }

        public bool LogBatchAsync(Batch batch)
        {
            List<Log> startLogs = batch.Logs.Where(item => item is VideoStartLog).Select(item => item).ToList();
            if (startLogs.Any())
            {
                this.previousBytes = 0;
                this.rebufferCount = 0;
                // The last start log in the batch wins, and its RelatedLogId picks which quality
                // logs are reported until another start log arrives.
                this.logId = startLogs.LastOrDefault().RelatedLogId;
            }

            var vlogs = batch.Logs.Where(item => item is VideoQualityLog && item.RelatedLogId.Equals(logId)).Select(item => item).ToList();

            // When no quality logs match, previousBytes is left unchanged, so those bytes are
            // added to the next reported batch.
            if (!vlogs.Any())
            {
                this.LogBatchCompleted(this, new LogBatchCompletedEventArgs(null, batch));
                return true;
            }

            long currentbytes = 0;
            if (SmoothStreamingMediaPlugin.MediaElementLastInstance != null)
            {
                currentbytes = SmoothStreamingMediaPlugin.MediaElementLastInstance.TotalBytesDownloaded;
            }

            // Example: 5,000,000 bytes downloaded now against 3,000,000 last time gives a delta of
            // 2,000,000.
            long deltaBytes = currentbytes - this.previousBytes;
            this.previousBytes = currentbytes;

            vlogs.ForEach(item =>
            {
                VideoQualityLog smoothlog = item as VideoQualityLog;

                if (!item.RelatedLogId.Equals(this.logId))
                {
                    return;
                }

                // Integer division splits the delta, so 2,000,000 bytes over 3 logs gives 666,666
                // bytes per record.
                this.dataService.SaveStats(new StatsData
                {
                    networkType = "desktop",
                    dataIn = (deltaBytes / vlogs.Count).ToString(),
                    dataOut = 0.ToString(),
                    contentName = this.dataService.GetWatchedItemsByManifest(smoothlog.VideoUrl).ToString(),
                    transmissionQuality = smoothlog.BitRate.ToString(),
                    bufferingNumber = this.rebufferCount.ToString(),
                    latitude = 0.ToString(),
                    longtitude = 0.ToString()
                });
            });

            // Cleared so that the next batch counts only rebuffers that happen after this one.
            this.rebufferCount = 0;

            this.LogBatchCompleted(this, new LogBatchCompletedEventArgs(null, batch));
            return true;
        }

        private int rebufferCount;

        private DataService dataService;

        private long previousBytes;

        /// <summary>
        /// Null until a batch containing a start log has been processed.
        /// </summary>
        private Guid? logId;
    }
}
