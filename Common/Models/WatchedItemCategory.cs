/*
 * Category reference inside a channel entry, holding only the numeric category id.
 */
namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class WatchedItemCategory
    {
        public int id { get; set; }
    }
}
