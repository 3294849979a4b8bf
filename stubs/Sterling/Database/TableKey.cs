// Stand-in for the Sterling object database: a query result row. It carries the record's key; the
// object itself is read from storage only when LazyValue.Value is asked for.
using System;

namespace Wintellect.Sterling.Database
{
    public class TableKey<T, TKey> where T : class
    {
        internal TableKey(TKey key, Func<T> load)
        {
            Key = key;
            LazyValue = new Lazy<T>(load);
        }

        public TKey Key { get; private set; }

        public Lazy<T> LazyValue { get; private set; }
    }
}
