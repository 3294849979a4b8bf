/*
 * Code-behind for a user control that loads its XAML and exposes an event aggregator property for
 * Unity to fill during resolution.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Shell.Controller;

namespace RenbeRia.Silverlight.Play.Shell.Views
{
    public partial class MainContentView : UserControl, IRegionMemberLifetime
    {
        [Dependency]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Returning true tells Prism to keep this view in its region rather than remove it when
        /// deactivated.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }

        public MainContentView()
        {
            InitializeComponent();
        }
    }
}
