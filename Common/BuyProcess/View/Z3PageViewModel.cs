using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Extensions.Prism.RegionManager;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    /// <summary>
    /// First step of the SMS activation: the package summary and the phone number. Next asks the
    /// server to send the SMS token (ActivatePackageStep1) and goes on to Z4Page with the number and
    /// the operation key step 2 needs.
    /// </summary>
    public class Z3PageViewModel : ActivationStepViewModel
    {
        #region Fields

        private string selectedCode;
        private string activationCode;
        private Package package;
        private string phoneNumber;
        private PacketDescDuringActivationViewModel packetDescDuringActivationViewModel;
        private bool isPackageDetailsEnabled;

        #endregion // Fields

        public Z3PageViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : base(regionManager, dataService, eventAggregator, loginService)
        {
            Next = new DelegateCommand(next);
        }

        /// <summary>
        /// Required rejects null, empty and whitespace-only numbers; this message is what GetErrors
        /// returns for the PhoneNumber box.
        /// </summary>
        [Required(ErrorMessage = "Proszę wprowadzić numer telefonu")]
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                phoneNumber = value;
                RaisePropertyChanged(() => PhoneNumber);
            }
        }

        /// <summary>
        /// The DataContext of the PacketDescDuringActivationView; built with a null package when
        /// the page was opened with a promotion code, so the summary stays empty.
        /// </summary>
        public PacketDescDuringActivationViewModel PacketDescDuringActivationViewModel
        {
            get { return packetDescDuringActivationViewModel; }
            set
            {
                packetDescDuringActivationViewModel = value;
                RaisePropertyChanged(() => PacketDescDuringActivationViewModel);
            }
        }

        /// <summary>
        /// True when a package came with the navigation. PackageDetailsDisabledVisibility derives
        /// from it, so a change here notifies it as well.
        /// </summary>
        public bool IsPackageDetailsEnabled
        {
            get { return isPackageDetailsEnabled; }
            set
            {
                isPackageDetailsEnabled = value;
                RaisePropertyChanged(() => IsPackageDetailsEnabled);
                RaisePropertyChanged(() => PackageDetailsDisabledVisibility);
            }
        }

        /// <summary>
        /// Shows the BackgroundDuringPackageDetailsDisabled grid when there is no package to
        /// describe (the promotion code route).
        /// </summary>
        public Visibility PackageDetailsDisabledVisibility
        {
            get { return IsPackageDetailsEnabled ? Visibility.Collapsed : Visibility.Visible; }
        }

        public DelegateCommand Next { get; private set; }

        /// <summary>
        /// The package code from the packages list or the adult gate, otherwise the promotion code.
        /// </summary>
        private string codeToActivate()
        {
            return string.IsNullOrEmpty(selectedCode) ? activationCode : selectedCode;
        }

        /// <summary>
        /// The number is validated like PromotionCodeViewModel validates its code: an empty one
        /// stays on this page with the Required message. Any exception of step 1 carries the text
        /// to show (DataService throws CommonResource texts) and goes to the error page.
        /// </summary>
        private async void next()
        {
            if (!this.ValidateProperty("PhoneNumber", PhoneNumber))
            {
                return;
            }

            string msisdn = PhoneNumber.Trim();
            string operationKey;
            try
            {
                operationKey = await DataService.ActivatePackageStep1(msisdn, codeToActivate());
            }
            catch (Exception exception)
            {
                goToErrorPage(exception.Message);
                return;
            }

            // An answer with neither an error DataService knows nor a key cannot go on to step 2.
            if (string.IsNullOrEmpty(operationKey))
            {
                goToErrorPage(CommonResource.UNKNOWN_ERROR);
                return;
            }
            goToTokenPage(msisdn, operationKey);
        }

        /// <summary>
        /// Builds e.g. "Z4Page?Msisdn=48600100200&amp;OperationKey=..." and shows it in the
        /// SecondaryRegion; Z4PageViewModel reads both for ActivatePackageStep2.
        /// </summary>
        private void goToTokenPage(string msisdn, string operationKey)
        {
            var navString = new StringBuilder();
            navString.Append("Z4Page");
            var query = new UriQuery();
            query.Add("Msisdn", msisdn);
            query.Add("OperationKey", operationKey);
            navString.Append(query);
            var uri = new Uri(navString.ToString(), UriKind.Relative);
            RegionManager.RequestNavigate("SecondaryRegion", uri);
        }

        /// <summary>
        /// Rebuilds the package summary from what the navigation brought. Called from OnNavigatedTo
        /// and again by Z3Page on every Loaded, so it works whichever comes first.
        /// </summary>
        public void refreshState()
        {
            PacketDescDuringActivationViewModel = new PacketDescDuringActivationViewModel(package);
            IsPackageDetailsEnabled = package != null;
        }

        #region INavigationAware Members

        /// <summary>
        /// PacketViewModel and Plus18PageViewModel send SelectedCode plus the Package as navigation
        /// data; PromotionCodeViewModel sends only ActivationCode.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            selectedCode = navigationContext.Parameters["SelectedCode"];
            activationCode = navigationContext.Parameters["ActivationCode"];

            // The data slot is shared and never cleared, so it may still hold what an earlier
            // navigation stored; only a package whose code is the one sent now is taken.
            var sentPackage = RegionManager.GetData() as Package;
            if (sentPackage != null && !string.IsNullOrEmpty(selectedCode) && selectedCode == sentPackage.code)
            {
                package = sentPackage;
            }
            else
            {
                package = null;
            }
            refreshState();
        }

        #endregion
    }
}
