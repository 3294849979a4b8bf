/*
 * Hosts the TV category list, with its view model injected by Unity through ViewModel, which is
 * simply the DataContext. Each Loaded asks the view model to re-read login-dependent flags.
 * KeepAlive keeps the view in its Prism region when it is deactivated. Clicking an image deselects
 * the current list item.
 */
using RenbeRia.Silverlight.Play.TV.Views;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenbeRia.Silverlight.Play.TV.Views
{
    

    public partial class CategoriesView : UserControl, IRegionMemberLifetime
    {

        public CategoriesView()
        {
            InitializeComponent();
            Loaded += CategoriesView_Loaded;
        }

        void CategoriesView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs on every Loaded, not only the first, so flags follow login changes made while
            // the view was away.
            this.ViewModel.refreshData();
                
        }

        [Dependency]
        public CategoriesViewModel ViewModel
        {
            get { return this.DataContext as CategoriesViewModel; }
            set { this.DataContext = value; }
        }

        public bool KeepAlive
        {
            get { return true; }
        }

        /// <summary>
        /// Deselects the container of the selected index; the loop body runs at most once, and when
        /// no container is found nothing happens.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var itemContainerFromIndex = (ListBoxItem)this.CategoriesList.ItemContainerGenerator.ContainerFromIndex(this.CategoriesList.SelectedIndex);
            while (itemContainerFromIndex != null)
            {
                itemContainerFromIndex.IsSelected = false;
                break;
            }
        }

    }
}
