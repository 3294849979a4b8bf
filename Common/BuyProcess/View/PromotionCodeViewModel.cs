/*
 * Backs the promotion-code screen, where the user types an activation code. The next-page command
 * checks the code against the data-annotation attribute on ActivationCode. If the code passes, the
 * command navigates the secondary region to Z3Page with the code in the query string. Validation
 * messages are kept per property in a dictionary and exposed through INotifyDataErrorInfo, and
 * ErrorsChanged is raised after every check so bound controls refresh. Exit deactivates the
 * secondary region's view.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    public class PromotionCodeViewModel : CommonViewModel, INavigationAware, INotifyDataErrorInfo
    {
        private string activationCode;

        /// <summary>
        /// Property name mapped to that property's current error messages; a property with no entry
        /// has no errors.
        /// </summary>
        private readonly IDictionary<string, List<string>> _validationErrors = new Dictionary<string, List<string>>();
        public PromotionCodeViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : base(regionManager, dataService, eventAggregator, loginService)
        {
            Exit = new DelegateCommand(exit);
            GoToNextPage = new DelegateCommand(gotoNextPage);
        }

        private void gotoNextPage()
        {
            // Navigation only happens when validation passes; a null or empty code records the
            // error message instead and the page stays where it is.
            if (this.ValidateProperty("ActivationCode", ActivationCode))
            {
                System.Text.StringBuilder source = new System.Text.StringBuilder();
            
                source.Append("Z3Page");

                // UriQuery renders as a query string, so a code of ABC produces the relative URI
                // Z3Page?ActivationCode=ABC.
                var query = new UriQuery();
                query.Add("ActivationCode", activationCode);

                source.Append(query);
                var uri = new System.Uri(source.ToString(), System.UriKind.Relative);

                RegionManager.RequestNavigate("SecondaryRegion", uri);
            }
        }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings; this message is what GetErrors
        /// returns for the property.
        /// </summary>
        [Required(ErrorMessage = "Proszę wprowadzić kod")]
        public string ActivationCode {
            get { return activationCode; }
            set 
            { 
                activationCode = value;
                // The setter does not validate, so error state only changes when GoToNextPage
                // runs.
                RaisePropertyChanged(() => ActivationCode);
            }
        }
        public ICommand GoToNextPage { get; set; }

        public ICommand Exit { get; set; }

        private void exit()
        {
            Common.Utils.Utils.DeactivateView("SecondaryRegion");
        }

        public ICommand SelectPackage { get; set; }

        /// <summary>
        /// Returning false makes the region create a new view for each navigation request instead
        /// of reusing this one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        public IEnumerable GetErrors(string propertyName)
        {
            List<string> errorsForName;
            // TryGetValue leaves the list null when nothing is recorded, and bindings read null as
            // no errors.
            _validationErrors.TryGetValue(propertyName, out errorsForName);
            return errorsForName;
        }

        public bool HasErrors {
            // An entry only exists while a property has errors, so the count drops back to zero
            // once each one validates.
            get { return _validationErrors.Count != 0; }
        }

        /// <summary>
        /// Runs the attributes declared on the named property of this instance against the given
        /// value, replaces that property's stored messages, raises ErrorsChanged and returns the
        /// validator's verdict.
        /// </summary>
        protected bool ValidateProperty(string propertyName, object value)
        {
            var results = new List<ValidationResult>();

            var context = new ValidationContext(this, null, null) { MemberName = propertyName };

            var isValid = Validator.TryValidateProperty(value, context, results);

            if ((results != null) && (results.Count > 0) )
            {
                var propertyErrors = new List<string>();
                foreach (var validationResult in results)
                {
                    propertyErrors.Add(validationResult.ErrorMessage);
                }

                if (_validationErrors.ContainsKey(propertyName))
                {
                    _validationErrors.Remove(propertyName);
                }
                // Earlier messages for the property are replaced rather than merged with the new
                // ones.
                _validationErrors[propertyName] = propertyErrors;
            }
            else
            {
                // Passing validation drops the entry, which lets HasErrors fall back to false.
                if (_validationErrors.ContainsKey(propertyName))
                {
                    _validationErrors.Remove(propertyName);
                }
            }

            // Raised on success as well as failure, so a control can clear an error it showed
            // earlier.
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }

            return isValid;
        }
    }
}
