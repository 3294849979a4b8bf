/*
 * Registers the TV controllers, views and view models with the Unity container, then creates both
 * controllers so that their constructors subscribe to events.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using RenbeRia.Silverlight.Play.TV.Controller;
using RenbeRia.Silverlight.Play.TV.Views;

namespace RenbeRia.Silverlight.Play.TV
{
    public class TVModule : IModule
    {
        private IUnityContainer container;
        private MainController mainController;
        private FilterController filterController;

        public TVModule(IUnityContainer container)
        {
            this.container = container;
            // ContainerControlledLifetimeManager makes each of those registrations a single shared
            // instance per container. The views are registered under object with string names so
            // that controllers can resolve them and navigate to them by name. The EventReminder
            // pair has no lifetime manager, so each resolve builds a new instance.
            container
                .RegisterType<MainController>(new ContainerControlledLifetimeManager())
                .RegisterType<FilterController>(new ContainerControlledLifetimeManager())
                .RegisterType<object, ItemsInCategoryView>("ItemsInCategoryView", new ContainerControlledLifetimeManager())
                .RegisterType<ItemsInCategoryViewModel>(new ContainerControlledLifetimeManager())

                .RegisterType<EventReminder>("EventReminderView")
                .RegisterType<EventReminderViewModel>()

                .RegisterType<object, DetailsItemsView>("DetailsItemsView", new ContainerControlledLifetimeManager())
                .RegisterType<DetailsItemsViewModel>(new ContainerControlledLifetimeManager())

                .RegisterType<object, CategoriesView>("CategoriesView", new ContainerControlledLifetimeManager())
                .RegisterType<CategoriesViewModel>(new ContainerControlledLifetimeManager());
        }

        public void Initialize()
        {
            // The fields keep the controllers referenced after Initialize returns.
            mainController   = container.Resolve<MainController  >();
            filterController = container.Resolve<FilterController>();
        }
    }
}
