/*
 * Code-behind for the package list page: the container injects the view model, which becomes the
 * DataContext, and package data is refreshed on every Loaded event.
 */
using System.Windows;
using System.Windows.Controls;
using RenbeRia.Silverlight.Play.Common.Controls;
using Unity;
using Microsoft.Practices.Prism.Regions;
using Play.PagedScreens.ViewModel;

using Microsoft.Practices.Prism;


namespace Play.PagedScreens
{
    public partial class Pakiety : UserControl, IRegionMemberLifetime
    {
        [Dependency]
        public PacketListViewModel ViewModel
        {
            get { return DataContext as PacketListViewModel; }
            set { DataContext = value; }
        }
        public Pakiety()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Pakiety_Loaded);
        }
        void Pakiety_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.refreshPackageData();
        }

        /// <summary>
        /// Returning true tells Prism to keep this view in its region after navigation moves away,
        /// so the same instance and view model are reused.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }
    }
}
