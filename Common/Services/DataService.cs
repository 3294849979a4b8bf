/*
 * Loads the app's categories, channels, EPG and packages from the navigation service, keeps them
 * in memory and turns the channels into cached DisplayObjects for view models to read directly or
 * through Rx observables. InitializeData must run first. It picks the logged-in or anonymous
 * endpoints, loads the four sources concurrently, then rebuilds the per-type display-object cache
 * on the UI thread and pushes the new objects through a ReplaySubject while a BehaviorSubject
 * signals the reload. Favourites, the special-channel flag, start options, calendar entries and
 * category images are kept in the local Sterling database. The remaining members wrap single
 * service calls (stream locking, device unregistration, package activation, blackouts), turn error
 * responses into exceptions, and a logout event triggers a fresh initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Storage;
using Wintellect.Sterling.Database;
using Wintellect.Sterling.Indexes;
using System.Collections.ObjectModel;
using RenbeRia.Silverlight.Play.Common.Extensions;

using RenbeRia.Silverlight.Play.Common.Logging.Bugsense;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.Windows.Threading;

namespace RenbeRia.Silverlight.Play.Common.Services
{
    public class DataService
    {
        private IList<ItemDesc> lastWatched;
        private IList<ItemDesc> bookmarks;


        private IMainNavigationItems navItemSrv;
       
        private IDeviceService deviceService;
        private bool isAppInitialized;
        ILoginService _loginService;
        public DataService(IMainNavigationItems navItemSrv,
             SterlingService sterlingService,
             IDeviceService deviceService,
             IEventAggregator eventAggregator,
             ILoginService loginService)
        {
            this._loginService = loginService;
            this.navItemSrv = navItemSrv;
            this.sterlingService = sterlingService;
            this.deviceService = deviceService;
            this.lastWatched = new List<ItemDesc>();
            this.bookmarks = new List<ItemDesc>();
            this.eventAggregator = eventAggregator;            

            // Subscribed on the UI thread, so the reload after logout starts from the dispatcher,
            // where the display-object rebuild is scheduled through the current synchronization
            // context.
            this.eventAggregator.GetEvent<UserLogoutCompletedEvent>().Subscribe(UserLogoutCompleted, ThreadOption.UIThread);
        }

        /// <summary>
        /// Set to true once the four data sources have loaded in InitializeData, before the display
        /// objects are built; nothing in this class sets it back to false.
        /// </summary>
        public bool IsAppInitialized
        {
            get { return isAppInitialized; }
            private set { isAppInitialized = value; }
        }
       
        /// <summary>
        /// Being async void, the publisher does not wait for the reload. An exception rethrown by
        /// InitializeData is raised on the UI thread's context, not to the publisher.
        /// </summary>
        public async void UserLogoutCompleted(object obj)
        {
            await this.InitializeData();
        }

        /// <summary>
        /// Writes status into SpacialChannelVisible of the first stored ConfigItem, or of a new
        /// ConfigItem when none exists, then flushes the database so the change is written out.
        /// </summary>
        public void SetHideSpecialChannel(bool status)
        {
            ConfigItem configItem = null;

            var configKey = sterlingService.MainDatabase.Query<ConfigItem, string>().FirstOrDefault();
            if (configKey == null)
            {
                configItem = new ConfigItem();
                configItem.SpacialChannelVisible = status;
            }
            else
            {
                configItem = configKey.LazyValue.Value;
                configItem.SpacialChannelVisible = status;
            }
            sterlingService.MainDatabase.Save<ConfigItem>(configItem);
            sterlingService.MainDatabase.Flush();
        }

        /// <summary>
        /// Returns false when no ConfigItem is stored; otherwise returns SpacialChannelVisible of
        /// the first row, the same row SetHideSpecialChannel updates.
        /// </summary>
        public bool GetHideSpecialChannel()
        {
            var configItem = sterlingService.MainDatabase.Query<ConfigItem, string>().FirstOrDefault();
            if (configItem == null)
            {
                return false;
            }
            else
            {
                return configItem.LazyValue.Value.SpacialChannelVisible;
            }
        }

        /*
         // ======= CHECK UP =========
        */
        private void checkAndThrowIfErrors(UserChannels uc)
        {
            // Turns an error-flagged channel response into a plain exception, which the Init
            // methods let propagate up to InitializeData.
            if (uc.IsError())
                throw new Exception("Wystąpił problem podczas pobierania danych użytkownika");
        }
        /// <summary>
        /// Same check for the categories response; overloads are picked by response type.
        /// </summary>
        private void checkAndThrowIfErrors(CategoriesResponse uc)
        {
            if (uc.IsError())
                throw new Exception("Wystąpił problem podczas pobierania kategorii");
        }






        /// <summary>
        /// Reads the code list straight from the login service's current response. The result stays
        /// null unless IfNotNull runs the callback, so callers must handle null when there is no
        /// login response; the next two methods follow the same pattern.
        /// </summary>
        public List<string> GetUserStreamPackageCodes()
        {

            List<string> result = null;
            _loginService.loginResponse.IfNotNull(iResp =>
            {
                result = _loginService.loginResponse.AllStreamPackagesCodes;
            });
            return result;
        }
        /// <summary>
        /// returns chacke static objects from login service
        /// </summary>
        public List<string> GetUserOrginalStreamPackageCodes()
        {

            List<string> result = null;
            _loginService.loginResponse.IfNotNull(iResp =>
            {
                result = _loginService.loginResponse.UserOrginalStreamPackageCodes;
            });
            return result;
        }

        public List<string> GetUserOrginalPackageCodes()
        {

            List<string> result = null;
            _loginService.loginResponse.IfNotNull(iResp =>
            {
                result = _loginService.loginResponse.UserOrginalAllPackageCodes;
            });
            return result;
        }

        /// <summary>
        /// Stays false unless IfNotNull runs the callback with a login response.
        /// </summary>
        public bool HasUserDataPackageAcive()
        {

            bool result = false;
            _loginService.loginResponse.IfNotNull(iResp =>
            {
                result = _loginService.loginResponse.IsDataPackageActive();
            });
            return result;
        }

        /*
         // ======= EPG =========
        */
        List<EpgEntry> epgEntries = new List<EpgEntry>();
        public async Task InitEpg()
        {
            // Loads the logged-in user's EPG for the next 12 hours. GetDisplayObjectsForType
            // filters this list by channel id for LIVE items, so it must finish before the cache
            // is built.
            epgEntries = await GetEpgWithHours(DateTime.Now, DateTime.Now.AddHours(12));
          
        }

        /// <summary>
        /// Anonymous variant: asks for the EPG with no login hash and no time window, and replaces
        /// epgEntries in one assignment after every entry is converted.
        /// </summary>
        public async Task InitEpgAnon()
        {
            List<EpgData> epg = await navItemSrv.GetEpg();
            List<EpgEntry> result = new List<EpgEntry>();
            foreach (var item in epg)
            {
                result.Add(buildEpgEntry(item));
            }
            this.epgEntries = result;
            
        }

        /*
         // ======= END EPG =========
        */

        /*
         // ======= INITIALIZE =========
        */

        #region INITIALIZE

        #region WATCHED ITEMS
        public async Task InitWatchedItem()
        {
            // Uses the logged user's hash. allWatchedItems is replaced only after the error check
            // passes, so a failed response keeps the previous list.
            UserChannels userItems = await navItemSrv.GetUserItemsToWatch(_loginService.GetLoginUserHash());
            
            checkAndThrowIfErrors(userItems);
            this.allWatchedItems = userItems.channeldata;
        }

        public async Task InitWatchedItemAnon()
        {
            UserChannels userItems = await navItemSrv.GetUserItemsToWatchAnon();
            
            checkAndThrowIfErrors(userItems);
            this.allWatchedItems = userItems.channeldata;
        }
        #endregion WATCHED ITEMS
        

        #region CATEGORIES

        /// <summary>
        /// Fetches categories, using the login hash unless anonymous, and caches their icon images
        /// locally. Only icons whose link is not yet a key in the Images table are downloaded, and
        /// those downloads run concurrently. The downloaded set is saved on a BackgroundWorker that
        /// is started but not awaited, so the method can return before the images are written.
        /// </summary>
        public async Task InitCategories(bool isAnonymous)
        {
            CategoriesResponse resp;
            if (isAnonymous == false)
                resp = await navItemSrv.GetCategories(_loginService.GetLoginUserHash());
            else
                resp = await navItemSrv.GetCategories();
            
            checkAndThrowIfErrors(resp);
            // With an empty category list, neither allCategories nor the image cache is touched,
            // so the earlier values remain.
            if (resp.categoriesdata.Any())
            {
                this.allCategories = resp.categoriesdata;
                var tasks = new List<Task<Images>>();
                foreach (var category in resp.categoriesdata)
                {
                    if (IsCategoryImagesFromLocalStorage(category) == false)
                    {
                        tasks.Add(InitCategoryImages(category));    
                    }
                }
                // Example: with five categories, three already stored, two downloads run, and
                // categoriesImages then holds just those two.
                if (tasks.Any())
                {
                    var list = await TaskEx.WhenAll(tasks);
                    this.categoriesImages = list.ToList();



                    // SaveAsync returns a BackgroundWorker; the save starts only with
                    // RunWorkerAsync, and the empty completion handler means a failed save is not
                    // reported here.
                    var bw = this.sterlingService.MainDatabase.SaveAsync<Images>(this.categoriesImages);
                    bw.RunWorkerCompleted += (sender, e) => { };                
                    bw.RunWorkerAsync();
                   
                }
            }
        }



        private void reportSaveProgress(object sender, ProgressChangedEventArgs e)
        {
        }

        private void SaveCategories(IList<Category> categories)
        {            
            foreach (var cat in categories)
            {
                sterlingService.MainDatabase.Save<Category>(cat);
            }
            sterlingService.MainDatabase.Flush();
        }

        /// <summary>
        /// Looks for a stored Images row whose key equals the category's icon link, the same link
        /// that CreateImagesObject stores as Url.
        /// </summary>
        private bool IsCategoryImagesFromLocalStorage(Category cat)
        {
            var im = sterlingService.MainDatabase.Query<Images, string>().Where(item => item.Key.Equals(cat.iconLink)).Select(item => item.Key).FirstOrDefault();
            return im != null ? true : false;
        }

        /// <summary>
        /// Downloads one icon with the login hash and decodes it. A failed download faults this
        /// task, which makes WhenAll in InitCategories fail, and with it InitializeData.
        /// </summary>
        private async Task<Images> InitCategoryImages(Category cat)
        {
            
                Stream im = await navItemSrv.GetStream(cat.iconLink, _loginService.GetLoginUserHash());
                return CreateImagesObject(im, cat.iconLink);

        }
        #endregion CATEGORIES

        #region IMAGES

        private void SaveImagesObject(Images im)
        {
            sterlingService.MainDatabase.Save<Images>(im);
        }
        
        /// <summary>
        /// The key becomes the Url of the Images object, and the stream is decoded into a bitmap
        /// right away.
        /// </summary>
        private Images CreateImagesObject(Stream stream, string key)
        {
            return new Images() {Url = key, DataStream = CreateWriteableImageFromStream(stream)};


            
            
        }

        /// <summary>
        /// Returns null for an empty response stream instead of decoding it.
        /// </summary>
        public async Task<WriteableBitmap> GetImageStream(string url)
        {
            Stream stream = await navItemSrv.GetStream(url, _loginService.GetLoginUserHash());
            if (stream.Length == 0)
            {
                return null;
            }
            return CreateWriteableImageFromStream(stream);
        }

        /// <summary>
        /// Same download and empty check as GetImageStream, but returns the raw stream for the
        /// caller to decode.
        /// </summary>
        public async Task<Stream> GetImageStream2(string url)
        {
            Stream stream = await navItemSrv.GetStream(url, _loginService.GetLoginUserHash());
            if (stream.Length == 0)
            {
                return null;
            }
            return stream;
        }
        #endregion IMAGES


        /// <summary>
        /// SetSource decodes the stream and the WriteableBitmap is built from the decoded image; as
        /// Silverlight imaging objects, both must be created on the UI thread.
        /// </summary>
        public WriteableBitmap CreateWriteableImageFromStream(Stream stream)
        {
            BitmapImage image = new BitmapImage();
            image.SetSource(stream);
            return new WriteableBitmap(image);
        }

        /// <summary>
        /// Keeps the channels that list id among their category ids and returns a new list, so
        /// callers can change it without affecting allWatchedItems.
        /// </summary>
        public IList<WatchedItem> GetWatchedItemsInCategory(string id)
        {
            var result = from wi in allWatchedItems
                         where wi.CategoriesId.Contains(id)
                         select wi;
            return new List<WatchedItem>(result);
        }

        /// <summary>
        /// Returns the channel id of the first channel whose stream XML link equals manifest.
        /// </summary>
        public int GetWatchedItemsByManifest(string manifest)
        {
            var result = allWatchedItems.Where(item => manifest.Equals(item.streamXmlLink)).FirstOrDefault();
            return result.channelid;
        }

        #endregion INITIALIZE
        



        /*
         // ======= END INIT =========
        */

        #region DATA

        List<WatchedItem> allWatchedItems;
        IList<Images> categoriesImages;
        /// <summary>
        /// Set by InitCategories and read by FindCategories, so display objects can only be built
        /// after categories have loaded.
        /// </summary>
        IList<Category> allCategories;

        /// <summary>
        /// Replaced on every reload and completed once all LIVE, CAM and VOD objects are pushed.
        /// Because it replays, a late subscriber still gets every object of the current load. It
        /// stays null until the first InitializeData reaches the rebuild.
        /// </summary>
        ReplaySubject<DisplayObject> AllDisplayObjectsObservable;

        /// <summary>
        /// Emits true on every reload. As a BehaviorSubject it starts with false and hands each new
        /// subscriber the latest value at once.
        /// </summary>
        public IObservable<bool> IsNewDataloadedObservable()
        {
            return isNewDataloadedObservable;
        }
        /// <summary>
        /// Built on whichever subject is current at call time, so after a reload callers must ask
        /// again. The true from IsNewDataloadedObservable is pushed after the new subject is
        /// assigned, so asking at that moment gets the new objects.
        /// </summary>
        public IObservable<DisplayObject> GetDisplayObjectsForTypeObservable(ContentType type)
        {
            return AllDisplayObjectsObservable.Where(item => item.ContentType == type);
        }

        BehaviorSubject<bool> isNewDataloadedObservable = new BehaviorSubject<bool>(false);

        /// <summary>
        /// Only LIVE favourites, with no access check; the LIVE cache is built if it does not exist
        /// yet.
        /// </summary>
        public IList<DisplayObject> GetALLFAVs()
        {
            return GetDisplayObjectsForType(ContentType.LIVE).Where(item => item.IsFav).ToList();
        }
        /// <summary>
        /// Anonymous users get an empty list. For logged users, a LIVE favourite is kept only if
        /// its package is accessible or the channel is a demo. CAM favourites are then appended
        /// without any access check.
        /// </summary>
        public IList<DisplayObject> GetALLAllowdFAVs()
        {
            var userLogged = _loginService.IsUserLogged();

            if (userLogged == false)
            {
                return new List<DisplayObject>();
            }
            else
            {
                List<DisplayObject> result = GetDisplayObjectsForType(ContentType.LIVE).Where(item => item.IsFav && IsAccessAllowedOrIsDemo(item)).ToList();
                var camResult = GetDisplayObjectsForType(ContentType.CAM).Where(item => item.IsFav).ToList();
                result.AddRange(camResult);
                return result;
            }
        }
        
        /// <summary>
        /// Per-type cache filled by GetDisplayObjectsForType and cleared by cleanOldDisplayObject
        /// when a reload starts.
        /// </summary>
        IDictionary<ContentType, IList<DisplayObject>> cachedDisplayObjects = new Dictionary<ContentType, IList<DisplayObject>>();
        /// <summary>
        /// Returns the cached list, or null when the type has not been built yet, because
        /// TryGetValue overwrites the initial list on a miss. It never triggers a build.
        /// </summary>
        public IList<DisplayObject> CheckAndGetIfLoaded(ContentType type)
        {
            IList<DisplayObject> result = new List<DisplayObject>();
            cachedDisplayObjects.TryGetValue(type, out result);
            return result;
        }
        /// <summary>
        /// Returns the cached list for the type, or builds it once from allWatchedItems. The build
        /// needs channels, categories and EPG already loaded by InitializeData. Each object gets
        /// its categories, its icon downloads started and its favourite flag, and LIVE objects also
        /// get their EPG. The list then feeds SetRecommended and is stored, so later calls return
        /// the same instances.
        /// </summary>
        public IList<DisplayObject> GetDisplayObjectsForType(ContentType type)
        {
            
            IList<DisplayObject> result;
            if (cachedDisplayObjects.TryGetValue(type, out result))
            {
                return result;
            }
            else
            {
                // Copies the channel fields into a DisplayObject; the integer channel id becomes a
                // string Id, which the later steps parse back to int.
                var tList = allWatchedItems.Where(item => item.ContentType.Equals(type)).Select(item => new DisplayObject { Id = item.channelid.ToString(), Title = item.name, Description = item.description, CategoriesIds = item.CategoriesId, MainContentIconImageUrl = item.grabLink, SymbolContentIconImageUrl = item.logoLink, ContentType = item.ContentType, IsRecommended = item.IsRecommended, DisplayOrder = item.displayOrder, Pakiet = item.package, hasBlackout = item.IsBlackout(), IsDemo = item.IsDemo }).ToList();

                foreach (var item in tList)
                {
                    item.Categories = FindCategories(item.CategoriesIds);
                    if (item.ContentType == ContentType.LIVE)
                    {
                        // EPG entries are matched by parsing Id back to the channel id; RefreshEpg
                        // then works on this subset.
                        item.Epgs = epgEntries.Where(fitem => fitem.ChannelId == int.Parse(item.Id)).ToList();

                        item.RefreshEpg();
                        item.startDownloadSymbolContentIconImage();
                        var task = item.startDownloadMainContentIconImage();
                        // The grab timer starts only when the main icon download completes; on an
                        // error, Rx calls the empty error handler instead, so the timer stays off.
                        // ObserveOnDispatcher runs the start on the UI thread.
                        task.ToObservable().ObserveOnDispatcher().Subscribe(x => { }, err => { }, () =>
                          {
                              item.startImageGrabDownloadTimer();

                          });

                    }
                    else
                    {
                        item.startDownloadSymbolContentIconImage();
                        var task = item.startDownloadMainContentIconImage();
                        task.ToObservable().ObserveOnDispatcher().Subscribe(x => { }, err => { }, () => { });
                    }
                    // Favourites are read from the database again for every item in the list.
                    var fav = GetFavItems();
                    // An item counts as a favourite when a stored FavItem has its id, or, if that
                    // FavItem has a title, the same title. Example: FavItem {Id 5, Title "News"}
                    // marks the channel with Id "5" and also a channel titled "News" with Id "9".
                    if (fav.Any(fitem => {
                        if(!String.IsNullOrEmpty(fitem.Title)){
                            if (fitem.Id == int.Parse(item.Id))
                            {
                                return true;
                            }
                            else
                                return fitem.Title.Equals(item.Title);
                        }
                        else
                            return fitem.Id == int.Parse(item.Id);
                    }))
                    {
                        item.IsFav = true;
                    }
                }

                // _recommended accumulates across types, so the order in which types are built
                // decides which items top it up to three.
                SetRecommended(tList);
                cachedDisplayObjects.Add(type, tList);
                result = tList;
            }
            return result;
        }

        /// <summary>
        /// Asks the service to unregister this equipment for the logged user. Error codes become
        /// typed exceptions, and only a clean response reaches AfterUnregDev.
        /// </summary>
        public async Task UnregDev()
        {
            
            UnregDev unreg = await navItemSrv.UnregDev(_loginService.GetLoginUserHash(), _loginService.GetEquipmentId());
            checkAndThrowIfErrors(unreg);
            AfterUnregDev();
        }

        /// <summary>
        /// Publishes DeviceUnregisteredEvent, empties the recommendations, then publishes
        /// Reinitialize with true.
        /// </summary>
        private void AfterUnregDev()
        {
            eventAggregator.GetEvent<DeviceUnregisteredEvent>().Publish(null);
            this._recommended = new ObservableCollection<DisplayObject>();
            eventAggregator.GetEvent<Reinitialize>().Publish(true);
        }

        /// <summary>
        /// Checked in order (wrong device id, wrong user, then any other error), so a response
        /// matching several gets the first exception.
        /// </summary>
        private void checkAndThrowIfErrors(UnregDev unreg)
        {
            if (unreg.IsWrongDevID())
                throw new DeviceUnregisteringException();
            if (unreg.IsWrongUser())
                throw new UserNotFoundException();
            if (unreg.IsError())
                throw new Exception("Nieznany błąd - proszę o kontakt z infolinią");
        }

        /// <summary>
        /// Loads every stored FavItem at once through its lazy value.
        /// </summary>
        public IList<FavItem> GetFavItems()
        {
            return sterlingService.MainDatabase.Query<FavItem, int>().Select(item => item.LazyValue.Value).ToList();
        }

        /// <summary>
        /// The id must belong to a loaded channel, because GetWatchedItemById returns null
        /// otherwise.
        /// </summary>
        public DisplayObject BuildDisplayObjectForWatchedItemId(string id)
        {
            WatchedItem item = GetWatchedItemById(id);
            return BuildDisplayObjectForWatchedItem(item);
        }

        /// <summary>
        /// Unlike GetDisplayObjectsForType, this builds an uncached object that has category images
        /// attached. It has no EPG, favourite flag, icon downloads, display order, package or demo
        /// flag.
        /// </summary>
        public DisplayObject BuildDisplayObjectForWatchedItem(WatchedItem item)
        {
            DisplayObject result = new DisplayObject
            {
                Id = item.channelid.ToString(),
                Title = item.name,
                Description = item.description,
                CategoriesIds = item.CategoriesId,
                MainContentIconImageUrl = item.grabLink,
                SymbolContentIconImageUrl = item.logoLink,
                ContentType = item.ContentType,
                IsRecommended = item.IsRecommended
            };

            result.Categories = FindCategories(result.CategoriesIds);
            result.CategoriesImages = this.GetCategoryImagesToDisplayObject(result.Categories);
            return result;
        }

        private void TESTSetRandRecommended(List<DisplayObject> items)
        {
            var rand = new Random();
            items.ForEach(fitem =>
                {
                    fitem.IsRecommended = true;
                });
        }

        /// <summary>
        /// Shared across content types and across reloads until cleanOldDisplayObject or
        /// AfterUnregDev swaps in a new empty collection. Anyone still holding the old instance
        /// keeps seeing the old items.
        /// </summary>
        ObservableCollection<DisplayObject> _recommended = new ObservableCollection<DisplayObject>();
        /// <summary>
        /// Items flagged as recommended are added first, then topped up to three from the start of
        /// the list, skipping items already in it. Example: one flagged item adds the first two
        /// other items of displayObjects; three or more flagged adds nothing more.
        /// </summary>
        private void SetRecommended(List<DisplayObject> displayObjects)
        {
            foreach (var item in displayObjects)
            {
                if (item.IsRecommended && !_recommended.Contains(item))
                {
                    _recommended.Add(item); 
                }
            }
            if(_recommended.Count < 3 )
            {
                var items = displayObjects.Where(item => !_recommended.Contains(item)).Take(3 - _recommended.Count).ToList();
                foreach (var item in items)
                {
                    _recommended.Add(item);
                }
            }
        }
        public ObservableCollection<DisplayObject> Recommended
        {
            get { return _recommended; }
            set { _recommended = value; }
        }



        PackageComparer<Package> packageComparer = new PackageComparer<Package>();
        /// <summary>
        /// Filled on the first GetPackageList call and then returned unchanged.
        /// </summary>
        List<Package> packageList;
        
        

        /// <summary>
        /// Joins stored Images rows to the categories where the row key equals the icon link, and
        /// returns their bitmaps. Categories with no stored image are left out, so the result can
        /// be shorter than the list.
        /// </summary>
        public ObservableCollection<WriteableBitmap> GetCategoryImagesToDisplayObject(IList<Category> list)
        {
            var tmp = new List<WriteableBitmap>();
            var temp = sterlingService.MainDatabase.Query<Images, string>().Join(
                list,
                item => item.Key,
                cat => cat.iconLink,
                (item, cat) => item.LazyValue.Value.DataStream);
            var result = temp.ToList();

            tmp.AddRange(result);
            return new ObservableCollection<WriteableBitmap>(tmp);
        }

        /// <summary>
        /// Category ids are compared as strings, so ids must match int.ToString output, for example
        /// "12" and not "012".
        /// </summary>
        public IList<Category> FindCategories(IList<string> ids)
        {
            return allCategories.Where(im => ids.Contains(im.id.ToString())).ToList();
        }

        /// <summary>
        /// Matches on the string form of the channel id; returns null when no channel matches.
        /// </summary>
        public WatchedItem GetWatchedItemById(string id)
        {
            return allWatchedItems.Where(wi => wi.channelid.ToString().Equals(id)).FirstOrDefault();
        }
        #endregion DATA

        #region FAV MODULE
        /// <summary>
        /// Stores the parsed id together with the title, which enables the title match in
        /// GetDisplayObjectsForType; this method does not set IsFav on any display object.
        /// </summary>
        public void SaveWatchedItemToFav(DisplayObject item)
        {
            int id = int.Parse(item.Id);
            FavItem fitem = new FavItem { Id = id,Title = item.Title };
            sterlingService.MainDatabase.Save<FavItem>(fitem);
            sterlingService.MainDatabase.Flush();
        }

        /// <summary>
        /// Deletes the stored row whose key is the parsed id.
        /// </summary>
        public void RemoveWatchedItemFromFav(DisplayObject item)
        {
            int id = int.Parse(item.Id);
            FavItem fitem = new FavItem { Id = id };
            sterlingService.MainDatabase.Delete<FavItem>(fitem);
            sterlingService.MainDatabase.Flush();
        }

        #endregion FAV MODULE

        

        #region SERVICES4MVVM

        /// <summary>
        /// Reporting errors are swallowed so Log never throws, not even from InitializeData's error
        /// path. A missing login hash is sent as a marker string.
        /// </summary>
        public async Task Log(Exception exception)
        {
            try
            {
                await BugLogger.Log(exception, this._loginService.GetLoginUserHash() != null ? this._loginService.GetLoginUserHash() : "loginhash=null");
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Like Log, sends a marker string when there is no login hash and swallows any failure.
        /// </summary>
        public async Task SendFeedback(String feedBackMsg)
        {
            try
            {

                await BugLogger.Feedback(feedBackMsg, this._loginService.GetLoginUserHash() ?? "loginhash=null");

            }
            catch (Exception)
            {
            }

        }
        
        /// <summary>
        /// Stamps the session with the login hash and a fresh GUID in rand, then sends without
        /// waiting; the empty handlers drop both the result and any error.
        /// </summary>
        public void SaveStats(StatsData statsData)
        {
            String session = _loginService.GetLoginUserHash();
            statsData.session = session;

            statsData.rand = Guid.NewGuid().ToString();
            Task<String> response = navItemSrv.SaveStats(statsData);
            response.ToObservable().Subscribe(x =>
            {

            },
                                                          err =>
                                                          {

                                                          },
                                                          () =>
                                                          {
                                                          });
        }

        SterlingService sterlingService;
        IEventAggregator eventAggregator;
        /// <summary>
        /// Loads categories, channels, EPG and packages concurrently from the logged-in or
        /// anonymous endpoints, then marks the app initialized and rebuilds the display objects.
        /// Anonymous runs also send a run count. Any failure is wrapped and logged, and the
        /// original exception is rethrown after the log attempt finishes.
        /// </summary>
        public async Task InitializeData()
        {
            Task logTask = null;
            Exception initError = null;
            try
            {
                // Login state is read once here. The two branches differ only in which Init calls
                // run and in the closing count stats.
                if (_loginService.IsUserLogged())
                {
                    var all = new List<Task>();
                    Task tCat = InitCategories(false);
                    all.Add(tCat);
                    Task tWatched = InitWatchedItem();
                    all.Add(tWatched);
                    Task tEpg = InitEpg();
                    all.Add(tEpg);
                    Task<List<Package>> tPackList = GetPackageList();
                    all.Add(tPackList);
                    // Waits for all four loads; if any fails, the await throws and
                    // IsAppInitialized is left unchanged.
                    await TaskEx.WhenAll(all);
                    IsAppInitialized = true;
                    // Must come after the loads, because building display objects reads
                    // allWatchedItems, allCategories and epgEntries.
                    await InitializeObservableDisplayObjects();


                }
                else
                {

                    var all = new List<Task>();
                    Task tCat = InitCategories(true);
                    all.Add(tCat);
                    Task tWatched = InitWatchedItemAnon();
                    all.Add(tWatched);

                    Task tEpg = InitEpgAnon();
                    all.Add(tEpg);
                    // GetPackageList sends the login hash even on this anonymous path, and returns
                    // the cached list if packages were loaded earlier.
                    Task<List<Package>> getPacks = GetPackageList();
                    all.Add(getPacks);
                    await TaskEx.WhenAll(all);
                    IsAppInitialized = true;
                    await InitializeObservableDisplayObjects();

                    // Sent with an empty code and the anonymous flag. SendCountStats turns
                    // failures into false, so this await does not throw.
                    await SendCountStats(String.Empty, true);


                }
            }
            catch (Exception err)
            {
                // The wrapping exception goes only to the logger; the caller receives the original
                // err.
                logTask = Log(new Exception("Problem podczas inicjalizacji danych", err));
                initError = err;
            }

            if (initError != null)
            {
                // Awaiting the log first means the report is attempted before the exception
                // reaches the caller.
                await logTask;
                throw initError;
            }
        }

        private async Task InitializeObservableDisplayObjects()
        {
            // Runs on the UI thread, where the display objects' bitmaps, image downloads and timers
            // belong and the cache is read. The old subject is drained first so the per-type cache
            // is cleared before GetDisplayObjectsForType rebuilds it.
            await Task.Factory.StartNew(()=>
            {
                cleanOldDisplayObject();
                AllDisplayObjectsObservable = new ReplaySubject<DisplayObject>();
                isNewDataloadedObservable.OnNext(true);
                foreach (var liveItem in GetDisplayObjectsForType(ContentType.LIVE))
                {
                    AllDisplayObjectsObservable.OnNext(liveItem);
                }
                foreach (var camItem in GetDisplayObjectsForType(ContentType.CAM))
                {
                    AllDisplayObjectsObservable.OnNext(camItem);
                }
                foreach (var vodItem in GetDisplayObjectsForType(ContentType.VOD))
                {
                    AllDisplayObjectsObservable.OnNext(vodItem);
                }
                AllDisplayObjectsObservable.OnCompleted();
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Does nothing on the first load, when no subject exists yet.
        /// </summary>
        private void cleanOldDisplayObject()
        {
            if (AllDisplayObjectsObservable != null)
            {
                // The old subject has completed, so subscribing replays it. Each item's grab timer
                // is stopped, and on completion the cached display objects and the recommendations
                // built from them are dropped.
                AllDisplayObjectsObservable.Subscribe(dispObj => { dispObj.stopImageGrabDownloadTimer(); }, ex => { }, () => { cachedDisplayObjects.Clear(); _recommended = new ObservableCollection<DisplayObject>(); });
            }
        }
        #endregion SERVICE4MVVM

        #region EPG

        /// <summary>
        /// Converts the service EPG for the given window and the user's hash into EpgEntry objects;
        /// unlike InitEpg, it leaves epgEntries unchanged.
        /// </summary>
        public async Task<List<EpgEntry>> GetEpg(DateTime startTime, DateTime stopTime)
        {

            List<EpgData> epg = await navItemSrv.GetEpg(_loginService.GetLoginUserHash(), startTime, stopTime);
            var result = new List<EpgEntry>();
            foreach (var item in epg)
            {
                result.Add(buildEpgEntry(item));
            }
            return result;
        }

        /// <summary>
        /// Same as GetEpg but through the with-hours endpoint, which InitEpg uses for its 12-hour
        /// window.
        /// </summary>
        public async Task<List<EpgEntry>> GetEpgWithHours(DateTime startTime, DateTime stopTime)
        {

            List<EpgData> epg = await navItemSrv.GetEpgWithHours(_loginService.GetLoginUserHash(), startTime, stopTime);
            var result = new List<EpgEntry>();
            foreach (var item in epg)
            {
                result.Add(buildEpgEntry(item));
            }
            return result;
        }

        /// <summary>
        /// Times are parsed with DateTime.Parse, so text the current culture cannot read throws
        /// FormatException and fails the whole EPG load.
        /// </summary>
        private EpgEntry buildEpgEntry(EpgData epgData)
        {
            return new EpgEntry
            {
                ChannelId = epgData.channelId,
                StartTime = DateTime.Parse(epgData.startTime),
                EndTime = DateTime.Parse(epgData.endTime),
                Title = epgData.title,
                LongDescription = epgData.longDescription,
                MiddleDescription = epgData.middleDescription,
                ShortDescription = epgData.shortDescription,
                IsBlackout = epgData.isBlackout
            };
        }

        #endregion EPG

        #region SCHEDULE
        public List<CalendarItem> CalendarItems(DateTime start, DateTime stop)
        {
            // Returns stored items that start after start and stop before stop, both bounds
            // exclusive, and fills each ChannelName from the loaded channels.
            var result = sterlingService.MainDatabase.Query<CalendarItem, string>().Where(item => item.LazyValue.Value.StartTime > start && item.LazyValue.Value.StopTime < stop).Select(item => item.LazyValue.Value).ToList();
            result.ForEach(item => item.ChannelName = GetWatchedItemById(item.ChannelId).name);
            return result;
        }

        public List<CalendarItem> CalendarItems(DateTime start)
        {
            // Returns items that start after the current time and before start. Example: at 10:00
            // with start 18:00, an item at 12:00 is returned, while one at 09:00 or at 18:00 is
            // not.
            var result = sterlingService.MainDatabase.Query<CalendarItem, string>().Where(item => item.LazyValue.Value.StartTime < start && item.LazyValue.Value.StartTime > DateTime.Now).Select(item => item.LazyValue.Value).ToList();
            result.ForEach(item => item.ChannelName = GetWatchedItemById(item.ChannelId).name);
            return result;
        }
        /// <summary>
        /// The save and flush run in a task, and EventAddedToCalendar is published with the same
        /// item only after they complete.
        /// </summary>
        public async Task SaveCalendarItem(CalendarItem item)
        {
            await Task.Factory.StartNew(() =>
                {
                    sterlingService.MainDatabase.Save<CalendarItem>(item);
                    sterlingService.MainDatabase.Flush();
                });
            eventAggregator.GetEvent<EventAddedToCalendar>().Publish(item);
        }

        /// <summary>
        /// Deletes in a task, then publishes EventDeletedFromCalendar with the item.
        /// </summary>
        public async Task DeleteCalendarItem(CalendarItem item)
        {
            await Task.Factory.StartNew(() =>
            {
                sterlingService.MainDatabase.Delete<CalendarItem>(item);
            });
            eventAggregator.GetEvent<EventDeletedFromCalendar>().Publish(item);
        }
        /// <summary>
        /// Uses the date and channel index. A stored item matches when its indexed start has the
        /// same day and the same hour and minute as the entry, and its channel id string equals the
        /// entry's. Seconds are ignored, so 20:15:40 matches 20:15:00 on the same day.
        /// </summary>
        public CalendarItem IsEpgEntryInCalendar(EpgEntry entry)
        {
            return sterlingService.MainDatabase.Query<CalendarItem, DateTime, string, string>("CALENDATITEMS_INDEX_DATE_CHANNELID").Where(item =>
                item.Index.Item1.ToString("HH:mm").Equals(entry.StartTime.ToString("HH:mm")) &&
                item.Index.Item1.Date.Equals(entry.StartTime.Date) &&
                item.Index.Item2.Equals(entry.ChannelId.ToString()))
                .Select(item => item.LazyValue.Value).FirstOrDefault();
        }
        #endregion SCHEDULE

        #region PAID CHHANELS
        /// <summary>
        /// Demo channels pass even without package access.
        /// </summary>
        public bool IsAccessAllowedOrIsDemo(DisplayObject displayObject)
        {
            return (IsAccessAllowed(displayObject) || displayObject.IsDemo);
        }
        /// <summary>
        /// Checks only the first package code of the object. Returns false when there is no login
        /// response, since result stays false unless IfNotNull runs the callback.
        /// </summary>
        public bool IsAccessAllowed(DisplayObject displayObject)
        {
            bool result = false;
            _loginService.loginResponse.IfNotNull(logResp =>
            {
                result = logResp.IsChannelAccessAllowed(displayObject.Pakiet.First().code);
            });
            return result;
        }
        #endregion PAID CHHANELS


        #region BLOCKING
        /// <summary>
        /// Returns true when the lock succeeds and false when the service reports the stream
        /// already locked; any other error throws with the service's error text.
        /// </summary>
        public async Task<bool> LockStream()
        {
            LockStatus res = await navItemSrv.LockStream(_loginService.GetLoginUserHash());
            if (!res.IsError())
            {
                return true;
            }
            else
            {
                if (res.IsStreamLocked())
                {
                    return false;

                }
                else
                {
                    throw new Exception(res.error);
                }
            }
        }
        /// <summary>
        /// Anonymous users get true without any request; logged users get the same true, false or
        /// throw results as LockStream.
        /// </summary>
        public async Task<bool> UnlockStream()
        {
            if (_loginService.IsUserLogged())
            {
                LockStatus res = await navItemSrv.UnlockStream(_loginService.GetLoginUserHash());
                if (!res.IsError())
                {
                    return true;
                }
                else
                {
                    if (res.IsStreamLocked())
                    {
                        return false;

                    }
                    else
                    {
                        throw new Exception(res.error);
                    }
                }
            }
            else
            {
                return true;
            }
        }
        #endregion BLOCKING

        #region ACTIVATIONS
        public async Task<String> ActivatePackageUsingCouponStep1(string msisdn, string coupon)
        {
            String result = null;
            return result;
        }

        public async Task ActivatePackageUsingCouponStep2(string msisdn, string operationKey, string token, string coupon)
        {
        }

        /// <summary>
        /// First activation step: returns the operation key that ActivatePackageStep2 needs along
        /// with the token.
        /// </summary>
        public async Task<String> ActivatePackageStep1(string msisdn, string packageCode)
        {
            String result;
            ActivatePackageStep1Response response = await navItemSrv.ActivatePackageStep1(msisdn, packageCode);
            checkAndThrowIfErrors(response);
            result=  response.operationKey;
            return result;
        }

        /// <summary>
        /// The specific checks run in this order, and the first match picks the exception type and
        /// its resource message.
        /// </summary>
        private void checkAndThrowIfErrors(ActivatePackageStep1Response response)
        {
            if (response.IsError() == true)
            {
                if (response.IsWrongInputParamsError() == true)
                {
                    throw new ParamInputException(CommonResource.INPUT_PARAMS_ERROR);
                }
                else if (response.IsWrongPackageCodeError() == true)
                {
                    throw new PackageNotFoundException(CommonResource.PACKAGE_NOT_FOUND);
                }
                else if (response.IsTooManyRequestError() == true)
                {
                    throw new TooFrequentActivationRequestException(CommonResource.TOO_FREQUENT_TOKEN_REQUEST);
                }
                else if (response.IsActivationInProgressError() == true)
                {
                    throw new ActivationInProgressException(CommonResource.ACTIVATION_ALLREADY_IN_PROGRESS);
                }
                else if (response.IsActivePromotionPackagesError() == true)
                {
                    throw new ActivePromotionPackagesException(CommonResource.ACTIVE_PROMO_PACKAGE_EXISTS);
                }
                else if (response.IsPackageActiveError() == true)
                {
                    throw new PackageActiveException(CommonResource.SERVICE_ALLREADY_ACTIVE);
                }
                else if (response.IsSupportContactRequired() == true)
                {
                    throw new SupportContactRequiredException(CommonResource.PLEASE_CONTACT_SUPPORT);
                }
                else if (response.IsOperatorError() == true)
                {
                    throw new OperatorErrorException(CommonResource.OPERATION_ERROR);
                }
                else if (response.IsUnknownError() == true)
                {
                    throw new UnknownErrorException(CommonResource.UNKNOWN_ERROR);
                }
                else if (response.IsOperatorSMSError() == true)
                {
                    throw new OperatorSMSTokenSendingException(CommonResource.ERROR_SENDING_SMS_STEP1_ACTTIVATION);
                }
            }
        }

        /// <summary>
        /// Second step: sends the operation key from step one with the token. Nothing is returned
        /// on success; errors throw.
        /// </summary>
        public async Task ActivatePackageStep2(string msisdn, string operationKey, string token)
        {
            ActivatePackageStep2Response response = await navItemSrv.ActivatePackageStep2(msisdn, operationKey, token);
            checkAndThrowIfErrors(response);
        }

        private void checkAndThrowIfErrors(ActivatePackageStep2Response response)
        {
            if (response.IsError() == true)
            {
                if (response.IsWrongInputParamsError() == true)
                {
                    throw new ParamInputException(CommonResource.INPUT_PARAMS_ERROR);
                }
                else if (response.IsOperatorError() == true)
                {
                    // The support-contact message is formatted with the operator's error code.
                    throw new OperatorErrorException(String.Format(CommonResource.PLEASE_CONTACT_SUPPORT, response.getOperatorCodeError()));
                }
                else if (response.IsUnknownError() == true)
                {
                    throw new UnknownErrorException(CommonResource.UNKNOWN_ERROR);
                }
                else if (response.IsOperatorSMSError() == true)
                {
                    throw new OperatorSMSPasswordSendingException(CommonResource.ERROR_SENDING_SMS_STEP2_ACTTIVATION);
                }
                else if (response.IsTokenNotFoundError() == true)
                {
                    throw new WrongTokenException(CommonResource.TOKEN_NOT_FOUND);
                }
            }
        }
        #endregion ACTIVATION


        async public Task<List<Package>> GetPackageList()
        {
            // Fetches packages with the login hash only while nothing is cached. After that, every
            // call returns the same list, even after logout or reinitialization, since nothing in
            // this class clears packageList.
            if (packageList == null)
            {
                PackagesData packageData = await navItemSrv.GetPackageList(_loginService.GetLoginUserHash());
                packageList = packageData.packagesdata;
                return packageList;
            }
            else
            {
                return packageList;
            }
        }

        #region BLACOUTS

        /// <summary>
        /// Throws on an error response; otherwise stamps the requested channel id onto the result
        /// before returning it.
        /// </summary>
        public async Task<Blackout> GetBlackoutForChannel(string channelid)
        {
            Blackout result = await navItemSrv.GetBlackoutForChannel(_loginService.GetLoginUserHash(), channelid);
            checkAndThrowIfErrors(result);
            result.channel = channelid;
            return result;
        }

        /// <summary>
        /// Reads blackout flags from the LIVE display objects, building that cache first if needed,
        /// and returns their string ids.
        /// </summary>
        public List<string> GetBlackoutChannels()
        {
            var result = GetDisplayObjectsForType(ContentType.LIVE).Where(dobj => dobj.hasBlackout).Select(item => item.Id).ToList();
            return result;
        }
        private void checkAndThrowIfErrors(Blackout blackout)
        {
            if (blackout.IsError())
                throw new Exception(CommonResource.BLACKOUT_ERROR);

        }

        #endregion BLACOUTS

        #region OPCJE UŻYTKOWNIKA



        /// <summary>
        /// Saves a ConfigItem2 named StartWithFav that holds the bool, then flushes.
        /// </summary>
        public void SaveStartWithFavOption(bool state)
        {
            sterlingService.MainDatabase.Save<ConfigItem2>(new ConfigItem2 { Name = "StartWithFav", Value = state });
            sterlingService.MainDatabase.Flush();
        }

        public ConfigItem2 GetStartWithFavOption()
        {
            // Returns the last stored value under the StartWithFav key, or null when none has been
            // saved.
            return sterlingService.MainDatabase.Query<ConfigItem2, string>().Where(item => item.Key.Equals("StartWithFav")).Select(item => item.LazyValue.Value).LastOrDefault();
        }

        /// <summary>
        /// Unwraps the stored value as a bool; throws ArgumentNullException both for a null item
        /// and for a value that is not a bool.
        /// </summary>
        public bool GetStartWithFavOption(ConfigItem2 configItem)
        {
            if (configItem == null)
                throw new ArgumentNullException("Niepoprwany parametr: {0}", "StartWithFav");
            if (configItem.Value is bool)
            {
                var result = (bool)configItem.Value;
                return result;
            }
            else
            {
                throw new ArgumentNullException("Niepoprwany typ wartości dla parametru: {0}", "StartWithFav");
            }
        }
        #endregion OPCJE UŻYTKOWNIKA

        #region pontenialPortal


        /// <summary>
        /// Any exception from the service is turned into false, so callers never see it; otherwise
        /// the service's answer is returned.
        /// </summary>
        public async Task<Boolean> SendCountStats(string code, bool isanonymous = false)
        {
           
                try
                {
                    
                    return await navItemSrv.SendCountRunStats(code, isanonymous);
                }
                catch (Exception)
                {
                    
                    return false;
                }
           
        }

        #endregion

    }
}
