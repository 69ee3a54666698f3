/*
 * Wraps a private Dictionary and reports every change to CollectionChanged listeners, passing the
 * affected key/value pairs as the event items. Only the indexer setter and Add change entries, and
 * each raises one event after the dictionary is already updated, so handlers see the new state.
 * Reads through Keys, the indexer getter, ContainsKey and TryGetValue go straight to the inner
 * dictionary and raise nothing.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// A dictionary that raises CollectionChanged when an entry is added or replaced.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : INotifyCollectionChanged
    {
        private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public ObservableDictionary()
        {
        }

        /// <summary>
        /// Returns the inner dictionary's live key view, which follows later changes; changing the
        /// dictionary while enumerating it throws.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get { return dictionary.Keys; }
        }

        /// <summary>
        /// Reading a missing key throws KeyNotFoundException; setting adds or replaces.
        /// </summary>
        public TValue this[TKey key]
        {
            get { return dictionary[key]; }
            set
            {
                TValue oldValue;
                // The old value is read before overwriting so the Replace event can carry it;
                // setting key 1 from "a" to "b" reports new (1,"b") and old (1,"a").
                bool replacing = dictionary.TryGetValue(key, out oldValue);
                dictionary[key] = value;
                if (replacing)
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue)));
                else
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
            }
        }

        /// <summary>
        /// Throws ArgumentException when the key is already present.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            // A duplicate key throws here, before the event line, so a failed add raises nothing.
            dictionary.Add(key, value);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Copying the delegate to a local stops a handler removed between the null test and
            // the call from causing a NullReferenceException.
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
