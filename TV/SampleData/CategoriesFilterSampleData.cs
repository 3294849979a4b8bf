/*
 * Supplies design-time sample data for the category filter: a context object whose constructor
 * builds three categories, each with an icon loaded from an embedded resource and turned into a
 * WriteableBitmap.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace RenbeRia.Silverlight.Play.TV.SampleData
{
    public class CategoriesFilterSampleData
    {
        public WriteableBitmap Image { get; set; }
        public string          CategoryId { get; set; }
        public bool            IsSelected { get; set; }
        public string          Name { get; set; }
    }
    public class CategoriesFilterSampleDataContext
    {
        private System.Collections.Generic.IList<CategoriesFilterSampleData> _categories;
        public static WriteableBitmap GetWriteableImage(string url)
        {
            // The path is appended to the assembly component prefix, so url must start with a
            // slash; for example "/SampleData/x.png" becomes
            // "RenbeRia.Silverlight.Play.TV;component/SampleData/x.png".
            StreamResourceInfo sri = Application.GetResourceStream(new global::System.Uri("RenbeRia.Silverlight.Play.TV;component" + url, global::System.UriKind.Relative));
            var mediaForegroundImage = new BitmapImage();
            mediaForegroundImage.SetSource(sri.Stream);
            return new WriteableBitmap(mediaForegroundImage);
        }
        public CategoriesFilterSampleDataContext()
        {
            // All three entries share CategoryId "1", and only the second is marked selected.
            _categories = new System.Collections.Generic.List<CategoriesFilterSampleData>()
            {
                new CategoriesFilterSampleData{ CategoryId = "1", Image = GetWriteableImage("/SampleData/kat-live-hd-on-40x40.png"),               IsSelected = false, Name="Film"     },
                new CategoriesFilterSampleData{ CategoryId = "1", Image = GetWriteableImage("/SampleData/kat-vod-filmy-akcji-on-40x40.png"),      IsSelected = true,  Name="Dokument" },
                new CategoriesFilterSampleData{ CategoryId = "1", Image = GetWriteableImage("/SampleData/kat-vod-najpopularniejsze-on-40x40.png"),IsSelected = false, Name="Dzieci"   }
            };
            // Categories is publicly settable, so replacing it later leaves _categories pointing
            // at this original list.
            Categories = _categories;
        }
        public System.Collections.Generic.IList<CategoriesFilterSampleData> Categories { get; set; }
    }
}
