/*
 * Silverlight view code-behind whose view model Unity injects through the setter into DataContext;
 * the sort hint orders it among other views in a Prism region.
 */
using System.Windows;

using System.Windows.Controls;





using Microsoft.Practices.Prism.Regions;

using Unity;


namespace RenbeRia.Silverlight.Play.Cameras.Views {
    [ViewSortHint("03")]

    public partial class CamerasItemsView : UserControl {
        public CamerasItemsView() {
            InitializeComponent();
        }

        [Dependency]
        public CamerasItemsViewModel ViewModel {
            get {
                // The as cast yields null when DataContext is unset or holds another type.
                return DataContext as CamerasItemsViewModel;
            }
            set {
                DataContext = value;
            }
        }

    }
}
