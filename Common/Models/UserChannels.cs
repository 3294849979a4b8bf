/*
 * Channel list reply; IsError is true for any non-empty error string, independent of channeldata.
 */
using System.Collections.Generic;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class UserChannels
    {
        public List<WatchedItem> channeldata { get; set; }

        public string error;

        public bool IsError()
        {
            return !string.IsNullOrEmpty(error);
        }
    }
}
