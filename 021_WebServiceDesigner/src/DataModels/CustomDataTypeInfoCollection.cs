/*
 * Holds custom data types with lookup by name, and clones, writes and validates them. Each item is
 * cloned, written and validated in order, while change tracking comes from InfoObjectCollection.
 */
using System.Xml;

using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class CustomDataTypeInfoCollection : InfoObjectCollection<CustomDataTypeInfo>
    {
        public CustomDataTypeInfo this[string name]
        {
            // Returns the first item whose Name matches exactly, or null when the name is blank or
            // nothing matches.
            get { return GetItemByStringSelector(name, item => item.Name); }
        }

        public CustomDataTypeInfoCollection()
            : base()
        {
        }

        public override object Clone()
        {
            var newCustomDataTypes = new CustomDataTypeInfoCollection();

            foreach (var customDataType in this)
            {
                newCustomDataTypes.Add(customDataType.Clone() as CustomDataTypeInfo);
            }

            // The flag is copied after the adds because each Add marks the new collection changed;
            // this way the clone matches the source.
            newCustomDataTypes.HasChangesInternal = HasChangesInternal;

            return newCustomDataTypes;
        }

        public void ToXml(XmlTextWriter writer)
        {
            // Uses "CustomDataTypes" as the root element, with one child element per item written
            // by the item's own ToXml.
            ToXml(writer, "CustomDataTypes");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            writer.WriteStartElement(rootName);

            foreach (var item in this)
            {
                item.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (var customDataType in this)
            {
                customDataType.Validate(messages);
            }
        }
    }
}
