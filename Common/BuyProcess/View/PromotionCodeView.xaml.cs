/*
 * Code-behind for the promotion-code entry view. Unity fills the ViewModel property, which stores
 * the instance as the DataContext that the XAML bindings read, and the region discards the view
 * once it is deactivated.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class PromotionCodeView : UserControl
    {
        public PromotionCodeView()
        {
            InitializeComponent();
        }

        [Dependency]
        public PromotionCodeViewModel ViewModel
        {
            // Yields null if the DataContext holds an object of any other type.
            get { return DataContext as PromotionCodeViewModel; }
            set { DataContext = value; }
        } 

    }
}
