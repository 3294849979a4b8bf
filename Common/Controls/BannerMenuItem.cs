/*
 * Templated content control whose visual state follows a shared current view: whenever
 * CurrentViewType changes, it compares that value's MainViewTypes with its own ViewType's and
 * enters Enabled on a match, Disabled otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Common.Controls
{
    /// <summary>
    /// The template can define both states in the CommonStates group; GoToState with animation true
    /// plays any transitions defined there.
    /// </summary>
    [TemplateVisualState(Name = EnabledStateName, GroupName = "CommonStates")]
    [TemplateVisualState(Name = DisabledStateName, GroupName = "CommonStates")]
    public class BannerMenuItem : ContentControl
    {
        private const String EnabledStateName = "Enabled";
        private const String DisabledStateName = "Disabled";

        public static readonly DependencyProperty ViewTypeProperty = DependencyProperty.Register("ViewType",
   typeof(ViewTypeObject), typeof(BannerMenuItem), new PropertyMetadata(null));

        public static readonly DependencyProperty CurrentViewTypeProperty =
            DependencyProperty.Register("CurrentViewType", typeof(ViewTypeObject), typeof(BannerMenuItem), new PropertyMetadata(null, OnCurrentViewTypePropertyChanged));

        /// <summary>
        /// A null new value or an item without ViewType leaves the current state unchanged, and
        /// setting ViewType later does not re-run this comparison.
        /// </summary>
        private static void OnCurrentViewTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newViewType = e.NewValue as ViewTypeObject;
            if (newViewType == null)
                return;

            var bannerMenuItem = d as BannerMenuItem;
            if (bannerMenuItem == null || bannerMenuItem.ViewType == null)
                return;

            // Compares the enum values, not the wrapper objects, so two distinct ViewTypeObject
            // instances with the same ViewType count as a match.
            if (newViewType.ViewType == bannerMenuItem.ViewType.ViewType)
                VisualStateManager.GoToState(bannerMenuItem, EnabledStateName, true);
            else
                VisualStateManager.GoToState(bannerMenuItem, DisabledStateName, true);
        }

        public ViewTypeObject ViewType
        {
            get { return (ViewTypeObject)GetValue(ViewTypeProperty); }
            set { SetValue(ViewTypeProperty, value); }
        }

        public ViewTypeObject CurrentViewType
        {
            get { return (ViewTypeObject)GetValue(CurrentViewTypeProperty); }
            set { SetValue(CurrentViewTypeProperty, value); }
        }

        public BannerMenuItem()
        {
            // Makes the control load its template from the default style keyed to BannerMenuItem.
            this.DefaultStyleKey = typeof(BannerMenuItem);
        }
    }

    public class ViewTypeObject
    {
        public MainViewTypes ViewType { get; set; }
    }
}
