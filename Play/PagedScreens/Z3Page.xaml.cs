/*
 * Code-behind for a paged screen. Unity injects its view model as the DataContext, each Loaded
 * event asks the view model to refresh its state, and the page reports through
 * IRegionMemberLifetime that it should not be kept.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.BuyProcess.View;

namespace Play.PagedScreens
{
    public partial class Z3Page : UserControl, IRegionMemberLifetime
    {
        public Z3Page()
        {
            InitializeComponent();
            this.Loaded += Z3Page_Loaded;
        }

        void Z3Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.refreshState();
        }

        [Dependency]
        public Z3PageViewModel ViewModel
        {
            get { return DataContext as Z3PageViewModel; }
            set { DataContext = value; }
        }

        #region IRegionMemberLifetime Members

        /// <summary>
        /// With false, the region removes this page once it is deactivated, so returning to it
        /// creates a new instance.
        /// </summary>
        public bool KeepAlive
        {
            get { return false; }
        }

        #endregion
    }
}
