/*
 * Registers the TV channel controllers and views with Unity, then resolves the controllers so they
 * start listening for content type events. Registration runs in the constructor, so it is complete
 * before Prism calls Initialize.
 */
namespace RenbeRia.Silverlight.Play.Common.TVChannels
{
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Lifetime;
    using RenbeRia.Silverlight.Play.Common.TVChannels.Controller;
    using RenbeRia.Silverlight.Play.Common.TVChannels.View;

    public class TVChannelModule : IModule
    {
        private readonly IUnityContainer container;
        private MainController controller;
        private FilterController filterController;

        public TVChannelModule(IUnityContainer container)
        {
            this.container = container;
            // ContainerControlledLifetimeManager keeps one instance per container, so the Resolve
            // in Initialize and any later Resolve return the same controller.
            this.container.RegisterType<MainController>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<FilterController>(new ContainerControlledLifetimeManager());

            // Transient means every resolve builds a new object.
            this.container.RegisterType<TVChannelsViewModel>(new TransientLifetimeManager());
            this.container.RegisterType<object, TVChannelsView>("TVChannelsView", new TransientLifetimeManager());
            // Registered as object under the name FilterController shows it by in CommandRegion;
            // one instance, like the other modules' category views.
            this.container.RegisterType<object, EPGCategoriesView>("EPGCategoriesView", new ContainerControlledLifetimeManager());
        }

        public void Initialize()
        {
            // Resolving constructs the controllers, which subscribe to events in their
            // constructors; the fields keep them referenced by the module.
            controller = container.Resolve<MainController>();
            filterController = container.Resolve<FilterController>();
        }
    }
}
