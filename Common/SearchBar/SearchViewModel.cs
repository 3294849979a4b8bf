/*
 * Builds one list of LIVE, VOD and CAM display objects for a Prism-navigated search view and
 * raises a details event when a result is picked. Items is filled lazily on its first read and
 * rebuilt each time Phrase is set to a different value. Phrase is not passed to SetSource, so the
 * rebuilt list always holds the full set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Common.SearchBar
{
    public class SearchViewModel : CommonViewModel, INavigationAware
    {
        private System.Collections.ObjectModel.ObservableCollection<DisplayObject> _items;
        public System.Collections.ObjectModel.ObservableCollection<DisplayObject> Items { 
            get
            {
                // On the first read, _items is filled from the data service. Later reads return
                // the same collection until Phrase changes or the setter replaces it.
                if (_items == null)
                    SetSource();
                return _items;
            }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public SearchViewModel( IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService )
            : base( regionManager, dataService, eventAggregator, loginService )
        { }

        private string _phrase;
        public string Phrase {
            get
            {
                return _phrase;
            }
            set
            {
                if (_phrase == value)
                    return;
                
                _phrase = value;
                // SetSource assigns _items without raising a notification, so the Items
                // notification on the next line is what makes bound views read the new list.
                SetSource();
                RaisePropertyChanged(() => Items);
                RaisePropertyChanged(() => Phrase);
            }
        }



        private void SetSource()
        {

            IList<DisplayObject> liveObjs = DataService.GetDisplayObjectsForType(ContentType.LIVE);

            // Only SPECIAL_PACKAGE_XXX_HIDE_ENABLED filters anything: it drops live objects whose
            // first Pakiet entry has isXXX set. Every live object needs at least one Pakiet entry
            // here, because First() throws on an empty sequence.
            FilterNames filterType = ShowXXXMapper.setHideXXXFilter(DataService.GetHideSpecialChannel());
            switch (filterType)
            {
                case FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED:
                    liveObjs = liveObjs.Where(item => !item.Pakiet.First().isXXX).ToList();
                    break;
                default:
                    break;
            }
                        
            IList<DisplayObject> vodObjs = DataService.GetDisplayObjectsForType(ContentType.VOD);
            IList<DisplayObject> camsObjs = DataService.GetDisplayObjectsForType(ContentType.CAM);
            // Results are ordered live, then VOD, then CAM, and are joined with no de-duplication.
            List<DisplayObject> total = new List<DisplayObject>();
            total.AddRange(liveObjs);
            total.AddRange(vodObjs);
            total.AddRange(camsObjs);
            _items = new ObservableCollection<DisplayObject>(total);
        }

        public void searchResultSelected( DisplayObject displayObj )
        {
            // FilteredDisplayObjects holds only the chosen object, so the details view gets a list
            // with one entry.
            SelectedDetailsItems detailsItem = new SelectedDetailsItems
            {
                ActiveDisplayObject = displayObj,
                FilteredDisplayObjects = new List<DisplayObject> { displayObj }
            };

            EventAggregator.GetEvent<GoToDetailsEvent>().Publish( detailsItem );
        }


        public void OnNavigatedTo( NavigationContext navigationContext )
        {
        }

        public bool IsNavigationTarget( NavigationContext navigationContext )
        {
            // Returning true makes Prism reuse this instance for each navigation to the view.
            return true;
        }

        public void OnNavigatedFrom( NavigationContext navigationContext )
        {
        }
    }
}
