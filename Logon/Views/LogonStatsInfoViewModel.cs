/*
 * Records auto-logon outcomes for a status window. The view model subscribes in its constructor to
 * the logon error and completion events, and appends one UserLoginStatusData per accepted event to
 * a bindable collection. A successful logon is recorded only when it came from an auto logon;
 * every error is recorded. Each row turns its event data into one line of text through a resource
 * format string.
 */
namespace RenbeRia.Silverlight.Play.Logon.Views
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using RenbeRia.Silverlight.Play.Common.Services;
    using RenbeRia.Silverlight.Play.Common.Events;

    public class LogonStatsInfoViewModel : NotificationObject
    {
        private readonly DataService dataService;
        private readonly LoginService loginService;
        private readonly IRegionManager regionManager;
        private readonly IEventAggregator eventAggregator;

        public LogonStatsInfoViewModel(DataService dataService, IRegionManager regionManager, IEventAggregator eventAggregator, LoginService loginService)
        {
            this.dataService = dataService;
            this.regionManager = regionManager;
            this.eventAggregator = eventAggregator;
            this.loginService = loginService;

            // Both handlers run on the UI thread because they add to UserLoginStatusData, an
            // ObservableCollection whose change notifications reach bound controls.
            this.eventAggregator.GetEvent<UserLogonErrorEvent>().Subscribe(autoUserLogonError, ThreadOption.UIThread);
            this.eventAggregator.GetEvent<UserLogonCompleted2Event>().Subscribe(autoUserLogonOK, ThreadOption.UIThread);

            this._userLoginStatusData = new ObservableCollection<UserLoginStatusData>();
        }

        public void autoUserLogonOK(UserLogonEventData data)
        {
            // Only the extended payload carries IsFromAutoLogon, so a plain UserLogonEventData is
            // ignored here.
            UserLogonEventDataExt eventData = data as UserLogonEventDataExt;
            if (eventData != null)
            {
                if (eventData.IsFromAutoLogon)
                {
                    this.UserLoginStatusData.Add(new UserLoginStatusData(eventData));           
                }
            }
        }

        public void autoUserLogonError(UserLogonErrorEventData data)
        {
            // Errors skip the auto-logon check, so failures from any logon are listed.
            this.UserLoginStatusData.Add(new UserLoginStatusData(data));            
        }

        private ObservableCollection<UserLoginStatusData> _userLoginStatusData;
        public ObservableCollection<UserLoginStatusData> UserLoginStatusData
        {
            get
            {
                return this._userLoginStatusData;
            }
            set
            {
                this._userLoginStatusData = value; 
                RaisePropertyChanged(() => this.UserLoginStatusData);
            }
        }
    }

    public class UserLoginStatusData
    {
        /// <summary>
        /// Only one of these two fields is set, depending on which constructor built the row.
        /// </summary>
        private UserLogonEventDataExt _userLogonEventData;
        private UserLogonErrorEventData _userLogonErrorEventData;

        public UserLoginStatusData(UserLogonEventDataExt data)
        {
            this._userLogonEventData = data;
        }

        public UserLoginStatusData(UserLogonErrorEventData data)
        {
            this._userLogonErrorEventData = data;
        }

        /// <summary>
        /// The success data is checked first; a row with neither field set gives an empty string.
        /// </summary>
        public string Info
        {
            get
            {
                if (this._userLogonEventData != null)
                    return getInfoForUserLogonEventData();
                else
                    if (this._userLogonErrorEventData != null)
                        return getInfoForUserLogonErrorEventData();

                return string.Empty;
            }
        }

        private string getInfoForUserLogonErrorEventData()
        {
            // Placeholders {0} to {2} receive the login, the end date as day.month.year, and the
            // error message.
            return string.Format(
                LoginResource.login_status_window_code_error
                , this._userLogonErrorEventData.Login
                , this._userLogonErrorEventData.EndDate.ToString("dd.MM.yyyy")
                , this._userLogonErrorEventData.ErrorMessage
            );
        }

        private string getInfoForUserLogonEventData()
        {
            // The end date here comes from the logon response rather than from the event itself,
            // in the same day.month.year form.
            return string.Format(
                LoginResource.login_status_window_code_ok
                , this._userLogonEventData.Login
                , this._userLogonEventData.LoginResponse.GetEndDate().ToString("dd.MM.yyyy")
            );
        }
    }
}
