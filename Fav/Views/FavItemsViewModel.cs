/*
 * Keeps the favourites list for a Prism region. The list is an observable collection of display
 * entries, wrapped in a PagedCollectionView whose filter can hide special-package channels. It is
 * rebuilt from the data service on each navigation to the view and on the login-completed event.
 * Each rebuild raises the visibility and visual-state properties, so the view switches between
 * showing the list and showing the lock. FavoriteAdd toggles a single item in or out of favourites
 * and saves the change through the data service. A special-package event resets the filter and
 * refreshes the paged view, and the other commands publish events for details and for going back.
 */
namespace RenbeRia.Silverlight.Play.Fav.Views
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using RenbeRia.Silverlight.Play.Common;
    using System.Windows.Input;
    using RenbeRia.Silverlight.Play.Common.Events;
    using RenbeRia.Silverlight.Play.Common.Models;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System;
    using System.Collections;
    using System.Windows;
    using System.Linq;
    using System.ComponentModel;

    using Microsoft.Practices.Prism;
    using RenbeRia.Silverlight.Play.Common.Services;
    using System.Windows.Data;
    using System.Linq.Expressions;
    using System.Reactive.Linq;
    using RenbeRia.Silverlight.Play.Common.Utils;
    using System.Text;
    using RenbeRia.Silverlight.Play.Common.BuyProcess;
    using RenbeRia.Silverlight.Play.TV.Events;

    public class FavItemsViewModel : CommonViewModel, INavigationAware
    {
        /// <summary>
        /// Source list for the view. Replacing it through the Items setter also replaces
        /// itemsPaged, which wraps it.
        /// </summary>
        private ObservableCollection<CommonDisplayObject> items;
        /// <summary>
        /// View over items that applies FilterData. It is bound through ItemsPaged.
        /// </summary>
        private PagedCollectionView itemsPaged;
   
        private IDisposable newDataSubscription;
        private IDisposable newDataLoadSubscription;

        /// <summary>
        /// Read from the data service at construction and used only to seed the filter status.
        /// </summary>
        private bool hideChannelsXXX;
        /// <summary>
        /// Holds either SPECIAL_PACKAGE_XXX_HIDE_ENABLED or NONE_SELECTED, as set by
        /// setHideXXXFilter. FilterData reads it for every entry.
        /// </summary>
        private FilterNames hideChannelsXXXFilterStatus;


        private List<CommonDisplayObject> itemsTmp;
   
        private readonly DelegateCommand<string> playCommand;

        public FavItemsViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            :base(regionManager, dataService, eventAggregator, loginService)
        {
            // This goes through the Items setter, which creates itemsPaged. The filter can only be
            // assigned after this line, because itemsPaged is null before it.
            Items = new ObservableCollection<CommonDisplayObject>();
            itemsPaged.Filter = FilterData;

            GoBack = new DelegateCommand(goBack);
            GoToDetails = new DelegateCommand<CommonDisplayObject>(this.goToDetails);
            
            // The stored hide preference is read before any items exist, so the first refresh
            // already applies the right filter.
            hideChannelsXXX = DataService.GetHideSpecialChannel();
            setHideXXXFilter(hideChannelsXXX);

            // Both handlers run on the UI thread because they change the bound collection and its
            // view.
            eventAggregator.GetEvent<UserLogonCompleted2Event>().Subscribe(UserLoggedOK, ThreadOption.UIThread);
            eventAggregator.GetEvent<SpecialPackageChangedEvent>().Subscribe(SpecialPackageChanged, ThreadOption.UIThread);

            ActivatePackage = new DelegateCommand(this.activatePackage);
        }

        /// <summary>
        /// After login, the list and the lock state are reloaded so they match the newly logged-in
        /// user.
        /// </summary>
        public void UserLoggedOK(UserLogonEventData obj)
        {
            this.refreshFavs();
           
        }
      

        private void subscribeLoadNewData(bool isNewData)
        {
            if (LoginService.IsUserLogged())
            {
                prepareViewModelAndData();

                // Live items are followed by camera items, and only those marked as favourites
                // are kept; results are handled on the UI dispatcher.
                var getNewDataObservable = (from dispObject in DataService.GetDisplayObjectsForTypeObservable(ContentType.LIVE).Concat(DataService.GetDisplayObjectsForTypeObservable(ContentType.CAM))
                                            where dispObject.IsFav
                                            select dispObject
                ).ObserveOnDispatcher();

                newDataLoadSubscription = getNewDataObservable
                    .Subscribe(
                                dispObject =>
                                {
                                    initializeDisplayObject(dispObject);
                                },
                                ex =>
                                {
                                },
                                () =>
                                {
                                    items.AddRange(itemsTmp);
                                    if (ItemsPaged != null)
                                    {
                                        ItemsPaged.Refresh();
                                    }
                                }
                );
                return;
            }
            else
            {
                Items.Clear();
            }
            ItemsPaged.Refresh();
          


        }
      

        private void prepareViewModelAndData()
        {
            itemsTmp = new List<CommonDisplayObject>();
            Items.Clear();
            itemsPaged.Filter = null;
        }

        private void initializeDisplayObject(DisplayObject dispObject)
        {
            itemsTmp.Add(GetFavDisplayObject(dispObject));
        }


        public PagedCollectionView ItemsPaged
        {
            get
            {
                return itemsPaged;
            }
            set
            {
                itemsPaged = value;
                RaisePropertyChanged(() => ItemsPaged);
            }
        }
        /// <summary>
        /// Visible when items is empty, Collapsed otherwise. The value is computed on each read, so
        /// every change to items must be followed by a RaisePropertyChanged for this property.
        /// </summary>
        public Visibility NoItemsVisible
        {
            get
            {
                if (items.Count == 0)
                    return Visibility.Visible;
                else return Visibility.Collapsed;
            }
        }

        public ObservableCollection<CommonDisplayObject> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                // The new PagedCollectionView does not carry over the old Filter. Any caller that
                // replaces Items must assign Filter again, as the constructor does.
                itemsPaged = new PagedCollectionView(items);
                RaisePropertyChanged(() => Items);
                RaisePropertyChanged(() => ItemsPaged);
                RaisePropertyChanged(() => NoItemsVisible);
            }
        }
      
        public ICommand PlayItemCommand
        {
            get { return playCommand; }
        }
        /// <summary>
        /// CAM maps to a camera entry and LIVE to a live entry; any other content type gives
        /// null.
        /// </summary>
        private CommonDisplayObject GetFavDisplayObject(DisplayObject dispObject)
        {
            switch (dispObject.ContentType)
            {
                case ContentType.CAM:
                    {
                        return new CamDisplayObject(dispObject);
                    }
                case ContentType.LIVE:
                    {
                        return new LiveDisplayObject(dispObject);
                    }
            }
            return null;
        }

        /// <summary>
        /// Toggles rather than only adds: an id already in items is removed from storage and from
        /// the list, otherwise the item is saved and appended. Example: with ids 5 and 7 listed,
        /// passing id 7 removes it and sets IsFav to false, while passing id 9 saves it, sets IsFav
        /// to true and adds it.
        /// </summary>
        public void FavoriteAdd(DisplayObject displayObject)
        {
            var fav = items.FirstOrDefault(fitem => fitem.Id == displayObject.Id);
            if (fav != null)
            {
                DataService.RemoveWatchedItemFromFav(displayObject);
                items.Remove(GetFavDisplayObject(displayObject));
                displayObject.IsFav = false;
            }
            else
            {
                DataService.SaveWatchedItemToFav(displayObject);
                displayObject.IsFav = true;
                Items.Add(GetFavDisplayObject(displayObject));
            

            }
            // Raised after either branch, because the count may have moved to or from zero.
            RaisePropertyChanged(() => NoItemsVisible);

        }
        

        /// <summary>
        /// Flattens the categories of every entry and drops duplicates using Category's equality.
        /// </summary>
        public IEnumerable<Category> GetDistinctCategories()
        {
            return Items.SelectMany(dobj => dobj.Categories).Distinct();
        }

        private void playItem(string watchedItemId)
        {
            var watchedItem = DataService.GetWatchedItemById(watchedItemId);
            var mediaURL = watchedItem.streamXmlLink;

            StringBuilder builder = new StringBuilder();
            builder.Append("PlayerView");
            var query = new UriQuery();

            query.Add(QueryParameterName.manifestKeyUrl, mediaURL);
            query.Add(QueryParameterName.watchedItemId, watchedItem.channelid.ToString());
            query.Add(QueryParameterName.setFullScreen, bool.TrueString);
            query.Add(QueryParameterName.context, QueryParameterValue.mainPage);
            builder.Append(query);


            Uri uri = new Uri(builder.ToString(), UriKind.Relative);
            
            RegionManager.RequestNavigate(RegionsNames.ContentRegion, uri);
        }

        /// <summary>
        /// The chosen entry is sent both as the only filtered item and as the active one, so the
        /// details view gets a one-item list.
        /// </summary>
        private void goToDetails(CommonDisplayObject dObject)
        {
            var toDetailsItem = new SelectedDetailsItems()
            {
                FilteredDisplayObjects = new List<DisplayObject>() { dObject.DisplayObject },
                ActiveDisplayObject = dObject.DisplayObject
            };
            EventAggregator.GetEvent<GoToDetailsEvent>().Publish(toDetailsItem);
        }

        public ICommand GoToDetails { get; set; }


        /// <summary>
        /// Asks the login service on every read. refreshFavs raises the change notification after
        /// login and on navigation.
        /// </summary>
        public bool IsFavVisible
        {
            get { return LoginService.IsUserLogged(); }
        }

        /// <summary>
        /// The view's state for IsFavVisible; FavItemsView binds it to VisualStates.CurrentState,
        /// which shows the list or the lock.
        /// </summary>
        public string VisualState
        {
            get { return IsFavVisible ? "FAVVisible" : "FAVInvisible"; }
        }
        public ICommand GoBack { get; set; }
        
        /// <summary>
        /// The list region that shows the favourites holds no main content view, so back opens
        /// the live TV list the program starts with.
        /// </summary>
        private void goBack()
        {
            // Asks for the live view as the main content, then closes the favourites panel.
            EventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier() { View = MainViewTypes.LIVEVIEW });

            // CloseFav is published with a null payload, and only after the live view request.
            this.EventAggregator.GetEvent<CloseFav>().Publish(null);
        }

        /// <summary>
        /// Every navigation to this view reloads the list, so favourites changed elsewhere appear
        /// here.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            refreshFavs();    
        }

        private void refreshFavs()
        {
            // Items are cleared and refilled in place instead of replacing the collection, so
            // itemsPaged and its filter stay attached to the same list.
            Items.Clear();
            // Each stored favourite is mapped by content type through GetFavDisplayObject before
            // it is added.
            Items.AddRange(DataService.GetALLAllowdFAVs().Select(item => GetFavDisplayObject(item)));
            RaisePropertyChanged(() => NoItemsVisible);
            RaisePropertyChanged(() => IsFavVisible);
            RaisePropertyChanged(() => VisualState);
        }

        /// <summary>
        /// Returning true lets Prism reuse this single instance for every navigation request to the
        /// view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #region Filtering
        /// <summary>
        /// Maps the boolean through ShowXXXMapper. It does not refresh the view itself, so
        /// SpecialPackageChanged refreshes after calling it.
        /// </summary>
        private void setHideXXXFilter(bool state)
        {
            FilterNames filterVal = ShowXXXMapper.setHideXXXFilter(state);
          

            // Any value other than SPECIAL_PACKAGE_XXX_HIDE_ENABLED collapses to NONE_SELECTED, so
            // FilterData only has to test one case.
            hideChannelsXXXFilterStatus = filterVal == FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED ? FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED : FilterNames.NONE_SELECTED;

        }
       
      
        /// <summary>
        /// itemsPaged calls this for each entry. It rejects an entry only when hiding is enabled
        /// and the entry's packet code is exactly TV_XXX. Example: with hiding on, a TV_XXX entry
        /// returns false and an entry with another code returns true; with hiding off, every entry
        /// returns true.
        /// </summary>
        private bool FilterData(object obj)
        {
            var data = obj as CommonDisplayObject;

            if (hideChannelsXXXFilterStatus == FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED)
            {
                if (data.DisplayObject.PacketCode.Equals("TV_XXX"))
                {
                    return false;
                }  
            }
              
            return true;
        }
        #endregion
        public void SpecialPackageChanged(bool state)
        {
           setHideXXXFilter(state );
            // Refresh applies FilterData again to the existing items, so the new setting shows
            // without reloading the data.
            ItemsPaged.Refresh();

        }

        public DelegateCommand ActivatePackage { get; set; }
        private void activatePackage()
        {
            // The MyHyperLink is built for ValsaToData.EXTENDED_ADR and not kept, so whatever it
            // does happens in its constructor.
            new MyHyperLink(ValsaToData.EXTENDED_ADR);
        }

    
    }
}
