// Stand-in for the Silverlight Media Framework (player): the adaptive-streaming media plugin the
// player loads for a source. It downloads nothing: while playing, the bytes it reports as
// downloaded grow with playing time at a constant bit rate. The last plugin loaded is kept in
// MediaElementLastInstance, where the program reads the byte count for its statistics.
using System.Diagnostics;

namespace Microsoft.SilverlightMediaFramework.Plugins.SmoothStreaming
{
    public class SmoothStreamingMediaPlugin
    {
        // Bits per second of the one quality level the stand-in plays.
        internal const long BitRate = 2000000;

        private readonly Stopwatch playingTime = new Stopwatch();

        internal SmoothStreamingMediaPlugin()
        {
            MediaElementLastInstance = this;
        }

        public static SmoothStreamingMediaPlugin MediaElementLastInstance { get; private set; }

        // Set by the program for a protected stream; none for an open one.
        public LicenseAcquirer LicenseAcquirer { get; set; }

        public long TotalBytesDownloaded
        {
            get { return BitRate / 8 * playingTime.ElapsedMilliseconds / 1000; }
        }

        internal void Play()
        {
            playingTime.Start();
        }

        internal void Stop()
        {
            playingTime.Stop();
        }
    }

    // A trace event of the plugin; Data1 names what happened (e.g. "RebufferingDueToUnderflow").
    public class SmoothStreamingEvent
    {
        public string Data1 { get; }
    }
}
