// Stand-in for the Sterling object database: the engine. It keeps the registered serializers and,
// once activated, creates the database instances, each storing its tables through a driver.
using System;
using System.Collections.Generic;
using Wintellect.Sterling.Database;
using Wintellect.Sterling.Serialization;

namespace Wintellect.Sterling
{
    public class SterlingEngine : IDisposable
    {
        private readonly DatabaseRegistry registry = new DatabaseRegistry();

        public ISterlingDatabase SterlingDatabase
        {
            get { return registry; }
        }

        public void Activate()
        {
            registry.Activated = true;
        }

        /// <summary>
        /// Every change is already on disk when Save, Delete or Truncate returns, so there is
        /// nothing to write here; the engine only stops taking new databases.
        /// </summary>
        public void Dispose()
        {
            registry.Activated = false;
        }
    }

    public interface ISterlingDatabase
    {
        void RegisterSerializer<T>() where T : BaseSerializer, new();

        T RegisterDatabase<T>(ISterlingDriver driver) where T : BaseDatabaseInstance, new();
    }

    internal sealed class DatabaseRegistry : ISterlingDatabase
    {
        private readonly List<BaseSerializer> serializers = new List<BaseSerializer>();

        public bool Activated { get; set; }

        public void RegisterSerializer<T>() where T : BaseSerializer, new()
        {
            lock (serializers)
            {
                serializers.Add(new T());
            }
        }

        public T RegisterDatabase<T>(ISterlingDriver driver) where T : BaseDatabaseInstance, new()
        {
            if (!Activated)
            {
                throw new InvalidOperationException("Activate the Sterling engine before registering a database.");
            }
            if (driver == null)
            {
                throw new ArgumentNullException(nameof(driver));
            }
            var database = new T();
            database.Open(driver, new RecordSerializer(serializers));
            SterlingDefaultLogger.Write("registered database " + database.Name);
            return database;
        }
    }
}
