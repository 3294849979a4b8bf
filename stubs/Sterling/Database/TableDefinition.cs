// Stand-in for the Sterling object database: table definitions. A table stores one class, keyed by
// a function of the object, with optional named indexes computed from the stored objects.
using System;
using System.Collections.Generic;

namespace Wintellect.Sterling.Database
{
    public interface ITableDefinition
    {
    }

    internal interface ITable
    {
        Type TableType { get; }

        object KeyOf(object instance);

        IDictionary<string, Func<object, object>> Indexes { get; }
    }

    public class TableDefinition<T, TKey> : ITableDefinition, ITable where T : class
    {
        private readonly Func<T, TKey> keyFunction;
        private readonly Dictionary<string, Func<object, object>> indexes = new Dictionary<string, Func<object, object>>();

        internal TableDefinition(Func<T, TKey> keyFunction)
        {
            this.keyFunction = keyFunction ?? throw new ArgumentNullException(nameof(keyFunction));
        }

        Type ITable.TableType
        {
            get { return typeof(T); }
        }

        IDictionary<string, Func<object, object>> ITable.Indexes
        {
            get { return indexes; }
        }

        object ITable.KeyOf(object instance)
        {
            return keyFunction((T)instance);
        }

        internal void AddIndex(string indexName, Func<object, object> indexFunction)
        {
            if (string.IsNullOrEmpty(indexName))
            {
                throw new ArgumentException("An index needs a name.", nameof(indexName));
            }
            indexes.Add(indexName, indexFunction);
        }
    }

    public static class TableDefinitionExtensions
    {
        public static TableDefinition<T, TKey> WithIndex<T, TIndex, TKey>(this TableDefinition<T, TKey> table, string indexName, Func<T, TIndex> indexFunction) where T : class
        {
            table.AddIndex(indexName, instance => indexFunction((T)instance));
            return table;
        }

        public static TableDefinition<T, TKey> WithIndex<T, TIndex1, TIndex2, TKey>(this TableDefinition<T, TKey> table, string indexName, Func<T, Tuple<TIndex1, TIndex2>> indexFunction) where T : class
        {
            table.AddIndex(indexName, instance => indexFunction((T)instance));
            return table;
        }
    }
}
