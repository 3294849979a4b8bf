/*
 * Code-behind for a XAML user control; the constructor only loads the markup via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    public partial class PacketDescDuringActivationView : UserControl
    {
        public PacketDescDuringActivationView()
        {
            InitializeComponent();
        }
    }
}
