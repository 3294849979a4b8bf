/*
 * Code-behind for the details view: Unity injects the view model into DataContext, selecting an
 * EPG entry plays the Details storyboard and clearing the selection plays List, and two handlers
 * switch between the FavViewActive and MainViewActive visual states.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace RenbeRia.Silverlight.Play.TV.Views
{
    public partial class DetailsItemsView:IRegionMemberLifetime
    {
        public DetailsItemsView()
        {
            InitializeComponent();
            LayoutRoot.Loaded += LayoutRoot_Loaded;
        }
        void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Unity sets this after construction; the getter gives null whenever DataContext is not a
        /// DetailsItemsViewModel.
        /// </summary>
        [Dependency]
        public DetailsItemsViewModel ViewModel
        {
            get { return DataContext as DetailsItemsViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Always true, so Prism keeps this view alive in its region when it is deactivated.
        /// </summary>
        public bool KeepAlive
        {
            get { return true; }
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (EpgList.SelectedItem != null)
            {
                ((Storyboard)Resources["Details"]).Begin();
            }
            else
            {
                ((Storyboard)Resources["List"]).Begin();
            }
        }

        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Requires the injected view model; the command runs with a null parameter.
            ViewModel.DetailsEpgSwitchCommand.Execute(null);
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void GoToFav(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this,"FavViewActive",true);
        }

        private void GoToDetails(object sender, RoutedEventArgs e)
        {
            // The third argument plays the transitions into the new state.
            VisualStateManager.GoToState(this, "MainViewActive", true);
        }
    }
}
