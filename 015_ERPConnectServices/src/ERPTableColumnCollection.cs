namespace ERPConnectServices
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// This class represents an observable collection of <see cref="ERPTableColumn"/> objects.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPTableColumnCollection : ERPObservableCollection<ERPTableColumn>
    {
        /// <summary>
        /// Private member variable _fixedLength.
        /// </summary>
        private int _fixedLength;

        /// <summary>
        /// member variable _abapStructureName.
        /// </summary>
        private string _abapStructureName;

        #region Properties

        /// <summary>
        /// Defines whether the internal table's columns can be used in a fixed length condition, i.e. no
        /// column overlaps another column because it defines one of its columns which is deemed to be padding.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        [DataMember]
        public int FixedLength
        {
            get
            {
                return _fixedLength;
            }

            set
            {
                _fixedLength = value;
            }
        }

        /// <summary>
        /// Gets or sets ABAP Structure name used in RFC_READ_TABLE.
        /// </summary>
        [DataMember]
        public string ABAPStructureName
        {
            get { return _abapStructureName ?? string.Empty; }
            // Null becomes empty, and the value is trimmed and upper-cased. For example, " mara "
            // is stored as "MARA". The getter never returns null.
            set { _abapStructureName = (value ?? string.Empty).Trim().ToUpper(); }
        }
        #endregion Properties

        #region Index

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="columnName">Name of the column that needs to be returned.</param>
        /// <filterpriority>1</filterpriority>
        public ERPTableColumn this[string columnName]
        {
            get
            {
                // Both a null or empty name and an unknown name throw, so callers that only need
                // to test for a column should use IndexOf.
                int index = this.IndexOf(columnName);

                if (index == -1)
                {
                    throw new ArgumentOutOfRangeException("columnName");
                }

                return Items[index];
            }
        }
        #endregion Index

        #region Properties

        /// <summary>
        /// Returns the total length of the columns in this collection if we had created a row.
        /// </summary>
        public int RowLength
        {
            get
            {
                int length = 0;

                for (int i = 0; i < this.Count; i++)
                {
                    // Plain sum of Length values that ignores Offset and Decimals. For example,
                    // lengths 10, 4 and 8 give 22.
                    length += this[i].Length;
                }

                return length;
            }
        }
        #endregion Properties

        #region Initialization

        /// <summary>
        /// Creates a new <see cref="ERPTableColumnCollection"/> instance.
        /// </summary>
        public ERPTableColumnCollection()
            : base()
        {
        }

        public ERPTableColumnCollection(IEnumerable<ERPTableColumn> collection)
            : base(collection)
        {
        }
        #endregion Initialization

        #region Public Methods

        /// <summary>
        /// Determines the index of a column with a certain name in the collection.
        /// </summary>
        /// <param name="columnName">Name of requested column.</param>
        /// <filterpriority>1</filterpriority>
        /// <returns>Index of column.</returns>
        public int IndexOf(string columnName)
        {
            // Check against null.
            if (String.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            //Make always with upper case because <see cref="ERPTableColumn.Name"/> are always with upper case
            string searchValue = columnName.ToUpper().Trim();

            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i].Name == searchValue)
                {
                    return i;
                }
            }

            // Item cannot be found.
            return -1;
        }

        /// <summary>
        /// Adds a new column to the collection.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="length">Length of the column.</param>
        /// <param name="decimals">Number of decimals that should be reserved within the column length.</param>
        /// <param name="type">ABAP type of the column.</param>
        /// <param name="offset">Length of data preceeding this column when looking at a complete data record as string.</param>
        /// <filterpriority>1</filterpriority>
        public virtual void Add(string name, int length, int decimals, ERPType type, int offset)
        {
            // Adding through the collection's Add raises the insert notification for these overloads.
            this.Add(new ERPTableColumn(name, length, decimals, type, offset));
        }

        /// <summary>
        /// Adds a new column to the collection.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="length">Length of the column.</param>
        /// <param name="decimals">Number of decimals that should be reserved within the column length.</param>
        /// <param name="type">ABAP type of the column.</param>
        /// <filterpriority>1</filterpriority>
        public virtual void Add(string name, int length, int decimals, ERPType type)
        {
            this.Add(new ERPTableColumn(name, length, decimals, type));
        }

        /// <summary>
        /// Adds a new column to the collection.
        /// </summary>
        /// <param name="name">Name of the column.</param>
        /// <param name="length">Length of the column.</param>
        /// <param name="type">ABAP type of the column.</param>
        /// <filterpriority>1</filterpriority>
        public virtual void Add(string name, int length, ERPType type)
        {
            this.Add(new ERPTableColumn(name, length, type));
        }
        #endregion Public Methods
    }
}
