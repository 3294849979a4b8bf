/*
 * Builds the TV category filter list and tracks the active filter as FilterNames flags in
 * FilterNamesState, mirrored into bindable booleans (AllSelected, IsTwojPakietSelected).
 * Categories arrive from the ActiveCategoriesTv event or, when new data loads, from LIVE display
 * objects collected, made distinct and passed to ActiveCategoriesInContentInit. Each rebuild
 * resets to the "all" state. FilterItemCommand and RunFilter change the flags and publish
 * CategoriesTvSelectedInFilter with a FilterData carrying the flags and chosen categories.
 */
using RenbeRia.Silverlight.Play.TV.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Extensions;
using RenbeRia.Silverlight.Play.Common.Logging;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Windows.Input;

namespace RenbeRia.Silverlight.Play.TV.Views
{
    public class CategoriesViewModel : CommonViewModel
    {

        public CategoriesViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            FilterItemCommand = new DelegateCommand<FilteredCategoriesObject>(FilteredItemSelected);
             // Handled on the UI thread because the handler replaces the bound Categories
             // collection.
             EventAggregator.GetEvent<ActiveCategoriesTv>().Subscribe(ActiveCategoriesInContentInit, ThreadOption.UIThread);
             RunFilter = new DelegateCommand<FilterNamesWrapper>(runFilter);

            // Only true values of the new-data signal trigger a reload, and they are delivered on
            // the dispatcher.
            newDataSubscription = DataService.IsNewDataloadedObservable().Where(item => item).ObserveOnDispatcher().Subscribe(subscribeLoadNewData);
        }

        


        /// <summary>
        /// Collects categories from every LIVE display object and builds the list only when the
        /// sequence completes. The error handler is empty, so after an error the completion step
        /// does not run and Categories stays cleared.
        /// </summary>
        private void subscribeLoadNewData(bool isNewData)
        {
            System.Collections.Generic.List<Category> categories;
          
            categories = new List<Category>();
            prepareViewModelAndData();                    
            newDataLoadSubscription = DataService.GetDisplayObjectsForTypeObservable(ContentType.LIVE)
                .ObserveOnDispatcher()
                .Subscribe(dispObject => categories.AddRange(dispObject.Categories),
                           ex => { },
                           () =>
                           {
                               // Kept so FilteredItemSelected can look up the full Category
                               // objects by id.
                               filteredCategories = categories.Distinct();
                               ActiveCategoriesInContentInit(filteredCategories);
                           });
        }

        private void prepareViewModelAndData()
        {
            Categories.IfNotNull(item => item.Clear());
        }

        IDisposable newDataSubscription;
        IDisposable newDataLoadSubscription;

        #region Filter
        bool isHideSpecialXXXChannelsEnabled;
        private List<Category> SelectedCategory;

        FilterNames FilterNamesState;
        public void ActiveCategoriesInContentInit(IEnumerable<Category> obj)
        {
           // Ids become strings here, and FilteredItemSelected matches them by string equality.
           // Each image is the first result for a one-category list.
           var categoryList = obj.Select(cat => new FilteredCategoriesObject
            {
                  CategoryId = cat.id.ToString(),
                   Image = DataService.GetCategoryImagesToDisplayObject(new List<Category>{cat}).FirstOrDefault(),
                   Name = cat.name
               }).ToList();
                

               // A new collection instance is assigned, which raises PropertyChanged so the list
               // rebinds.
               this.Categories = new ObservableCollection<FilteredCategoriesObject>(categoryList);
               
            
            setStartingState();
        }
        private bool isInitialized;
        IEnumerable<Category> filteredCategories;
        /// <summary>
        /// Resets to "all" on and "twój pakiet" off, sets login-dependent flags, then runs the
        /// "all" filter, which publishes. Example: a state with both flags set ends with only
        /// WSZYSTKO_ENABLED.
        /// </summary>
        private void setStartingState()
        {
            setStateForAll(true);
            setStateForTwojPakiet(false);
            IsTwojePakietyEnabled = LoginService.IsUserLogged();
            IsFavVisible = LoginService.IsUserLogged();
            runFilter(new FilterNamesWrapper{FilterNames = FilterNames.WSZYSTKO_ENABLED});
            
        }
        bool isFirstGoodEntry(IEnumerable<Category> obj)
        {
            return obj!=null && obj.Any();
                
        }
        ObservableCollection<FilteredCategoriesObject> categories;
        FilteredCategoriesObject currentActive;
       

        public ICommand FilterItemCommand { get; set; }

        /// <summary>
        /// Stores the match in SelectedCategory so a later "twój pakiet" toggle republishes it.
        /// Clears only the "all" flag, so the published FilterCode keeps any "twój pakiet" flag
        /// already set.
        /// </summary>
        public void FilteredItemSelected(FilteredCategoriesObject selectedItem)
        {
            if (selectedItem == null) return;
            List<Category> categoryCode;
            categoryCode = new List<Category>();
            categoryCode = filteredCategories.Where(_cat => _cat.id.ToString().Equals(selectedItem.CategoryId)).ToList();
            SelectedCategory = categoryCode;
            setStateForAll(false);
            EventAggregator.GetEvent<CategoriesTvSelectedInFilter>().Publish(new FilterData { Categories = categoryCode, FilterCode = FilterNamesState });

        }

        /// <summary>
        /// XOR is used to clear only after HasFlag confirms the bit is set, because XOR on an unset
        /// bit would set it.
        /// </summary>
        private void setStateForAll(bool enable)
        {   if (enable){
                FilterNamesState |= FilterNames.WSZYSTKO_ENABLED;
                AllSelected = true;
            }
            else if (FilterNamesState.HasFlag(FilterNames.WSZYSTKO_ENABLED))
            {
                FilterNamesState ^= FilterNames.WSZYSTKO_ENABLED;
                AllSelected = false;
            }
           
        }
        private void setStateForTwojPakiet(bool enable)
        {   if (enable){
                FilterNamesState |= FilterNames.TWOJ_PAKIET_ENABLED;
                IsTwojPakietSelected = true;
            }
            else if (FilterNamesState.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
            {
                FilterNamesState ^= FilterNames.TWOJ_PAKIET_ENABLED;
                IsTwojPakietSelected = false;
            }
           
        }
        

       


        /// <summary>
        /// Only the exact single-flag values match. A combined value falls through to default and
        /// does nothing.
        /// </summary>
        void runFilter(FilterNamesWrapper filter)
        {
            switch (filter.FilterNames)
            {
                case FilterNames.WSZYSTKO_ENABLED:
                    fireAllFilter(filter);
                    break;
                case FilterNames.TWOJ_PAKIET_ENABLED:
                    fireTwojPakietFilter(filter);                
                    break;
                  default:
                    break;
            }

        }

        /// <summary>
        /// Toggles "twój pakiet" and publishes with the remembered categories, or an empty list
        /// after "all" cleared them.
        /// </summary>
        private void fireTwojPakietFilter(FilterNamesWrapper filter)
        {
            switchState(filter.FilterNames);
            EventAggregator.GetEvent<CategoriesTvSelectedInFilter>().Publish(new FilterData { FilterCode = FilterNamesState, Categories = SelectedCategory ?? new List<Category>() });
            
        }

        /// <summary>
        /// Drops the remembered selection and sets "all" without touching "twój pakiet", so
        /// FilterCode may carry both flags.
        /// </summary>
        private void fireAllFilter(FilterNamesWrapper filter)
        {          
            SelectedCategory = null;
            setStateForAll(true);
            EventAggregator.GetEvent<CategoriesTvSelectedInFilter>().Publish(new FilterData { FilterCode = FilterNamesState});

        }

        /// <summary>
        /// Toggles one flag. Example: state WSZYSTKO_ENABLED with TWOJ_PAKIET_ENABLED sets both and
        /// IsTwojPakietSelected becomes true; a second call removes it again.
        /// </summary>
        private void switchState(FilterNames filter)
        {
           
            bool wasSelected = FilterNamesState.HasFlag(filter);
            if (wasSelected)
            {
                FilterNamesState ^= filter;
                setPropertyForFilterName(filter,false);
            }
            else
            {
                FilterNamesState |= filter;
                setPropertyForFilterName(filter, true);
            }

        }

        /// <summary>
        /// The filter may hold several flags, and each matching property is set.
        /// </summary>
        private void setPropertyForFilterName(FilterNames filter,bool flag)
        {            
            if (filter.HasFlag(FilterNames.WSZYSTKO_ENABLED)){
                AllSelected = flag;
            }
            if (filter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
            {
                IsTwojPakietSelected = flag;
            }         

        }

        public DelegateCommand<FilterNamesWrapper> RunFilter
        {
            get;
            set;
        }
        /// <summary>
        /// Returns a new wrapper on each get, for binding as a RunFilter command parameter.
        /// </summary>
        public FilterNamesWrapper AllCode
        {
            get { return new FilterNamesWrapper { FilterNames = FilterNames.WSZYSTKO_ENABLED }; }
        }
        public FilterNamesWrapper TwojPakietCode
        {
            get { return new FilterNamesWrapper { FilterNames = FilterNames.TWOJ_PAKIET_ENABLED }; }
        }

       
        #endregion
        public ObservableCollection<FilteredCategoriesObject> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }
        FilteredCategoriesObject selectedItem;
        public FilteredCategoriesObject SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }
        /// <summary>
        /// Starts true until setStartingState or refreshData sets it from the login state.
        /// </summary>
        bool isTwojePakietyEnabled = true;
        public bool IsTwojePakietyEnabled
        {
            get { return isTwojePakietyEnabled; }
            set
            {
                isTwojePakietyEnabled = value;
                RaisePropertyChanged(() => IsTwojePakietyEnabled);
            }
        }

        /// <summary>
        /// Called from the view on each Loaded. When logged out, only "twój pakiet" availability is
        /// turned off and IsFavVisible keeps its value. IsTwojPakietSelected is re-raised in both
        /// cases so its binding re-reads it.
        /// </summary>
        internal void refreshData()
        {
        if(LoginService.IsUserLogged())
            {
                IsTwojePakietyEnabled = true;
                IsFavVisible = true;
                RaisePropertyChanged(()=>AllSelected);
            }
            else{
             IsTwojePakietyEnabled = false;   
            }
       RaisePropertyChanged(()=>IsTwojPakietSelected);
       
        }


    bool allSelected;

    public bool AllSelected {
    get { return allSelected; }
    set { 
         allSelected = value;
         RaisePropertyChanged(()=>AllSelected);
        }
    }


    bool isTwojPakietSelected;

    public bool IsTwojPakietSelected
    {
        get { return isTwojPakietSelected; }
        set
        {
            isTwojPakietSelected = value;
            RaisePropertyChanged(() => IsTwojPakietSelected);
            }
    }

    bool isFavVisible;
    public bool IsFavVisible
    {
        get { return isFavVisible; }
        set
        {
            isFavVisible = value;
            RaisePropertyChanged(() => IsFavVisible);
            }
    }

    }

    
}
