/*
 * Code-behind for a user control whose constructor only loads the layout declared in XAML.
 */
using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.TV.Views
{
    public partial class WatchedItemDetailsView : UserControl
    {
        public WatchedItemDetailsView()
        {
            InitializeComponent();
        }
    }
}
