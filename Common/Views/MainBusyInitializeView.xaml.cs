namespace RenbeRia.Silverlight.Play.Common.Views
{
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Regions;

    public partial class MainBusyInitializeView : UserControl, IRegionMemberLifetime
    {
        /// <summary>Constructor</summary>
        public MainBusyInitializeView()
        {
            InitializeComponent();
        }

        /// <summary>Whether or not the view instance(cached) should be kep alive after it is inactivated.</summary>
        public bool KeepAlive
        {
            // Coming back to the busy view reuses this same instance rather than building a new
            // one.
            get { return true; }
        }
    }
}
