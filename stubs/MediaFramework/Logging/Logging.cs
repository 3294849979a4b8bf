// Stand-in for the Silverlight Media Framework (logging): the logs a player raises, the log agents
// that take them (registered in Logger.LogAgents), and the batches a batching agent hands on.
using System;
using System.Collections.Generic;

namespace Microsoft.SilverlightMediaFramework.Logging
{
    public interface ILogAgent
    {
        void LogEntry(Log log);
    }

    // The agents every player hands its logs to.
    public static class Logger
    {
        public static readonly List<ILogAgent> LogAgents = new List<ILogAgent>();
    }

    public abstract class Log
    {
        // Logs of one playback share this id.
        protected Log(Guid relatedLogId)
        {
            RelatedLogId = relatedLogId;
        }

        public Guid? RelatedLogId { get; private set; }
    }

    public class Batch
    {
        public Batch(IEnumerable<Log> logs)
        {
            Logs = new List<Log>(logs);
        }

        public IEnumerable<Log> Logs { get; private set; }
    }

    public interface IBatchAgent
    {
        event EventHandler<LogBatchCompletedEventArgs> LogBatchCompleted;

        // False when the agent does not take the batch.
        bool LogBatchAsync(Batch batch);
    }

    public class LogBatchCompletedEventArgs : EventArgs
    {
        public LogBatchCompletedEventArgs(Exception error, Batch batch)
        {
            Error = error;
            Batch = batch;
        }

        public Exception Error { get; private set; }

        public Batch Batch { get; private set; }
    }
}
