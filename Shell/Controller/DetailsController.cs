using System.Linq;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Shell.Views;
using Unity;

namespace RenbeRia.Silverlight.Play.Shell.Controller
{
    /// <summary>
    /// Opens the details screen with the chosen item playing and the list it came from, and goes
    /// back to the lists on return or when full screen is left.
    /// </summary>
    public class DetailsController : CommonServices
    {
        public DetailsController(IUnityContainer container, IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            EventAggregator.GetEvent<GoToDetailsEvent>().Subscribe(GoToDetails, ThreadOption.UIThread);
            EventAggregator.GetEvent<GoToDetailsReturnEvent>().Subscribe(GoBack, ThreadOption.UIThread);
            EventAggregator.GetEvent<CloseFullScreenEvent>().Subscribe(GoBack, ThreadOption.UIThread);
        }

        public void GoToDetails(SelectedDetailsItems items)
        {
            Container.Resolve<Details2ViewModel>().ShowItems(items);
            RegionManager.RequestNavigate("ContentRegion", "Details2View");
        }

        /// <summary>
        /// Stops the player only when the details screen is the one shown.
        /// </summary>
        public void GoBack(object obj)
        {
            // Navigation adds the view without a name, so it is found by its type.
            if (!RegionManager.Regions["ContentRegion"].ActiveViews.OfType<Details2View>().Any())
            {
                return;
            }
            Container.Resolve<Details2ViewModel>().StopPlaying();
            RegionManager.RequestNavigate("ContentRegion", "SGView");
        }
    }
}
