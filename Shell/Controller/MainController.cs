/*
 * Runs the shell's startup after login, using Prism's event aggregator and region manager. The
 * constructor subscribes to the logon-completed and terms events and watches module loading. When
 * the module named "LoginModule" finishes loading, it publishes StartLogonEvent. When logon
 * completes, the shell fills its regions, hides the busy view, tells modules to add their views
 * and then picks a starting page: the first allowed favourite in details view, or live TV.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.MenuBar;
using RenbeRia.Silverlight.Play.Common.SearchBar;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Storage;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.Common.Views;
using RenbeRia.Silverlight.Play.Shell.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenbeRia.Silverlight.Play.Shell.Controller
{
    public class MainController
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IRegionManager regionManager;
        /// <summary>
        /// Kept so DataService and ILoginService are resolved each time a starting page is chosen,
        /// not at construction.
        /// </summary>
        private IUnityContainer _container;

        public MainController(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator, IModuleManager moduleManager)
        {
            this.eventAggregator = eventAggregator;
            this.regionManager = regionManager;
            _container = container;
            
            // UIThread delivery makes these handlers run on the UI thread, where their region and
            // view changes take place.
            eventAggregator.GetEvent<UserLogonCompletedEvent>().Subscribe(UserLogonCompleted, ThreadOption.UIThread);

            moduleManager.LoadModuleCompleted += new EventHandler<LoadModuleCompletedEventArgs>(moduleManager_LoadModuleCompleted);

            eventAggregator.GetEvent<ShowRegulaminEvent>().Subscribe(ShowRegulamin, ThreadOption.UIThread);
        }

        public void ShowRegulamin(object obj)
        {
            // Navigates SecondaryRegion to the view registered as "RegulaminInApp"; the event
            // payload is ignored.
            regionManager.RequestNavigate("SecondaryRegion", "RegulaminInApp");
        }


        private void moduleManager_LoadModuleCompleted(object sender, LoadModuleCompletedEventArgs args)
        {
            // The logon flow starts only once "LoginModule" has loaded; completions of every other
            // module are ignored.
            if (args.ModuleInfo.ModuleName == "LoginModule")
            {
                eventAggregator.GetEvent<StartLogonEvent>().Publish("logon"); 
            }
        }

        public void UserLogonCompleted(UserLogonEventData userData)
        {
            var contentRegion = regionManager.Regions["ContentRegion"];

            if (contentRegion != null)
            {
                // SGView is created only if the region lacks it; otherwise the existing view is
                // navigated to, so no duplicate is made.
                if (contentRegion.GetView("SGView") == null)
                {
                    Utils.CreateViewAndActivate<SGView>("SGView", "ContentRegion");
                }
                else
                {
                    regionManager.RequestNavigate("ContentRegion", "SGView");
                }
            }

            Utils.CreateViewAndActivate<BannerView>("BannerView", "BannerRegion");
            Utils.CreateViewAndActivate<MainContentView>("MainContentView", "MainContentRegion");
            Utils.CreateViewAndActivate<SearchView>("SearchView", "SearchRegion");
            Utils.CreateViewAndActivate<MenuBarView>("MenuBarView", "LogonRegion");

            Utils.DeactivateView<MainBusyInitializeView>("SecondaryRegion", "MainBusyInitializeView");

            // Modules add their views only after the shell's own views are in place, and the
            // starting page is chosen last.
            this.eventAggregator.GetEvent<ModulesShouldAddItsViewsEvent>().Publish(userData);

            setStartingPage();
        }

        private void setStartingPage()
        {
            DataService storageService = _container.Resolve<DataService>();
            ILoginService loginService = _container.Resolve<ILoginService>();

            // A user who is not logged in always starts on live TV.
            if (loginService.IsUserLogged())
            {
                ConfigItem2 startWithFavs = storageService.GetStartWithFavOption();
                // A missing stored option (null) means favourites are tried; otherwise the
                // overload taking the option decides.
                if (startWithFavs == null || storageService.GetStartWithFavOption(startWithFavs))
                {
                    IList<DisplayObject> allowedFavs = storageService.GetALLAllowdFAVs();
                    IList<DisplayObject> filteredAllowedFavs = checkXXXFilter(allowedFavs);
                    // Any() guards startWithFavInDetails, which calls First() and so needs at
                    // least one item.
                    if (filteredAllowedFavs.Any())
                    {
                        startWithFavInDetails(filteredAllowedFavs);
                    }
                    else
                    {
                        startWithTV();
                    }
                }
                else
                {
                    startWithTV();
                }               
            }
            else {
                startWithTV();
            }
            
        }

        /// <summary>
        /// Sends the whole filtered list to the details view, with its first item as the active
        /// one.
        /// </summary>
        private void startWithFavInDetails(IList<DisplayObject> favs) {
            Common.Events.SelectedDetailsItems eventItem = new Common.Events.SelectedDetailsItems()
            {
                FilteredDisplayObjects = favs,
                ActiveDisplayObject = favs.First()
            };
            eventAggregator.GetEvent<GoToDetailsEvent>().Publish(eventItem);
        }

        private IList<DisplayObject> checkXXXFilter(IList<DisplayObject> favs) {
            DataService storageService = _container.Resolve<DataService>();
            bool hideSpecialChannels = storageService.GetHideSpecialChannel();
            // Items with package code "TV_XXX" are dropped only when the mapper yields
            // SPECIAL_PACKAGE_XXX_HIDE_ENABLED. Otherwise the same list comes back unchanged.
            if (ShowXXXMapper.setHideXXXFilter(hideSpecialChannels) == FilterNames.SPECIAL_PACKAGE_XXX_HIDE_ENABLED)
            {
                return favs.Where(item => !item.PacketCode.Equals("TV_XXX")).ToList();
            }

            return favs;
        }

        private void startWithTV()
        {
            // Live TV is chosen by publishing MainContentTypeEvent with MainViewTypes.LIVEVIEW.
            eventAggregator.GetEvent<MainContentTypeEvent>().Publish(new MainContentTypeEventIdentifier()
            {
                View = MainViewTypes.LIVEVIEW
            });
        }


        public void shell_Loaded() { }

    }
}
