/*
 * Hosts the favourites category filter. The container injects the view model through the
 * Dependency property, which becomes the DataContext. Each Loaded event then asks the view model
 * to refresh its selection bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.Utils;
namespace RenbeRia.Silverlight.Play.Fav.Views
{
    public partial class FavCategoriesView : UserControl, IRegionMemberLifetime
    {


        public FavCategoriesView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(CategoriesView_Loaded);

        }
        void CategoriesView_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded, which can fire again when the kept-alive view is shown in its
            // region once more.
            ViewModel.refreshData();
        }

        [Dependency]
        public FavCategoriesViewModel ViewModel
        {
            get { return DataContext as FavCategoriesViewModel; }
            set { DataContext = value; }
        }

     
        /// <summary>
        /// Tells Prism to keep this view in its region after navigation away, so the same instance
        /// and its view model state come back.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking an image clears the list's current selection by finding the container at
            // SelectedIndex and deselecting it.
            ListBoxItem item = (ListBoxItem)CategoriesList.ItemContainerGenerator.ContainerFromIndex(CategoriesList.SelectedIndex);
            // When no container is found for that index, nothing is deselected.
            if (item != null)
                item.IsSelected = false;

        }


    }
}
