namespace RenbeRia.Silverlight.Play.Common
{
    using System;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using RenbeRia.Silverlight.Play.Common.Services;

    /// <summary>
    /// Base class holding the common services.
    /// </summary>
    public abstract class CommonServices 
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
        /// The _container
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// The _login service
        /// </summary>
        private readonly ILoginService _loginService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonServices"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="dataService">The data service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="loginService">The login service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// container
        /// or
        /// regionManager
        /// or
        /// eventAggregator
        /// or
        /// dataService
        /// or
        /// loginService
        /// </exception>
        public CommonServices(IUnityContainer container, IRegionManager regionManager, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
        {
            // Every dependency is required. When several are null, the first in the order
            // container, regionManager, eventAggregator, dataService, loginService is the one
            // reported.
            if (container == null)
                throw new ArgumentNullException("container");

            if (regionManager == null)
                throw new ArgumentNullException("regionManager");

            if (eventAggregator == null)
                throw new ArgumentNullException("eventAggregator");

            if (dataService == null)
                throw new ArgumentNullException("dataService");

            if (loginService == null)
                throw new ArgumentNullException("loginService");

            // Fields are assigned only after every check passes, so a half-built instance never
            // holds partial services.
            this._regionManager = regionManager;
            this._dataService = dataService;
            this._eventAggregator = eventAggregator;
            this._container = container;
            this._loginService = loginService;
        }

        /// <summary>
        /// Gets the region manager.
        /// </summary>
        public IRegionManager RegionManager
        {
            // The getters below return the constructor arguments, which cannot be null, so derived
            // classes need no null checks.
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
        /// Gets the container.
        /// </summary>
        public IUnityContainer Container
        {
            get { return this._container; }
        }

        /// <summary>
        /// Gets the  login service.
        /// </summary>
        public ILoginService LoginService
        {
            get { return this._loginService; }
        }
    }
}
