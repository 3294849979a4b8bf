using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;
using CommonServiceLocator;

namespace RenbeRia.Silverlight.Play.Fav.Views
{
    public partial class FavControlView : UserControl, IRegionMemberLifetime
    {
        public FavControlView()
        {
            InitializeComponent();
            // The category bars create this control from their XAML, not through Unity, so the
            // view model is taken here.
            ViewModel = ServiceLocator.Current.GetInstance<FavControlViewModel>();
        }

        [Dependency]
        public FavControlViewModel ViewModel
        {
            get
            {
                return DataContext as FavControlViewModel;
            }
            set
            {
                DataContext = value;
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
