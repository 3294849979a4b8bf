using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Services;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    /// <summary>
    /// What the pages of the SMS activation (Z3Page, Z4Page and the error page Z7Page) share: the
    /// field validation of PromotionCodeViewModel, the error page, Exit and a new instance for
    /// every navigation.
    /// </summary>
    public abstract class ActivationStepViewModel : CommonViewModel, INotifyDataErrorInfo, INavigationAware
    {
        private readonly IDictionary<string, List<string>> _validationErrors = new Dictionary<string, List<string>>();

        protected ActivationStepViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : base(regionManager, dataService, eventAggregator, loginService)
        {
            Exit = new DelegateCommand(exit);
        }

        public ICommand Exit { get; set; }

        private void exit()
        {
            Common.Utils.Utils.DeactivateView("SecondaryRegion");
        }

        /// <summary>
        /// Builds "Z7Page?message=..." the way PacketListViewModel and NextPlayer do, with UriQuery
        /// doing the encoding, and shows it in the SecondaryRegion.
        /// </summary>
        protected void goToErrorPage(string message)
        {
            var regionContentPath = new StringBuilder();
            regionContentPath.Append("Z7Page");
            var query = new UriQuery();
            query.Add("message", message);
            regionContentPath.Append(query);
            var url = new Uri(regionContentPath.ToString(), UriKind.Relative);
            RegionManager.RequestNavigate("SecondaryRegion", url);
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            List<string> errorsForName;
            // Null when the property has no stored errors, which bindings read as valid.
            _validationErrors.TryGetValue(propertyName, out errorsForName);
            return errorsForName;
        }

        public bool HasErrors
        {
            get { return _validationErrors.Count != 0; }
        }

        /// <summary>
        /// Checks the value against the property's validation attributes (e.g. Required with its
        /// Polish message), stores the messages for GetErrors and raises ErrorsChanged.
        /// </summary>
        protected bool ValidateProperty(string propertyName, object value)
        {
            var results = new List<ValidationResult>();

            var context = new ValidationContext(this, null, null) { MemberName = propertyName };

            var isValid = Validator.TryValidateProperty(value, context, results);

            // The list is replaced whole so messages from an earlier run never linger.
            _validationErrors.Remove(propertyName);
            if (results.Count > 0)
            {
                var propertyErrors = new List<string>();
                foreach (var validationResult in results)
                {
                    propertyErrors.Add(validationResult.ErrorMessage);
                }
                _validationErrors[propertyName] = propertyErrors;
            }

            // Raised on every validation, even when the errors are unchanged, so bound controls
            // refresh their error display.
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }

            return isValid;
        }

        #region INavigationAware Members

        /// <summary>
        /// Returning false makes Prism create a new instance for every navigation here, so nothing
        /// typed or shown carries over between visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Nothing to keep: the next visit gets a new instance.
        }

        public abstract void OnNavigatedTo(NavigationContext navigationContext);

        #endregion
    }
}
