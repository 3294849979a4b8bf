/*
 * Code-behind for a user control that Prism keeps in its region. Unity injects its view model,
 * which is stored as the DataContext and read back from it.
 */
using System.Windows.Controls;

using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Windows.Input;

namespace RenbeRia.Silverlight.Play.Shell.Views
{
    public partial class DetailsView : UserControl, IRegionMemberLifetime
    {
        [Dependency]
        public DetailsViewModel ViewModel
        {
            set { DataContext = value; }
            // Null when the DataContext is not a DetailsViewModel.
            get { return DataContext as DetailsViewModel; }
        }

        public bool KeepAlive
        {
            get { return true; }
        }

        public DetailsView()
        {
            InitializeComponent();
        }

        private void TabControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
