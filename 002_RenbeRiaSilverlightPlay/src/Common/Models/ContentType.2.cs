namespace RenbeRia.Silverlight.Play.Common.Models
{
    /// <summary>
    /// Kind of content being shown; NONE marks no selection.
    /// </summary>
    public enum ContentType
    {
        LIVE,
        VOD,
        CAM,
        NONE
    }

    /// <summary>
    /// Explicit values keep the numeric codes fixed if members are reordered.
    /// </summary>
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
