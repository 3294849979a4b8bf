/*
 * Placeholder Prism region view with no logic of its own: it stays cached after it is deactivated
 * and accepts every navigation request, so the region reuses one instance.
 */
namespace RenbeRia.Silverlight.Play.Common.Views
{
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Regions;

    public partial class EmptyView : UserControl, IRegionMemberLifetime, INavigationAware
    {
        /// <summary>Constructor</summary>
        public EmptyView()
        {
            InitializeComponent();
        }

        #region implement IRegionMemberLifetime

        public bool KeepAlive
        {
            get { return true; }
        }

        #endregion

        #region implement INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Both navigation callbacks are empty because the view holds no state to save or restore.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        #endregion
    }
}
