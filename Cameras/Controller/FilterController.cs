/*
 * Puts the camera categories view into the command region when the main content type switches to
 * the camera view.
 */
using RenbeRia.Silverlight.Play.Common;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.Cameras.Views;

namespace RenbeRia.Silverlight.Play.Cameras.Controller
{
    public class FilterController : CommonServices
    {
        public FilterController(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator, DataService dataService, ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            // The handler runs on the UI thread, which creating and activating views requires.
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread); // Wykrywanie zmiany widoku.
        }
        /// <summary>
        /// Only MainViewTypes.CAMVIEW is handled; any other view type falls through the switch and
        /// leaves the regions as they are.
        /// </summary>
        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            switch (data.View)
            {
                // Po sygnale o przejściu do kamer załadowanie kategorii.
                case MainViewTypes.CAMVIEW:
                    Utils.CreateViewAndActivate<CamCategoriesView>("CamCategoriesView", "CommandRegion");
                    break;
            }
        }
    }
}
