/*
 * Code-behind for the menu control: it takes a MenuViewModel from the service locator as its
 * DataContext and forwards user actions to it. When the mouse leaves the control, it asks the view
 * model to notify close listeners, which MenuBarViewModel uses to close the menu. The two click
 * handlers show downloads or packets.
 */
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using RenbeRia.Silverlight.Play.Common.MenuBar;
using System.Windows.Input;

namespace RenbeRia.Silverlight.Play.Common.MenuBar {
    public partial class MenuView : UserControl {
        public MenuView(){
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetInstance<MenuViewModel>();
            this.MouseLeave += MenuView_MouseLeave;
        }

        void MenuView_MouseLeave(object sender, RoutedEventArgs e)
        {
            ViewModel.fireCloseMenuListeners();
        }

        /// <summary>
        /// Returns null when the DataContext holds something other than a MenuViewModel.
        /// </summary>
        public MenuViewModel ViewModel {
            get {
                return this.DataContext as MenuViewModel;
            }
            set {
                this.DataContext = value;
            }
        }

        private void DownloadsCommand(object sender, MouseButtonEventArgs e){
            ViewModel.ShowDownloads();
        }

        private void PacketsCommand(object sender, MouseButtonEventArgs e){
            ViewModel.ShowPackets();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
        }

    }
}
