/*
 * Logon screen that stores its Unity-injected view model as its data context and asks it to
 * refresh each time the control is loaded; KeepAlive returning false lets Prism drop the view from
 * its region once it is navigated away from.
 */
namespace RenbeRia.Silverlight.Play.Logon.Views
{
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Regions;

    public partial class LogonView : UserControl, IRegionMemberLifetime
    {
        public LogonView()
        {
            this.InitializeComponent();
            Loaded += new System.Windows.RoutedEventHandler(LogonView_Loaded);
        }

        void LogonView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // This relies on the view model having been injected before Loaded fires; otherwise
            // ViewModel is null here.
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
