/*
 * Listens on the UI thread for the main content type event and, when the main view turns to
 * VODVIEW, creates and activates VodCategoriesView in CommandRegion; other view types are ignored.
 */
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.VOD.Views;
namespace RenbeRia.Silverlight.Play.VOD.Controller
{
    /// <summary>
    /// Gets the container, region manager, data service, event aggregator and login service through
    /// CommonServices and keeps no state of its own.
    /// </summary>
    public class FilterController : CommonServices
    {
        #region Constructors
        public FilterController(IUnityContainer container, IRegionManager regionManager,IEventAggregator eventAggregator,DataService dataService,ILoginService loginService)
            : base(container, regionManager,dataService,eventAggregator,loginService)
        {
            // ThreadOption.UIThread makes Prism run ContentTypeChanged on the UI thread, which the
            // view creation inside it needs.
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread);
        }
        #endregion
        #region Public Methods
        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            // Only VODVIEW shows VOD content; any other view type leaves the regions untouched.
            if (data.View == MainViewTypes.VODVIEW)
            {
                Common.Utils.Utils.CreateViewAndActivate<VodCategoriesView>("VodCategoriesView", "CommandRegion");    
               
            }
        }
        #endregion
    }
}
