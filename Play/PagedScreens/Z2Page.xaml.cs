/*
 * Code-behind for the package overview page. Unity injects its view model as the DataContext, and
 * once the control has loaded it calls SetData so the package flags reflect the code that
 * navigation delivered.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.BuyProcess.View;

namespace Play.PagedScreens
{
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class Z2Page : UserControl
    {
        public Z2Page()
        {
            InitializeComponent();
            Loaded += Z2Page_Loaded;
        }

        void Z2Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.SetData();
        }

        [Dependency]
        public Z2PageViewModel ViewModel
        {
            get { return DataContext as Z2PageViewModel; }
            set { DataContext = value; }
        }
    }
}
