using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents the columns of an <see cref="ERPDataTable"/>.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public class ERPDataColumnCollection : ERPObservableCollection<ERPDataColumn>
    {
        /// <summary>
        /// The value of a new cell per column: the default of a value type, else null.
        /// </summary>
        public List<object> GetDefaultValues()
        {
            var values = new List<object>(Count);
            foreach (ERPDataColumn column in this)
            {
                Type type = column.DataType == null ? null : Type.GetType(column.DataType);
                values.Add(type != null && type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            return values;
        }
    }
}
