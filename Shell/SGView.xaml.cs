/*
 * Code-behind for a user control that only loads its XAML. Through IRegionMemberLifetime it asks
 * Prism to keep it in its region when deactivated.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common;
using Microsoft.Practices.Prism.Logging;
using RenbeRia.Silverlight.Play.Shell.Controller;
 
namespace RenbeRia.Silverlight.Play.Shell
{
    public partial class SGView : UserControl, IRegionMemberLifetime
    {
        public bool KeepAlive
        {
            get { return true; }
        }

        public SGView()
        {
            InitializeComponent();
        }
    }
}
