/*
 * Ordered list of mapping rows with deep cloning, validation and XML output under a Rows root;
 * rows have no name, so there is no keyed lookup.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class MappingRowInfoCollection : InfoObjectCollection<MappingRowInfo>
    {
        public MappingRowInfoCollection() : base()
        {
        }

        public override object Clone()
        {
            MappingRowInfoCollection collection = new MappingRowInfoCollection();
            foreach (MappingRowInfo item in this)
            {
                collection.Add(item.Clone() as MappingRowInfo);
            }

            // The copy keeps the source collection's change flag next to the cloned rows.
            collection.HasChangesInternal = this.HasChangesInternal;

            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "Rows");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // The Rows element is written even when there are no rows.
            writer.WriteStartElement(rootName);

            foreach (MappingRowInfo row in this)
            {
                row.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (MappingRowInfo row in this)
            {
                row.Validate(messages);
            }
        }
    }
}
