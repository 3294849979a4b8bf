/*
 * Holds settings entries: ConfigItem is a named flag for special channel visibility, ConfigItem2
 * is a generic name/value pair, and the constants are setting names.
 */
using RenbeRia.Silverlight.Play.Common.Services;
using Wintellect.Sterling.Database;
namespace RenbeRia.Silverlight.Play.Common.Storage
{
    public class ConfigItem
    {
        public const string SpecialChannelHidden = "SpecialChannelHidden";

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool SpacialChannelVisible { get; set; }

        /// <summary>
        /// Name defaults to the SpecialChannelHidden constant until it is set.
        /// </summary>
        private string _name = SpecialChannelHidden;
    }

    public class ConfigItemsNames
    {
        public const string StartWithFav = "StartWithFav";
    }

    public class ConfigItem2
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
