/*
 * Keeps the VOD category list and the filter state behind the categories panel. Categories arrive
 * either through the ActiveCategoriesVod event or, when the data service signals new data, by
 * streaming the VOD display objects and gathering their categories without repeats once the stream
 * completes. Both paths rebuild Categories and reset the filters to WSZYSTKO_ENABLED on and
 * TWOJ_PAKIET_ENABLED off. The flags in FilterNamesState are mirrored into AllSelected and
 * IsTwojPakietSelected, and a category pick or a filter change publishes
 * CategoriesVodSelectedInFilter with the current flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Extensions;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.TV.Events;


namespace RenbeRia.Silverlight.Play.VOD.Views
{
    public class VodCategoriesViewModel : CommonViewModel
    {
        ObservableCollection<FilteredCategoriesObject> categories;
        FilteredCategoriesObject currentActive;
        bool isInitialized=false;
        IEnumerable<Category> filteredCategories;
        IDisposable newDataSubscription;
        IDisposable newDataLoadSubscription;
        /// <summary>
        /// Categories of the last picked item; the WSZYSTKO_ENABLED filter sets it to null, and the
        /// TWOJ_PAKIET_ENABLED filter sends an empty list while it is null.
        /// </summary>
        List<Category> SelectedCategory;
        /// <summary>
        /// Flags are added with |= and removed with ^=. Removal happens only after HasFlag confirms
        /// the flag is set, since ^= on a clear flag would set it instead.
        /// </summary>
        FilterNames FilterNamesState;

        #region Constructors
        public VodCategoriesViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            :base(regionManager,dataService,eventAggregator,loginService)
        {
            FilterItemCommand = new DelegateCommand<FilteredCategoriesObject>(FilteredItemSelected);
            this.EventAggregator.GetEvent<ActiveCategoriesVod>().Subscribe(ActiveCategoriesInContentInit, ThreadOption.UIThread); 
            RunFilter = new DelegateCommand<FilterNamesWrapper>(runFilter);

            // Only true signals get through, and ObserveOnDispatcher moves the handler onto the UI
            // thread, where Categories and the bound properties are changed.
            newDataSubscription = this.DataService.IsNewDataloadedObservable().Where(item=>item==true).ObserveOnDispatcher().Subscribe(subscribeLoadNewData);
        }

        private void subscribeLoadNewData(bool isNewData)
        {
            // Collects the categories of every VOD display object as it streams in. On completion,
            // Distinct drops repeats by Category equality and the result feeds
            // ActiveCategoriesInContentInit. If the stream fails, the error handler does nothing
            // and completion never runs, so the list stays as prepareViewModelAndData cleared it.
            List<Category> categories = new List<Category>();
            prepareViewModelAndData();
            newDataLoadSubscription=
                DataService.GetDisplayObjectsForTypeObservable(ContentType.VOD)
                .ObserveOnDispatcher()
                .Subscribe(dispObject => {
                    categories.AddRange(dispObject.Categories);
                }, exception => { 
                }, ()=> { 
                    filteredCategories=categories.Distinct();
                    ActiveCategoriesInContentInit(filteredCategories);
                });
        }

        private void prepareViewModelAndData()
        {
            Categories.IfNotNull(item => item.Clear());

        }

        public void ActiveCategoriesInContentInit(IEnumerable<Category> obj)
        {          
            // Kept for FilteredItemSelected, whichever way the categories came.
            filteredCategories = obj;
            // Each category becomes one entry with its id as a string, which FilteredItemSelected
            // compares against. Its image is the first one the data service returns for that
            // single category, or null if it returns none.
            List<FilteredCategoriesObject> availableCategories = obj.Select(
                cat => new FilteredCategoriesObject{CategoryId=cat.id.ToString(),Image=DataService.GetCategoryImagesToDisplayObject(new List<Category>(){cat}).FirstOrDefault(),
                Name=cat.name
            }).ToList();
            Categories = new ObservableCollection<FilteredCategoriesObject>(availableCategories);
            setStartingState();
        }

        private void setStartingState()
        {
          // Order matters: setStateForAll(true) sets WSZYSTKO_ENABLED first, so fireAllFilter,
          // called by the runFilter below, finds the flag set and publishes nothing.
          setStateForAll(true);
          setStateForTwojPakiet(false);
          // Both follow the login state at this moment; refreshData reads it again each time the
          // view loads.
          IsTwojePakietyEnabled = LoginService.IsUserLogged();
          IsFavVisible = LoginService.IsUserLogged();
          runFilter(new FilterNamesWrapper(){FilterNames=FilterNames.WSZYSTKO_ENABLED});
        }
        
        private bool isFirstGoodEntry(IEnumerable<Category> obj)
        {
            return obj != null && obj.Any();
        }
        #endregion

        #region ICommand
        public ICommand FilterItemCommand { get; set; }




        #endregion

        #region Public Methods
        public void FilteredItemSelected(FilteredCategoriesObject selectedItem)
        {
            if (selectedItem == null)
                return;
            List<Category> _categories = new List<Category>();
            // Matches by the string form of each id, so a pick yields every category with that id,
            // or an empty list when none matches. This list is also what the TWOJ_PAKIET_ENABLED
            // filter later publishes.
            _categories = filteredCategories.Where(_cat => _cat.id.ToString().Equals(selectedItem.CategoryId)).ToList();
            SelectedCategory = _categories;
            // Picking a category turns WSZYSTKO_ENABLED off; a set TWOJ_PAKIET_ENABLED stays and
            // goes out with the published flags.
            setStateForAll(false);
            this.EventAggregator.GetEvent<CategoriesVodSelectedInFilter>().Publish(new FilterData() { Categories = _categories,FilterCode=FilterNamesState });            
        }
        #endregion
        private void setStateForAll(bool enable)
        {
            if (enable)
            {
                FilterNamesState |= FilterNames.WSZYSTKO_ENABLED;
                this.AllSelected = true;
            }
            else
            {
                if (FilterNamesState.HasFlag(FilterNames.WSZYSTKO_ENABLED))
                {
                    FilterNamesState ^= FilterNames.WSZYSTKO_ENABLED;
                    this.AllSelected = false;
                }
            }
        }
        private void setStateForTwojPakiet(bool enable)
        {
            if (enable)
            {
                FilterNamesState |= FilterNames.TWOJ_PAKIET_ENABLED;
                this.IsTwojPakietSelected = true;
            }
            else
            {
                if (FilterNamesState.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
                {
                    FilterNamesState ^= FilterNames.TWOJ_PAKIET_ENABLED;
                    this.IsTwojPakietSelected = false;
                }
            }
        }


        #region Filters
        private void runFilter(FilterNamesWrapper filter)
        {
            // Only the two exact single-flag values are handled; a combined value or any other
            // value does nothing.
            switch (filter.FilterNames)
            {
                case FilterNames.WSZYSTKO_ENABLED:
                    fireAllFilter(filter);
                    break;
                case FilterNames.TWOJ_PAKIET_ENABLED:
                    fireTwojPakietFilter(filter);
                    break;
            }
            return;
        }
        
        /// <summary>
        /// Each call toggles TWOJ_PAKIET_ENABLED: starting from WSZYSTKO_ENABLED alone, one call
        /// gives both flags and the next gives WSZYSTKO_ENABLED alone again.
        /// </summary>
        private void fireTwojPakietFilter(FilterNamesWrapper filter)
        {
            switchState(filter.FilterNames);
            this.EventAggregator.GetEvent<CategoriesVodSelectedInFilter>().Publish(new FilterData() { 
                FilterCode = FilterNamesState, Categories =this.SelectedCategory ?? new List<Category>()
            });   
        }

        private void fireAllFilter(FilterNamesWrapper filter)
        {
            // Acts only when WSZYSTKO_ENABLED is off, so repeated calls publish nothing. It clears
            // the picked categories and sets the flag, leaves TWOJ_PAKIET_ENABLED as it is, and
            // does not set Categories on the published data.
            bool enable = FilterNamesState.HasFlag(FilterNames.WSZYSTKO_ENABLED);
            if (!enable)
            {
                SelectedCategory = null;
                setStateForAll(true);
                this.EventAggregator.GetEvent<CategoriesVodSelectedInFilter>().Publish(new FilterData() { FilterCode = FilterNamesState });   
            }
        
        }

      
        
        #endregion
        #region Autonomic Filters

        private void switchState(FilterNames filter)
        {
            // Toggles the given flag and mirrors the new state into the matching bound property.
            bool enable = FilterNamesState.HasFlag(filter);
            if (!enable)
            {
                FilterNamesState |= filter;
            }
            else
            {
                FilterNamesState ^= filter;
                setPropertyForFilterName(filter, false);
                return;
            }
            setPropertyForFilterName(filter, true);
        }

        private void setPropertyForFilterName(FilterNames filter, bool flag)
        {
            // Each flag contained in filter updates its own property, so a combined value sets
            // both.
            if (filter.HasFlag(FilterNames.WSZYSTKO_ENABLED))
                AllSelected = flag;
            if (filter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
                IsTwojPakietSelected = flag;
        }
        #endregion
        #region Filter Command
        public FilterNamesWrapper AllCode
        {
            // A new wrapper is built on each read; RunFilter routes this value to fireAllFilter.
            get { return new FilterNamesWrapper() { FilterNames = FilterNames.WSZYSTKO_ENABLED }; }
            
        }
        public FilterNamesWrapper TwojPakietCode
        {
            get { return new FilterNamesWrapper() { FilterNames = FilterNames.TWOJ_PAKIET_ENABLED }; }

        }
        public DelegateCommand<FilterNamesWrapper> RunFilter { get; set; }
        #endregion ICommand
        #region Public Propeties
        public ObservableCollection<FilteredCategoriesObject> Categories
        {
            get { return categories; }
            set { categories = value; RaisePropertyChanged(() => Categories); }
        }
        public FilteredCategoriesObject SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; RaisePropertyChanged(() => SelectedItem); }
        }
        bool isTwojePakietyEnabled = true;
        public bool IsTwojePakietyEnabled
        {
            get { return isTwojePakietyEnabled; }
            set { isTwojePakietyEnabled = value; RaisePropertyChanged(() => IsTwojePakietyEnabled); RaisePropertyChanged(() => VisualState); }
        }
        FilteredCategoriesObject selectedItem = null;
        #endregion
        #region Private
        bool allSelected;
        bool isTwojPakietSelected;
        bool isFavVisible;
        #endregion
        
        #region Public Propeties
        /// <summary>
        /// VisualState is computed from these flags, so each setter also raises a change for it.
        /// </summary>
        public bool AllSelected
        {
            get { return allSelected; }
            set { allSelected = value; RaisePropertyChanged(() => AllSelected); RaisePropertyChanged(() => VisualState); }
        }

        public bool IsTwojPakietSelected
        {
            get { return isTwojPakietSelected; }
            set { isTwojPakietSelected = value; RaisePropertyChanged(() => IsTwojPakietSelected); RaisePropertyChanged(() => VisualState); }
        }


        public bool IsFavVisible
        {
            get { return isFavVisible; }
            set { isFavVisible = value; RaisePropertyChanged(() => IsFavVisible); RaisePropertyChanged(() => VisualState); }
        }

        /// <summary>
        /// The view's states for IsTwojePakietyEnabled, AllSelected, IsTwojPakietSelected and
        /// IsFavVisible; VodCategoriesView binds it to VisualStates.CurrentState.
        /// </summary>
        public string VisualState
        {
            get
            {
                // Example: IsTwojePakietyEnabled true, AllSelected true, IsTwojPakietSelected
                // false and IsFavVisible true give
                // "TwojePakietyEnabledState,AllSelected,TwojPakietUnSelectedState,FavVisibleState".
                return (IsTwojePakietyEnabled ? "TwojePakietyEnabledState" : "TwojePakietyDisabledState")
                    + (AllSelected ? ",AllSelected" : ",AllDeselected")
                    + (IsTwojPakietSelected ? ",TwojPakietSelectedState" : ",TwojPakietUnSelectedState")
                    + (IsFavVisible ? ",FavVisibleState" : ",FavNotVisibleState");
            }
        }

        internal void refreshData()
        {
                // Runs on each Loaded of the view, so login changes since the last load show up.
                // AllSelected and IsTwojPakietSelected are only re-announced, unchanged, so
                // bindings read them again.
                IsTwojePakietyEnabled = LoginService.IsUserLogged();
                IsFavVisible = LoginService.IsUserLogged();
                RaisePropertyChanged(() => AllSelected);
                RaisePropertyChanged(() => IsTwojPakietSelected);          
        }
        #endregion
    }
}
