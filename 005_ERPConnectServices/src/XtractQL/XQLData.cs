/*
 * Stores values under string keys on top of NameObjectCollectionBase and exposes them both by
 * position and by key. Positional access returns a key-value pair, while key access, add, remove
 * and clear delegate to the base methods. ContainsKey scans every key with a chosen string
 * comparison, which by default ignores case in the current culture.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Diagnostics;

namespace ERPConnectServices.XtractQL
{
    /// <summary>
    /// Data holder.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    sealed class XQLData : NameObjectCollectionBase
    {
        public XQLData()
        {
        }

        /// <summary>
        /// Each key is cast to string, so a dictionary with non-string keys throws
        /// InvalidCastException partway through, leaving earlier entries added.
        /// </summary>
        public XQLData(IDictionary dic)
        {
            foreach (DictionaryEntry entry in dic)
            {
                this.BaseAdd((string)entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// Builds a new DictionaryEntry on each call from the key and value at that position.
        /// </summary>
        public DictionaryEntry this[int index]
        {
            get
            {
                return new DictionaryEntry(this.BaseGetKey(index), this.BaseGet(index));
            }
        }

        public object this[string key]
        {
            get
            {
                return this.BaseGet(key);
            }
            set
            {
                this.BaseSet(key, value);
            }
        }

        public String[] AllKeys
        {
            get
            {
                return this.BaseGetAllKeys();
            }
        }

        public Array AllValues
        {
            get
            {
                return this.BaseGetAllValues();
            }
        }

        public String[] AllStringValues
        {
            get
            {
                // Requests a string-typed array from the base, so the call fails if any stored
                // value is not a string.
                return (String[])this.BaseGetAllValues(typeof(string));
            }
        }

        public bool HasKeys
        {
            get
            {
                return this.BaseHasKeys();
            }
        }

        public void Add(String key, Object value)
        {
            this.BaseAdd(key, value);
        }

        public void Remove(int index)
        {
            this.BaseRemoveAt(index);
        }

        public void Remove(String key)
        {
            this.BaseRemove(key);
        }

        public void Clear()
        {
            this.BaseClear();
        }

        public bool ContainsKey(string key)
        {
            return this.ContainsKey(key, StringComparison.CurrentCultureIgnoreCase);
        }

        public bool ContainsKey(string key, StringComparison comparisonType)
        {
            // A linear scan over all keys; for example, under the default comparison "abc" matches
            // a stored "ABC", and an empty collection returns false.
            foreach (string strKey in AllKeys)
            {
                if (strKey.Equals(key, comparisonType))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
