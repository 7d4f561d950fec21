using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// A column of an <see cref="ERPDataTable"/>; its data type is sent as the full CLR type name.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPDataColumn : ERPObject
    {
        public ERPDataColumn(string columnName)
            : this(columnName, typeof(string))
        {
        }

        public ERPDataColumn(string columnName, Type dataType)
        {
            if (dataType == null)
                throw new ArgumentNullException("dataType");

            ColumnName = columnName;
            DataType = dataType.FullName;
        }

        [DataMember]
        public string ColumnName { get; set; }

        [DataMember]
        public string DataType { get; set; }
    }
}
