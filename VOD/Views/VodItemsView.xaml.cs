/*
 * Silverlight view whose view model Unity injects through a property that stores it as
 * DataContext, so the XAML bindings resolve against it; the sort hint "02" sets its place in
 * ordering.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.VOD.Views
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "It is a coincidence that ViewSortHintAttribute is defined in this namespace. "
        + "It should not be a big deal as that is the only reference.")]
    [ViewSortHint("02")]
    public partial class VodItemsView : UserControl
    {
        public VodItemsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Unity sets this after construction; the getter casts DataContext back, returning null if
        /// it holds another type.
        /// </summary>
        [Dependency]
        public VodItemsViewModel ViewModel
        {
            get
            {
                return this.DataContext as VodItemsViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public bool KeepAlive
        {
            // Always true, never varied here.
            get { return true; }
        }
    }
}
