/*
 * Code-behind for the recommended view: outside the designer it resolves RecommendedViewModel from
 * the service locator and makes it the DataContext before the XAML loads; in design mode it skips
 * resolution.
 */
using System.ComponentModel;
using System.Windows.Controls;
using CommonServiceLocator;
using Unity;

namespace RenbeRia.Silverlight.Play.Common.Recommended
{
    public partial class RecommendedView : UserControl
    {
        public RecommendedView()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                InitializeComponent();
                return;
            }
            
            
            ViewModel = ServiceLocator.Current.GetInstance<RecommendedViewModel>();
            InitializeComponent();
        }
        /// <summary>
        /// A typed view of DataContext: the getter returns null when DataContext holds another
        /// type.
        /// </summary>
        [Dependency]
        public RecommendedViewModel ViewModel
        {
            get
            {
                return DataContext as RecommendedViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
