using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    /// <summary>
    /// Error page shown in the SecondaryRegion as "Z7Page?message=..." by the SMS activation,
    /// the packages list and the player's blackout check.
    /// </summary>
    public class Z7PageViewModel : ActivationStepViewModel
    {
        private string message;

        public Z7PageViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : base(regionManager, dataService, eventAggregator, loginService)
        {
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

        #region INavigationAware Members

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Message = navigationContext.Parameters["message"];
        }

        #endregion
    }
}
