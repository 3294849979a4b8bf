using System;
using Wintellect.Sterling.Serialization;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    /// <summary>
    /// Schedule entry stored with Sterling.
    /// </summary>
    public class CalendarItem
    {
        private string id;

        public string Id
        {
            // The key is always built from channel and short start date and time, so a value
            // assigned to Id is kept but never returned; two items on one channel at the same
            // short time on one day share a key.
            get { return string.Format("{0}_{1}_{2}", ChannelId, StartTime.ToShortDateString(), StartTime.ToShortTimeString()); }
            set { id = value; }
        }
        public DateTime StartTime { get; set; }
        public DateTime StopTime { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public string ChannelId { get; set; }
        /// <summary>
        /// Not persisted by Sterling, so it must be filled again after loading.
        /// </summary>
        [SterlingIgnore()]
        public string ChannelName { get; set; }
    }
}
