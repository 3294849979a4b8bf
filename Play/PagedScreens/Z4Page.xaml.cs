/*
 * Page whose view model, injected by Unity through ViewModel, becomes its data context; the
 * attribute lets Prism discard the page once deactivated.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.BuyProcess.View;

namespace Play.PagedScreens
{
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class Z4Page : UserControl
    {
        public Z4Page()
        {
            InitializeComponent();
        }

        [Dependency]
        public Z4PageViewModel ViewModel
        {
            // Gives null when the data context holds another type.
            get { return DataContext as Z4PageViewModel; }
            set { DataContext = value; }
        }
    }
}
