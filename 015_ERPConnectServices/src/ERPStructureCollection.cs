using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a collection of ERPStructure objects.
    /// <para/>
    /// This implementation is used for service-compatible ERPConnect types.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPStructureCollection : ERPObservableCollection<ERPStructure>
    {
        private ERPTableColumnCollection _columns;

        /// <summary>
        /// Gets the collection of columns in this table.
        /// </summary>
        [DataMember]
        public ERPTableColumnCollection Columns
        {
            get { return _columns; }
            // Unlike ERPStructure.Columns, this setter stores null as it is.
            set { _columns = value; }
        }

        /// <summary>
        /// Gets the value located at the specified ERPStructure and integer.
        /// </summary>
        public virtual object this[int rowIndex, int columnIndex]
        {
            get { return this[rowIndex][columnIndex]; }
            set { this[rowIndex][columnIndex] = value; }
        }

        /// <summary>
        /// Gets the value located at the specified ERPStructure and string.
        /// </summary>
        public virtual object this[int rowIndex, string columnName]
        {
            get { return this[rowIndex][columnName]; }
            set { this[rowIndex][columnName] = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPStructureCollection"/> class
        /// that is empty and has default initial capacity.
        /// </summary>
        public ERPStructureCollection()
            : base()
        {
            _columns = new ERPTableColumnCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPStructureCollection"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        public ERPStructureCollection(ERPTableColumnCollection columns)
            : base()
        {
            if (columns == null)
                throw new ArgumentNullException("columns");

            _columns = columns;
        }

        /// <summary>
        /// Creates a row based on the schema of the table.
        /// </summary>
        public ERPStructure NewRow()
        {
            // New rows share this collection's column object; IsValidDataRow compares that
            // reference, not the column contents.
            return new ERPStructure(this.Columns);
        }

        /// <summary>
        /// Adds a new row to the end of the collection.
        /// </summary>
        public ERPStructure Add()
        {
            var row = NewRow();
            base.Add(row);
            return row;
        }

        /// <summary>
        /// Checks whether the row passed to AddRow, Insert, and Add methods is valid.
        /// </summary>
        internal bool IsValidDataRow(ERPStructure row)
        {
            // Reference equality is required, so a row built from an equal but separate column
            // collection is rejected.
            return (row != null) && (row.Columns != null) && (object)row.Columns == (object)Columns;
        }
    }
}
