/*
 * Code-behind for a control that Prism removes from its region once it is deactivated. Unity
 * injects its view model, which becomes the DataContext.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.Common.Views
{
    [RegionMemberLifetime(KeepAlive = false)] 
    public partial class RegulaminInApp : UserControl
    {
        [Dependency]
        public RegulaminInAppViewModel ViewModel
        {
            set { DataContext = value; }
            // Returns null when the DataContext holds any other type.
            get { return DataContext as RegulaminInAppViewModel; }
        }

        public RegulaminInApp()
        {
            InitializeComponent();
        }
    }
}
