/*
 * Pairs a property name with its DataType; RequestResponseDataType turns each pair into a
 * generated property.
 */
using System.Diagnostics;

namespace WebServiceDesigner.Core
{
    [DebuggerDisplay("Name = {Name}, DataType = {DataType.CSharpTypeName}")]
    internal class DataTypePropertyDescriptor
    {
        public string Name { get; set; }
        public DataType DataType { get; set; }
    }
}
