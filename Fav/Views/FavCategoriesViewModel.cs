/*
 * Keeps the category filter state for the favourites list and reports each change on the
 * CategoriesFavSelectedInFilter event. FilterNamesState is a flags value holding WSZYSTKO_ENABLED
 * and TWOJ_PAKIET_ENABLED. Helper methods set, clear or toggle these bits and mirror them into the
 * AllSelected and IsTwojPakietSelected bindings. The category list is built once, from the first
 * non-empty set passed to ActiveCategoriesInContentInit. Selecting a category clears the all bit
 * and publishes that category, while the RunFilter command either restores the all bit or toggles
 * the other one and publishes the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Microsoft.Practices.Prism.ViewModel;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.Collections.ObjectModel;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Fav;


namespace RenbeRia.Silverlight.Play.Fav.Views
{
    public class FavCategoriesViewModel : CommonViewModel
    {
        ObservableCollection<FilteredCategoriesObject> categories;
        private FilteredCategoriesObject currentActive;
        private bool isInitialized;
        private IEnumerable<Category> filteredCategories;

        /// <summary>
        /// Categories picked from the list. It is null after the all filter runs, and
        /// fireTwojPakietFilter publishes an empty list in its place.
        /// </summary>
        private List<Category> SelectedCategory = null;

        /// <summary>
        /// Flag set sent as FilterCode; it holds the enum's zero value until setStartingState adds
        /// the all bit.
        /// </summary>
        private FilterNames FilterNamesState;
        public FavCategoriesViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            FilterItemCommand = new DelegateCommand<FilteredCategoriesObject>(FilteredItemSelected);
            RunFilter = new DelegateCommand<FilterNamesWrapper>(runFilter);
        }

        public void ActiveCategoriesInContentInit(IEnumerable<Category> obj)
        {
            // Null or empty input is ignored and leaves the view model uninitialized, so a later
            // non-empty call can still build the list.
            if (!isFirstGoodEntry(obj)) { return; }

            // Only the first good call builds Categories; later calls change nothing, even when
            // they bring different categories.
            if (!isInitialized)
            {
                Categories = new ObservableCollection<FilteredCategoriesObject>(obj.Select(  cat => 
                    new FilteredCategoriesObject
                    {
                        CategoryId = cat.id.ToString(),  
                        Image = DataService.GetCategoryImagesToDisplayObject(new List<Category> { cat}).FirstOrDefault(),  
                        Name = cat.name

                    }).ToList());
                // Kept so FilteredItemSelected can map a list entry's string CategoryId back to
                // its Category objects.
                filteredCategories = obj;
                isInitialized = true;

                
                setStartingState();
                
            }
        }
        private void setStartingState()
        {
            setStateForAll(true);
            setStateForTwojPakiet(false);
            IsTwojePakietyEnabled = false;

            // The all bit was just set, so fireAllFilter returns at once: start-up changes only
            // the bound flags and publishes nothing.
            runFilter(new FilterNamesWrapper() { FilterNames = FilterNames.WSZYSTKO_ENABLED});
        }

        private bool isFirstGoodEntry(IEnumerable<Category> obj)
        {
            return obj != null && obj.Any();
        }


        public ICommand FilterItemCommand { get; set; }
        public void FilteredItemSelected(FilteredCategoriesObject selectedItem)
        {

            if (selectedItem == null) { return; }
            SelectedCategory = new List<Category>();
            // Compares each id's string form with CategoryId; several categories sharing that id
            // all go into the list, and no match gives an empty list.
            SelectedCategory = filteredCategories.Where(_cat=>_cat.id.ToString().Equals(selectedItem.CategoryId)).ToList();

            // Choosing a single category turns the all filter off and leaves the
            // TWOJ_PAKIET_ENABLED bit as it was.
            setStateForAll(false);
            EventAggregator.GetEvent<CategoriesFavSelectedInFilter>().Publish(new FilterData { Categories = SelectedCategory, FilterCode = FilterNamesState });

        }


        private void setStateForAll(bool enable)
        {
            if (enable)
            {
                FilterNamesState = FilterNamesState | FilterNames.WSZYSTKO_ENABLED;
                AllSelected = true;
                return;
            }
            // Clearing only when the bit is present keeps the XOR from switching it back on, e.g.
            // WSZYSTKO_ENABLED|TWOJ_PAKIET_ENABLED becomes TWOJ_PAKIET_ENABLED.
            if (!FilterNamesState.HasFlag(FilterNames.WSZYSTKO_ENABLED)) { return; }
            FilterNamesState ^= FilterNames.WSZYSTKO_ENABLED;
            AllSelected = false;
        }

        private void setStateForTwojPakiet(bool enable)
        {
            if (enable)
            {
                FilterNamesState = FilterNamesState | FilterNames.TWOJ_PAKIET_ENABLED;
                IsTwojPakietSelected = true;
                return;
            }
            // Same guard as setStateForAll: the XOR runs only when the bit is present, so it acts
            // as a clear.
            if (!FilterNamesState.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED)) { return; }
            FilterNamesState ^= FilterNames.TWOJ_PAKIET_ENABLED;
            IsTwojPakietSelected = false;



        }
        public DelegateCommand<FilterNamesWrapper> RunFilter { get; set; }
        
        private void runFilter(FilterNamesWrapper filter)
        {
            // Only the two single-flag values are acted on; a combined or zero value falls to
            // default and does nothing.
            switch (filter.FilterNames)
            {
                case FilterNames.WSZYSTKO_ENABLED:
                    fireAllFilter(filter);
                    break;
                case FilterNames.TWOJ_PAKIET_ENABLED:
                    fireTwojPakietFilter(filter); 
                    break;
                default:
                    return;
            }


        }

        private void fireTwojPakietFilter(FilterNamesWrapper filter)
        {
            // Toggles the bit, so repeated commands switch it on and off while the all bit is left
            // alone.
            switchState(filter.FilterNames);
          
            // Sends the current category selection, or an empty list when the all filter has set
            // it to null.
            EventAggregator.GetEvent<CategoriesFavSelectedInFilter>().Publish(new FilterData { FilterCode = FilterNamesState, Categories =  SelectedCategory ?? new List<Category>() });
            
        }
        private void fireAllFilter(FilterNamesWrapper filter)
        {
            bool isAllSelected = FilterNamesState.HasFlag(FilterNames.WSZYSTKO_ENABLED);
            // The all filter is already on, so there is no state change and no event.
            if (isAllSelected) { return; }
            // Drops the category selection, and the published FilterData leaves Categories unset.
            SelectedCategory = null;
            setStateForAll(true);
            EventAggregator.GetEvent<CategoriesFavSelectedInFilter>().Publish(new FilterData { FilterCode = FilterNamesState });


        }
        private void switchState(FilterNames filter)
        {
            // Works as a toggle: a set bit is cleared by XOR, an absent one is added by OR, and
            // the bound flags follow the new state.
            if (FilterNamesState.HasFlag(filter))
            {
                FilterNamesState = FilterNamesState ^ (filter);
                setPropertyForFilterName(filter, false);
                return;
            }
            FilterNamesState = FilterNamesState | filter;
            setPropertyForFilterName(filter, true);
        }

        /// <summary>
        /// Updates the bound flags for every bit set in filter, so a combined value sets both.
        /// </summary>
        private void setPropertyForFilterName(FilterNames filter, bool flag)
        {
            if (filter.HasFlag(FilterNames.WSZYSTKO_ENABLED))
            {
                AllSelected = flag;
            }
            if (filter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
            {
                IsTwojPakietSelected = flag;
            }

        }
     


        /// <summary>
        /// Each read returns a new wrapper holding a single flag, one of the two values runFilter
        /// acts on.
        /// </summary>
        public FilterNamesWrapper AllCode
        {
            get
            {
                return new FilterNamesWrapper() { FilterNames = FilterNames.WSZYSTKO_ENABLED };
            }
        }
        public FilterNamesWrapper TwojPakietCode
        {
            get { return new FilterNamesWrapper() { FilterNames = FilterNames.TWOJ_PAKIET_ENABLED }; }
        }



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
        /// Starts true until setStartingState or refreshData sets it false.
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
        /// Raises change notices for both selection flags without changing them, so bindings
        /// re-read the current values when the view loads; IsTwojePakietyEnabled is forced false
        /// each time.
        /// </summary>
        internal void refreshData()
        {

            RaisePropertyChanged(() => AllSelected);
            IsTwojePakietyEnabled = false;

            RaisePropertyChanged(() => IsTwojPakietSelected);
        }

        bool allSelected;
        public bool AllSelected
        {
            get { return allSelected; }
            set
            {
                allSelected = value;
                RaisePropertyChanged(() => AllSelected);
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



    }


}
