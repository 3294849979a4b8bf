/*
 * Code-behind for a view whose view model Unity injects through the Dependency-marked ViewModel
 * property, which just reads and writes DataContext; on Loaded the view asks that model to fill
 * its data.
 */
namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Practices.Prism.Logging;
    using Unity;


    public partial class AllPackages : UserControl
    {
        public AllPackages()
        {
            this.InitializeComponent();
            Loaded += AllPackages_Loaded;
        }

        void AllPackages_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.SetData();
        }

        [Dependency]
        public AllPackagesViewModel ViewModel
        {
            get { return this.DataContext as AllPackagesViewModel; }
            set { this.DataContext = value; }
        }
    }
}
