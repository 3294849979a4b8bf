/*
 * Builds design-time sample data: three fixed entries with titles, icon paths, category image
 * paths and a bitmap read from resources in the Common assembly. All three collection properties
 * return the same list. Each bitmap is loaded while the entry is being built, so the constructor
 * depends on every listed resource being present in the assembly.
 */
namespace RenbeRia.Silverlight.Play.Common.SampleData
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Windows.Media.Imaging;
    using System.Windows.Resources;
    using System.Windows;
    using System;

    public class SampleDisplayObject
    {
        /// <summary>
        /// The url must start with a slash. "/SampleData/x.jpg" becomes
        /// "RenbeRia.Silverlight.Play.Common;component/SampleData/x.jpg".
        /// </summary>
        public static WriteableBitmap GetWriteableImage(string url)
        {
            var sri = Application.GetResourceStream(new Uri("RenbeRia.Silverlight.Play.Common;component" + url, UriKind.Relative));

            var myBitmapImage = new BitmapImage();
            // Decodes the resource stream into a BitmapImage, then wraps it in a WriteableBitmap.
            myBitmapImage.SetSource(sri.Stream);

            return new WriteableBitmap(myBitmapImage);
        }

        public string Title { get; set; }

        public string ActualTitle { get; set; }         

        public WriteableBitmap MainContentIconImage { get; set; }
        
        /// <summary>
        /// Kept as a path string, unlike MainContentIconImage, which is loaded into a bitmap up
        /// front.
        /// </summary>
        public string SymbolContentIconImageUrl { get; set; }

        /// <summary>
        /// Starts as an empty collection, so the getter returns null only if a caller assigns null.
        /// </summary>
        private ObservableCollection<string> categoriesImages = new ObservableCollection<string>();     

        public ObservableCollection<string> CategoriesImages
        {
            get
            {
                return this.categoriesImages;
            }

            set
            {
                this.categoriesImages = value;
            }
        }        

        /// <summary>
        /// Set explicitly per sample entry. Two of the three entries have it true.
        /// </summary>
        public bool IsDownloadingMainContentIconImage { get; set; }
    }

    /// <summary>
    /// An empty subclass that gives the list a named, non-generic type.
    /// </summary>
    public class SampleDisplayObjectCollection : List<SampleDisplayObject>
    { 
    }

    public class SampleDisplayContext
    {
        private SampleDisplayObjectCollection _collection;

        public SampleDisplayContext()
        {
            // This local has the same name as the field and hides it. It is copied into the field
            // at the end of the constructor.
            var _collection = new SampleDisplayObjectCollection 
            {
                new SampleDisplayObject { 
                    // In each entry, ActualTitle and Title are separate values. Only the first
                    // entry has them equal.
                    ActualTitle = "4fun", 
                    Title = "4fun", 
                    SymbolContentIconImageUrl = "/SampleData/icontv-4funtv.png",
                    MainContentIconImage = SampleDisplayObject.GetWriteableImage("/SampleData/4fun_stream-grab.jpg"), 
                    CategoriesImages = new ObservableCollection<string> { 
                        "/SampleData/kat-live-hd-on-40x40.png", 
                        "/SampleData/kat-vod-filmy-akcji-on-40x40.png",
                    }, 
                    IsDownloadingMainContentIconImage = true 
                },
                new SampleDisplayObject { 
                    ActualTitle = "Detaktyw Konopka", 
                    Title = "FILMBOX Extra", 
                    SymbolContentIconImageUrl = "/SampleData/icontv-filmbox-extra.png",
                    MainContentIconImage = SampleDisplayObject.GetWriteableImage("/SampleData/filmboxextra_stream-grab.jpg"), 
                    CategoriesImages = new ObservableCollection<string> { 
                        "/SampleData/kat-live-hd-on-40x40.png", 
                        "/SampleData/kat-vod-najpopularniejsze-on-40x40.png", 
                    }, 
                    IsDownloadingMainContentIconImage = false 
                },
                new SampleDisplayObject { 
                    ActualTitle = "Wyścigi konne na jarmarku w Pycku", 
                    Title = "ATM Rozrywka", 
                    SymbolContentIconImageUrl = "/SampleData/icontv-atm-rozrywka.png",
                    MainContentIconImage = SampleDisplayObject.GetWriteableImage("/SampleData/atmrozrywka_stream-grab.jpg"), 
                    CategoriesImages = new ObservableCollection<string> {  
                        "/SampleData/kat-live-hd-on-40x40.png", 
                        "/SampleData/kat-vod-najpopularniejsze-on-40x40.png", 
                        "/SampleData/kat-vod-filmy-akcji-on-40x40.png"
                    }, 
                    IsDownloadingMainContentIconImage = true 
                }
            };
            // Without this assignment the field would stay null and all three getters would return
            // null.
            this._collection = _collection;
        }

        public SampleDisplayObjectCollection SampleDisplayObjectCollection
        {
            get
            {
                return this._collection;
            }
        }

        /// <summary>
        /// No paging happens here. ItemsPaged and Items both return the same collection instance as
        /// SampleDisplayObjectCollection.
        /// </summary>
        public SampleDisplayObjectCollection ItemsPaged
        {
            get
            {
                return this.SampleDisplayObjectCollection;
            }
        }

        public SampleDisplayObjectCollection Items
        {
            get 
            { 
                return this.SampleDisplayObjectCollection; 
            }
        }
    }
}
