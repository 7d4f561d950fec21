/*
 * Pairs a property descriptor with a selection flag. The constructor builds the descriptor from a
 * name and a data type and starts the binding selected.
 */
using System.Diagnostics;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {PropertyDescriptor.Name}, DataType = {PropertyDescriptor.DataType}, IsSelected = {IsSelected}")]
    class PropertyDescriptorBindingInfo : InfoObject
    {
        private bool _isSelected;
        private PropertyDescriptorInfo _propertyDescriptor;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(value, ref _isSelected, "IsSelected"); }
        }

        public PropertyDescriptorInfo PropertyDescriptor
        {
            get { return _propertyDescriptor; }
            set { SetProperty(value, ref _propertyDescriptor, "PropertyDescriptor"); }
        }


        public PropertyDescriptorBindingInfo(string name, string dataType)
        {
            IsSelected = true;
            // Both arguments go through GetOrThrowIfNullOrWhiteSpace before use, and OriginalName
            // keeps the name argument as passed.
            PropertyDescriptor = new PropertyDescriptorInfo() { Name = name.GetOrThrowIfNullOrWhiteSpace("name"), OriginalName = name, DataType = dataType.GetOrThrowIfNullOrWhiteSpace("dataType") };
        }
    }
}
