/*
 * Prism module for the camera feature. The constructor registers two controllers, three named
 * views and their view models in the Unity container as container-controlled singletons.
 * Initialize then resolves both controllers. Those controllers subscribe to events in their
 * constructors, so resolving them is what starts the module's reactions, and the fields keep the
 * instances referenced.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using RenbeRia.Silverlight.Play.Cameras.Controller;
using RenbeRia.Silverlight.Play.Cameras.Views;

namespace RenbeRia.Silverlight.Play.Cameras
{
    public class CamModule : IModule
    {
        private MainController controller;
        private FilterController filterController;
        private IUnityContainer container;

        public CamModule(IUnityContainer container)
        {
            this.container = container;
            container.RegisterType<MainController>(new ContainerControlledLifetimeManager());
            container.RegisterType<FilterController>(new ContainerControlledLifetimeManager());

            // Each view is registered as object under a string name, so Resolve<object> with that
            // name finds it; the singleton lifetime makes each name yield one shared view
            // instance.
            container.RegisterType<object, CamerasItemsView>("CamerasItemsView", new ContainerControlledLifetimeManager());
            container.RegisterType<CamerasItemsViewModel>(new ContainerControlledLifetimeManager());

            container.RegisterType<object, CAMDetailsItemsView>("CAMDetailsItemsView", new ContainerControlledLifetimeManager());
            container.RegisterType<CAMDetailsItemsViewModel>(new ContainerControlledLifetimeManager());

            container.RegisterType<object, CamCategoriesView>("CamCategoriesView", new ContainerControlledLifetimeManager());
            container.RegisterType<CamCategoriesViewModel>(new ContainerControlledLifetimeManager());
        }

        public void Initialize()
        {
            controller = container.Resolve<MainController>();
            filterController = container.Resolve<FilterController>();
        }
    }
}
