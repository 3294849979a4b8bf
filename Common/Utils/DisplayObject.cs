/*
 * Holds one displayable content item and exposes its metadata and images as properties that notify
 * bound views when they change. Icons are loaded through a DataService resolved from
 * ServiceLocator, and each image assignment is routed through RunInDispatcher so it happens on the
 * Silverlight UI thread. RefreshEpg finds the Epgs entry that covers the current time and derives
 * ActualTitle and Progress from it. startImageGrabDownloadTimer repeats the main-icon download and
 * the EPG refresh every two minutes until stopImageGrabDownloadTimer is called. Two items are
 * equal when their Id strings are equal.
 */
using Microsoft.Practices.Prism.ViewModel;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CommonServiceLocator;
using System.Diagnostics;
using System.Threading.Tasks;

namespace RenbeRia.Silverlight.Play.Common.Utils
{
    /// <summary>
    /// The nq specifier makes the debugger show the DebuggerDisplay string without surrounding
    /// quotes.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class DisplayObject : NotificationObject, IEquatable<DisplayObject>
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public int DisplayOrder { get; set; }

        /// <summary>
        /// PacketCode and ObjectIsInPackagesImage both read the first element of this list.
        /// </summary>
        public List<Package> Pakiet { get; set; }

        public bool hasBlackout { get; set; }

        private bool isDemo;

        public bool IsDemo
        {
            get { return isDemo; }
            set
            {
                isDemo = value;
                RaisePropertyChanged(() => IsDemo);
            }
        }

        public string PacketCode
        {
            get
            {
                // First throws when Pakiet is empty, and a null list also throws, so this property
                // needs at least one package.
                return Pakiet.First().code;
            }
        }
        
        private byte _progress;

        public byte Progress
        {
            get { return _progress; }
            // Only RefreshEpg sets this, with a percentage from 0 to 100.
            private set
            {
                _progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }

        private string _actualTitle;


        public string ActualTitle
        {
            // Before RefreshEpg assigns a value, the null backing field makes this fall back to
            // Title.
            get { return _actualTitle ?? Title; }
            private set
            {
                _actualTitle = value;
                RaisePropertyChanged(() => ActualTitle);
            }
        }

        public IList<string> CategoriesIds { get; set; }

        public IList<Category> Categories { get; set; }

        private bool _isRecommended;
        public bool IsRecommended
        {
            get
            {
                return this._isRecommended;
            }
            set
            {
                _isRecommended = value;
                RaisePropertyChanged(() => IsRecommended);
            }
        }

        private ObservableCollection<WriteableBitmap> categoriesImages = new ObservableCollection<WriteableBitmap>();

        public ObservableCollection<WriteableBitmap> CategoriesImages
        {
            get
            {
                // Each read asks DataService for a new collection built from the current
                // Categories and stores it in the field, so a value assigned through the setter
                // lasts only until the next read.
                var dataService = ServiceLocator.Current.GetInstance<DataService>();
                categoriesImages = dataService.GetCategoryImagesToDisplayObject(Categories);
                return categoriesImages;
            }
            set
            {
                categoriesImages = value;
                RaisePropertyChanged(() => CategoriesImages);
            }
        }
               

        private string symbolContentIconImageUrl;
        public string SymbolContentIconImageUrl
        {
            get
            {
                return this.symbolContentIconImageUrl;
            }
            set
            {
                this.symbolContentIconImageUrl = value;
                this.RaisePropertyChanged(() => SymbolContentIconImageUrl);
            }
        }

        WriteableBitmap symbolImage;
        public WriteableBitmap SymbolImage
        {
            get
            {
                // For CAM items the getter always returns the camera symbol and ignores the stored
                // field; startDownloadSymbolContentIconImage also returns early for CAM.
                if (ContentType == ContentType.CAM)
                {
                    return Utils.GetSymbolImageForCamera();
                }
                return symbolImage;
            }
            set
            {
                symbolImage = value;
                RaisePropertyChanged(() => SymbolImage);
            }
        }

        public string MainContentIconImageUrl { get; set; }
        WriteableBitmap mainContentIconImage;
        public WriteableBitmap MainContentIconImage
        {
            get
            {
                return this.mainContentIconImage;
            }
            set
            {
                this.mainContentIconImage = value;
                this.RaisePropertyChanged(() => MainContentIconImage);
            }
        }

        /// <summary>
        /// Starting with an empty list lets RefreshEpg run before any guide data is assigned; the
        /// setter raises no change notification.
        /// </summary>
        private List<EpgEntry> _epgs = new List<EpgEntry>();

        public List<EpgEntry> Epgs
        {
            get { return _epgs; }
            set { _epgs = value; }
        }

        private bool isDownloadingMainContentIconImage;
        public bool IsDownloadingMainContentIconImage
        {
            get
            {
                return this.isDownloadingMainContentIconImage;
            }

            set
            {
                this.isDownloadingMainContentIconImage = value;
                this.RaisePropertyChanged(() => IsDownloadingMainContentIconImage);
            }
        }

        public ContentType ContentType { get; set; }

        public void SetDefaultImage(ContentType content)
        {
            MainContentIconImage = Utils.GetDefaultImageForContent(content);
        }
        public void RefreshEpg()
        {
            var now = DateTime.Now;            
            // Both bounds are strict, so an entry that starts exactly now does not match yet. When
            // entries overlap, the first one in list order wins.
            var item = Epgs.FirstOrDefault(fitem => fitem.StartTime < now && fitem.EndTime > now);

            ActualEpgEntry = item;
            if (item != null)
            {
                ActualTitle = item.Title;
                // Worked example: a 3600-second programme that is 900 seconds in gives 900 * 100 /
                // 3600 = 25. The byte cast truncates, so 33.3 becomes 33, and the strict bounds
                // keep the result below 100.
                var totalInSeconds = (item.EndTime - item.StartTime).TotalSeconds;
                var progress = (now - item.StartTime).TotalSeconds;

                Progress = (byte)((progress * 100) / totalInSeconds);
                return;
            }

            // With no current entry, the title goes back to Title and the progress bar is reset.
            ActualTitle = Title;
            Progress = 0;
        }        

        /// <summary>
        /// RunInDispatcher takes an Action, so the async lambda below runs fire-and-forget. The
        /// returned Task completes once the work has been started or queued, not when the image
        /// arrives.
        /// </summary>
        public async Task startDownloadMainContentIconImage()
        {
            if (string.IsNullOrEmpty(MainContentIconImageUrl))
            {
                // An empty URL gives the content type's default image without any request.
                RunInDispatcher(() => MainContentIconImage = Utils.GetDefaultImageForContent(ContentType));
            }
            else
            {
                RunInDispatcher(async () =>
                   {
                       try
                       {
                           // The flag is set on the UI thread before loading starts, and the
                           // finally block always clears it.
                           IsDownloadingMainContentIconImage = true;
                           var dataService = ServiceLocator.Current.GetInstance<DataService>();
                           if (ContentType == ContentType.VOD)
                           {
                               // Adding a new Guid as a ts query value gives every VOD request a
                               // distinct URL. TaskEx.Run fetches the stream off the UI thread,
                               // and the continuation resumes in the dispatcher context.
                               var imageStream = await TaskEx.Run(() => dataService.GetImageStream2(String.Concat(MainContentIconImageUrl, "?ts=", Guid.NewGuid())));
                               var image = dataService.CreateWriteableImageFromStream(imageStream);
                               // If the stream cannot be turned into an image, the default for the
                               // content type is shown instead.
                               MainContentIconImage = image ?? Utils.GetDefaultImageForContent(ContentType);
                           }
                           else
                           {
                               var imageStream = await TaskEx.Run(() => dataService.GetImageStream2(MainContentIconImageUrl));
                               var image = dataService.CreateWriteableImageFromStream(imageStream);
                               MainContentIconImage = image ?? Utils.GetDefaultImageForContent(ContentType);
                           }
                       }
                       catch (Exception exc)
                       {
                           // Any failure while fetching or decoding falls back to the default
                           // image.
                           RunInDispatcher(() => MainContentIconImage = Utils.GetDefaultImageForContent(ContentType));
                       }
                       finally
                       {
                           RunInDispatcher(() => IsDownloadingMainContentIconImage = false);
                       }
                   });
            }
        }
        /// <summary>
        /// Works like the main icon download but sets no busy flag and never adds a timestamp to
        /// the URL.
        /// </summary>
        public void startDownloadSymbolContentIconImage()
        {
            if (ContentType == ContentType.CAM)
                return;

            if (string.IsNullOrEmpty(SymbolContentIconImageUrl))
            {
                RunInDispatcher(() => SymbolImage = Utils.GetDefaultImageForContent(ContentType));
            }
            else
            {
                RunInDispatcher(async () =>
                {
                    try
                    {
                        var dataService = ServiceLocator.Current.GetInstance<DataService>();

                        var imageStream = await TaskEx.Run(() => dataService.GetImageStream2(SymbolContentIconImageUrl));
                        var image = dataService.CreateWriteableImageFromStream(imageStream);
                        // The setter raises SymbolImage, but for CAM items the getter would ignore
                        // this field anyway.
                        SymbolImage = image ?? Utils.GetDefaultImageForContent(ContentType);
                    }
                    catch (Exception exc)
                    {
                        RunInDispatcher(() => SymbolImage = Utils.GetDefaultImageForContent(ContentType));
                    }
                });
            }
        }
        /// <summary>
        /// Lets callers on any thread update bound properties: the action runs at once when already
        /// on the UI thread, otherwise it is queued with BeginInvoke.
        /// </summary>
        void RunInDispatcher(Action action)
        {
            if (Deployment.Current.Dispatcher.CheckAccess())
                action();
            else
                Deployment.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// The first tick fires two minutes after Start, not immediately. Each call creates a new
        /// timer and stores it in the field that stopImageGrabDownloadTimer uses.
        /// </summary>
        public void startImageGrabDownloadTimer()
        {
            timer = new DispatcherTimer();
            timer.Tick += async (object se, EventArgs arg) =>
            {
                await startDownloadMainContentIconImage();
                // RefreshEpg is queued to the dispatcher after the download has been started.
                // Because that download runs fire-and-forget, the EPG refresh does not wait for
                // the new image.
                Deployment.Current.Dispatcher.BeginInvoke(() => RefreshEpg());
            };
            timer.Interval = new TimeSpan(0, 2, 0);
            timer.Start();
        }
        public void stopImageGrabDownloadTimer()
        {
            if (timer != null)
            {
                // The stop call is routed through the dispatcher, which owns the DispatcherTimer.
                RunInDispatcher(() => timer.Stop());
            }
        }
        private DispatcherTimer timer;

        #region Equals members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(DisplayObject other)
        {
            // Returning false for null means Equals(object) also returns false for null and for
            // objects that are not DisplayObjects.
            if (other == null)
            {
                return false;
            }
            // Equality depends only on Id, so two instances with different titles or images but
            // the same Id count as equal.
            return other.Id.Equals(this.Id);
        }

        public override bool Equals(object other)
        {
            // The as cast yields null for other types, which the typed overload treats as not
            // equal.
            return Equals(other as DisplayObject);
        }

        public override int GetHashCode()
        {
            // The hash comes from Id to stay consistent with Equals, so hashed collections find
            // items by Id.
            return Id.GetHashCode();
        }

        #endregion

        private bool _isFav;
        public bool IsFav
        {
            get
            {
                return _isFav;
            }
            set
            {
                // Assigning the same value raises no notification.
                if (_isFav == value) return;
                _isFav = value;
                RaisePropertyChanged(() => IsFav);
            }
        }

        private EpgEntry _actualEpgEntry;

        public EpgEntry ActualEpgEntry
        {
            get { return _actualEpgEntry; }
            set
            {
                _actualEpgEntry = value;
                RaisePropertyChanged(() => ActualEpgEntry);
            }
        }

        private List<BitmapImage> objectIsInPackagesImage = new List<BitmapImage>();

        public List<BitmapImage> ObjectIsInPackagesImage
        {
            get
            {
                // The list is filled on first read and then reused. If no included codes are
                // found, it stays empty and is rebuilt on every read.
                if (objectIsInPackagesImage.Any() == false)
                {
                    // Like PacketCode, this expects Pakiet to hold at least one package; First
                    // throws on an empty list.
                    Package.GetAllIncludedCodesForCode(this.Pakiet.First().code).ForEach(code =>
                    {
                        // Each included code is mapped to a package identifier, and that
                        // identifier selects the icon.
                        objectIsInPackagesImage.Add(Utils.GetCategoryImageIcon(Package.GetPackageIdentifier(code)));
                    });
                }
                return objectIsInPackagesImage;
            }
        }

        public string DebuggerDisplay
        {
            // Reads the backing fields directly, so showing an item in the debugger raises no
            // notifications.
            get { return string.Format("DispObj: id:{0}/title:{1}/isReco:{2}/fav:{3}", this.Id, this.Title, this._isRecommended, this._isFav); }
        }

       
    }
}
