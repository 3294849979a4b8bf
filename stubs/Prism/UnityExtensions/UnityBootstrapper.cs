// Stand-in for Prism 4 (Microsoft.Practices.Prism.UnityExtensions): UnityBootstrapper, which
// starts a Prism application over the real Unity 5 container. Run() does, in order:
//   CreateModuleCatalog, ConfigureModuleCatalog; create the UnityContainer; ConfigureContainer
//   (the base registers single instances of IUnityContainer, ILoggerFacade, IModuleCatalog,
//   IServiceLocator, IModuleManager, IRegionManager and IEventAggregator, and makes that region
//   manager the one regions join); ServiceLocator.SetLocatorProvider; CreateShell into Shell;
//   InitializeShell; then the module manager initializes the modules in dependency order.
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        private readonly ILoggerFacade logger = new DebugLogger();

        protected IUnityContainer Container { get; private set; }

        protected IModuleCatalog ModuleCatalog { get; private set; }

        protected DependencyObject Shell { get; private set; }

        public void Run()
        {
            logger.Log("Creating the module catalog.", Category.Debug, Priority.Low);
            ModuleCatalog = CreateModuleCatalog();
            ConfigureModuleCatalog();

            logger.Log("Creating and configuring the Unity container.", Category.Debug, Priority.Low);
            Container = new UnityContainer();
            ConfigureContainer();
            ServiceLocator.SetLocatorProvider(() => Container.Resolve<IServiceLocator>());

            logger.Log("Creating the shell.", Category.Debug, Priority.Low);
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }

            logger.Log("Initializing the modules.", Category.Debug, Priority.Low);
            Container.Resolve<IModuleManager>().Run();
            logger.Log("Bootstrapper sequence completed.", Category.Debug, Priority.Low);
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual void ConfigureContainer()
        {
            var regionManager = new RegionManager();
            RegionManager.SetCurrent(regionManager);

            Container.RegisterInstance<IUnityContainer>(Container);
            Container.RegisterInstance<ILoggerFacade>(logger);
            Container.RegisterInstance<IModuleCatalog>(ModuleCatalog);
            Container.RegisterInstance<IServiceLocator>(new UnityServiceLocatorAdapter(Container));
            Container.RegisterInstance<IModuleManager>(new ModuleManager(Container, ModuleCatalog));
            Container.RegisterInstance<IRegionManager>(regionManager);
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }
    }
}
