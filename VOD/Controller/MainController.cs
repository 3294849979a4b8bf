/*
 * Drives the VOD views of the main shell from three events, each handled on the UI thread. When
 * modules are told to add their views, and again whenever the main view turns to VODVIEW,
 * VodItemsView is created and activated in WatchedItemsRegion; the VODVIEW case also navigates
 * ContentRegion to SGView. When a display object is published and it is VOD content, it is handed
 * to the details view and DescriptionRegion is navigated to that view.
 */
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.VOD.Views;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.VOD.Controller
{
    public class MainController : CommonServices
    {
        #region Constructors

        public MainController(IRegionManager regionManager, IUnityContainer container,DataService dataService,IEventAggregator eventAggregator,ILoginService loginService)
            : base(container,regionManager,dataService,eventAggregator,loginService)
        {
            eventAggregator.GetEvent<ModulesShouldAddItsViewsEvent>().Subscribe(InitViews, ThreadOption.UIThread);
            eventAggregator.GetEvent<CurrentlyDisplayedObject>().Subscribe(showDetailsView, ThreadOption.UIThread);
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread);
        }
        #endregion
        #region Public Methods
        public void showDetailsView(DisplayObject currentItem)
        {
            // Display objects of any other content type are ignored here.
            if (currentItem.ContentType == Common.Models.ContentType.VOD)
            {
                // The object reaches the view model of the view resolved under the name
                // VODDetailsItemsView before navigation starts; the cast throws
                // InvalidCastException if that name resolves to another type.
                VODDetailsItemsView view = (VODDetailsItemsView)Container.Resolve<object>("VODDetailsItemsView");
                view.ViewModel.DisplayObject = currentItem;
                RegionManager.RequestNavigate("DescriptionRegion", "VODDetailsItemsView");
            }
        }
        public void InitViews(UserLogonEventData userdata)
        {
            Container.Resolve<object>("VodItemsView");            
            Common.Utils.Utils.CreateViewAndActivate<VodItemsView>("VodItemsView", "WatchedItemsRegion");            
        }
        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            if (data.View == MainViewTypes.VODVIEW)
            {
                // Only VODVIEW reactivates the item list; other view types leave the region as
                // is.
                Common.Utils.Utils.CreateViewAndActivate<VodItemsView>("VodItemsView", "WatchedItemsRegion");                              
                RegionManager.RequestNavigate("ContentRegion", "SGView");
            }
        }
        #endregion
    }
}
