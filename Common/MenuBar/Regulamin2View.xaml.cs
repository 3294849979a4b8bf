/*
 * Silverlight user control whose close handler hides the view by calling a shared utility to
 * deactivate the region named "SecondaryRegion".
 */
using System.Windows.Controls;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.Windows;

namespace RenbeRia.Silverlight.Play.Common.MenuBar
{
    public partial class Regulamin2View : UserControl
    {
        public Regulamin2View()
        {
            // Builds the child controls declared in the XAML markup so its event handlers can be
            // hooked up.
            InitializeComponent();
        }

        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            RenbeRia.Silverlight.Play.Common.Utils.Utils.DeactivateView("SecondaryRegion");
        }
    }
}
