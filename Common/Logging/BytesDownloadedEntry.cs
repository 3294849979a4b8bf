/*
 * Pairs a measurement time with a downloaded byte count; PlayerLogger keeps a list of these
 * samples.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.Logging
{
    internal class BytesDownloadedEntry
    {
        public DateTime MeasureDate { get; set; }
        public long BytesDownloaded { get; set; }
    }
}
