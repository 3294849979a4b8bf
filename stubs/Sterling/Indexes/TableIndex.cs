// Stand-in for the Sterling object database: a row of an index query, with the index value
// computed from the stored object next to the key and the lazily loaded object.
using System;
using Wintellect.Sterling.Database;

namespace Wintellect.Sterling.Indexes
{
    public class TableIndex<T, TIndex, TKey> : TableKey<T, TKey> where T : class
    {
        internal TableIndex(TKey key, TIndex index, Func<T> load) : base(key, load)
        {
            Index = index;
        }

        public TIndex Index { get; private set; }
    }
}
