/*
 * Camera list view model that reloads all CAM display objects each time the data service reports
 * new data, buffers them, and adds them sorted by DisplayOrder once the load completes. A
 * PagedCollectionView wraps Items, and category filter events replace its filter predicate. That
 * predicate reads the last filter's categories and flags. Opening an item publishes it together
 * with that same filtered view, so the details side sees the current filter. A load first clears
 * the list and the filter, then fills the buffer, and only on completion moves the buffer into
 * Items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Data;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism;
using System.Reactive.Linq;

namespace RenbeRia.Silverlight.Play.Cameras.Views{
    public class CamerasItemsViewModel : CommonViewModel, INavigationAware {
        /// <summary>
        /// Held for the view model's lifetime, while newDataLoadSubscription is replaced on every
        /// load.
        /// </summary>
        private IDisposable newDataSubscription;
        private IDisposable newDataLoadSubscription;

        /// <summary>
        /// Collects one load's objects so they can be sorted before reaching Items.
        /// </summary>
        private List<DisplayObject> itemsTmp;
        public string ViewName { get { return "Kamerki"; } }
        private PagedCollectionView itemsPaged;
        /// <summary>
        /// Starts true so the view shows the loading state until the first load finishes or fails.
        /// </summary>
        private bool isDataLoading = true;
        public PagedCollectionView ItemsPaged {
            get { return itemsPaged; }
            set { itemsPaged = value; RaisePropertyChanged(() => ItemsPaged); }
        }
        private ObservableCollection<DisplayObject> items;
        public ObservableCollection<DisplayObject> Items {
            get { return items; }
            set {
                items = value;
                // Assigning the field bypasses the ItemsPaged setter, and the rebuilt view has no
                // filter, so both notifications are raised by hand.
                itemsPaged = new PagedCollectionView(items);
                RaisePropertyChanged(() => Items);
                RaisePropertyChanged(() => ItemsPaged);
            }
        }
        private readonly DelegateCommand<string> playCommand;

        public CamerasItemsViewModel(IRegionManager regionManager, DataService dataService,
            IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService) {
            // Set here so itemsPaged exists before any load or filter event touches it.
            Items = new ObservableCollection<DisplayObject>();
            GoToDetails = new DelegateCommand<DisplayObject>(goToDetails);
            

            // UIThread delivery matters because the handler changes the view that the UI is bound
            // to.
            EventAggregator.GetEvent<CategoriesCamSelectedInFilter>().Subscribe(FilterDataInCategory, ThreadOption.UIThread);

            // When data will be set up to load them from storage
            newDataSubscription = dataService.IsNewDataloadedObservable()
                .Where(item => item)
                .ObserveOnDispatcher()
                .Subscribe(subscribeLoadNewData);
        }
        /// <summary>
        /// Each new-data signal starts a fresh load; the previous load subscription is disposed
        /// first.
        /// </summary>
        private void subscribeLoadNewData(bool isNewData) {
            // Disposing stops an unfinished earlier load from adding objects or running its
            // completion.
            if (newDataLoadSubscription != null)
                newDataLoadSubscription.Dispose();
            // Runs before subscribing, so the buffer and list are empty before the first object
            // arrives.
            prepareViewModelAndData();
            newDataLoadSubscription = DataService.GetDisplayObjectsForTypeObservable(ContentType.CAM)
                .ObserveOnDispatcher()
                .Subscribe(dispObject => {
                    initializeDisplayObject(dispObject);
                }, (ex) => { IsDataLoading = false; }, () => {
                    // Items are added only on completion. On error, IsDataLoading is reset but
                    // Items stays empty.
                    items.AddRange(itemsTmp.OrderBy(item => item.DisplayOrder));
                    if (ItemsPaged != null) {
                        // Refresh makes the view reapply its filter and grouping to the newly
                        // added items.
                        ItemsPaged.Refresh();
                    }
                    IsDataLoading = false;
                });
        }

        private void prepareViewModelAndData() {
            IsDataLoading = true;
            itemsTmp = new List<DisplayObject>();
            Items.Clear();
            // A new load starts unfiltered until the next filter event arrives.
            itemsPaged.Filter = null;
        }

        private void initializeDisplayObject(DisplayObject dispObject) {
            itemsTmp.Add(dispObject);
        }

        private List<Category> selectedCategoryInFilter;
        private FilterNames currentlyEnteredFilter;
        public ICommand PlayItemCommand { get { return playCommand; } }

        public void FilterDataInCategory(FilterData obj){
            // No categories and FilterNames.NONE_SELECTED means "show everything": the filter state is
            // reset instead of filtering.
            if (!obj.Categories.Any() && obj.FilterCode.Equals(FilterNames.NONE_SELECTED)) {
                itemsPaged.Filter = null;
                selectedCategoryInFilter = null;
                currentlyEnteredFilter = FilterNames.NONE_SELECTED;
                return;
            }
            selectedCategoryInFilter = obj.Categories;
            currentlyEnteredFilter = obj.FilterCode;
            // The filter is cleared first so the assignment is always a change, making the view
            // re-evaluate every item against the new fields.
            if (itemsPaged != null && itemsPaged.CanFilter) {
                itemsPaged.Filter = null;
                itemsPaged.Filter = FilterData;
            }
        }
        /// <summary>
        /// With a category chosen, only the first one is matched; SPECIAL_PACKAGE_XXX_HIDE_ENABLED
        /// hides items whose first package is extra, and TWOJ_PAKIET_ENABLED keeps only items the
        /// viewer may access.
        /// </summary>
        private bool FilterData(object obj) {
            var itemToCheck = obj as DisplayObject;

            // Given categories [A, B], only items containing A pass.
            if (selectedCategoryInFilter.Any())
                return itemToCheck.Categories.Contains(selectedCategoryInFilter.First())
                    && (currentlyEnteredFilter.HasFlag(FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED) ? !itemToCheck.Pakiet.First().IsExtra : true)
                    && (currentlyEnteredFilter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED) ? DataService.IsAccessAllowed(itemToCheck) : true);
            
            // Without a category, items show only when the WSZYSTKO_ENABLED flag is set, then the
            // same two checks apply; otherwise nothing passes.
            if (currentlyEnteredFilter.HasFlag(FilterNames.WSZYSTKO_ENABLED)) {
                // Example: with WSZYSTKO_ENABLED and SPECIAL_PACKAGE_XXX_HIDE_ENABLED set, an item
                // whose first Pakiet has IsExtra true gets false here, skips the access check and
                // is hidden.
                bool filterResult = true;
                if (currentlyEnteredFilter.HasFlag(FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED)) {
                    filterResult = !itemToCheck.Pakiet.First().IsExtra;
                }
                if (filterResult)
                    if (currentlyEnteredFilter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED)) {
                        filterResult = DataService.IsAccessAllowed(itemToCheck);
                    }
                return filterResult;
            }
            return false;
        }
        private void goToDetails(DisplayObject dObject) {
            // The paged view itself is passed, not a copy of its items, so receivers get the
            // filtered set as it stands.
            var detailsItem = new SelectedDetailsItems() {
                ActiveDisplayObject = dObject,
                FilteredDisplayObjects = itemsPaged
            };
            EventAggregator.GetEvent<GoToDetailsEvent>().Publish(detailsItem);
        }

        public bool IsDataLoading {
            get { return isDataLoading; }
            // VisualState is derived from isDataLoading, so it is announced on every change too.
            set { isDataLoading = value; RaisePropertyChanged(() => IsDataLoading); RaisePropertyChanged(() => VisualState); }
        }

        /// <summary>
        /// The view's state for IsDataLoading; CamerasItemsView binds it to
        /// VisualStates.CurrentState, which moves the view to the named state.
        /// </summary>
        public string VisualState {
            get { return isDataLoading ? "DataLoadingState" : "DataLoadedState"; }
        }

        public ICommand GoToDetails { get; set; }
        /// <summary>
        /// Navigation hooks do nothing, because loading is driven by the data service's signals.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext) { }
        /// <summary>
        /// Returning true lets Prism reuse this instance for any navigation request to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) { return true; }
        public void OnNavigatedFrom(NavigationContext navigationContext) { }
    }
}
