/*
 * Ordered list of setters with lookup by name, deep cloning, validation and XML output under a
 * Setters root, plus GetOrCreate for fetching a setter by name.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class MappingSetterInfoCollection : InfoObjectCollection<MappingSetterInfo>
    {
        public MappingSetterInfo this[string name]
        {
            get
            {
                // Finds a setter by Name through the shared string-selector helper.
                return GetItemByStringSelector(name, (i) => i.Name);
            }
        }

        public MappingSetterInfoCollection() : base()
        {
        }

        public override object Clone()
        {
            MappingSetterInfoCollection collection = new MappingSetterInfoCollection();
            foreach (MappingSetterInfo item in this)
            {
                collection.Add(item.Clone() as MappingSetterInfo);
            }

            collection.HasChangesInternal = this.HasChangesInternal;

            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "Setters");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // Writes the root even when the list is empty; MappingRowInfo.ToXml calls this only
            // when there are setters.
            writer.WriteStartElement(rootName);

            foreach (MappingSetterInfo setter in this)
            {
                setter.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (MappingSetterInfo setter in this)
            {
                setter.Validate(messages);
            }
        }

        /// <summary>
        /// When a setter with that name exists, it is returned and dataType is ignored. Otherwise a
        /// new setter with the given name and data type is returned, and it is not added to this
        /// collection, so a caller that wants to keep it has to add it. For example,
        /// GetOrCreate("A", "String") on a list holding A with Int returns that Int setter
        /// unchanged.
        /// </summary>
        public MappingSetterInfo GetOrCreate(string name, string dataType)
        {
            MappingSetterInfo setter = this[name];
            return setter == null ? new MappingSetterInfo() { Name = name, DataType = dataType } : setter;
        }
    }
}
