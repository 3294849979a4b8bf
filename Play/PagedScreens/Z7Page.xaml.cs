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
    public partial class Z7Page : UserControl
    {
        public Z7Page()
        {
            InitializeComponent();
        }

        [Dependency]
        public Z7PageViewModel ViewModel
        {
            // Gives null when the data context holds another type.
            get { return DataContext as Z7PageViewModel; }
            set { DataContext = value; }
        }
    }
}
