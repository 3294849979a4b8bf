/*
 * Drives the favourites screens through Prism region navigation in response to two aggregated
 * events. When modules are told to add their views, it places the favourites list in
 * WatchedItemsRegion. When the main content type switches to the favourites view, it fills the
 * list, command and content regions.
 */
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Services;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Fav.Views;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Fav.Controller
{
    public class MainController : CommonServices
    {
        public MainController(IRegionManager regionManager, IUnityContainer container, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            // Marshalled to the UI thread because the handlers drive region navigation.
            EventAggregator.GetEvent<ModulesShouldAddItsViewsEvent>().Subscribe(InitViews, ThreadOption.UIThread);
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread);
        }

        public void InitViews(UserLogonEventData userdata)
        {
            // Resolves the named view so the container builds the singleton registered by
            // FavModule before navigation looks it up; the returned instance is not kept here.
            Container.Resolve<object>("FavItemsView");
            RegionManager.RequestNavigate("WatchedItemsRegion", "FavItemsView");
        }
        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            switch (data.View)
            {
                case MainViewTypes.FAVVIEW:
                    RegionManager.RequestNavigate("WatchedItemsRegion", "FavItemsView");
                    RegionManager.RequestNavigate("CommandRegion", "EmptyView");
                    break;

                // Any other view type leaves every region untouched, because return also skips the
                // ContentRegion navigation after the switch.
                default:
                    return;
            }
            RegionManager.RequestNavigate("ContentRegion", "SGView");

        }
    }
}
