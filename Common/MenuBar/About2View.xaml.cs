/*
 * Code-behind for a view that shows the application version and, when its close button is clicked,
 * passes SecondaryRegion to Utils.DeactivateView.
 */
using System.Windows;
using System.Windows.Controls;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Common.MenuBar
{
    public partial class About2View : UserControl
    {
        public About2View()
        {
            InitializeComponent();
            VersionText.Text = "Wersja " + AppVer.Version;
        }

        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            Utils.Utils.DeactivateView("SecondaryRegion");
        }
    }
}
