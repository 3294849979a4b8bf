/*
 * User control whose injected view model refreshes its category data once the control has loaded.
 * Clicking an image clears the list's current selection.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.Cameras.Views {
    public partial class CamCategoriesView : UserControl, IRegionMemberLifetime {
        public CamCategoriesView() {
            InitializeComponent();
            Loaded += new RoutedEventHandler(CategoriesView_Loaded);
        }

        void CategoriesView_Loaded(object sender, RoutedEventArgs e) {
            ViewModel.refreshData();
        }

        /// <summary>
        /// Unity sets this after construction, and the view model is kept only in DataContext, so
        /// the Loaded handler depends on injection having happened first.
        /// </summary>
        [Dependency]
        public CamCategoriesViewModel ViewModel { get { return DataContext as CamCategoriesViewModel; } set { DataContext = value; } }
        public bool KeepAlive { get { return true; } }

        private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // ContainerFromIndex gives null when nothing is selected (index -1) or no container
            // exists, hence the check.
            var item = (ListBoxItem)CategoriesList.ItemContainerGenerator.ContainerFromIndex(CategoriesList.SelectedIndex);
            if (item != null)
                item.IsSelected = false;

        }
    }
}
