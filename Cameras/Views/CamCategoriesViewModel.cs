/*
 * Builds the webcam category filter list and publishes the user's filter choices as
 * CategoriesCamSelectedInFilter events. When the data service signals new data, loadNewData
 * gathers the categories of every CAM display object and rebuilds Categories. It then resets the
 * state to "all" and refreshes the bound flags without publishing. FilteredItemSelected and
 * runFilter change selectedCategory and the filterNamesState flags, then call publish. publish
 * mirrors the flags into AllSelected and IsTwojPakietSelected and sends a FilterData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Cameras.Views
{
    /// <summary>
    /// Holds the webcam category filters and the All/Package filter flags, and publishes each
    /// change as CategoriesCamSelectedInFilter.
    /// </summary>
    public class CamCategoriesViewModel : CommonViewModel
    {
        ObservableCollection<FilteredCategoriesObject> categories;
        FilteredCategoriesObject selectedItem;
        List<Category> filteredCategories = new List<Category>();
        List<Category> selectedCategory;
        /// <summary>
        /// Bit flags combining WSZYSTKO_ENABLED and TWOJ_PAKIET_ENABLED; the default value has
        /// neither set until the first data load sets "all".
        /// </summary>
        FilterNames filterNamesState;
        bool isTwojePakietyEnabled;
        bool allSelected;
        bool isTwojPakietSelected;

        public CamCategoriesViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            FilterItemCommand = new DelegateCommand<FilteredCategoriesObject>(FilteredItemSelected);
            RunFilter = new DelegateCommand<FilterNamesWrapper>(runFilter);
            // Only true signals trigger a reload, and ObserveOnDispatcher moves loadNewData onto
            // the UI thread, which it needs because it sets bound properties.
            this.DataService.IsNewDataloadedObservable().Where(item => item == true).ObserveOnDispatcher().Subscribe(loadNewData);
        }

        /// <summary>
        /// Collects the categories of every webcam and rebuilds the filter list once the stream
        /// completes.
        /// </summary>
        private void loadNewData(bool isNewData)
        {
            // Filled as each display object arrives and read only in the completion handler; on
            // error that handler does not run, so Categories keeps its previous contents.
            var found = new List<Category>();
            DataService.GetDisplayObjectsForTypeObservable(ContentType.CAM)
                .ObserveOnDispatcher()
                .Subscribe(dispObject => found.AddRange(dispObject.Categories), exception => { }, () =>
                {
                    // Distinct uses Category's own equality, so a category shared by several cams
                    // is listed once.
                    filteredCategories = found.Distinct().ToList();
                    Categories = new ObservableCollection<FilteredCategoriesObject>(filteredCategories.Select(cat => new FilteredCategoriesObject
                    {
                        CategoryId = cat.id.ToString(),
                        Image = DataService.GetCategoryImagesToDisplayObject(new List<Category>() { cat }).FirstOrDefault(),
                        Name = cat.name
                    }));
                    // A reload drops any chosen category and returns to "all", so the Package flag
                    // set earlier is also cleared.
                    selectedCategory = null;
                    filterNamesState = FilterNames.WSZYSTKO_ENABLED;
                    // refreshData only updates the bound flags; nothing is published here, so
                    // subscribers keep their last FilterData until the user acts.
                    refreshData();
                });
        }

        public ICommand FilterItemCommand { get; set; }

        public DelegateCommand<FilterNamesWrapper> RunFilter { get; set; }

        public FilterNamesWrapper AllCode
        {
            get { return new FilterNamesWrapper() { FilterNames = FilterNames.WSZYSTKO_ENABLED }; }
        }

        public FilterNamesWrapper TwojPakietCode
        {
            get { return new FilterNamesWrapper() { FilterNames = FilterNames.TWOJ_PAKIET_ENABLED }; }
        }

        /// <summary>
        /// Narrows to the chosen category and turns "all" off; the Package flag is kept.
        /// </summary>
        public void FilteredItemSelected(FilteredCategoriesObject item)
        {
            if (item == null)
                return;
            // CategoryId holds id.ToString(), so ids are compared as strings, e.g. id 7 matches
            // "7"; no match gives an empty list, which publishes as no category.
            selectedCategory = filteredCategories.Where(cat => cat.id.ToString().Equals(item.CategoryId)).ToList();
            // Clears only the "all" bit, e.g. WSZYSTKO_ENABLED|TWOJ_PAKIET_ENABLED becomes
            // TWOJ_PAKIET_ENABLED.
            filterNamesState &= ~FilterNames.WSZYSTKO_ENABLED;
            publish();
        }

        /// <summary>
        /// "All" only turns on and drops the chosen category; "Your package" toggles.
        /// </summary>
        private void runFilter(FilterNamesWrapper filter)
        {
            if (filter.FilterNames == FilterNames.WSZYSTKO_ENABLED)
            {
                // Pressing "all" while it is already on publishes nothing.
                if (filterNamesState.HasFlag(FilterNames.WSZYSTKO_ENABLED))
                    return;
                selectedCategory = null;
                filterNamesState |= FilterNames.WSZYSTKO_ENABLED;
            }
            else if (filter.FilterNames == FilterNames.TWOJ_PAKIET_ENABLED)
            {
                // XOR flips the Package bit: on becomes off and off becomes on, leaving "all" and
                // the chosen category as they are.
                filterNamesState ^= FilterNames.TWOJ_PAKIET_ENABLED;
            }
            // Any other filter value still publishes the unchanged state.
            publish();
        }

        private void publish()
        {
            // Setting AllSelected also raises VisualState, so the view's state follows the flag.
            AllSelected = filterNamesState.HasFlag(FilterNames.WSZYSTKO_ENABLED);
            IsTwojPakietSelected = filterNamesState.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED);
            // A null selection is sent as an empty list, so subscribers never receive null
            // Categories.
            this.EventAggregator.GetEvent<CategoriesCamSelectedInFilter>().Publish(new FilterData()
            {
                FilterCode = filterNamesState,
                Categories = selectedCategory ?? new List<Category>()
            });
        }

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

        public bool IsTwojePakietyEnabled
        {
            get { return isTwojePakietyEnabled; }
            set { isTwojePakietyEnabled = value; RaisePropertyChanged(() => IsTwojePakietyEnabled); }
        }

        public bool AllSelected
        {
            get { return allSelected; }
            set { allSelected = value; RaisePropertyChanged(() => AllSelected); RaisePropertyChanged(() => VisualState); }
        }

        /// <summary>
        /// The view's state for AllSelected; CamCategoriesView binds it to VisualStates.CurrentState.
        /// </summary>
        public string VisualState
        {
            get { return AllSelected ? "AllSelected" : "AllDeselected"; }
        }

        public bool IsTwojPakietSelected
        {
            get { return isTwojPakietSelected; }
            set { isTwojPakietSelected = value; RaisePropertyChanged(() => IsTwojPakietSelected); }
        }

        /// <summary>
        /// Updates the login-dependent button and raises the selection flags again so the visual
        /// states match after the view returns.
        /// </summary>
        internal void refreshData()
        {
            // Reads the login state each time, so the Package button follows logins that happened
            // while the view was away.
            IsTwojePakietyEnabled = LoginService.IsUserLogged();
            AllSelected = filterNamesState.HasFlag(FilterNames.WSZYSTKO_ENABLED);
            IsTwojPakietSelected = filterNamesState.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED);
        }
    }
}
