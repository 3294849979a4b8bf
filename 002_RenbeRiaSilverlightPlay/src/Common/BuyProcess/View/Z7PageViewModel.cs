using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    /// <summary>
    /// Error page shown in the SecondaryRegion as "Z7Page?message=..." by the SMS activation,
    /// the packages list and the player's blackout check.
    /// </summary>
    public class Z7PageViewModel : CommonViewModel, INavigationAware
    {
        private string message;

        public Z7PageViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : base(regionManager, dataService, eventAggregator, loginService)
        {
            Exit = new DelegateCommand(exit);
        }

        /// <summary>
        /// The text the sender put in the message parameter, already unescaped by the navigation.
        /// </summary>
        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        public ICommand Exit { get; set; }

        private void exit()
        {
            Common.Utils.Utils.DeactivateView("SecondaryRegion");
        }

        #region INavigationAware Members

        /// <summary>
        /// Returning false makes Prism create a new instance for every navigation here, so each
        /// error gets its own page with its own message.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Nothing to keep: the page is transient and the next error gets a new instance.
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Message = navigationContext.Parameters["message"];
        }

        #endregion
    }
}
