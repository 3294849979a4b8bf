namespace RenbeRia.Silverlight.Play.Common
{
    using System;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using Unity;
    using RenbeRia.Silverlight.Play.Common.Services;

    /// <summary>
    /// CommonViewModel is a base class for ViewModel classes.
    /// </summary>
    public abstract class CommonViewModel : NotificationObject
    {
        /// <summary>
        /// The _region manager
        /// </summary>
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// The _data service
        /// </summary>
        private DataService _dataService;

        /// <summary>
        /// The _event aggregator
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The _login service
        /// </summary>
        private readonly ILoginService _loginService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonViewModel"/> class.
        /// </summary>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="dataService">The data service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="loginService">The login service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// regionManager
        /// or
        /// eventAggregator
        /// or
        /// dataService
        /// or
        /// loginService
        /// </exception>
        public CommonViewModel(IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
        {
            // Container is not checked here because Unity sets it by property injection after
            // construction. It is null inside this constructor and whenever the instance is
            // created outside Unity.
            if (regionManager == null)
            {
                throw new ArgumentNullException("regionManager");
            }

            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }

            if (loginService == null)
            {
                throw new ArgumentNullException("loginService");
            }

            // Fields are assigned only after all four checks pass.
            this._regionManager = regionManager;
            this._dataService = dataService;
            this._eventAggregator = eventAggregator;
            this._loginService = loginService;
        }

        /// <summary>
        /// Gets the region manager.
        /// </summary>
        public IRegionManager RegionManager
        {
            // The getters return the constructor arguments, which are never null; unlike these,
            // Container may still be unset.
            get { return this._regionManager; }
        }

        /// <summary>
        /// Gets the data service.
        /// </summary>
        public DataService DataService
        {
            get { return this._dataService; }
        }

        /// <summary>
        /// Gets the event aggregator.
        /// </summary>
        public IEventAggregator EventAggregator
        {
            get { return this._eventAggregator; }
        }

        /// <summary>
        /// Gets the Login service.
        /// </summary>
        public ILoginService LoginService
        {
            get { return this._loginService; }
        }

        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>
        /// The container.
        /// </value>
        [Dependency]
        public IUnityContainer Container { get; set; }
    }
}
