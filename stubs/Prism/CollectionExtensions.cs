// Stand-in for Prism 4 (Microsoft.Practices.Prism): CollectionExtensions.AddRange, which adds
// every item of a sequence to a collection (the program fills ObservableCollections with it).
using System.Collections.Generic;

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
            {
                throw new System.ArgumentNullException("collection");
            }
            if (items == null)
            {
                throw new System.ArgumentNullException("items");
            }
            foreach (T item in items)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
