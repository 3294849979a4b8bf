/*
 * Prism module for logon. Its constructor registers the three controllers as container singletons.
 * It also registers the module's views under string names as object, which lets region navigation
 * resolve them by name. Initialize then resolves each controller, and that is when their
 * constructors subscribe to events. The main controller's init runs right after it is resolved.
 * The fields keep the controllers referenced for the module's lifetime.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using RenbeRia.Silverlight.Play.Logon.Views;
using RenbeRia.Silverlight.Play.Common;
using RenbeRia.Silverlight.Play.Logon.Controller;

namespace RenbeRia.Silverlight.Play.Logon
{
    public class LoginModule : IModule
    {
        private IUnityContainer container;
        private MainController mainController;
        private SettingsController settingsController;
        private StatsController statsController;
        public LoginModule(IUnityContainer container)
        {
            this.container = container;
            // ContainerControlledLifetimeManager makes every Resolve return one shared instance,
            // so each controller subscribes only once.
            container.RegisterType<MainController>(new ContainerControlledLifetimeManager());
            container.RegisterType<SettingsController>(new ContainerControlledLifetimeManager());
            container.RegisterType<StatsController>(new ContainerControlledLifetimeManager());
            
            // TransientLifetimeManager gives a new view each time one is resolved by name.
            container.RegisterType<object, UnregisterDevView>("UnregisterDevView", new TransientLifetimeManager());
            container.RegisterType<UnregisterDevViewModel>();

            container.RegisterType<object, UnregisterDev2View>("UnregisterDev2View", new TransientLifetimeManager());
            container.RegisterType<UnregisterDev2ViewModel>();

            // SettingsView and its view model are shared single instances, and SettingsController
            // resolves the view ahead of time.
            container.RegisterType<object, SettingsView>("SettingsView", new ContainerControlledLifetimeManager());
            container.RegisterType<SettingsViewModel>(new ContainerControlledLifetimeManager());

            // RegulaminView is registered as a single shared instance.
            container.RegisterType<object, RegulaminView>("RegulaminView", new ContainerControlledLifetimeManager());

            container.RegisterType<object, LogonView>("LogonView", new TransientLifetimeManager());
            container.RegisterType<LogonViewModel>();

            container.RegisterType<object, LogonStatsInfoView>("LogonStatsInfoView", new TransientLifetimeManager());
            container.RegisterType<LogonStatsInfoViewModel>();
        }

        public void Initialize()
        {
            // Resolving here runs the constructor subscriptions, and init then loads the saved
            // user data.
            mainController = container.Resolve<MainController>();
            mainController.init();
            settingsController = container.Resolve<SettingsController>();
            statsController = container.Resolve<StatsController>();
        }


    }
}
