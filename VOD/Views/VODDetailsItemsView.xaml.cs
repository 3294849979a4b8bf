/*
 * Silverlight view whose Unity-injected view model becomes its DataContext, kept alive by Prism
 * regions.
 */
using System.Windows.Controls;
using Unity;
using Microsoft.Practices.Prism.Regions;
namespace RenbeRia.Silverlight.Play.VOD.Views
{
    public partial class VODDetailsItemsView : UserControl, IRegionMemberLifetime
    {
        public VODDetailsItemsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Unity sets this property after construction; the getter yields null if DataContext holds
        /// another type.
        /// </summary>
        [Dependency]
        public VODDetailsItemsViewModel ViewModel
        {
            get
            {
                return this.DataContext as VODDetailsItemsViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// True makes Prism keep this instance when deactivated.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }
    }
}
