/*
 * Drives the logon flow through Prism events and regions. The constructor subscribes two UI-thread
 * handlers: StartLogonEvent runs StartLogon, and NotLoggedUserAccessEvent shows LogonView in
 * SecondaryRegion. StartLogon shows a busy view and, unless this is the first login, tries
 * LogonUser. It then initializes data and publishes UserLogonCompletedEvent. LoginModule calls
 * init right after resolving the controller so that stored user data is loaded. Two private
 * handlers deal with auto-logon results: each opens at most one login status window and then
 * republishes the event.
 */
using System;
using RenbeRia.Silverlight.Play.Common;
using Unity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Extensions.Prism.RegionManager;
using RenbeRia.Silverlight.Play.Common.Views;
using System.Windows;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Logon.Controller
{
    public class MainController : CommonServices
    {
        public MainController(
            IRegionManager regionManager,
            IUnityContainer container,
            DataService dataService,
            IEventAggregator eventAggregator,
            ILoginService loginService) :
            base(container, regionManager, dataService, eventAggregator, loginService)
        {
            // ThreadOption.UIThread makes both handlers run on the UI thread, so they can touch
            // regions and views directly.
            eventAggregator.GetEvent<StartLogonEvent>().Subscribe(StartLogon, ThreadOption.UIThread);
            eventAggregator.GetEvent<NotLoggedUserAccessEvent>().Subscribe(ShowLogonView, ThreadOption.UIThread);
        }

        /// <summary>
        /// Pokazuje widok logowania, wyizolowany w osobnej funkcji w celach testowych
        /// </summary>
        /// <param name="obj"></param>
        public void ShowLogonView(object obj)
        {
            RegionManager.RequestNavigate("SecondaryRegion", "LogonView", obj);
        }

        /// <summary>
        /// Rozpoczyna procedurę logowania, wywoływana po wywołaniu zdarzenia StartLogonEvent.
        /// </summary>
        /// <param name="obj"></param>
        public async void StartLogon(object obj)
        {
            try
            {
                // On a first login no LogonUser call is made; the method only loads data and
                // reports completion.
                if (LoginService.IsFirstLogin)
                {
                    Utils.CreateViewAndActivate<MainBusyInitializeView>("MainBusyInitializeView", "SecondaryRegion");
                    await DataService.InitializeData();
                    EventAggregator.GetEvent<UserLogonCompletedEvent>().Publish(null);
                    return;
                }
                Utils.CreateViewAndActivate<MainBusyInitializeView>("MainBusyInitializeView", "SecondaryRegion");
                try
                {
                    // A WrongUserOrPasswordException is caught here and ignored, so the method
                    // still goes on to initialize data and publish UserLogonCompletedEvent.
                    await LoginService.LogonUser();
                }
                catch (WrongUserOrPasswordException)
                {

                }
                Utils.CreateViewAndActivate<MainBusyInitializeView>("MainBusyInitializeView", "SecondaryRegion");
                await DataService.InitializeData();
                EventAggregator.GetEvent<UserLogonCompletedEvent>().Publish(null);
            }
            catch (Exception exc)
            {
                // Any other exception, from LogonUser or from InitializeData, ends up in this
                // message box and no completion event is published.
                MessageBox.Show("Problem podczas pobierania danych: " + exc.Message);
            }
            
        }

        internal void init()
        {
            // Loads the saved user data into LoginService before any logon is requested.
            LoginService.SetUserDataFromDisc();
        }

        private void autoUserLogonOK(UserLogonEventData data)
        {

            // Only UserLogonEventDataExt carries IsFromAutoLogon, so base-type data is ignored.
            UserLogonEventDataExt uled = data as UserLogonEventDataExt;
            if (uled != null)
            {
                if (uled.IsFromAutoLogon)
                {
                    // UserLogonCompleted2Event is published only when this call opens the status
                    // window. StatsController listens for that event and sends count stats.
                    if (!isInfoWindowOpened())
                    {
                        createLogonStatsInfoWindow();
                        EventAggregator.GetEvent<UserLogonCompleted2Event>().Publish(data);
                    }
                }
            }
        }

        private void autoUserLogonError(UserLogonErrorEventData data)
        {
            // Errors that do not come from auto-logon return at once without being republished.
            // Auto-logon errors are republished as UserLogonErrorEvent, but only when this call
            // opened the window.
            if (data.IsFromAutoLogon)
            {
                if (isInfoWindowOpened())
                    return;
                createLogonStatsInfoWindow();
            }
            else
                return;
            EventAggregator.GetEvent<UserLogonErrorEvent>().Publish(data);
        }

        private void createLogonStatsInfoWindow()
        {
            Window window = new Window();
            window.WindowStyle = WindowStyle.SingleBorderWindow;
            window.Width = 400;
            window.Height = 300;
            // isInfoWindowOpened finds this window by the type of its Content, so the content must
            // stay a LogonStatsInfoView.
            window.Content = CommonServiceLocator.ServiceLocator.Current.GetInstance<RenbeRia.Silverlight.Play.Logon.Views.LogonStatsInfoView>();
            window.Title = LoginResource.login_status_window;
            window.WindowState = WindowState.Normal;
            window.Show();
        }

        private bool isInfoWindowOpened()
        {
            // Scans every open application window. Non-Window entries are skipped, and the first
            // LogonStatsInfoView content found returns true.
            foreach (var wind in Application.Current.Windows)
            {
                Window window = wind as Window;
                if (window != null)
                {
                    if (window.Content is RenbeRia.Silverlight.Play.Logon.Views.LogonStatsInfoView)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
