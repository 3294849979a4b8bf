/*
 * Details view model built on CommonViewModel that turns user actions into aggregator events.
 * ChangeActiveItem takes the DisplayObject out of one of three item view model types and publishes
 * it as a one-item GoToDetailsEvent selection. GoBack publishes GoToDetailsReturnEvent. As an
 * INavigationAware target it accepts every navigation request and does nothing when navigated to
 * or from.
 */
namespace RenbeRia.Silverlight.Play.Shell.Views {
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using RenbeRia.Silverlight.Play.Common;
    using RenbeRia.Silverlight.Play.VOD.Views;
    using RenbeRia.Silverlight.Play.TV.Views;
    using System.Collections.Generic;
    using System.Windows.Input;
    using RenbeRia.Silverlight.Play.Common.Utils;
    using RenbeRia.Silverlight.Play.Common.Events;
    using RenbeRia.Silverlight.Play.Common.Services;
    using RenbeRia.Silverlight.Play.Cameras.Views;

    public class DetailsViewModel : CommonViewModel, INavigationAware {

        public DetailsViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService) {
            this.GoBack = new DelegateCommand(goBack);
            this.ChangeActiveItem = new DelegateCommand<object>(changeActiveItem);
        }

        public ICommand ChangeActiveItem { get; set; }
     

        /// <summary>
        /// The three type checks run in order, and a later match overwrites the earlier one. For
        /// example, a CAMDetailsItemsViewModel publishes its DisplayObject as both the active
        /// object and the only filtered entry. A null param, or one of no listed type, publishes a
        /// null active object and a list holding a single null.
        /// </summary>
        private void changeActiveItem(object param) {
            DisplayObject displayObject = null;
            DetailsItemsViewModel detailsItemsViewModel = param as DetailsItemsViewModel;
            if (detailsItemsViewModel != null) {
                displayObject = detailsItemsViewModel.DisplayObject;
            }
            if (param is VODDetailsItemsViewModel) {
                displayObject = ((VODDetailsItemsViewModel)param).DisplayObject;
            }
            if (param is CAMDetailsItemsViewModel) {
                displayObject = ((CAMDetailsItemsViewModel)param).DisplayObject;
            }
            SelectedDetailsItems selectedDetailsItems = new SelectedDetailsItems() {
                ActiveDisplayObject = displayObject,
                FilteredDisplayObjects = new List<DisplayObject> { displayObject }
            };
            this.EventAggregator.GetEvent<GoToDetailsEvent>().Publish(selectedDetailsItems);
        }

        public ICommand GoBack { get; set; }

        private void goBack() {
            // Subscribers receive the fixed string "return" as the payload.
            EventAggregator.GetEvent<GoToDetailsReturnEvent>().Publish("return");
        }


        private DisplayObject selectedItem;

        public DisplayObject SelectedItem {
            get { return selectedItem; }
            set {
                selectedItem = value;
                SelectedDetailsItems selectedDetailsItems = new SelectedDetailsItems() {
                    ActiveDisplayObject = selectedItem,
                    FilteredDisplayObjects = new List<DisplayObject> { selectedItem }
                };
            }
        }


        #region INavigationAware Members
        /// <summary>
        /// Returning true lets Prism reuse this existing instance for any navigation to the view
        /// instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext) {

        }

        public void OnNavigatedTo(NavigationContext navigationContext) {

        }

        #endregion
    }
}
