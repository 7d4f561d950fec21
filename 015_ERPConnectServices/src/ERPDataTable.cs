using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// A table of plain CLR values, as the XtractQL and table query operations return it.
    /// <para/>
    /// This implementation is used for service-compatible ERPConnect types.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPDataTable : ERPObject, IEnumerable<ERPDataRow>
    {
        public ERPDataTable()
        {
            Columns = new ERPDataColumnCollection();
            Rows = new ERPDataRowCollection(Columns);
        }

        public ERPDataTable(string tableName)
            : this()
        {
            TableName = tableName;
        }

        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public ERPDataColumnCollection Columns { get; set; }

        [DataMember]
        public ERPDataRowCollection Rows { get; set; }

        public IEnumerator<ERPDataRow> GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Received rows carry only their values; they get the table's columns back here.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (Rows == null)
                return;
            Rows.Columns = Columns;
            foreach (ERPDataRow row in Rows)
                row.Columns = Columns;
        }
    }
}
