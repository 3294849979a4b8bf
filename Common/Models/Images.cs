/*
 * Pairs an image URL with its decoded writable bitmap.
 */
using System.Windows.Media.Imaging;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class Images
    {
        public WriteableBitmap DataStream { get; set; }

        public string Url { get; set; }
    }
}
