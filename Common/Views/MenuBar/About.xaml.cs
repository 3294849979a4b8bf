/*
 * Shows an About child window whose button click switches the Silverlight plug-in to full-screen
 * mode.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Views.MenuBar
{
    public partial class About : ChildWindow
    {

        public About()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Host.Content.IsFullScreen = true;
        }
    }

}
