/*
 * Code-behind for the VOD categories list: Unity injects the view model, which becomes the
 * DataContext, and every Loaded event asks it to refresh its login-dependent state. Clicking an
 * image clears the list's current selection, and KeepAlive keeps the view in its region after
 * deactivation.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Windows.Input;

namespace RenbeRia.Silverlight.Play.VOD.Views
{
    public partial class VodCategoriesView : UserControl, IRegionMemberLifetime
    {
        #region Public Constructors

        public VodCategoriesView()
        {
            InitializeComponent();
            Loaded += CategoriesView_Loaded;

        }
        #endregion

        #region Callback methods

        private void CategoriesView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.refreshData();
        }        
        #endregion

        #region Dependency Properties

        [Dependency]
        public VodCategoriesViewModel ViewModel
        {
            get { return DataContext as VodCategoriesViewModel; }
            set { DataContext = value; }
        }        
        #endregion

        #region Public Properties

        public bool KeepAlive
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// ContainerFromIndex returns null when SelectedIndex is -1 or no container exists for that
        /// index, so nothing is deselected then.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = (ListBoxItem)CategoriesList.ItemContainerGenerator.ContainerFromIndex(CategoriesList.SelectedIndex);
            if (item != null)
            {
                item.IsSelected = false;
            }
        }
    }
}
