/*
 * Holds the VOD film list behind a paged, filterable view and rebuilds it when the data service
 * signals new data. Each true signal cancels the previous load, clears the list and filter, and
 * buffers streamed films. When the load completes, it adds them sorted by DisplayOrder and
 * refreshes the paged view. Filter events store the chosen categories and flag set and install a
 * predicate on the paged view. Choosing a film publishes it with the list as a details event.
 * These handlers run on the UI thread, by ObserveOnDispatcher or ThreadOption.UIThread.
 */
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Models;
using System.Collections;
using System.Windows.Data;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Services;
namespace RenbeRia.Silverlight.Play.VOD.Views
{
    public class VodItemsViewModel : CommonViewModel, INavigationAware
    {
        #region Fields
        private ObservableCollection<DisplayObject> items;
        private PagedCollectionView itemsPaged;
        private IDisposable newDataSubscription;
        /// <summary>
        /// The load in progress, disposed when the next signal arrives.
        /// </summary>
        private IDisposable newDataLoadSubscription;
        /// <summary>
        /// Buffer for one load. Items receives its contents only once the whole load has completed,
        /// sorted.
        /// </summary>
        private List<DisplayObject> itemsTmp;
        private readonly DelegateCommand<string> playCommand;

        /// <summary>
        /// Categories of the last filter event; null after a reset event.
        /// </summary>
        private List<Category> selectedCategoryInFilter;
        private FilterNames currentlyEnteredFilter;
        #endregion

        #region Constructors
        public VodItemsViewModel(IRegionManager regionManager,
                                     DataService dataService,
                                     Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator,
                                     ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {
            // Setting Items through the property also creates itemsPaged over the same collection,
            // which prepareViewModelAndData and FilterDataInCategory rely on.
            this.Items = new ObservableCollection<DisplayObject>();
            GoToDetails = new DelegateCommand<DisplayObject>(goToDetails);
            this.EventAggregator.GetEvent<CategoriesVodSelectedInFilter>().Subscribe(FilterDataInCategory, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
            // False signals are dropped. The dispatcher hop is needed because the handler changes
            // collections bound to the view.
            newDataSubscription = DataService.IsNewDataloadedObservable().Where(item => item).ObserveOnDispatcher().Subscribe(subscribeLoadNewData);

        }

        private void subscribeLoadNewData(bool isNewData)
        {
            // A load still streaming from an earlier signal stops, so it adds nothing to this one.
            if (newDataLoadSubscription != null)
                newDataLoadSubscription.Dispose();
            prepareViewModelAndData();

            // Load errors are swallowed and completion does not follow an error, so after a failed
            // load Items stays empty.
            newDataLoadSubscription = DataService.GetDisplayObjectsForTypeObservable(ContentType.VOD)
                                                        .ObserveOnDispatcher()
                                                        .Subscribe(initializeDisplayObject, ex => { }, () =>
                                                         {
                                                             // Example: films arriving with DisplayOrder 3, 1, 2
                                                             // are added as 1, 2, 3. Refresh then makes the paged
                                                             // view re-read the collection.
                                                             Items.AddRange(itemsTmp.OrderBy(item => item.DisplayOrder));
                                                             if (ItemsPaged != null)
                                                             {
                                                                 ItemsPaged.Refresh();
                                                             }

                                                         });
        }

        /// <summary>
        /// Runs before each load: a fresh buffer, an empty list and no filter. It relies on
        /// itemsPaged existing, which the constructor ensures.
        /// </summary>
        private void prepareViewModelAndData()
        {
            itemsTmp = new List<DisplayObject>();
            Items.Clear();
            itemsPaged.Filter = null;
        }

        private void initializeDisplayObject(DisplayObject dispObject)
        {
            itemsTmp.Add(dispObject);
        }


        #endregion
        #region Propetyies

        public PagedCollectionView ItemsPaged
        {
            get { return this.itemsPaged; }
            set
            {
                this.itemsPaged = value;
                this.RaisePropertyChanged(() => this.ItemsPaged);
            }
        }
        public string ViewName
        {
            get { return "Filmy VOD"; }
        }
        /// <summary>
        /// Replacing the list builds a new paged view over it, so a filter set on the old view does
        /// not carry over.
        /// </summary>
        public ObservableCollection<DisplayObject> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
                itemsPaged = new PagedCollectionView(items);
                this.RaisePropertyChanged(() => this.Items);
                this.RaisePropertyChanged(() => this.ItemsPaged);
            }
        }
        public ICommand PlayItemCommand
        {
            get
            {
                return this.playCommand;
            }
        }
        #endregion

        /// <summary>
        /// Categories of every film, deduplicated by Distinct using the Category type's own
        /// equality.
        /// </summary>
        public IEnumerable<Category> GetDistinctCategories()
        {
            var categories = Items.SelectMany(dobj => dobj.Categories).Distinct();
            return categories;
        }

        /// <summary>
        /// Only an empty category list together with NONE_SELECTED counts as a reset. Any other
        /// event stores the categories and flags before the predicate is set, because FilterData
        /// reads both for every item.
        /// </summary>
        public void FilterDataInCategory(FilterData obj)
        {

            if (!obj.Categories.Any() && obj.FilterCode.Equals(FilterNames.NONE_SELECTED))
            {
                itemsPaged.Filter = null;
                selectedCategoryInFilter = null;
                currentlyEnteredFilter = FilterNames.NONE_SELECTED;
                return;

            }

            selectedCategoryInFilter = obj.Categories;
            currentlyEnteredFilter = obj.FilterCode;
            if (itemsPaged != null)
            {
                if (itemsPaged.CanFilter)
                {
                    itemsPaged.Filter = null;
                    itemsPaged.Filter = new Predicate<object>(FilterData);
                }
            }
        }

        /// <summary>
        /// With a category selected, a film must contain the first selected category; only that
        /// first one is checked. The SPECIAL_PACKAGE_XXX_HIDE_ENABLED flag then keeps only films
        /// whose first package is not extra, and TWOJ_PAKIET_ENABLED keeps only films the data
        /// service allows. Without categories, the same two checks apply only under the
        /// WSZYSTKO_ENABLED flag; otherwise the film is hidden.
        /// </summary>
        private bool FilterData(object obj)
        {
            var dispObj = obj as DisplayObject;
            // Example: with categories [A, B] and TWOJ_PAKIET_ENABLED, a film in A is kept only if
            // IsAccessAllowed returns true. A film only in B is hidden.
            if (selectedCategoryInFilter.Any())
            {
                bool filterResult = dispObj.Categories.Contains(selectedCategoryInFilter.First());


                if (filterResult && currentlyEnteredFilter.HasFlag(FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED))
                    filterResult = !dispObj.Pakiet.First().IsExtra;
                if (filterResult && currentlyEnteredFilter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
                    filterResult = DataService.IsAccessAllowed(dispObj);

                return filterResult;
            }

            // FilterNames values combine as flags, and HasFlag tests each one separately.
            if (currentlyEnteredFilter.HasFlag(FilterNames.WSZYSTKO_ENABLED))
            {
                var filterResult = true;
                if (currentlyEnteredFilter.HasFlag(FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED))
                    filterResult = !dispObj.Pakiet.First().IsExtra;

                if (filterResult)
                {
                    if (currentlyEnteredFilter.HasFlag(FilterNames.TWOJ_PAKIET_ENABLED))
                    {
                        return DataService.IsAccessAllowed(dispObj);
                    }

                    return true;
                }
            }

            return false;

        }
        #region Implementation of ICommands
        /// <summary>
        /// The details event receives the full Items list, not only the films the filter leaves
        /// visible.
        /// </summary>
        private void goToDetails(DisplayObject dObject)
        {
            var item = new SelectedDetailsItems() { ActiveDisplayObject = dObject, FilteredDisplayObjects = Items };
            EventAggregator.GetEvent<GoToDetailsEvent>().Publish(item);
        }
        public ICommand GoToDetails { get; set; }
        #endregion
        #region INavigationAware Members


        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }
        #endregion

        #region INavigationAware Members

        /// <summary>
        /// Returning true lets the region reuse this instance for every navigation request.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        #endregion
    }
}
