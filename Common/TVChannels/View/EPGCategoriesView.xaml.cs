/*
 * A user control whose content and layout come only from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    public partial class EPGCategoriesView : UserControl
    {
        public EPGCategoriesView()
        {
            // Builds the control from its markup, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
