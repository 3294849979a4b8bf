/*
 * Enumerations for content kind and package tier; the ContentType numbers match the type codes
 * read by Category and WatchedItem.
 */
namespace RenbeRia.Silverlight.Play.Common.Models
{
    public enum ContentType
    {
        LIVE = 1,
        VOD = 2,
        CAM = 3,
        NONE
    }

    public enum PACKAGE_CATEGORY
    {
        BASIC = 0,
        EXTENDED = 1,
        FULL = 2,
        XXX = 3,
        DATA = 4,
        NONE = 5
    }
}
