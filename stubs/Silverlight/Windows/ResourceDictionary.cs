// Stand-in for the Silverlight 5 runtime: an element's or the application's resources, by key.
// A missing key reads as null, as in Silverlight. A storyboard or other object put in an element's
// resources learns that element, so its target names are found in the element's name scope.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows
{
    public class ResourceDictionary : IDictionary<object, object>, IDictionary
    {
        private readonly Dictionary<object, object> entries = new Dictionary<object, object>();
        private FrameworkElement owner;

        // The element whose Resources these are (null for the application's).
        internal FrameworkElement Owner
        {
            set
            {
                owner = value;
                foreach (object entry in entries.Values)
                {
                    Adopt(entry);
                }
            }
        }

        public object this[object key]
        {
            get
            {
                object value;
                return key != null && entries.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                entries[key] = value;
                Adopt(value);
            }
        }

        public int Count
        {
            get { return entries.Count; }
        }

        public ICollection<object> Keys
        {
            get { return entries.Keys; }
        }

        public ICollection<object> Values
        {
            get { return entries.Values; }
        }

        bool ICollection<KeyValuePair<object, object>>.IsReadOnly
        {
            get { return false; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return false; }
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        ICollection IDictionary.Keys
        {
            get { return entries.Keys; }
        }

        ICollection IDictionary.Values
        {
            get { return entries.Values; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return entries; }
        }

        public void Add(object key, object value)
        {
            entries.Add(key, value);
            Adopt(value);
        }

        public bool Contains(object key)
        {
            return key != null && entries.ContainsKey(key);
        }

        public bool ContainsKey(object key)
        {
            return Contains(key);
        }

        public bool Remove(object key)
        {
            return entries.Remove(key);
        }

        public bool TryGetValue(object key, out object value)
        {
            return entries.TryGetValue(key, out value);
        }

        public void Clear()
        {
            entries.Clear();
        }

        void ICollection<KeyValuePair<object, object>>.Add(KeyValuePair<object, object> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<object, object>>.Contains(KeyValuePair<object, object> item)
        {
            return ((ICollection<KeyValuePair<object, object>>)entries).Contains(item);
        }

        void ICollection<KeyValuePair<object, object>>.CopyTo(KeyValuePair<object, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<object, object>>)entries).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<object, object>>.Remove(KeyValuePair<object, object> item)
        {
            return ((ICollection<KeyValuePair<object, object>>)entries).Remove(item);
        }

        void IDictionary.Remove(object key)
        {
            entries.Remove(key);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)entries).CopyTo(array, index);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        public IEnumerator<KeyValuePair<object, object>> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        private void Adopt(object value)
        {
            var dependencyObject = value as DependencyObject;
            if (owner != null && dependencyObject != null && !(dependencyObject is FrameworkElement) && dependencyObject.InheritanceContext == null)
            {
                dependencyObject.InheritanceContext = owner;
            }
        }
    }
}
