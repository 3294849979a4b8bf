/*
 * Shows the settings screen; Unity injects its view model as the DataContext, and Prism keeps it
 * in its region after deactivation.
 */
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Windows;
using System.Windows.Controls;


namespace RenbeRia.Silverlight.Play.Logon.Views
{
    public partial class SettingsView : UserControl, IRegionMemberLifetime
    {
        /// <summary>
        /// DataContext this view
        /// </summary>
        [Dependency]
        public SettingsViewModel ViewModel
        {
            // Returns null when the DataContext is not a SettingsViewModel, because of the as
            // cast.
            get { return DataContext as SettingsViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// keep alive the View
        /// </summary>
        public bool KeepAlive
        {
            // Always true, so leaving this view does not remove it.
            get { return true; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
