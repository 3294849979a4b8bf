/*
 * Holds one programme-guide entry for a channel: its time span, title, blackout flag and three
 * description variants, plus read-only text properties derived from them.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.Models {
    public class EpgEntry {
        public int ChannelId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Title { get; set; }
        public string Description {
            get {
                // Returns the first non-empty of long, middle and short; with long empty and
                // middle "News" it gives "News", and with all three empty it gives an empty string
                // rather than null.
                return !String.IsNullOrEmpty(this.LongDescription) ?
                    this.LongDescription :
                    !String.IsNullOrEmpty(this.MiddleDescription) ?
                        this.MiddleDescription : !String.IsNullOrEmpty(this.ShortDescription) ?
                            this.ShortDescription : String.Empty;
            }
        }
        /// <summary>
        /// Formatted with the current culture's short time pattern, as is EndShortTime.
        /// </summary>
        public string BeginShortTime { get { return StartTime.ToShortTimeString(); } }
        public string LongDescription { get; set; }
        public string EndShortTime { get { return EndTime.ToShortTimeString(); } }
        public string MiddleDescription { get; set; }
        public string ShortDescription { get; set; }
        public bool IsBlackout { get; set; }
    }
}
