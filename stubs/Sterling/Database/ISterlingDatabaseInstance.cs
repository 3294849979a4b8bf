// Stand-in for the Sterling object database: what the program calls on a registered database.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Wintellect.Sterling.Indexes;

namespace Wintellect.Sterling.Database
{
    public interface ISterlingDatabaseInstance
    {
        void RegisterInterceptor<T>() where T : BaseSterlingByteInterceptor, new();

        /// <summary>
        /// Returns nothing in this stub, unlike Sterling's Save, which returns the saved key.
        /// </summary>
        void Save<T>(T instance) where T : class;

        BackgroundWorker SaveAsync<T>(IList<T> list) where T : class;

        void Delete<T>(T instance) where T : class;

        void Flush();

        void Truncate(Type type);

        List<TableKey<T, TKey>> Query<T, TKey>() where T : class;

        List<TableIndex<T, TIndex, TKey>> Query<T, TIndex, TKey>(string indexName) where T : class;

        List<TableIndex<T, Tuple<TIndex1, TIndex2>, TKey>> Query<T, TIndex1, TIndex2, TKey>(string indexName) where T : class;
    }
}
