using System.Windows.Controls;
using System.Windows.Input;
using Unity;

namespace RenbeRia.Silverlight.Play.Common.MenuBar
{
    public partial class MenuBarView : UserControl
    {
        public MenuBarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unity sets this after construction; it lives as DataContext, so replacing DataContext
        /// makes this null.
        /// </summary>
        [Dependency]
        public MenuBarViewModel ViewModel
        {
            get { return this.DataContext as MenuBarViewModel; }
            set { this.DataContext = value; }
        }

        //this is for case when user was on special page when move mouse we will close menu item
        private void MenuBarView_MouseLeave(object sender, MouseEventArgs e)
        {
            // Relies on ViewModel having been injected; both arguments are passed as null.
            ViewModel.CloseMenuListener(null,null);
        }
    }
}
