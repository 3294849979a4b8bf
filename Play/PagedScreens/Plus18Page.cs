/*
 * Page control whose view model Unity injects and stores as DataContext; KeepAlive false tells
 * Prism to remove the view from its region when it is deactivated.
 */
using System.Windows.Controls;
using Unity;
using Microsoft.Practices.Prism.Regions;
namespace Play.PagedScreens
{
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class Plus18Page : UserControl
    {
        public Plus18Page()
        {
            InitializeComponent();
        }

        [Dependency]
        public Plus18PageViewModel ViewModel
        {
            get
            {
                return this.DataContext as Plus18PageViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
