/*
 * Tracks whether the menu is open and mirrors that flag into the static MenuState, where other
 * code can read it. The ShowMenu aggregator event sets the flag, and the CloseMenu event raised by
 * MenuView's view model clears it. Setting IsMenuOpen also assigns IsMenuOpen2, which writes
 * MenuState and raises its own change notification, so bindings to either property stay current.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.TV.Events;

namespace RenbeRia.Silverlight.Play.Common.MenuBar
{
    public class MenuBarViewModel : CommonViewModel
    {
        private bool _isMenuOpen;
        private MenuView menuView;

        public bool IsMenuOpen
        {
            get { return _isMenuOpen; }
            // An equal value returns early with no notification; otherwise MenuState is updated
            // through IsMenuOpen2 before IsMenuOpen raises its change notification.
            set { if (_isMenuOpen == value) return; IsMenuOpen2 = _isMenuOpen = value; RaisePropertyChanged(() => IsMenuOpen); }
        }

        public MenuBarViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService) : 
            base(regionManager, dataService, eventAggregator, loginService)
        {
            // The field already defaults to false, so this assignment returns early and leaves
            // MenuState unchanged.
            IsMenuOpen = false;
            // The menu view comes from the service locator, and its own constructor resolves its
            // MenuViewModel.
            menuView = ServiceLocator.Current.GetInstance<MenuView>();
            menuView.ViewModel.CloseMenu += CloseMenuListener;
            eventAggregator.GetEvent<ShowMenu>().Subscribe(ShowMenu);
        }

        internal void CloseMenuListener(object sender, EventArgs e)
        {
            // Cleared directly first because, when _isMenuOpen is already false, the IsMenuOpen
            // setter returns early and would not reset MenuState.
            IsMenuOpen2 = false;
            IsMenuOpen = false;
        }

        public void ShowMenu(bool isOpen)
        {
            IsMenuOpen = isOpen;
        }

        public MenuView MenuView
        {
            get
            {
                return menuView;
            }
            set
            {
                menuView = value;
                RaisePropertyChanged(() => MenuView);
            }
        }

        /// <summary>
        /// Backed by the static MenuState flag, so every instance reads and writes the same value.
        /// </summary>
        public bool IsMenuOpen2{
            get
            {
                return MenuState.IsMenuOpen;
            }
            set
            {
                MenuState.IsMenuOpen = value;
                RaisePropertyChanged(() => IsMenuOpen2);
            }
    }
     }

    /// <summary>
    /// Static storage for menu flags, shared by all code in the process.
    /// </summary>
    public static class MenuState
    {
        private static bool isMenuOpen;
        private static bool isLogoutEnabled;

        public static bool IsMenuOpen
        {
            get
            {
                return isMenuOpen;
            }
            set
            {
                isMenuOpen = value;
            }
        }

        public static bool IsLogoutEnabled
        {
            get
            {
                return isLogoutEnabled;
            }
            set {
                isLogoutEnabled = value;
            }
        }
    }
}
