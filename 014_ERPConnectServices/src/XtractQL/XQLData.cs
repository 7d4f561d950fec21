namespace ERPConnectServices.XtractQL
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Diagnostics;

    /// <summary never="!=null">
    /// Represents a collection of associated 
    /// <see cref="String"/> keys and <see cref="Object"/> values that can be 
    /// accessed either with the key or
    /// with the index.
    /// </summary>

    [DebuggerDisplay("Count = {Count}")]
    internal sealed class XQLData : NameObjectCollectionBase
    {
        /// <summary cref="!=null">
        /// Initializes a new instance of the <see cref="XtractQL.XQLData" /> class.
        /// </summary>

        public XQLData() { }

        /// <summary cref="!=null">
        /// Initializes a new instance of the <see cref="XtractQL.XQLData"/> class using the specified <see cref="IDictionary"/>.
        /// </summary>

        /// <param name="dic">
        /// The <see cref="IDictionary"/> containing the key-and-value pairs to copy to the 
        /// new <see cref="XtractQL.XQLData"/> instance.
        /// </param>

        public XQLData(IDictionary dic)
        {
            // Each key is cast to string, so a dictionary with non-string keys throws
            // InvalidCastException here. Duplicate keys are all kept as separate entries, because
            // BaseAdd does not replace an existing key.
            foreach (DictionaryEntry entry in dic)
            {
                this.BaseAdd((string)entry.Key, entry.Value);
            }
        }

        /// <summary cref="!=null">
        /// Gets the key/value pair stored at the specified index.
        /// </summary>

        ///<param name="index">
        /// The zero-based index of the element to locate in the collection.
        /// </param>
        ///
        ///<returns>
        /// An <see cref="DictionaryEntry"/> defining the key/value pair stored at the specified index.
        /// </returns>

        public DictionaryEntry this[int index]
        {
            get
            {
                // Pairs the key and value at the same position. An index outside 0..Count-1 throws
                // ArgumentOutOfRangeException from the base collection.
                return new DictionaryEntry(this.BaseGetKey(index), this.BaseGet(index));
            }
        }

        /// <summary cref="!=null">
        /// Gets or sets the value associated with the specified key.
        /// </summary>
        /// 
        /// <param name="key">
        /// The <see cref="String"/> key of the value to get or set.
        /// </param>
        ///           
        /// <value>
        /// An <see cref="Object"/> that represents the value of the item specified by key.
        /// </value>
        /// 
        /// <exception cref="NotSupportedException">
        /// <para> The property is set and the <see cref="XtractQL.XQLData"/> instance is read-only.</para>
        /// </exception>

        public object this[string key]
        {
            get
            {
                // Returns null both for a missing key and for a key stored with a null value. If a
                // key occurs more than once, only the first entry is seen.
                return this.BaseGet(key);
            }
            set
            {
                // Overwrites the first entry with this key, or adds a new entry when the key is
                // absent.
                this.BaseSet(key, value);
            }
        }

        /// <summary cref="!=null">
        /// Gets an array of all the keys in the collection.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="String"/> array that contains all the keys of the <see cref="XtractQL.XQLData"/> instance.
        /// </returns>

        public string[] AllKeys
        {
            get
            {
                return this.BaseGetAllKeys();
            }
        }

        /// <summary cref="!=null">
        /// Gets an array of all the values in the <see cref="XtractQL.XQLData"/> instance.
        /// </summary>
        /// 
        /// <returns>
        /// An <see cref="Object"/> array that contains all the values 
        /// in the XtractQL.XQLData instance.
        /// </returns>

        public Array AllValues
        {
            get
            {
                return this.BaseGetAllValues();
            }
        }

        /// <summary cref="!=null">
        /// Gets an array of all the string values in the <see cref="XtractQL.XQLData"/> instance.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="String"/> array that contains all the string values 
        /// in the <see cref="XtractQL.XQLData"/> instance.
        /// </returns>

        public string[] AllStringValues
        {
            get
            {
                // Every value must be a string or null. Any other type makes the typed array copy
                // throw.
                return (string[])this.BaseGetAllValues(typeof(string));
            }
        }

        /// <summary cref="!=null">
        /// Gets a value indicating whether the <see cref="XtractQL.XQLData"/> instance contains any keys.
        /// </summary>
        /// 
        /// <returns>
        /// <b>true</b> if the <see cref="XtractQL.XQLData"/> instance contains any keys; otherwise, <b>false</b>.
        /// </returns>

        public bool HasKeys
        {
            get
            {
                return this.BaseHasKeys();
            }
        }

        /// <summary cref="!=null">
        /// Adds an entry with the specified key and value into the <see cref="XtractQL.XQLData"/> instance.
        /// </summary>
        /// 
        /// <param name="key">
        /// The <see cref="String"/> key of the entry to add. 
        /// The key can be a null reference (<b>Nothing</b> in Visual Basic).
        /// </param>
        ///           
        /// <param name="value">
        /// The <see cref="Object"/> that represents the value of the entry to add. 
        /// The value can be a null reference (<b>Nothing</b> in Visual Basic).
        /// </param>
        /// 
        /// <exception cref="NotSupportedException">
        /// <para> The <see cref="XtractQL.XQLData"/> instance is read-only.</para>
        /// </exception>

        public void Add(string key, object value)
        {
            // Never replaces an existing entry, so adding a key twice leaves two entries under
            // that key.
            this.BaseAdd(key, value);
        }

        /// <summary cref="!=null">
        /// Removes the entry at the specified index of the <see cref="XtractQL.XQLData"/> instance.
        /// </summary>
        /// 
        /// <param name="index">
        /// The zero-based index of the entry to remove.
        /// </param>
        /// 
        /// <exception cref="NotSupportedException">
        /// <para> The <see cref="XtractQL.XQLData"/> instance is read-only.</para>
        /// </exception>
        ///           
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="index"/> is outside the valid range of indexes for the <see cref="XtractQL.XQLData"/> instance.</para>
        /// </exception>

        public void Remove(int index)
        {
            this.BaseRemoveAt(index);
        }

        /// <summary cref="!=null">
        /// Removes the entry with the specified key from the <see cref="XtractQL.XQLData"/> instance.
        /// </summary>
        /// 
        /// <param name="key">
        /// The key of the entry to remove. The key can be a null reference (<b>Nothing</b> in Visual Basic).
        /// </param>
        /// 
        /// <exception cref="NotSupportedException">
        /// <para> The <see cref="XtractQL.XQLData"/> instance is read-only.</para>
        /// </exception>

        public void Remove(string key)
        {
            // Removes every entry that has this key, not just the first one.
            this.BaseRemove(key);
        }

        /// <summary cref="!=null">
        /// Removes all keys and values from the <see cref="XtractQL.XQLData"/> instance.
        /// </summary>
        /// 
        /// <exception cref="NotSupportedException">
        /// <para> The <see cref="XtractQL.XQLData"/> instance is read-only.</para>
        /// </exception>

        public void Clear()
        {
            this.BaseClear();
        }

        /// <summary cref="!=null">
        /// Determines whether the specified key is in the <see cref="XtractQL.XQLData"/> instance.
        /// </summary>
        /// 
        /// <param name="key">The key to locate in the <see cref="XtractQL.XQLData"/> instance. The key can be a null reference (<b>Nothing</b> in Visual Basic).</param>
        /// 
        /// <returns><b>true</b> if the <see cref="XtractQL.XQLData"/> instance contains an entry with the specified <paramref name="key"/>; otherwise, <b>false</b>.</returns>

        public bool ContainsKey(string key)
        {
            // Matching ignores case and follows the current culture. It can therefore answer true
            // for a key that the string indexer, which uses the base collection's own comparer,
            // may not find.
            return this.ContainsKey(key, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary cref="!=null">
        /// Determines whether the specified key is in the <see cref="XtractQL.XQLData"/> instance.
        /// </summary>
        /// 
        /// <param name="key">The key to locate in the <see cref="ERPConnectServices.XtractQL.XQLData"/> instance. The key can be a null reference (<b>Nothing</b> in Visual Basic).</param>
        /// 
        /// <returns><b>true</b> if the <see cref="XtractQL.XQLData"/> instance contains an entry with the specified <paramref name="key"/>; otherwise, <b>false</b>.</returns>

        public bool ContainsKey(string key, StringComparison comparisonType)
        {
            // Linear scan over a fresh key array. With zero entries the loop is skipped and the
            // method returns false.
            foreach (var item in this.AllKeys)
            {
                if(string.Equals(item, key, comparisonType))
                {
                    return true;
                }
            }
            return false;
        }
    }

    // <summary never="null">
    // The exception that's thrown when some unexpected error or fault occurs.
    //  </summary>

    [Serializable]
    internal sealed class XQLException : System.Exception
    {
        // Summary:
        //     Initializes a new instance of the System.Exception class.
        public XQLException() { }

        // Summary:
        //     Initializes a new instance of the System.Exception class with a specified
        //     error message.
        //
        // Parameters:
        //   message:
        //     A message that describes the error.
        public XQLException(string message)
            : base(message) { }

        /// <summary>
        /// The format is applied at once, so a format string that does not match arg throws
        /// FormatException before this exception is built.
        /// </summary>
        public XQLException(string format, params object[] arg)
          : this(string.Format(format, arg)) { }
        //
        // Summary:
        //     Initializes a new instance of the System.Exception class with a specified
        //     error message and a reference to the inner exception that is the cause of
        //     this exception.
        //
        // Parameters:
        //   message:
        //     The error message that explains the reason for the exception.
        //
        //   innerException:
        //     The exception that is the cause of the current exception. If the innerException
        //     parameter is not a null reference, the current exception is raised in a
        //     catch block that handles the inner exception.
        public XQLException(string message, System.Exception innerException)
            : base(message, innerException) { }

    }
}
