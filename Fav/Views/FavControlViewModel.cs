/*
 * A view model for a favourites button. Its one command publishes a main-content-type event that
 * asks for the favourites view, and whatever subscribes to that event does the actual switch. The
 * constructor only passes the Prism region manager, data service, event aggregator and login
 * service on to the shared base class.
 */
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
    using RenbeRia.Silverlight.Play.Common.Utils;

    public class FavControlViewModel : CommonViewModel
    {
      
        public FavControlViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator,ILoginService loginService)
            :base(regionManager, dataService, eventAggregator, loginService)
        {
          
            // The command is built once here and exposed through a private setter. It has no
            // CanExecute predicate, so it is always enabled.
            ShowFavCommand = new DelegateCommand(showFav);
        }
   

        public ICommand ShowFavCommand { get; private set; }

        /// <summary>
        /// Opens the favourites as the banner's favourites tab does, so the one FavItemsView
        /// stays in the list region.
        /// </summary>
        private void showFav()
        {
            EventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier() { View = MainViewTypes.FAVVIEW });
        }
    }
}
