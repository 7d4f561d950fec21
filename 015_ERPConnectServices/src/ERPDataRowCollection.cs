using System;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents the rows of an <see cref="ERPDataTable"/>.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPDataRowCollection : ERPObservableCollection<ERPDataRow>
    {
        public ERPDataRowCollection()
        {
        }

        public ERPDataRowCollection(ERPDataColumnCollection columns)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");

            Columns = columns;
        }

        /// <summary>
        /// The columns of the table the rows belong to.
        /// </summary>
        [IgnoreDataMember]
        public ERPDataColumnCollection Columns { get; internal set; }
    }
}
