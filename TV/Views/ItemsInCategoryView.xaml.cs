/*
 * Hosts a Prism region view whose view model Unity injects after construction and stores as
 * DataContext, and keeps the view in its region when it is deactivated.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.TV.Views
{
    [ViewSortHint("01")]
    public partial class ItemsInCategoryView : UserControl, IRegionMemberLifetime
    {
        public ItemsInCategoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unity fills this after the constructor runs; the getter returns null if DataContext
        /// holds another type.
        /// </summary>
        [Dependency]
        public ItemsInCategoryViewModel ViewModel 
        {
            get { return DataContext as ItemsInCategoryViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Returning true keeps Prism from removing the view on deactivation.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }
    }
}
