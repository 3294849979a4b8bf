#pragma warning disable 1591

namespace Expression.Blend.SampleData.InfoLoginSampleDataSource
{
    using System;
    using System.ComponentModel;
    using System.Windows;

// To significantly reduce the sample data footprint in your production application, you can set
// the DISABLE_SAMPLE_DATA conditional compilation constant and disable sample data at runtime.
#if DISABLE_SAMPLE_DATA
    internal class InfoLoginSampleDataSource { }
#else

    public class InfoLoginSampleDataSource : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Take a copy of the multicast delegate to make it thread-safe
            // If the handler is null there are no listeners
            // Otherwise call it with propertyName as a parameter
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private UserLoginStatusData _UserLoginStatusData = new UserLoginStatusData();
        public InfoLoginSampleDataSource()
        {
            try
            {
                Uri resourceUri = new Uri("/RenbeRia.Silverlight.Play.Logon;component/SampleData/InfoLoginSampleDataSource/InfoLoginSampleDataSource.xaml", UriKind.Relative);
                if (Application.GetResourceStream(resourceUri) != null)
                {
                    Application.LoadComponent(this, resourceUri);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Gets the UserLoginStatusData collection.
        /// </summary>
        public UserLoginStatusData UserLoginStatusData
        {
            get
            {
                return this._UserLoginStatusData;
            }
        }
    }

    public class UserLoginStatusDataItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Take a copy of the multicast delegate to make it thread-safe
            // If the handler is null there are no listeners
            // Otherwise call it with propertyName as a parameter
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string _Info = string.Empty;
        public string Info
        {
            get
            {
                return this._Info;
            }

            set
            {
                if (this._Info != value)
                {
                    this._Info = value;
                    this.OnPropertyChanged("Info");
                }
            }
        }
        public UserLoginStatusDataItem()
        {
        }
    }

    public class UserLoginStatusData : System.Collections.ObjectModel.ObservableCollection<UserLoginStatusDataItem>
    {
    }
#endif
}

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
    using System.Windows.Controls;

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

            this.eventAggregator.GetEvent<UserLogonErrorEvent>().Subscribe(autoUserLogonError, ThreadOption.UIThread);
            this.eventAggregator.GetEvent<UserLogonCompleted2Event>().Subscribe(autoUserLogonOK, ThreadOption.UIThread);

            this._userLoginStatusData = new ObservableCollection<UserLoginStatusData>();
        }

        public void autoUserLogonOK(UserLogonEventData data)
        {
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
            return string.Format(
                LoginResource.login_status_window_code_error
                , this._userLogonErrorEventData.Login
                , this._userLogonErrorEventData.EndDate.ToString("dd.MM.yyyy")
                , this._userLogonErrorEventData.ErrorMessage
            );
        }

        private string getInfoForUserLogonEventData()
        {
            return string.Format(
                LoginResource.login_status_window_code_ok
                , this._userLogonEventData.Login
                , this._userLogonEventData.LoginResponse.GetEndDate().ToString("dd.MM.yyyy")
            );
        }
    }

    public partial class LogonView : UserControl, IRegionMemberLifetime
    {
        public LogonView()
        {
            this.InitializeComponent();
            Loaded += new System.Windows.RoutedEventHandler(LogonView_Loaded);
        }

        void LogonView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ViewModel.refreshData();
        }

        [Unity.Dependency]
        public LogonViewModel ViewModel
        {
            get
            {
                return this.DataContext as LogonViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public bool KeepAlive
        {
            get { return false; }
        }
    }
}
