/*
 * Ordered list of property descriptors, with a shorthand that wraps a name and DataType pair in a
 * new descriptor.
 */
using System.Collections.ObjectModel;

namespace WebServiceDesigner.Core
{
    internal class DataTypePropertyDescriptorCollection : Collection<DataTypePropertyDescriptor>
    {
        public void Add(string name, DataType dataType)
        {
            Add(new DataTypePropertyDescriptor() { Name = name, DataType = dataType });
        }
    }
}
