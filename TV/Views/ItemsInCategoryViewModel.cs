/*
 * Supplies the live TV list for the category view and keeps it filtered. Each true notification
 * from DataService's new-data observable clears the list, buffers the streamed LIVE DisplayObjects
 * in itemsTmp, and on completion adds them sorted by DisplayOrder and reapplies the stored filter
 * through the PagedCollectionView. Category and package-hiding events arrive on the UI thread and
 * update the shared fields selectedCategoryInFilter, currentlyEnteredFilter and
 * hideChannelsXXXFilterStatus, which the FilterData predicate reads on each evaluation. A
 * 15-minute DispatcherTimer shows an EventReminder window when the calendar has upcoming items,
 * and IsDataLoading drives the view's VisualState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.TV.Views
{
    public class ItemsInCategoryViewModel : CommonViewModel, INavigationAware
    {
        /// <summary>
        /// Starts true so the view shows DataLoadingState until the first load completes or fails.
        /// </summary>
        private bool isDataLoading = true;
        private const string categoryIdParameterKey = "categoryId";
        private readonly DelegateCommand<string> playCommand;
        private ObservableCollection<DisplayObject> items;
        private PagedCollectionView itemsPaged;
        /// <summary>
        /// Lives for the whole view model; the per-load newDataLoadSubscription below is disposed
        /// and replaced on each new notification.
        /// </summary>
        private IDisposable newDataSubscription;
        private IDisposable newDataLoadSubscription;

        private bool hideChannelsXXX;
        /// <summary>
        /// hideChannelsXXX is the setting read once at construction; this field holds the flag that
        /// the filters actually check.
        /// </summary>
        private FilterNames hideChannelsXXXFilterStatus;

        private DispatcherTimer reminderTimer;
        private List<DisplayObject> itemsTmp;
        /// <summary>
        /// Null means no category filter is active; FilterData reads it only after
        /// FilterDataInCategory has stored a list.
        /// </summary>
        private List<Category> selectedCategoryInFilter;
        private FilterNames currentlyEnteredFilter;
        private IRegionNavigationService navService;

        public ItemsInCategoryViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            // Goes through the setter, which also builds itemsPaged; prepareViewModelAndData and
            // the filters need that view to exist.
            Items = new ObservableCollection<DisplayObject>();
            GoToDetails = new DelegateCommand<DisplayObject>(goToDetails);
            EventAggregator.GetEvent<CategoriesTvSelectedInFilter>().Subscribe(FilterDataInCategory, ThreadOption.UIThread);
            EventAggregator.GetEvent<SpecialPackageChangedEvent>().Subscribe(SpecialPackageChanged, ThreadOption.UIThread);

            // False notifications are dropped, and ObserveOnDispatcher runs subscribeLoadNewData
            // on the UI thread where Items may be changed.
            newDataSubscription = DataService.IsNewDataloadedObservable().Where(item => item).ObserveOnDispatcher().Subscribe(subscribeLoadNewData);

            hideChannelsXXX = DataService.GetHideSpecialChannel();
            // Sets the hide flag before any filter is applied, so the first load already honours
            // it.
            setHideXXXFilter(hideChannelsXXX);
            startReminderTimer();
        }

        
        private void subscribeLoadNewData(bool isNewData)
        {
            // Clears the current list and filter first so the incoming batch does not mix with the
            // old data, and stops a load still streaming from an earlier notification.
            if (newDataLoadSubscription != null)
                newDataLoadSubscription.Dispose();
            prepareViewModelAndData();
            // An error only ends the loading state; Items stays empty because it is filled only on
            // completion.
            newDataLoadSubscription = DataService.GetDisplayObjectsForTypeObservable(ContentType.LIVE).ObserveOnDispatcher().Subscribe(initializeDisplayObject,
                                                                                            ex => { IsDataLoading = false; }, 
                                                                                            () =>
                                                                                                {
                                                                                                    // Sorted once here: items arriving with DisplayOrder
                                                                                                    // 3, 1, 2 are added as 1, 2, 3.
                                                                                                    Items.AddRange(itemsTmp.OrderBy(item => item.DisplayOrder));
                                                                                                    if (ItemsPaged != null)
                                                                                                        ItemsPaged.Refresh();
                                                                                                    // The filter cleared for the load applies again.
                                                                                                    FilterDataInCategory(new FilterData { Categories = selectedCategoryInFilter ?? new List<Category>(), FilterCode = currentlyEnteredFilter });
                                                                                                    IsDataLoading = false;
                                                                                                });
        }

        private void prepareViewModelAndData()
        {
            IsDataLoading = true;
            itemsTmp = new List<DisplayObject>();
            Items.Clear();
            // The stored filter fields are left as they are, so the completion handler can
            // reinstall the same filter afterwards.
            itemsPaged.Filter = null;
        }

        private void initializeDisplayObject(DisplayObject dispObject)
        {
            itemsTmp.Add(dispObject);
        }

        public string ViewName
        {
            get { return "Telewizja"; }
        }

        public ObservableCollection<DisplayObject> Items
        {
            get{return items; }
            set
            {
                items = value;
                // Every new collection gets a fresh PagedCollectionView, so any filter on the
                // previous view is dropped; both properties are announced.
                itemsPaged = new PagedCollectionView(items);
                RaisePropertyChanged(()=>Items);
                RaisePropertyChanged(()=>ItemsPaged);
            }
        }

        public PagedCollectionView ItemsPaged
        {
            get { return itemsPaged; }
            set
            {
                itemsPaged = value;
                RaisePropertyChanged(()=>ItemsPaged);
            }
        }

        public ICommand PlayItemCommand
        {
            get { return playCommand; }
        }

        public IEnumerable<Category> GetDistinctCategories()
        {
            var categories = Items.SelectMany(dobj => dobj.Categories).Distinct();
            return categories;
        }
        
        public void FilterDataInCategory(FilterData obj)
        {
            // check if no filter is selected 
            if (obj.Categories.Any() == false && obj.FilterCode.Equals(FilterNames.NONE_SELECTED))
            {
                // Clears the predicate and stored state; when adult packages are hidden, a
                // predicate that checks only the first package of each item is reinstalled.
                itemsPaged.Filter = null;
                selectedCategoryInFilter = null;
                currentlyEnteredFilter = FilterNames.NONE_SELECTED;
                // Hidden adult packages stay hidden without a filter too.
                if (hideChannelsXXXFilterStatus.HasFlag(FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED))
                    itemsPaged.Filter = item => !((DisplayObject)item).Pakiet.First().isXXX;
                return;
            }

            // The predicate reads these fields on each evaluation, so they must be stored before
            // it is assigned below.
            selectedCategoryInFilter = obj.Categories;
            currentlyEnteredFilter = obj.FilterCode;
            if (itemsPaged != null && itemsPaged.CanFilter)
            {
                itemsPaged.Filter = null;
                itemsPaged.Filter = FilterData;
            }
        }

        private bool FilterData(object obj)
        {
            var dobj = obj as DisplayObject;

            // Only the first selected category counts: selecting categories A and B shows the
            // items in A.
            if (selectedCategoryInFilter.Any() == true)
            {
                var doSelected = dobj.Categories.Contains(selectedCategoryInFilter.First());
                if (doSelected && hideChannelsXXXFilterStatus.HasFlag(FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED))
                    doSelected = !dobj.Pakiet.First().isXXX;

                // TWOJ_PAKIET_ENABLED further limits the result to items that
                // DataService.IsAccessAllowed accepts.
                if (doSelected && currentlyEnteredFilter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
                    doSelected = DataService.IsAccessAllowed(dobj);

                return doSelected;
            }

            // Without a category, items pass only when the WSZYSTKO_ENABLED flag is set; otherwise
            // every item is rejected.
            if (currentlyEnteredFilter.HasFlag(FilterNames.WSZYSTKO_ENABLED))
            {
                // With WSZYSTKO and TWOJ_PAKIET set and hiding on, an adult item is rejected
                // before the access check; any other item passes only if access is allowed.
                bool doSelected = true;
                if(hideChannelsXXXFilterStatus.HasFlag(FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED))
                    doSelected = !dobj.Pakiet.First().isXXX;

                if (doSelected == false)
                    return false;

                if (currentlyEnteredFilter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
                    doSelected = DataService.IsAccessAllowed(dobj);

                return doSelected;
            }
            return false;
        }

        private void goToDetails(DisplayObject dObject)
        {
            // The paged view itself is passed, so the receiver sees the list as it is currently
            // filtered and sorted.
            SelectedDetailsItems argument = new SelectedDetailsItems
            {
                ActiveDisplayObject = dObject,
                FilteredDisplayObjects = itemsPaged
            };

            EventAggregator.GetEvent<GoToDetailsEvent>().Publish(argument);
        }

        public ICommand GoToDetails { get; set; }

        void startReminderTimer()
        {
            // Captured by the tick handler, so the window shown on one tick is closed on the next.
            EventReminder view = null;

            reminderTimer = new DispatcherTimer();
            reminderTimer.Tick += (se,arg) => 
            {
                Action Tick = new Action(() =>
                {

                    if (view != null)
                        view.Close();

                    // A tick at 20:00 looks up items with the time 20:15; an empty result leaves
                    // no window open.
                    var programItem = DataService.CalendarItems(DateTime.Now + TimeSpan.FromMinutes(15));
                    if(programItem.Any()==false)
                        return;

                    // Resolved from the container by the name EventReminderView; its view model
                    // builds its list from the same 15-minute lookup.
                    view = Container.Resolve<EventReminder>("EventReminderView");
                    view.Show();
                    
                });
                // The window must be created and shown on the UI thread, so the action runs inline
                // there or is queued to it.
                if (Deployment.Current.Dispatcher.CheckAccess())
                {

                    Tick();
                }
                else
                {
                    Deployment.Current.Dispatcher.BeginInvoke(Tick);
                }

            };
            // The first tick comes 15 minutes after construction, so no reminder is shown at
            // startup.
            reminderTimer.Interval = new TimeSpan(0, 15, 0);
            reminderTimer.Start();
        }

        public void SpecialPackageChanged(bool state)
        {
            setHideXXXFilter(state);
            // Reapplies the stored filter with the new hide flag; null categories become an empty
            // list so FilterDataInCategory can call Any() on them.
            FilterDataInCategory(new FilterData { Categories = selectedCategoryInFilter ?? new List<Category>(), FilterCode = currentlyEnteredFilter });
        }

        private void setHideXXXFilter(bool state)
        {
            // Only the SPECIAL_PACKAGE_XXX_HIDE_ENABLED result hides packages; any other mapped
            // value clears the flag.
            if(ShowXXXMapper.setHideXXXFilter(state) == FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED)
            {
                hideChannelsXXXFilterStatus = FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED;
            }
            else
            {
                hideChannelsXXXFilterStatus = FilterNames.NONE_SELECTED;
            }
        }

        #region Implementation of INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance for every navigation request to this
            // view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            navService = navigationContext.NavigationService;

        }

        #endregion

        public bool IsDataLoading
        {
            get { return isDataLoading; }
            set
            {
                isDataLoading = value;
                RaisePropertyChanged(()=>IsDataLoading);
                RaisePropertyChanged(()=>VisualState);
            }
        }

        /// <summary>
        /// The view's state for IsDataLoading; ItemsInCategoryView binds it to
        /// VisualStates.CurrentState, which moves the view to the named state.
        /// </summary>
        public string VisualState
        {
            get { return isDataLoading ? "DataLoadingState" : "DataLoadedState"; }
        }
    }
}
