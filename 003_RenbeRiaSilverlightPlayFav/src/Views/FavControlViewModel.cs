namespace RenbeRia.Silverlight.Play.Fav.Views
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Logging;
    using Microsoft.Practices.Prism.Regions;
    using RenbeRia.Silverlight.Play.Common;
    using System.Windows.Input;
    using RenbeRia.Silverlight.Play.Common.Services;
    using RenbeRia.Silverlight.Play.Common.Events;

    /// <summary>
    /// Toolbar-side view model that opens the favourites page.
    /// </summary>
    public class FavControlViewModel : CommonViewModel
    {
      
        public FavControlViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator,ILoginService loginService)
            :base(regionManager, dataService, eventAggregator, loginService)
        {
          
            // The command has no can-execute check, so it is always enabled.
            ShowFavCommand = new DelegateCommand(showFav);
        }
   

        public ICommand ShowFavCommand { get; private set; }

        /// <summary>
        /// Navigates the main content region to the view registered under the name "FavItemsView".
        /// </summary>
        private void showFav()
        {
            IRegion contentRegion = RegionManager.Regions[RegionsNames.MainContentRegion];
            contentRegion.RequestNavigate("FavItemsView");
        }
    }
}
