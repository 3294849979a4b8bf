using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;
using CommonServiceLocator;

namespace RenbeRia.Silverlight.Play.Fav.Views
{
    public partial class FavControlView : UserControl, IRegionMemberLifetime
    {
        private FavControlViewModel viewModel;

        public FavControlView()
        {
            InitializeComponent();
        }

        [Dependency]
        public FavControlViewModel ViewModel
        {
            get
            {
                // Each read asks the shared service locator for a FavControlViewModel, so what
                // comes back depends on how that type is registered.
                return ServiceLocator.Current.GetInstance<FavControlViewModel>();
            }
            set
            {
                viewModel = value;
            }
        }

        /// <summary>
        /// Returning true stops Prism from removing this view when it is deactivated, so its state
        /// survives moves between regions.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }
    }
}
