/*
 * Sets up a Prism and Unity Silverlight application at startup. It registers views, view models
 * and a controller in the Unity container, fills the module catalog and creates and shows the
 * shell. Prism's bootstrapper calls these overrides in turn: container setup, then module catalog,
 * then shell creation. InitializeShell attaches a handler to the main window's Closing event. For
 * a signed-in user in the out-of-browser window, that handler asks the data service to unlock the
 * stream before the window closes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;

using RenbeRia.Silverlight.Play.Shell.Controller;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Views;
using System.Reactive;
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using RenbeRia.Silverlight.Play.Logon.Views;
using RenbeRia.Silverlight.Play.Shell.Views;
using System.Threading.Tasks;
using System.Threading;

namespace RenbeRia.Silverlight.Play.Shell
{
    public class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// Shell is registered below with a container-controlled lifetime, so this resolve and any
        /// later resolve of Shell return the same instance.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            return Container.Resolve<Shell>();
        }

        protected override void ConfigureContainer()
        {
            // Named registrations with a container-controlled lifetime give one shared instance
            // per name for the life of the container.
            Container.RegisterType<SGView>("SGView", new ContainerControlledLifetimeManager());
            Container.RegisterType<MainContentView>("MainContentView", new ContainerControlledLifetimeManager());
            // Registering a view as object under a name lets it be resolved by that name alone.
            // The transient lifetime gives a new view each time it is resolved.
            Container.RegisterType<object, BannerView>("BannerView", new TransientLifetimeManager());
            Container.RegisterType<BannerViewModel>(new TransientLifetimeManager());
            Container.RegisterType<object, RegulaminInApp>("RegulaminInApp", new TransientLifetimeManager());
            Container.RegisterType<RegulaminInAppViewModel>(new TransientLifetimeManager());
            Container.RegisterType<object, CloseWindows>("CloseWindows", new TransientLifetimeManager());
            Container.RegisterType<MainController>(new ContainerControlledLifetimeManager());
            Container.RegisterType<Shell>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ShellViewModel>(new ContainerControlledLifetimeManager());

            // The custom registrations come first, and the base call then adds Prism's own
            // services to the same container.
            base.ConfigureContainer();
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            return base.CreateModuleCatalog();
        }

        protected override void ConfigureModuleCatalog()
        {
            // The cast is needed because AddModule(ModuleInfo) is defined on the concrete
            // ModuleCatalog. It throws if CreateModuleCatalog ever returns a different
            // IModuleCatalog type.
            ModuleCatalog catalog = (ModuleCatalog)ModuleCatalog;
            // Each module is keyed by its type's simple name, and the assembly-qualified name lets
            // Prism load the type. The dependency arrays below reuse this same name, so they stay
            // in step if the class is renamed.
            catalog.AddModule(new ModuleInfo(typeof(RenbeRia.Silverlight.Play.Common.CommonModule).Name,
                                             typeof(RenbeRia.Silverlight.Play.Common.CommonModule).AssemblyQualifiedName));

            // Listing CommonModule as a dependency makes Prism initialize it before this module.
            // The same applies to each module added after this one.
            catalog.AddModule(new ModuleInfo(typeof(RenbeRia.Silverlight.Play.TV.TVModule).Name,
                                             typeof(RenbeRia.Silverlight.Play.TV.TVModule).AssemblyQualifiedName,
                                             new string[] { typeof(RenbeRia.Silverlight.Play.Common.CommonModule).Name }));

            catalog.AddModule(new ModuleInfo(typeof(RenbeRia.Silverlight.Play.VOD.VODModule).Name,
                                             typeof(RenbeRia.Silverlight.Play.VOD.VODModule).AssemblyQualifiedName,
                                             new string[] { typeof(RenbeRia.Silverlight.Play.Common.CommonModule).Name }));

            catalog.AddModule(new ModuleInfo(typeof(RenbeRia.Silverlight.Play.Logon.LoginModule).Name,
                                            typeof(RenbeRia.Silverlight.Play.Logon.LoginModule).AssemblyQualifiedName,
                                            new string[] { typeof(RenbeRia.Silverlight.Play.Common.CommonModule).Name }));

            catalog.AddModule(new ModuleInfo(typeof(RenbeRia.Silverlight.Play.Cameras.CamModule).Name,
                                            typeof(RenbeRia.Silverlight.Play.Cameras.CamModule).AssemblyQualifiedName,
                                            new string[] { typeof(RenbeRia.Silverlight.Play.Common.CommonModule).Name }));

            catalog.AddModule(new ModuleInfo(typeof(RenbeRia.Silverlight.Play.Fav.FavModule).Name,
                                            typeof(RenbeRia.Silverlight.Play.Fav.FavModule).AssemblyQualifiedName,
                                            new string[] { typeof(RenbeRia.Silverlight.Play.Common.CommonModule).Name }));

            catalog.AddModule(new ModuleInfo(typeof(RenbeRia.Silverlight.Play.Common.TVChannels.TVChannelModule).Name,
                                            typeof(RenbeRia.Silverlight.Play.Common.TVChannels.TVChannelModule).AssemblyQualifiedName,
                                            new string[] { typeof(RenbeRia.Silverlight.Play.Common.CommonModule).Name }));
        }

        protected override void InitializeShell()
        {
            // Out of browser, the resolved shell becomes the root visual directly; in the browser,
            // the base bootstrapper handles it.
            if (Application.Current.IsRunningOutOfBrowser)
            {
                Application.Current.RootVisual = (Shell)Shell;
            }
            else
            {
                base.InitializeShell();
            }

            // The handler is attached in both modes, and MainWindow_Closing itself checks for
            // out-of-browser mode before doing anything.
            Application.Current.MainWindow.Closing += new EventHandler<ClosingEventArgs>(MainWindow_Closing);
        }

        private void OnMainWindowClosing(object sender, ClosingEventArgs e)
        {
            if (!wasClosedAndUnregistered && e.IsCancelable)
            {
                UnregisterDev2View view = Container.Resolve<UnregisterDev2View>();
                view.Closed += (sender2, args) =>
                {
                    this.wasClosedAndUnregistered = true;
                    Application.Current.MainWindow.Close();
                };
                e.Cancel = true;
                view.Show();
            }
        }

        private bool wasClosedAndUnregistered;

        private System.ComponentModel.BackgroundWorker bw;

        private Timer timer;

        public void MainWindow_Closing(object sender, ClosingEventArgs e)
        {
            // Runs only for the out-of-browser window and only when the close can be cancelled.
            // The close is never cancelled here; a signed-in user's window waits two seconds so the
            // unlock request can go out before it closes.
            if (Application.Current.IsRunningOutOfBrowser && e.IsCancelable)
            {
                // The services are looked up through the service locator when the window closes,
                // not held from startup.
                DataService dataService = ServiceLocator.Current.GetInstance<DataService>();
                ILoginService loginService = ServiceLocator.Current.GetInstance<ILoginService>();

                if (loginService.IsUserLogged())
                {
                    try
                    {
                        // The try block catches only an exception thrown synchronously by
                        // UnlockStream. A fault in the returned task goes to the empty error
                        // handler of the subscription below.
                        Task<bool> unlockTask = dataService.UnlockStream();
                        // Converting the task to an observable and subscribing with empty handlers
                        // starts observing its outcome while ignoring success, error and
                        // completion alike.
                        unlockTask.ToObservable().Subscribe(x => { }, err => { }, () => { });
                    }
                    catch (Exception)
                    { }

                    TaskEx.Delay(2000).Wait();
                }
            }
        }

        public void startTimer()
        {
            // A due time of 0 with an infinite period makes the timer fire once, immediately, on a
            // thread-pool thread. Keeping it in a field holds a reference so it is not collected
            // before it fires. The async lambda runs as async void, so the timer does not wait for
            // it.
            timer = new Timer(async (object state) =>
            {
                DataService dataService = ServiceLocator.Current.GetInstance<DataService>();
                ILoginService loginService = ServiceLocator.Current.GetInstance<ILoginService>();

                if (loginService.IsUserLogged())
                {
                    try
                    {
                        // StartNew with an async lambda returns a Task<Task<bool>>. Unwrap yields
                        // the inner task, so the await waits for the unlock itself to finish and
                        // any exception it throws reaches the catch below.
                        await Task.Factory.StartNew(async () => { return await dataService.UnlockStream().ConfigureAwait(false); }).Unwrap().ConfigureAwait(false);
                    }
                    catch (Exception)
                    { }
                }
            }, null, 0, Timeout.Infinite);
        }
    }
}
