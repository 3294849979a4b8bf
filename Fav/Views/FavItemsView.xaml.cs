/*
 * Hosts the favourite items view in a Prism region, with its view model as its data context,
 * supplied by Unity property injection.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.Fav.Views
{
    public partial class FavItemsView : UserControl, IRegionMemberLifetime
    {
        public FavItemsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unity sets this after construction; the getter returns null if the data context holds
        /// another type.
        /// </summary>
        [Dependency]
        public FavItemsViewModel ViewModel
        {
            get
            {
                return this.DataContext as FavItemsViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Returning true keeps this view in its region when it is deactivated.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }
    }
}
