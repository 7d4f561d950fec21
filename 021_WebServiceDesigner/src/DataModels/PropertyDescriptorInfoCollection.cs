/*
 * Holds the property descriptors of one custom data type, with lookup by name, deep cloning, XML
 * writing and per-descriptor validation. Change tracking and item subscription come from
 * InfoObjectCollection.
 */
using System.Xml;

using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
	internal class PropertyDescriptorInfoCollection : InfoObjectCollection<PropertyDescriptorInfo>
    {
        public PropertyDescriptorInfo this[string name]
        {
            // Returns the first descriptor whose Name matches exactly, or null for a blank name or
            // no match.
            get { return GetItemByStringSelector(name, item => item.Name); }
        }

        public PropertyDescriptorInfoCollection() : base() 
        { 
        }

        public override object Clone()
        {
            var newPropertyDescriptors = new PropertyDescriptorInfoCollection();

            foreach (var propertyDescriptor in this)
            {
                newPropertyDescriptors.Add(propertyDescriptor.Clone() as PropertyDescriptorInfo);
            }

            // The flag is copied after the adds, which mark the new collection changed, so the
            // clone reports the source's state.
            newPropertyDescriptors.HasChangesInternal = HasChangesInternal;

            return newPropertyDescriptors;
        }

        public void ToXml(XmlTextWriter writer)
        {
            // The default root "PropertyDescriptors" is the path CustomDataTypeInfo.CreateFromXml
            // reads back.
            ToXml(writer, "PropertyDescriptors");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            writer.WriteStartElement(rootName);

            foreach (var propertyDescriptor in this)
            {
				propertyDescriptor.ToXml(writer);
            }

			writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (var propertyDescriptor in this)
            {
                // Descriptors are validated in collection order, so their messages appear in that
                // order.
                propertyDescriptor.Validate(messages);
            }
        }
    }
}
