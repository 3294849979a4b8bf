/*
 * Menu view model: each menu action first raises CloseMenu so the view can close the menu, then
 * either navigates a Prism region or publishes an aggregated event. Creation publishes ShowMenu
 * with false and subscribes to sign-in and sign-out completion on the UI thread, so LogoffState is
 * re-read after each. IsLogged asks the login service on every read, so the logout state is never
 * cached here.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.TV.Events;
using System;

namespace RenbeRia.Silverlight.Play.Common.MenuBar
{
    public class MenuViewModel : CommonViewModel
    {
        public event EventHandler CloseMenu;

        /// <summary>
        /// Raises CloseMenu with no sender or arguments; every command handler below calls it
        /// before acting.
        /// </summary>
        public void fireCloseMenuListeners()
        {
            CloseMenu(null, null);
        }

        public MenuViewModel(IRegionManager regionManager, Services.DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(regionManager, dataService, eventAggregator, loginService)
        {

            LoginAndLogoutCommand = new DelegateCommand(LoginAndLogout);
            ShowPackages = new DelegateCommand(showPackages);
            ShowRegulamin = new DelegateCommand(showRegulamin);
            ShowAboutCommand = new DelegateCommand(ShowAbout);
            AddCodeCommand = new DelegateCommand(AddCode);
            // Publishes false to ShowMenu subscribers as soon as the view model is built.
            EventAggregator.GetEvent<ShowMenu>().Publish(false);
            // The logout item follows every sign-in and sign-out.
            EventAggregator.GetEvent<UserLogonCompletedEvent>().Subscribe(refreshLogoffState, ThreadOption.UIThread);
            EventAggregator.GetEvent<UserLogoutCompletedEvent>().Subscribe(refreshLogoffState, ThreadOption.UIThread);

        }

        public ICommand AddCodeCommand { get; set; }

        public void AddCode()
        {
            fireCloseMenuListeners();
            // Adding a code opens LogonView in SecondaryRegion, the same region used by About and
            // the packages list.
            RegionManager.RequestNavigate("SecondaryRegion", "LogonView");
        }

        public ICommand ShowAboutCommand { get; set; }

        public void ShowAbout()
        {
            fireCloseMenuListeners();
            RegionManager.RequestNavigate("SecondaryRegion", "About2View");
        }

        private const string ShowState = "ShowState";
        private const string CloseState = "CloseState";

        public DelegateCommand LoginAndLogoutCommand { get; set; }

        private async void LoginAndLogout()
        {
            fireCloseMenuListeners();
            // Logout runs only when a user is signed in; the menu is asked to close before and
            // after the await so it is shut whatever happened meanwhile.
            if (IsLogged) {
                fireCloseMenuListeners();
                await LoginService.Logout();
                fireCloseMenuListeners();
            }
            // Runs whether or not a logout took place: the main content switches to the live view
            // and ContentRegion navigates to SGView.
            MainContentTypeEventIdentifier i = new MainContentTypeEventIdentifier ();
            i.View = MainViewTypes.LIVEVIEW;
            EventAggregator.GetEvent<MainContentTypeEvent>().Publish(i);
            
            RegionManager.RequestNavigate("ContentRegion", "SGView");
            
        }
        

        public DelegateCommand ShowRegulamin { get; set; }
        
        public void showRegulamin()
        {
            fireCloseMenuListeners();
            EventAggregator.GetEvent<ShowRegulaminEvent>().Publish(null);
        }
        
        public ICommand ShowPackages { get; set; }

        private void showPackages()
        {
            fireCloseMenuListeners();
            RegionManager.RequestNavigate("SecondaryRegion", "AllPackages");
        }

        string _loginTitle;
        bool _IsLogged;
        /// <summary>
        /// Not backed by a field: each read calls LoginService.IsUserLogged, so the value follows
        /// the service at once.
        /// </summary>
        public bool IsLogged
        {
            get { return LoginService.IsUserLogged(); }
        }

        /// <summary>
        /// Visual state of the logout item: EnableLogoff when a user is signed in, DisableLogoff
        /// otherwise.
        /// </summary>
        public string LogoffState
        {
            get { return IsLogged ? "EnableLogoff" : "DisableLogoff"; }
        }

        /// <summary>
        /// The event payload is ignored; the change notice makes bindings re-read LogoffState,
        /// which queries the login service again.
        /// </summary>
        private void refreshLogoffState(object obj)
        {
            RaisePropertyChanged(() => LogoffState);
        }

        /// <summary>
        /// Does not raise CloseMenu; it hides the menu through ShowMenu and navigates two regions,
        /// WatchedItemsRegion to SettingsView and ContentRegion to SGView.
        /// </summary>
        internal void ShowDownloads()
        {
            EventAggregator.GetEvent<ShowMenu>().Publish(false);
            RegionManager.RequestNavigate("WatchedItemsRegion", "SettingsView");
            RegionManager.RequestNavigate("ContentRegion", "SGView");
        }

        internal void ShowPackets()
        {
            EventAggregator.GetEvent<ShowMenu>().Publish(false);
            // The buy process controller is resolved from the service locator on each call rather
            // than injected.
            CommonServiceLocator.ServiceLocator.Current.GetInstance<BuyProcess.Controller.BuyProcessController>().ShowPackagesList();
        }
    }
}
