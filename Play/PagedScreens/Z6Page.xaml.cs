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
    public partial class Z6Page : UserControl
    {
        public Z6Page()
        {
            InitializeComponent();
        }

        [Dependency]
        public Z6PageViewModel ViewModel
        {
            // Gives null when the data context holds another type.
            get { return DataContext as Z6PageViewModel; }
            set { DataContext = value; }
        }
    }
}
