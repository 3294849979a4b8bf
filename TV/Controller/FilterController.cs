using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.TV.Views;

namespace RenbeRia.Silverlight.Play.TV.Controller
{
    /// <summary>
    /// Opens the category filter whenever the main content type switches to live TV.
    /// </summary>
    public class FilterController : CommonServices
    {
        public FilterController(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator
                              , DataService dataService, ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread);
        }

        /// <summary>
        /// Runs on the UI thread because the subscription asks for it; any view other than live TV is
        /// ignored here.
        /// </summary>
        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            if (data.View == MainViewTypes.LIVEVIEW)
            {
                // CategoriesView is registered as a container singleton, so repeated resets reuse
                // the same filter view in CommandRegion.
                Utils.CreateViewAndActivate<CategoriesView>("CategoriesView", "CommandRegion");
            }
        }
    }
}
