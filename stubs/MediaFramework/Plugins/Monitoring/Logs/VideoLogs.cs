// Stand-in for the Silverlight Media Framework (monitoring logs): the start log a player raises
// when it starts playing a source and the quality logs it raises while it plays.
using System;
using Microsoft.SilverlightMediaFramework.Logging;

namespace Microsoft.SilverlightMediaFramework.Plugins.Monitoring.Logs
{
    public class VideoStartLog : Log
    {
        public VideoStartLog(Guid relatedLogId)
            : base(relatedLogId)
        {
        }
    }

    public class VideoQualityLog : Log
    {
        public VideoQualityLog(Guid relatedLogId, string videoUrl, long bitRate)
            : base(relatedLogId)
        {
            VideoUrl = videoUrl;
            BitRate = bitRate;
        }

        public string VideoUrl { get; private set; }

        // Bits per second.
        public long BitRate { get; private set; }
    }
}
