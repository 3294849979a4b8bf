namespace RenbeRia.Silverlight.Play.Common.Models
{
    /// <summary>
    /// Values match the numeric type codes sent for categories and channels.
    /// </summary>
    public enum ContentType
    {
        LIVE = 1,
        VOD = 2,
        CAM = 3
    }
}
