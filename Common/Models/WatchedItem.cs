/*
 * Channel or content entry read from the channel list JSON. Integer flags hasBlackout, isDemo and
 * isRecommended are exposed as bools true for any positive value, and the numeric type maps to
 * ContentType the same way as in Category. It also carries its packages and the ids of its
 * categories.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    [DebuggerDisplay("({channelid}) {name} - {categories.Count}")]
    public class WatchedItem
    {
        public int channelid { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int isRecommended { get; set; }
        public int displayOrder { get; set; }
        public string logoLink { get; set; }
        public string grabLink { get; set; }
        public string streamXmlLink { get; set; }
        public int type { get; set; }
        public int hasBlackout { get; set; }
        public bool IsBlackout()
        {
            return hasBlackout > 0;
        }

        public int isDemo {get;set;}

        public bool IsDemo
        {
            get
            {
                return isDemo > 0;
            }
        }

        public List<Package> package { get; set; }

        public List<WatchedItemCategory> categories {get;set;}

        /// <summary>
        /// Converts each category's numeric id to text, so ids 5 and 12 give "5" and "12"; a new
        /// list is built on every read and categories must not be null.
        /// </summary>
        public List<string> CategoriesId
        {
            get
            {
                return categories.Select(cat => cat.id.ToString()).ToList();
            }
        }

        public ContentType ContentType
        {
            get
            {
                // Types other than 1 to 3 fall back to LIVE.
                switch (type)
                {
                    case 1:
                        return ContentType.LIVE;
                    case 2:
                        return ContentType.VOD;
                    case 3:
                        return ContentType.CAM;
                    default:
                        return ContentType.LIVE;
                }

            }
        }

        public bool IsRecommended
        {
            get
            {
                return isRecommended > 0;
            }
        }
    }
}
