// Stand-in for the Sterling object database: a database instance. Each table registered by the
// subclass is one folder of the driver: a key list plus one record per key. Every change is
// written through at once; records pass through the registered byte interceptors.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Wintellect.Sterling.Indexes;
using Wintellect.Sterling.Serialization;

namespace Wintellect.Sterling.Database
{
    public abstract class BaseDatabaseInstance : ISterlingDatabaseInstance
    {
        private const string KeysFile = "keys.dat";

        private readonly object sync = new object();
        private readonly Dictionary<Type, Table> tables = new Dictionary<Type, Table>();
        private readonly List<BaseSterlingByteInterceptor> interceptors = new List<BaseSterlingByteInterceptor>();
        private ISterlingDriver driver;
        private RecordSerializer serializer;

        public abstract string Name { get; }

        protected abstract List<ITableDefinition> RegisterTables();

        protected TableDefinition<T, TKey> CreateTableDefinition<T, TKey>(Func<T, TKey> keyFunction) where T : class
        {
            return new TableDefinition<T, TKey>(keyFunction);
        }

        internal void Open(ISterlingDriver storage, RecordSerializer recordSerializer)
        {
            driver = storage;
            serializer = recordSerializer;
            foreach (ITable definition in RegisterTables())
            {
                tables.Add(definition.TableType, new Table(definition, FolderName(definition.TableType)));
            }
        }

        public void RegisterInterceptor<T>() where T : BaseSterlingByteInterceptor, new()
        {
            lock (sync)
            {
                interceptors.Add(new T());
            }
        }

        /// <summary>
        /// Each save writes the record and then the table's whole key list to the driver at once,
        /// unlike Sterling, which keeps keys and indexes in memory until Flush writes them out.
        /// </summary>
        public void Save<T>(T instance) where T : class
        {
            lock (sync)
            {
                var table = GetTable(typeof(T));
                WriteRecord(table, instance);
                WriteKeys(table);
            }
        }

        /// <summary>
        /// The returned worker saves the list when the caller starts it.
        /// </summary>
        public BackgroundWorker SaveAsync<T>(IList<T> list) where T : class
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                lock (sync)
                {
                    var table = GetTable(typeof(T));
                    foreach (var instance in list)
                    {
                        WriteRecord(table, instance);
                    }
                    WriteKeys(table);
                }
            };
            return worker;
        }

        public void Delete<T>(T instance) where T : class
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            lock (sync)
            {
                var table = GetTable(typeof(T));
                var key = table.Definition.KeyOf(instance);
                Entry entry;
                if (key != null && table.Entries.TryGetValue(key, out entry))
                {
                    table.Entries.Remove(key);
                    WriteKeys(table);
                    driver.Delete(Name, table.Folder, RecordFile(entry.Id));
                    SterlingDefaultLogger.Write("deleted " + table.Folder + " key " + key);
                }
            }
        }

        /// <summary>
        /// Save, Delete and Truncate write through to the driver, so nothing is pending here.
        /// </summary>
        public void Flush()
        {
        }

        public void Truncate(Type type)
        {
            lock (sync)
            {
                var table = GetTable(type);
                driver.DeleteTable(Name, table.Folder);
                table.Entries.Clear();
                table.NextId = 1;
                SterlingDefaultLogger.Write("truncated " + table.Folder);
            }
        }

        public List<TableKey<T, TKey>> Query<T, TKey>() where T : class
        {
            lock (sync)
            {
                var table = GetTable(typeof(T));
                return table.Entries.Values
                    .Select(entry => new TableKey<T, TKey>((TKey)entry.Key, Loader<T>(table, entry.Key)))
                    .ToList();
            }
        }

        public List<TableIndex<T, TIndex, TKey>> Query<T, TIndex, TKey>(string indexName) where T : class
        {
            lock (sync)
            {
                var table = GetTable(typeof(T));
                return IndexedEntries(table, indexName)
                    .Select(entry => new TableIndex<T, TIndex, TKey>((TKey)entry.Key, (TIndex)entry.IndexValues[indexName], Loader<T>(table, entry.Key)))
                    .ToList();
            }
        }

        public List<TableIndex<T, Tuple<TIndex1, TIndex2>, TKey>> Query<T, TIndex1, TIndex2, TKey>(string indexName) where T : class
        {
            return Query<T, Tuple<TIndex1, TIndex2>, TKey>(indexName);
        }

        private Table GetTable(Type type)
        {
            Table table;
            if (!tables.TryGetValue(type, out table))
            {
                throw new InvalidOperationException("Database " + Name + " has no table for " + type.FullName + ".");
            }
            if (!table.Loaded)
            {
                ReadKeys(table);
                table.Loaded = true;
            }
            return table;
        }

        /// <summary>
        /// Entries read back from the key list get their index values from the stored object on
        /// first use; entries whose record cannot be read are left out.
        /// </summary>
        private IEnumerable<Entry> IndexedEntries(Table table, string indexName)
        {
            if (!table.Definition.Indexes.ContainsKey(indexName))
            {
                throw new InvalidOperationException("Table " + table.Folder + " has no index " + indexName + ".");
            }
            var result = new List<Entry>();
            foreach (var entry in table.Entries.Values)
            {
                if (entry.IndexValues == null)
                {
                    var instance = ReadRecord(table, entry);
                    if (instance == null)
                    {
                        continue;
                    }
                    entry.IndexValues = ComputeIndexes(table, instance);
                }
                result.Add(entry);
            }
            return result;
        }

        private static Dictionary<string, object> ComputeIndexes(Table table, object instance)
        {
            return table.Definition.Indexes.ToDictionary(index => index.Key, index => index.Value(instance));
        }

        private Func<T> Loader<T>(Table table, object key) where T : class
        {
            return () =>
            {
                lock (sync)
                {
                    Entry entry;
                    if (!table.Entries.TryGetValue(key, out entry))
                    {
                        return null;
                    }
                    return ReadRecord(table, entry) as T;
                }
            };
        }

        private void WriteRecord(Table table, object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            var key = table.Definition.KeyOf(instance);
            if (key == null)
            {
                throw new InvalidOperationException("A " + table.Folder + " record has a null key.");
            }
            Entry entry;
            if (!table.Entries.TryGetValue(key, out entry))
            {
                entry = new Entry { Id = table.NextId++, Key = key };
                table.Entries.Add(key, entry);
            }
            entry.IndexValues = ComputeIndexes(table, instance);

            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    serializer.Write(writer, instance);
                }
                bytes = stream.ToArray();
            }
            foreach (var interceptor in interceptors)
            {
                bytes = interceptor.Save(bytes);
            }
            driver.Save(Name, table.Folder, RecordFile(entry.Id), bytes);
            SterlingDefaultLogger.Write("saved " + table.Folder + " key " + key);
        }

        private object ReadRecord(Table table, Entry entry)
        {
            var bytes = driver.Load(Name, table.Folder, RecordFile(entry.Id));
            if (bytes == null)
            {
                return null;
            }
            for (int i = interceptors.Count - 1; i >= 0; i--)
            {
                bytes = interceptors[i].Load(bytes);
            }
            using (var reader = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
            {
                return serializer.Read(reader);
            }
        }

        /// <summary>
        /// Key list layout: entry count, then per entry the record number and the key value.
        /// </summary>
        private void WriteKeys(Table table)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    writer.Write(table.Entries.Count);
                    foreach (var entry in table.Entries.Values)
                    {
                        writer.Write(entry.Id);
                        serializer.Write(writer, entry.Key);
                    }
                }
                driver.Save(Name, table.Folder, KeysFile, stream.ToArray());
            }
        }

        private void ReadKeys(Table table)
        {
            var bytes = driver.Load(Name, table.Folder, KeysFile);
            if (bytes == null)
            {
                return;
            }
            using (var reader = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
            {
                var count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var entry = new Entry { Id = reader.ReadInt32(), Key = serializer.Read(reader) };
                    table.Entries[entry.Key] = entry;
                    table.NextId = Math.Max(table.NextId, entry.Id + 1);
                }
            }
        }

        private static string RecordFile(int id)
        {
            return id + ".dat";
        }

        private static string FolderName(Type type)
        {
            var name = type.FullName;
            foreach (var invalid in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalid, '_');
            }
            return name;
        }

        private sealed class Table
        {
            public Table(ITable definition, string folder)
            {
                Definition = definition;
                Folder = folder;
            }

            public ITable Definition { get; private set; }

            public string Folder { get; private set; }

            public bool Loaded { get; set; }

            public int NextId { get; set; } = 1;

            public Dictionary<object, Entry> Entries { get; } = new Dictionary<object, Entry>();
        }

        private sealed class Entry
        {
            public int Id { get; set; }

            public object Key { get; set; }

            public Dictionary<string, object> IndexValues { get; set; }
        }
    }
}
