/*
 * Favourite entry holding only a numeric id and a title.
 */
namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class FavItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
