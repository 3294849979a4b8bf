// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): UriQuery, the query part of a
// navigation target. ToString gives "?k=v&k2=v2" (keys and values escaped) or "" when empty;
// navigation parses the query back into NavigationContext.Parameters, where the indexer returns
// the first value of a key (exact case) or null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    public class UriQuery : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

        public UriQuery()
        {
        }

        // Parses "k=v&k2=v2" (with or without the leading '?').
        internal UriQuery(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                Add(Uri.UnescapeDataString(key), Uri.UnescapeDataString(value));
            }
        }

        public string this[string key]
        {
            get
            {
                foreach (KeyValuePair<string, string> entry in entries)
                {
                    if (entry.Key == key)
                    {
                        return entry.Value;
                    }
                }
                return null;
            }
        }

        public void Add(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            entries.Add(new KeyValuePair<string, string>(key, value));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            if (entries.Count == 0)
            {
                return string.Empty;
            }
            return "?" + string.Join("&", entries.Select(e => Uri.EscapeDataString(e.Key) + "=" + Uri.EscapeDataString(e.Value ?? string.Empty)));
        }
    }
}
