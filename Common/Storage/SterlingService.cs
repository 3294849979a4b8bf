namespace RenbeRia.Silverlight.Play.Common.Storage
{
    using Wintellect.Sterling;
    using Wintellect.Sterling.Database;
    using Wintellect.Sterling.IsolatedStorage;
    using System.ComponentModel;
    using System.Diagnostics;

    public class SterlingService
    {
        public ISterlingDatabaseInstance MainDatabase { get; private set; }

        public bool IsActivated
        {
            get
            {
                return this._engine != null;
            }
        }

        private SterlingEngine _engine;
        private ISterlingDatabaseInstance _databaseInstance;
        private SterlingDefaultLogger _logger;

        /// <summary>
        /// Activate and start the database engine. The engine must be activated before registration or use.
        /// </summary>
        /// <returns>
        /// A <see cref="SterlingService"/> instance.
        /// </returns>
        public SterlingService StartSterling()
        {
            if (DesignerProperties.IsInDesignTool)
                return this;

            if (Debugger.IsAttached)
            {
                _logger = new SterlingDefaultLogger(SterlingLogLevel.Verbose);
            }

            _engine = new SterlingEngine();
            // The serializer must be registered before Activate so List<string> fields can be
            // stored.
            _engine.SterlingDatabase.RegisterSerializer<ListStringSerializer>();

            //Activate and start the service
            _engine.Activate();

            _databaseInstance = _engine.SterlingDatabase.RegisterDatabase<Database>(new IsolatedStorageDriver());

            // Every record saved or loaded from here on passes through ByteInterceptor; data written
            // without it would not read back correctly.
            _databaseInstance.RegisterInterceptor<ByteInterceptor>();

            MainDatabase = _databaseInstance;

            return this;
        }

        /// <summary>
        /// Casts MainDatabase to Database, so it needs StartSterling to have run outside the
        /// designer first.
        /// </summary>
        public void DeleteRefreshedItemsFromMainDatabase()
        {
            ((Database)MainDatabase).DeleteRefreshedItemsFromMainDatabase();
        }

        /// <summary>
        /// Flushes pending writes before disposing the engine; this fails if StartSterling never
        /// created the engine.
        /// </summary>
        public void StopSterling()
        {
            _databaseInstance.Flush();
            _engine.Dispose();
            _databaseInstance = null;
            _engine = null;
        }
    }
}
