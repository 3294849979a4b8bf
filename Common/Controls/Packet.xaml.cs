/*
 * User control code-behind; Unity injects a PacketViewModel through the ViewModel property, which
 * stores it as DataContext so XAML bindings resolve against it.
 */
using System.Windows;
using System.Windows.Controls;
using Play.PagedScreens.ViewModel;
using Unity;

namespace RenbeRia.Silverlight.Play.Common.Controls
{
    public partial class Packet : UserControl
    {
        public Packet()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        [Dependency]
        public PacketViewModel ViewModel
        {
            get
            {
                // Yields null if DataContext holds another type.
                return this.DataContext as PacketViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
