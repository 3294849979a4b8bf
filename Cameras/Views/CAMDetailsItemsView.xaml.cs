/*
 * Silverlight view code-behind: Unity fills the view model through the property setter, which
 * stores it as DataContext for bindings, and Prism keeps the view in its region.
 */
using System.Windows;

using System.Windows.Controls;




using Microsoft.Practices.Prism.Regions;

using Unity;


namespace RenbeRia.Silverlight.Play.Cameras.Views {
    public partial class CAMDetailsItemsView : UserControl, IRegionMemberLifetime {
        public CAMDetailsItemsView() {
            InitializeComponent();
        }

        [Dependency]
        public CAMDetailsItemsViewModel ViewModel {
            get {
                return DataContext as CAMDetailsItemsViewModel;
            }
            set {
                DataContext = value;
            }
        }

        /// <summary>
        /// Returning true tells Prism to leave this view in its region when it is deactivated.
        /// </summary>
        public bool KeepAlive {
            get {
                return true;
            }
        }
    }
}
