/*
 * Code-behind for the shell's main page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Shell
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
