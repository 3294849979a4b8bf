/*
 * Builds fixed design-time data for the TV item list. SampleDisplayObject holds one row's titles,
 * images, category icon paths and a downloading flag. SampleDisplayContext and
 * SampleDisplayContext2 fill a SampleDisplayObjectCollection in their constructors and expose it
 * through read-only properties. Grab images are decoded from resources embedded in the TV assembly
 * through GetWriteableImage, so constructing either context reads those resource streams at once.
 * The constructors are the only places in the shown code that add entries.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace RenbeRia.Silverlight.Play.TV.SampleData
{
    public class SampleDisplayObject
    {
        /// <summary>
        /// Same embedded-resource loader as the categories sample; url must begin with "/".
        /// </summary>
        public static WriteableBitmap GetWriteableImage(string url)
        {
            // The relative URI names the embedded resource as assembly;component plus the path, so
            // "/SampleData/4fun_stream-grab.jpg" becomes
            // "RenbeRia.Silverlight.Play.TV;component/SampleData/4fun_stream-grab.jpg".
            StreamResourceInfo sri = Application.GetResourceStream(new global::System.Uri("RenbeRia.Silverlight.Play.TV;component" + url, global::System.UriKind.Relative));
            // BitmapImage decodes the resource stream, then WriteableBitmap wraps the decoded
            // pixels in a bitmap whose pixels can be edited.
            var mediaForegroundImage = new BitmapImage();
            mediaForegroundImage.SetSource(sri.Stream);
            // Each call builds new bitmap objects, so rows that share a grab path still hold
            // separate bitmaps.
            return new WriteableBitmap(mediaForegroundImage);
        }
        /// <summary>
        /// In the samples Title repeats across rows that share a channel icon, while ActualTitle
        /// differs on every row.
        /// </summary>
        public string Title                             { get; set; }
        public string ActualTitle                       { get; set; }
        public WriteableBitmap MainContentIconImage       { get; set; }
        private string _symbolContentIconImageUrl;       
        /// <summary>
        /// Only the path is kept here; the image itself is not loaded, unlike MainContentIconImage.
        /// </summary>
        public string           SymbolContentIconImageUrl    { get { return _symbolContentIconImageUrl; } set { _symbolContentIconImageUrl = value; } }
        /// <summary>
        /// The class raises no property change notification, so replacing the whole collection
        /// after binding goes unseen. Items added to the existing ObservableCollection still
        /// notify.
        /// </summary>
        public ObservableCollection<string> CategoriesImages
        {
            get { return categoriesImages; }
            set { categoriesImages = value; }
        }
        /// <summary>
        /// A plain flag with no loading logic behind it. The samples set it false only on the
        /// FILMBOX Extra entry, so both values appear in the data.
        /// </summary>
        public bool  IsDownloadingMainContentIconImage      { get; set; }
        /// <summary>
        /// Starts empty rather than null, so a binding to CategoriesImages works even when no list
        /// is set.
        /// </summary>
        private ObservableCollection<string> categoriesImages = new ObservableCollection<string>();
    }
    /// <summary>
    /// Gives the closed generic list a plain type name, because XAML cannot write generic type
    /// arguments.
    /// </summary>
    public class SampleDisplayObjectCollection : System.Collections.Generic.List<SampleDisplayObject>
    { }
    /// <summary>
    /// Design-time context for the item list: five channels, with the last three sharing the same
    /// channel icon and grab.
    /// </summary>
    public class SampleDisplayContext
    {
        /// <summary>
        /// Returns the list built by the constructor, so it is never null once construction
        /// finishes.
        /// </summary>
        public SampleDisplayObjectCollection SampleDisplayObjectCollection { get { return _collection; } }
        public SampleDisplayContext()
        {
            // Entries are added in this order, and a bound list shows them in the same order.
            var coll = new SampleDisplayObjectCollection();
            // Each entry loads its grab image at construction, so every listed resource must be
            // embedded.
            coll.Add(new SampleDisplayObject
            {
                ActualTitle = "4fun",
                Title = "4fun",
                SymbolContentIconImageUrl    = "/SampleData/icontv-4funtv.png",
                MainContentIconImage         = SampleDisplayObject.GetWriteableImage("/SampleData/4fun_stream-grab.jpg"),
                CategoriesImages            = new ObservableCollection<string> { "/SampleData/kat-live-hd-on-40x40.png", "/SampleData/kat-vod-filmy-akcji-on-40x40.png" },
                IsDownloadingMainContentIconImage = true
            });
            // This row uses its own grab and icon and carries the one false downloading flag, so
            // it differs visibly from its neighbours.
            coll.Add(new SampleDisplayObject
            {
                ActualTitle = "Detaktyw Konopka",
                Title = "FILMBOX Extra",
                SymbolContentIconImageUrl    = "/SampleData/icontv-filmbox-extra.png",     
                MainContentIconImage         = SampleDisplayObject.GetWriteableImage("/SampleData/filmboxextra_stream-grab.jpg"),
                CategoriesImages            = new ObservableCollection<string> { "/SampleData/kat-live-hd-on-40x40.png", "/SampleData/kat-vod-najpopularniejsze-on-40x40.png" },
                IsDownloadingMainContentIconImage = false
            });
            // Three category icons here against two in the earlier entries, to show rows of
            // different widths.
            coll.Add(new SampleDisplayObject
            {
                ActualTitle = "Wyścigi konne na jarmarku w Pycku",
                Title = "ATM Rozrywka",
                SymbolContentIconImageUrl    = "/SampleData/icontv-atm-rozrywka.png",      
                MainContentIconImage         = SampleDisplayObject.GetWriteableImage("/SampleData/atmrozrywka_stream-grab.jpg"),
                CategoriesImages            = new ObservableCollection<string> { "/SampleData/kat-live-hd-on-40x40.png", "/SampleData/kat-vod-najpopularniejsze-on-40x40.png", "/SampleData/kat-vod-filmy-akcji-on-40x40.png" },
                IsDownloadingMainContentIconImage = true
            });
            // The fourth and fifth rows reuse the third row's grab, icon and three category icons
            // and differ only in ActualTitle.
            coll.Add(new SampleDisplayObject
            {
                ActualTitle = "Zabawy z piłaką w ",
                Title = "ATM Rozrywka",
                SymbolContentIconImageUrl    = "/SampleData/icontv-atm-rozrywka.png",      
                MainContentIconImage         = SampleDisplayObject.GetWriteableImage("/SampleData/atmrozrywka_stream-grab.jpg"),
                CategoriesImages            = new ObservableCollection<string> { "/SampleData/kat-live-hd-on-40x40.png", "/SampleData/kat-vod-najpopularniejsze-on-40x40.png", "/SampleData/kat-vod-filmy-akcji-on-40x40.png" },
                IsDownloadingMainContentIconImage = true
            });
            // ActualTitle here repeats the second row's Title, while Title stays "ATM Rozrywka" as
            // in the two rows before it.
            coll.Add(new SampleDisplayObject
            {
                ActualTitle = "FILMBOX Extra",
                Title = "ATM Rozrywka",
                SymbolContentIconImageUrl    = "/SampleData/icontv-atm-rozrywka.png",      
                MainContentIconImage         = SampleDisplayObject.GetWriteableImage("/SampleData/atmrozrywka_stream-grab.jpg"),
                CategoriesImages            = new ObservableCollection<string> { "/SampleData/kat-live-hd-on-40x40.png", "/SampleData/kat-vod-najpopularniejsze-on-40x40.png", "/SampleData/kat-vod-filmy-akcji-on-40x40.png" },
                IsDownloadingMainContentIconImage = true
            });
            // The field is set only here; every getter returns this same list.
            _collection = coll;
        }
        /// <summary>
        /// Assigned once, at the end of the constructor, and only read through the properties
        /// below.
        /// </summary>
        private SampleDisplayObjectCollection _collection;
        /// <summary>
        /// ItemsPaged and Items return the same list, so bindings to either show identical data.
        /// </summary>
        public SampleDisplayObjectCollection ItemsPaged
        {
            get { return this.SampleDisplayObjectCollection; }
        }
        /// <summary>
        /// Returns the same list as ItemsPaged, so both properties always show the same rows.
        /// </summary>
        public SampleDisplayObjectCollection Items
        {
            get { return this.SampleDisplayObjectCollection; }
        }
    }
    /// <summary>
    /// Smaller three-item variant for views that bind only to Items.
    /// </summary>
    public class SampleDisplayContext2
    {
        public SampleDisplayObjectCollection SampleDisplayObjectCollection { get { return _collection; } }
        /// <summary>
        /// Rebuilds the first three rows of SampleDisplayContext with their own objects, so the two
        /// contexts share no instances or bitmaps.
        /// </summary>
        public SampleDisplayContext2()
        {
            // Each GetWriteableImage call below reads its resource again, so this context costs
            // three more image decodes.
            var coll = new SampleDisplayObjectCollection();
            coll.Add(new SampleDisplayObject
            {
                ActualTitle = "4fun",
                Title = "4fun",
                SymbolContentIconImageUrl    = "/SampleData/icontv-4funtv.png",
                MainContentIconImage         = SampleDisplayObject.GetWriteableImage("/SampleData/4fun_stream-grab.jpg"),
                CategoriesImages            = new ObservableCollection<string> { "/SampleData/kat-live-hd-on-40x40.png", "/SampleData/kat-vod-filmy-akcji-on-40x40.png" },
                IsDownloadingMainContentIconImage = true
            });
            // Keeps the false downloading flag from the larger context, so this list still shows
            // both states.
            coll.Add(new SampleDisplayObject
            {
                ActualTitle = "Detaktyw Konopka",
                Title = "FILMBOX Extra",
                SymbolContentIconImageUrl    = "/SampleData/icontv-filmbox-extra.png",     
                MainContentIconImage         = SampleDisplayObject.GetWriteableImage("/SampleData/filmboxextra_stream-grab.jpg"),
                CategoriesImages            = new ObservableCollection<string> { "/SampleData/kat-live-hd-on-40x40.png", "/SampleData/kat-vod-najpopularniejsze-on-40x40.png" },
                IsDownloadingMainContentIconImage = false
            });
            // Adds the only three-icon row in this variant, next to the two two-icon rows above
            // it.
            coll.Add(new SampleDisplayObject
            {
                ActualTitle = "Wyścigi konne na jarmarku w Pycku",
                Title = "ATM Rozrywka",
                SymbolContentIconImageUrl    = "/SampleData/icontv-atm-rozrywka.png",      
                MainContentIconImage         = SampleDisplayObject.GetWriteableImage("/SampleData/atmrozrywka_stream-grab.jpg"),
                CategoriesImages            = new ObservableCollection<string> { "/SampleData/kat-live-hd-on-40x40.png", "/SampleData/kat-vod-najpopularniejsze-on-40x40.png", "/SampleData/kat-vod-filmy-akcji-on-40x40.png" },
                IsDownloadingMainContentIconImage = true
            });
            // Same collection shared by SampleDisplayObjectCollection and Items.
            _collection = coll;
        }
        /// <summary>
        /// Like the field in SampleDisplayContext, it is set only in the constructor.
        /// </summary>
        private SampleDisplayObjectCollection _collection;
        /// <summary>
        /// This variant has no ItemsPaged property, so a binding to ItemsPaged finds nothing on
        /// this context.
        /// </summary>
        public SampleDisplayObjectCollection Items
        {
            get { return this.SampleDisplayObjectCollection; }
        }
    }
}
