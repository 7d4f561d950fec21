/*
 * Holds one row's cell values in a list serialized as "Values", read and written by position or by
 * column name. Name lookups go through Columns, which is not serialized and must be set before a
 * named access.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// A row of an <see cref="ERPDataTable"/>: one value per column, in column order.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPDataRow : ERPObject
    {
        [DataMember(Name = "Values")]
        private List<object> _values;

        /// <summary>
        /// With null columns this passes null defaults, and the other constructor throws
        /// ArgumentNullException for "columns", since it checks that first.
        /// </summary>
        public ERPDataRow(ERPDataColumnCollection columns)
            : this(columns, columns == null ? null : columns.GetDefaultValues())
        {
        }

        public ERPDataRow(ERPDataColumnCollection columns, List<object> defaultValues)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");
            if (defaultValues == null)
                throw new ArgumentNullException("defaultValues");

            Columns = columns;
            // Copies the defaults, so rows built from the same list do not share values.
            _values = new List<object>(defaultValues);
        }

        /// <summary>
        /// The columns of the table; the table sets them again after the row was received.
        /// </summary>
        [IgnoreDataMember]
        public ERPDataColumnCollection Columns { get; internal set; }

        public object[] ItemArray
        {
            // Returns a snapshot; writing to the array does not change the row.
            get { return _values.ToArray(); }
        }

        public object this[int columnIndex]
        {
            // Checked only against the value list, not Columns.Count; an index that is out of
            // range throws from the list.
            get { return _values[columnIndex]; }
            set { _values[columnIndex] = value; }
        }

        public object this[string columnName]
        {
            get { return _values[IndexOf(columnName)]; }
            set { _values[IndexOf(columnName)] = value; }
        }

        private int IndexOf(string columnName)
        {
            // Linear, case-sensitive search; with duplicate names the first match wins, so for
            // columns A, B, A the name "A" resolves to 0.
            for (int i = 0; i < Columns.Count; i++)
            {
                if (Columns[i].ColumnName == columnName)
                    return i;
            }
            // An unknown name throws with the name as the actual value.
            throw new ArgumentOutOfRangeException("columnName", columnName, Messages.CouldnotfindElement);
        }
    }
}
