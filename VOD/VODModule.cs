/*
 * Registers the VOD controllers, views and view models in the Unity container with a
 * container-controlled lifetime, so each resolves to one shared instance. Prism then calls
 * Initialize, which resolves the two controllers and keeps them in fields. Registration must come
 * first, and the constructor runs before Initialize, so that order always holds.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.VOD.Controller;
using RenbeRia.Silverlight.Play.VOD.Views;

namespace RenbeRia.Silverlight.Play.VOD
{
    public class VODModule : IModule
    {
        MainController controller;
        FilterController filterController;
        IUnityContainer container;
        public VODModule(IUnityContainer container)
        {
            this.container = container;
            container.RegisterType<MainController>(new ContainerControlledLifetimeManager());
            container.RegisterType<FilterController>(new ContainerControlledLifetimeManager());
            // Views are registered as object under a string name, so a region can create them by
            // that name alone.
            container.RegisterType<object, VodItemsView>("VodItemsView", new ContainerControlledLifetimeManager());
            container.RegisterType<VodItemsViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<object, VODDetailsItemsView>("VODDetailsItemsView", new ContainerControlledLifetimeManager());
            container.RegisterType<VODDetailsItemsViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<object, VodCategoriesView>("VodCategoriesView", new ContainerControlledLifetimeManager());
            container.RegisterType<VodCategoriesViewModel>(new ContainerControlledLifetimeManager());
        }
        #region Implementation of IModule

        public void Initialize()
        {
            // The view models are left to be resolved when their views are created.
            this.controller = container.Resolve<MainController>();
            this.filterController = container.Resolve<FilterController>();

        }

        #endregion
    }
}
