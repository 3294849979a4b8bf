// Stand-in for the Silverlight 5 runtime: bitmaps. No image is decoded: a bitmap keeps where it
// comes from (UriSource) and the bytes it was given (SetSource); a WriteableBitmap made from another
// bitmap keeps its bytes.
using System.IO;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        // The encoded image as read by SetSource (null when the bitmap comes from a URI).
        internal byte[] Bytes { get; set; }

        public void SetSource(Stream streamSource)
        {
            var buffer = new MemoryStream();
            streamSource.CopyTo(buffer);
            Bytes = buffer.ToArray();
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            Bytes = source.Bytes;
        }
    }
}
