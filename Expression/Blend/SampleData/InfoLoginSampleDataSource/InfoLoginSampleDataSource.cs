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
