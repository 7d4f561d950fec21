namespace ERPConnectServices
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// This class represents a simple ABAP internal table with multiple rows and columns.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPTable : ERPObject, IEnumerable<ERPStructure>, ITypedList, IBindingList
    {
        /// <summary>
        /// Private member variable _name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Private member variable _columns.
        /// </summary>
        private ERPTableColumnCollection _columns;

        /// <summary>
        /// Private member variable _rows.
        /// </summary>
        private ERPStructureCollection _rows;
        
        #region Properties

        /// <summary>
        /// Name of the internal table.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Names are stored upper case so lookups in ERPTableCollection.IndexOf, which
                // upper-cases its search value, match regardless of the caller's casing. Null
                // stays null.
                _name = value != null ? value.ToUpper() : null;
            }
        }

        /// <summary>
        /// Collection of columns whic describes the structure of the internal table.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public ERPTableColumnCollection Columns
        {
            get
            {
                return _columns;
            }

            set
            {
                _columns = value != null ? value : new ERPTableColumnCollection();
                // The rows are rebuilt on every assignment, so setting Columns discards any
                // existing rows.
                _rows = new ERPStructureCollection(_columns);
            }
        }

        /// <summary>
        /// Collection of rows filled with data of the internal table.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public ERPStructureCollection Rows
        {
            get
            {
                return _rows;
            }

            set
            {
                // Rows depend on the column layout, so Columns must be assigned first. The default
                // constructor always does this, so the check only fires if _columns was never set.
                if (_columns == null)
                {
                    throw new InvalidOperationException("Columns collection must be set before setting the Rows collection");
                }

                _rows = value != null ? value : new ERPStructureCollection(_columns);

                // A row collection that arrives without columns, for example after
                // deserialization, has this table's columns attached to it.
                if (_rows.Columns == null)
                {
                    _rows.Columns = _columns;
                }
            }
        }

        /// <summary>
        /// Number of rows that are filled with data.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        public int RowCount
        {
            get
            {
                if (_rows != null)
                {
                    return _rows.Count;
                }

                return 0;
            }
        }

        #endregion Properties

        #region Index

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="rowIndex">Index of the requested row.</param>
        public object this[int rowIndex]
        {
            get
            {
                return _rows[rowIndex];
            }
        }

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="rowIndex">Index of the requested row.</param>
        /// <param name="columnIndex">Index of the requested column.</param>
        public object this[int rowIndex, int columnIndex]
        {
            get
            {
                return _rows[rowIndex, columnIndex];
            }

            set
            {
                _rows[rowIndex, columnIndex] = value;
            }
        }

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="rowIndex">Index of the requested row.</param>
        /// <param name="columnName">Name of the requested column.</param>
        public object this[int rowIndex, string columnName]
        {
            get
            {
                return _rows[rowIndex, columnName];
            }

            set
            {
                _rows[rowIndex, columnName] = value;
            }
        }
        #endregion Index

        #region Initialization

        /// <summary>
        /// Creates a new <see cref="ERPTable"/> instance.
        /// </summary>
        public ERPTable()
        {
            // Assigning through the property also creates the empty row collection, so Rows is
            // never null after construction.
            Columns = new ERPTableColumnCollection();
        }

        /// <summary>
        /// Creates a new <see cref="ERPTable"/> instance.
        /// </summary>
        /// <param name="name">Name of the internal table.</param>
        public ERPTable(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// Creates a new <see cref="ERPTable"/> instance.
        /// </summary>
        /// <param name="name">Name of the internal table.</param>
        /// <param name="columns">Internal table structure.</param>
        public ERPTable(string name, ERPTableColumnCollection columns)
            : this(name)
        {
            // Unlike the Columns setter, which turns null into an empty collection, this
            // constructor rejects null outright.
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }

            Columns = columns;
        }
        #endregion Initialization

        #region Public Methods

        /// <summary>
        /// Adds an empty <see cref="ERPStructure"/> defined by the columns of the table.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        /// <returns>Empty <see cref="ERPStructure"/> defined by the columns of the table.</returns>
        public virtual ERPStructure AddRow()
        {
            return Rows.Add();
        }

        #endregion Public Methods

        #region IEnumerable<ERPStructure>

        /// <summary>
        /// Returns an enumerator that iterates through the rows of the collection.
        /// </summary>
        /// <returns>An enumerator that iterates through the rows of the collection.</returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<ERPStructure> GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the rows of the collection.
        /// </summary>
        /// <returns>An enumerator that iterates through the rows of the collection.</returns>
        /// <filterpriority>1</filterpriority>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion IEnumerable<ERPStructure>

        #region Serialization Handling

        /// <summary>
        /// Removes the columns collection references from the rows before serialization.
        /// </summary>
        /// <param name="context">Streaming context</param>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Column references are detached before writing, so the column layout is serialized
            // once through Columns rather than once per row. OnDeserialized restores the
            // references, on the sender too once it has been written.
            Rows.Columns = null;

            if (RowCount > 0)
            {
                foreach (var row in Rows)
                {
                    row.ClearColumnsCollectionReference();
                }
            }
        }

        /// <summary>
        /// Gives the rows their columns back once the table has been written.
        /// </summary>
        /// <param name="context">Streaming context</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            OnDeserialized(context);
        }

        /// <summary>
        /// Assigns the columns collection to all rows after deserialization without resetting their values.
        /// </summary>
        /// <param name="context">Streaming context</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            Rows.Columns = _columns;

            //Set rows columns collection without value resetting
            if (RowCount > 0)
            {
                foreach (var row in Rows)
                {
                    // Values are kept because resetting them here would wipe the data that was
                    // just read.
                    row.SetColumnsCollectionWithoutValueResetting(_columns);
                }
            }
        }
        #endregion Serialization Handling

        #region ITypedList

        /// <summary>
        /// Provides type information about the columns of the internal table.
        /// </summary>
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            try
            {
                // A throwaway row supplies the property descriptors, so the list shows one bound
                // property per column. Any failure yields null rather than an exception to the
                // binding caller.
                return ((ICustomTypeDescriptor)Rows.NewRow()).GetProperties();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Provides the name of the requested list. Since list does not consist of relations, listAccessor is ignored.
        /// </summary>
        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return Name;
        }

        #endregion ITypedList

        #region IBindingList

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        object IBindingList.AddNew()
        {
            return Rows.Add();
        }

        bool IBindingList.AllowEdit
        {
            get { return true; }
        }

        bool IBindingList.AllowNew
        {
            get { return true; }
        }

        bool IBindingList.AllowRemove
        {
            get { return true; }
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        bool IBindingList.IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// No change notification is raised, as SupportsChangeNotification returns false, but
        /// subscribing is accepted: grids and binding sources subscribe to any binding list.
        /// </summary>
        event ListChangedEventHandler IBindingList.ListChanged
        {
            add { }
            remove { }
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get { return false; }
        }

        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }
        #endregion IBindingList

        #region IList
        Int32 IList.Add(object value)
        {
            // An ArgumentException is thrown when IsValidDataRow returns false. A non-ERPStructure
            // value is passed as null.
            if (!Rows.IsValidDataRow(value as ERPStructure))
            {
                throw new ArgumentException("Value is not valid.");
            }

            return ((IList)Rows).Add(value);
        }

        void IList.Clear()
        {
            ((IList)Rows).Clear();
        }

        bool IList.Contains(object value)
        {
            return ((IList)Rows).Contains(value);
        }

        ///<summary>
        ///Determines the index of a specific item in the IList.
        ///
        /// Returns:
        ///The index of value if found in the list; otherwise, -1.
        ///</summary>
        ///<param name="value">The object to locate in the IList.</param><filterpriority>2</filterpriority>
        int IList.IndexOf(object value)
        {
            return ((IList)Rows).IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            // The same test as IList.Add applies here: the insert is refused when IsValidDataRow
            // returns false.
            if (!Rows.IsValidDataRow(value as ERPStructure))
            {
                throw new ArgumentException("Value is not valid.");
            }

            ((IList)Rows).Insert(index, value);
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        void IList.Remove(object value)
        {
            ((IList)Rows).Remove(value);
        }

        void IList.RemoveAt(int index)
        {
            ((IList)Rows).RemoveAt(index);
        }

        /// <summary>
        /// Indexer
        /// </summary>
        /// <value>The item at index.</value>
        object IList.this[int index]
        {
            get
            {
                return Rows[index];
            }
            set
            {
                // The same test as IList.Add applies to replacement by index.
                if (!Rows.IsValidDataRow(value as ERPStructure))
                {
                    throw new ArgumentException("Value is not valid.");
                }

                ((IList)Rows)[index] = value;
            }
        }
        #endregion IList

        #region ICollection
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)Rows).CopyTo(array, index);
        }

        /// <summary>
        /// Count of rows in the collection.
        /// </summary>
        int ICollection.Count
        {
            get { return Rows.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // The table itself is the lock object, and IsSynchronized reports false.
            get { return this; }
        }
        #endregion ICollection
    }
}
