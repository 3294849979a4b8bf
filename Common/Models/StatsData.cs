/*
 * Playback statistics record with every value kept as a string; the debugger shows content name,
 * outgoing data and transmission quality.
 */
using System.Diagnostics;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    [DebuggerDisplay("({contentName}) - {dataOut} - {transmissionQuality}")]
    public class StatsData
    {
        public string session { get; set; }
        public string networkType { get; set; }
        public string dataIn { get; set; }
        public string dataOut { get; set; }
        public string contentName { get; set; }
        public string transmissionQuality { get; set; }
        public string bufferingNumber { get; set; }
        public string latitude { get; set; }
        public string longtitude { get; set; }
        public string rand { get; set; }

        /// <summary>
        /// The log text covers only content, incoming data, transmission quality and buffering
        /// count; session, network type, position and rand are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "content: {0}/dataIn: {1}/transmissionQuality: {2}/bufferingNumber: {3}",
                contentName,
                dataIn,
                transmissionQuality,
                bufferingNumber);
        }
    }
}
