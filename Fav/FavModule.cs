using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Fav.Controller;
using RenbeRia.Silverlight.Play.Fav.Views;



namespace RenbeRia.Silverlight.Play.Fav
{
   
    /// <summary>
    /// Registers the favourites views and view models as container singletons, so every resolve of
    /// a view by its name, or of a view model by its type, returns the same instance.
    /// </summary>
    public class FavModule : IModule
    {

        private MainController controller;
        private IUnityContainer container;


        public FavModule(IUnityContainer container)
        {
            this.container = container;

            container
                .RegisterType<MainController> (new ContainerControlledLifetimeManager());

            // Views are registered as object under a name, which is how region navigation resolves
            // them by view name.
            container.RegisterType<object, FavItemsView>("FavItemsView", new ContainerControlledLifetimeManager());
            container
                .RegisterType<FavItemsViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<object, FavControlView>("FavControlView", new ContainerControlledLifetimeManager());
            container
                .RegisterType<FavControlViewModel>(new ContainerControlledLifetimeManager());

            container.RegisterType<object, FavCategoriesView>("FavCategoriesView", new ContainerControlledLifetimeManager());
            container
                .RegisterType<FavCategoriesViewModel>(new ContainerControlledLifetimeManager());
        }
        #region IModule Members
       
        public void Initialize()
        {
            // Resolving the controller is what subscribes it to content type changes; the field
            // holds it for the module's lifetime.
            controller = container.Resolve<MainController>();
        }
        #endregion
    }
}
