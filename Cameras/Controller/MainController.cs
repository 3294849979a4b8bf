/*
 * Drives the camera module's main regions through three event subscriptions set up in the
 * constructor. On user logon, the camera list view is created in WatchedItemsRegion. On a switch
 * to the camera view, the list and content regions are navigated. When a CAM object is selected,
 * its details view is filled and shown in DescriptionRegion.
 */
using RenbeRia.Silverlight.Play.Common;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.Cameras.Views;

namespace RenbeRia.Silverlight.Play.Cameras.Controller
{
    public class MainController : CommonServices
    {
        public MainController(IRegionManager regionManager, IUnityContainer container, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            eventAggregator.GetEvent<ModulesShouldAddItsViewsEvent>().Subscribe(InitViews, ThreadOption.UIThread);
            eventAggregator.GetEvent<CurrentlyDisplayedObject>().Subscribe(showDetailsView, ThreadOption.UIThread);
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread); // Wykrywanie zmiany widoku.
        }

        public void showDetailsView(DisplayObject currentItem)
        {
            switch (currentItem.ContentType)
            {
                case ContentType.CAM:
                    // This resolves the single instance registered by CamModule under that name,
                    // the same view that navigation to that name shows.
                    CAMDetailsItemsView detailsView = (CAMDetailsItemsView)Container.Resolve<object>("CAMDetailsItemsView");
                    detailsView.ViewModel.DisplayObject = currentItem;
                    // Navigation comes after DisplayObject is set because the view model's
                    // OnNavigatedTo refreshes the heart and subscribes to the object, which would
                    // fail if DisplayObject were still null.
                    RegionManager.RequestNavigate("DescriptionRegion", "CAMDetailsItemsView");
                    break;
            }
        }

        public void InitViews(UserLogonEventData userdata)
        {
            Container.Resolve<object>("CamerasItemsView");
            Utils.CreateViewAndActivate<CamerasItemsView>("CamerasItemsView", "WatchedItemsRegion");
        }

        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            switch (data.View)
            {
                case MainViewTypes.CAMVIEW:
                    RegionManager.RequestNavigate("WatchedItemsRegion", "CamerasItemsView");
                    RegionManager.RequestNavigate("ContentRegion", "SGView");
                    break;
            }
        }
    }
}
