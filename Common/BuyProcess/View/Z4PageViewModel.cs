using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    /// <summary>
    /// Second step of the SMS activation: the token from the SMS. Next confirms the activation
    /// (ActivatePackageStep2) with the number and operation key Z3Page sent, then shows Z6Page, or
    /// Z7Page with the error text.
    /// </summary>
    public class Z4PageViewModel : ActivationStepViewModel
    {
        #region Fields

        private string msisdn;
        private string operationKey;
        private string token;

        #endregion // Fields

        public Z4PageViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : base(regionManager, dataService, eventAggregator, loginService)
        {
            Next = new DelegateCommand(next);
        }

        /// <summary>
        /// The number the SMS went to, shown so the user knows where to look for it.
        /// </summary>
        public string Msisdn
        {
            get { return msisdn; }
            set
            {
                msisdn = value;
                RaisePropertyChanged(() => Msisdn);
            }
        }

        /// <summary>
        /// Required rejects null, empty and whitespace-only tokens; this message is what GetErrors
        /// returns for the Token box.
        /// </summary>
        [Required(ErrorMessage = "Proszę wprowadzić kod z SMS-a")]
        public string Token
        {
            get { return token; }
            set
            {
                token = value;
                RaisePropertyChanged(() => Token);
            }
        }

        public DelegateCommand Next { get; private set; }

        /// <summary>
        /// An empty token stays on this page with the Required message. The activation counts as
        /// done only when step 2 returns without an exception; any exception carries the text to
        /// show (DataService throws CommonResource texts, e.g. TOKEN_NOT_FOUND for a wrong token).
        /// </summary>
        private async void next()
        {
            if (!this.ValidateProperty("Token", Token))
            {
                return;
            }

            try
            {
                await DataService.ActivatePackageStep2(Msisdn, operationKey, Token.Trim());
            }
            catch (Exception exception)
            {
                goToErrorPage(exception.Message);
                return;
            }
            goToSuccessPage();
        }

        private void goToSuccessPage()
        {
            var navString = new StringBuilder();
            navString.Append("Z6Page");
            var uri = new Uri(navString.ToString(), UriKind.Relative);
            RegionManager.RequestNavigate("SecondaryRegion", uri);
        }

        #region INavigationAware Members

        /// <summary>
        /// Z3PageViewModel sends Msisdn and OperationKey, what ActivatePackageStep1 was called with
        /// and returned.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Msisdn = navigationContext.Parameters["Msisdn"];
            operationKey = navigationContext.Parameters["OperationKey"];
        }

        #endregion
    }
}
