/*
 * Adds the settings screen to the shell. The constructor stores the aggregator, container and
 * region manager, then subscribes two UI-thread handlers. When modules are told to add their
 * views, InitViews places SettingsView in WatchedItemsRegion without activating it. When the main
 * content type changes to the settings view, three regions are navigated together.
 */
using System;
using Microsoft.Practices.Prism.Events;
using Unity;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Logon.Views;
using RenbeRia.Silverlight.Play.Common.Utils;

namespace RenbeRia.Silverlight.Play.Logon.Controller
{
    public class SettingsController
    {

        IEventAggregator _eventAggregator;
        IUnityContainer _container;
        IRegionManager _regionManager;

        public SettingsController(IEventAggregator ea, IUnityContainer container, IRegionManager regManager)
        {
            _eventAggregator = ea;
            _container = container;
            _regionManager = regManager;
			
			_eventAggregator.GetEvent<ModulesShouldAddItsViewsEvent>().Subscribe(InitViews, ThreadOption.UIThread);
            _eventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread);
        }

        private void InitViews(UserLogonEventData obj)
        {
            // The module registers SettingsView with a container-controlled lifetime, so this
            // resolve creates the single shared instance ahead of use.
            _container.Resolve<object>("SettingsView");
            Utils.CreateViewButDontActivate<SettingsView>("SettingsView", "WatchedItemsRegion");
        }

        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            switch (data.View)
            {
                // Only SETTINGSVIEW is handled here. Any other view type leaves the regions
                // untouched.
                case MainViewTypes.SETTINGSVIEW:
                    _regionManager.RequestNavigate("WatchedItemsRegion", "SettingsView");
                    _regionManager.RequestNavigate("CommandRegion", "EmptyView");
                    _regionManager.RequestNavigate("ContentRegion", "SGView");
                    break;
            }
        }
    }
}
