/*
 * Sends count statistics after a successful auto-logon. It subscribes to UserLogonCompleted2Event,
 * which MainController publishes when it opens the login status window, and passes the login to
 * DataService.SendCountStats.
 */
using System;
using RenbeRia.Silverlight.Play.Common.Services;
using Unity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Common.Events;

namespace RenbeRia.Silverlight.Play.Logon.Controller
{
    public class StatsController : CommonServices
    {
        public StatsController(IRegionManager regionManager, IUnityContainer container, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            // BackgroundThread delivery keeps the statistics request off the UI thread.
            eventAggregator.GetEvent<UserLogonCompleted2Event>().Subscribe(UserLogonOK, ThreadOption.BackgroundThread);
        }

        /// <summary>
        /// Because the method is async void, the publisher never awaits it or sees its exceptions.
        /// </summary>
        public async void UserLogonOK(UserLogonEventData data)
        {
            // Only data of type UserLogonEventDataExt has a Login to report. Any other data is
            // ignored.
            if (data is UserLogonEventDataExt)
            {
                var uled = (UserLogonEventDataExt)data;
                // ConfigureAwait(false) keeps the continuation off the UI thread; SendCountStats
                // returns false on a failed send instead of throwing.
                await DataService.SendCountStats(uled.Login, false).ConfigureAwait(false);
            }
        }
    }
}
