/*
 * Code-behind for a banner control whose mouse handlers drive navigation in the shell. Most
 * handlers forward to the injected BannerViewModel, while the main-page handler asks Prism's
 * region manager directly to navigate two regions in turn. KeepAlive keeps this view instance in
 * its region when it is deactivated.
 */
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Unity;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenbeRia.Silverlight.Play.Shell.Views
{
    [RegionMemberLifetime(KeepAlive = true)]
    public partial class BannerView : UserControl
    {
        public BannerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unity injects the view model here, and it becomes the DataContext.
        /// </summary>
        [Dependency]
        public BannerViewModel ViewModel
        {
            // Returns null when the DataContext holds anything other than a BannerViewModel, for
            // example before Unity has set the property.
            get { return DataContext as BannerViewModel; }
            set { DataContext = value; }
        }

        void GoToMainPage(object sender, MouseButtonEventArgs e)
        {

            // Resolved from the global service locator on each click rather than injected.
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            regionManager.RequestNavigate("MainContentRegion", "MainContentView");
            // Goes back to the main page: the main content view first, then SGView in the content
            // region.
            regionManager.RequestNavigate("ContentRegion", "SGView");
        }

        void GoToTV(object sender, MouseButtonEventArgs e)
        {
            // This and the following handlers only forward to the matching view-model method and
            // ignore the event arguments.
            ViewModel.GoToTV();
        }

        void GoToVOD(object sender, MouseButtonEventArgs e)
        {
            ViewModel.GoToVOD();
        }

        void GoToCAM(object sender, MouseButtonEventArgs e)
        {
            ViewModel.GoToCAM();
        }

        void GoToProgramTV(object sender, MouseButtonEventArgs e)
        {
            ViewModel.GoToProgramTV();
        }

        void GoToFAV(object sender, MouseButtonEventArgs e)
        {
            ViewModel.GoToFAV();
        }

        void GoToSettings(object sender, MouseButtonEventArgs e)
        {
            ViewModel.GoToSettings();
        }
    }
}
