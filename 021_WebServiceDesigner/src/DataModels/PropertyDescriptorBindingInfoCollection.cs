/*
 * Holds property descriptor bindings and looks them up by the Name of their descriptor.
 */
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    class PropertyDescriptorBindingInfoCollection : InfoObjectCollection<PropertyDescriptorBindingInfo>
    {
        public PropertyDescriptorBindingInfo this[string name]
        {
            get { return GetItemByStringSelector(name, i => i.PropertyDescriptor.Name); }
        }


        public PropertyDescriptorBindingInfoCollection()
        {
        }
    }
}
