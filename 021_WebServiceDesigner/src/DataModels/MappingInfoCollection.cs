/*
 * Ordered list of mappings with lookup by name, filtered views of the input and output mappings,
 * deep cloning, XML output under a Mappings root and validation of each mapping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    internal class MappingInfoCollection : InfoObjectCollection<MappingInfo>
    {
        public MappingInfo this[string name]
        {
            get
            {
                // Finds a mapping by Name through the shared string-selector helper.
                return GetItemByStringSelector(name, (i) => i.Name);
            }
        }

        public IEnumerable<MappingInfo> Input
        {
            // Lazy filter that is re-evaluated on each enumeration, so it reflects mappings added
            // or removed after the property was read. Only mappings whose Direction equals Input
            // are included.
            get { return this.Where((mapping) => mapping.Direction == MappingDirections.Input); }
        }

        public IEnumerable<MappingInfo> Output
        {
            // The same lazy filter for Output. A mapping's single Direction value places it in at
            // most one of the two views.
            get { return this.Where((mapping) => mapping.Direction == MappingDirections.Output); }
        }

        public MappingInfoCollection() : base()
        {
        }

        public override object Clone()
        {
            MappingInfoCollection collection = new MappingInfoCollection();
            foreach (MappingInfo item in this)
            {
                collection.Add(item.Clone() as MappingInfo);
            }

            collection.HasChangesInternal = this.HasChangesInternal;

            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "Mappings");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // The root element is written even when the collection is empty.
            writer.WriteStartElement(rootName);

            foreach (MappingInfo mapping in this)
            {
                mapping.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (MappingInfo mapping in this)
            {
                mapping.Validate(messages);
            }
        }
    }
}
