/*
 * Registers views, view models, controllers and services with the Unity container, then starts the
 * shared ones when the module is initialised. The constructor does all registration, so everything
 * Initialize resolves can already be built: the details and buy-process controllers, the Sterling
 * service and the log agent. Most views are registered as object under a string name next to their
 * view model, and the lifetime chosen for each decides whether a page is rebuilt on every resolve
 * or kept as one instance.
 */
namespace RenbeRia.Silverlight.Play.Common {
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Lifetime;
    using Unity.Injection;
    using RenbeRia.Silverlight.Play.Common.Logging;
    using RenbeRia.Silverlight.Play.Common.MenuBar;
    using RenbeRia.Silverlight.Play.Common.Recommended;
    using RenbeRia.Silverlight.Play.Common.SearchBar;
    using RenbeRia.Silverlight.Play.Common.Services;
    using RenbeRia.Silverlight.Play.Common.Storage;
    using RenbeRia.Silverlight.Play.Shell.Controller;
    using RenbeRia.Silverlight.Play.Shell.Views;
    using RenbeRia.Silverlight.Play.Common.BuyProcess.View;
    using RenbeRia.Silverlight.Play.Common.BuyProcess.Controller;
    using RenbeRia.Silverlight.Play.Common.Models;
    using global::Play.PagedScreens;
    using global::Play.PagedScreens.ViewModel;
    using RenbeRia.Silverlight.Play.Common.Views;
    using Microsoft.SilverlightMediaFramework.Logging;
    
    /// <summary>
    /// A Prism module: it is constructed first, and Initialize is called afterwards.
    /// </summary>
    public class CommonModule : IModule {
        /// <summary>
        /// Kept from the constructor so that Initialize can resolve from the same container it
        /// filled.
        /// </summary>
        private readonly IUnityContainer container;
        private DetailsController detailsController;
        private BuyProcessController buyProcessController;
        
        /// <summary>
        /// Null until Initialize runs; after that it holds the container's single SterlingService.
        /// </summary>
        public SterlingService SterlingService { get; set; }
        
        /// <summary>
        /// Registering in the constructor rather than in Initialize puts every mapping in place
        /// before any Initialize call resolves from the container.
        /// </summary>
        public CommonModule(IUnityContainer container) {
            this.container = container;
            // ContainerControlledLifetimeManager keeps one instance per container, created on the
            // first resolve and returned to every later one.
            container.RegisterType<IMainNavigationItems, MainNavigationItems>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDeviceService, DeviceService>(new ContainerControlledLifetimeManager());
            // One LoginService instance, whether asked for by the interface or by the class.
            container.RegisterType<LoginService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILoginService, LoginService>();
            container.RegisterType<DataService>(new ContainerControlledLifetimeManager());
            container.RegisterType<SterlingService>(new ContainerControlledLifetimeManager());            
            // Registered as object under a name, so the view can be resolved by that string alone.
            // Each resolve gives a new SearchView, but any SearchViewModel the container supplies
            // is always the same instance.
            container.RegisterType<object, SearchView>("SearchView", new TransientLifetimeManager());
            container.RegisterType<SearchViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<object, RecommendedView>("RecommendedView", new ContainerControlledLifetimeManager());
            container.RegisterType<RecommendedViewModel>(new ContainerControlledLifetimeManager());            
            container.RegisterType<MenuViewModel>(new ContainerControlledLifetimeManager());
            // A new menu bar and a new MenuBarViewModel come with each resolve, while
            // MenuViewModel stays a single instance.
            container.RegisterType<object, MenuBarView>("MenuBarView", new TransientLifetimeManager());
            container.RegisterType<MenuBarViewModel>(new TransientLifetimeManager());
            container.RegisterType<PlayerLogger>(new ContainerControlledLifetimeManager());
            container.RegisterType<DetailsController>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILogAgent, RemoteLogAgent>(new ContainerControlledLifetimeManager());
            container.RegisterType<DetailsController>(new ContainerControlledLifetimeManager());
            // One Details2View instance is reused for every resolve of this name, together with
            // its single view model.
            container.RegisterType<object, Details2View>("Details2View", new ContainerControlledLifetimeManager());
            container.RegisterType<Details2ViewModel>(new ContainerControlledLifetimeManager());            
            // Page and view model are both transient, so each resolve of "Z2Page" builds fresh
            // ones and no state is carried over from an earlier visit.
            container.RegisterType<object, Z2Page>("Z2Page", new TransientLifetimeManager());
            container.RegisterType<Z2PageViewModel>(new TransientLifetimeManager());
            container.RegisterType<object, AllPackages>("AllPackages", new TransientLifetimeManager());
            container.RegisterType<AllPackagesViewModel>(new TransientLifetimeManager());
            container.RegisterType<object, Z3Page>("Z3Page", new TransientLifetimeManager());
            container.RegisterType<Z3PageViewModel>(new TransientLifetimeManager());
            container.RegisterType<object, Z4Page>("Z4Page", new TransientLifetimeManager());
            container.RegisterType<Z4PageViewModel>(new TransientLifetimeManager());
            container.RegisterType<object, Z6Page>("Z6Page", new TransientLifetimeManager());
            container.RegisterType<Z6PageViewModel>(new TransientLifetimeManager());            
            container.RegisterType<object, Z7Page>("Z7Page", new TransientLifetimeManager());
            container.RegisterType<Z7PageViewModel>(new TransientLifetimeManager());            
            container.RegisterType<object, PromotionCodeView>("PromotionCodeView", new TransientLifetimeManager());
            container.RegisterType<PromotionCodeViewModel>(new TransientLifetimeManager());                        
            // The package list view and its view model are both single instances, so the list
            // built from the server survives between resolves.
            container.RegisterType<object, Pakiety>("Pakiety", new ContainerControlledLifetimeManager());            
            container.RegisterType<PacketListViewModel>(new ContainerControlledLifetimeManager());
            // Built with the parameterless constructor: the container has no package to give (an
            // empty Package has no price, which PacketViewModel(Package) reads), so the cards of
            // real packages are made by PacketListViewModel from the server's list.
            container.RegisterType<PacketViewModel>(new TransientLifetimeManager(), new InjectionConstructor());
            container.RegisterType<BuyProcessController>(new ContainerControlledLifetimeManager());
            container.RegisterType<object, Plus18Page>("Plus18Page", new TransientLifetimeManager());
            container.RegisterType<object, EmptyView>("EmptyView", new TransientLifetimeManager());            
            container.RegisterType<object, About2View>("About2View", new TransientLifetimeManager());
        }
        
        public void Initialize() {
            // Resolving the singletons here runs their constructors when the module loads rather
            // than on first use. The fields hold the same instances the container returns
            // elsewhere.
            this.detailsController = this.container.Resolve<DetailsController>();
            this.buyProcessController = this.container.Resolve<BuyProcessController>();
            this.SterlingService = this.container.Resolve<SterlingService>();
            // The storage must be started first, because the refreshed items are deleted through
            // the object that StartSterling returns.
            this.SterlingService.StartSterling().DeleteRefreshedItemsFromMainDatabase();            
            // The players hand their logs to the registered agents, so the playback statistics
            // reach the server.
            Logger.LogAgents.Add(this.container.Resolve<ILogAgent>());
        }

    }
}
