/*
 * Drives the live TV views by reacting to three Prism events, all delivered on the UI thread. A
 * module-start event places the category items view in the watched region, a displayed-object
 * event shows details for live items, and a content-type event restores the live views. Views are
 * fetched from the container by their registered string names, and regions are filled with
 * RequestNavigate using those same names.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.TV.Views;

namespace RenbeRia.Silverlight.Play.TV.Controller
{
    public class MainController : CommonServices
    {
        public MainController(IRegionManager regionManager, IUnityContainer container, DataService dataService,
                             IEventAggregator eventAggregator,ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            // These subscriptions are made in the constructor, so the controller has to exist
            // before the events are published; TVModule.Initialize resolves it once for this.
            eventAggregator.GetEvent<ModulesShouldAddItsViewsEvent>().Subscribe(InitViews, ThreadOption.UIThread);
            eventAggregator.GetEvent<CurrentlyDisplayedObject>().Subscribe(showDetailsView, ThreadOption.UIThread);
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread);
        }

        private bool IsMyView(string name)
        { return "ItemsInCategoryView".Equals(name); }

        public void InitViews(UserLogonEventData userdata)
        {
            // Resolving by name builds the singleton view registered in TVModule before navigation
            // asks for it; the user data argument is not read.
            Container.Resolve<object>("ItemsInCategoryView");
            RegionManager.RequestNavigate("WatchedItemsRegion", "ItemsInCategoryView");
        }

        private void NavigationCompleted(NavigationResult obj)
        {
            // Publishing LIVEVIEW runs ContentTypeChanged in both this class and FilterController.
            EventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier { View = MainViewTypes.LIVEVIEW });
        }

        public void showDetailsView(DisplayObject currentItem)
        {
            switch (currentItem.ContentType)
            {
                case ContentType.LIVE:
                    // Only LIVE items are handled, and the cast throws if the name resolves to
                    // anything but a DetailsItemsView. The view is registered as a container
                    // singleton, so each call sets DisplayObject on the same instance.
                    DetailsItemsView view = (DetailsItemsView)Container.Resolve<object>("DetailsItemsView");
                    view.ViewModel.DisplayObject = currentItem;
                    RegionManager.RequestNavigate("DescriptionRegion", "DetailsItemsView");
                    break;
                default:
                    break;
            }
        }

        private void ActivateView(string view)
        {
            // Only ItemsInCategoryView is looked up; any other name returns without touching the
            // region.
            if ( !IsMyView(view)) return;
            var region = RegionManager.Regions["WatchedItemsRegion"];
            region.Activate(region.GetView(view));
        }

        /// <summary>
        /// On a switch to live TV the watched list and the SG view are navigated back into their
        /// regions; other view types are left alone.
        /// </summary>
        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            switch (data.View)
            {
                case MainViewTypes.LIVEVIEW:
                    RegionManager.RequestNavigate("WatchedItemsRegion", "ItemsInCategoryView");
                    RegionManager.RequestNavigate("ContentRegion", "SGView");
                break;
            }
        }
    }
}
