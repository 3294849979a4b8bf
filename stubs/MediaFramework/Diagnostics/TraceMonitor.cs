// Stand-in for the Silverlight Media Framework (diagnostics): where the media plugins report their
// trace events. The stand-in plugin downloads nothing, so it never runs short of data and never
// reports a rebuffering: the event is never raised here.
using System;
using Microsoft.SilverlightMediaFramework.Plugins.SmoothStreaming;

namespace Microsoft.SilverlightMediaFramework.Diagnostics
{
    public static class TraceMonitor
    {
        public static event Action<SmoothStreamingEvent> ReportTraceEvent;
    }
}
