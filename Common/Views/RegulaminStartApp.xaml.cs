/*
 * Code-behind for a plain user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Views
{
    public partial class RegulaminStartApp : UserControl
    {
        public RegulaminStartApp()
        {
            InitializeComponent();
        }
    }
}
