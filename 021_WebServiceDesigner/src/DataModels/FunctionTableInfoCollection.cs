/*
 * Ordered list of table parameters with lookup by name, deep cloning, validation and XML output
 * under a Tables root.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class FunctionTableInfoCollection : InfoObjectCollection<FunctionTableInfo>
    {
        public FunctionTableInfo this[string name]
        {
            get
            {
                // Finds a table by Name through the shared string-selector helper.
                return GetItemByStringSelector(name, (i) => i.Name);
            }
        }

        public FunctionTableInfoCollection() : base()
        {
        }

        public override object Clone()
        {
            FunctionTableInfoCollection collection = new FunctionTableInfoCollection();
            foreach (FunctionTableInfo item in this)
            {
                collection.Add(item.Clone() as FunctionTableInfo);
            }

            // The copy takes the source collection's change flag along with the cloned tables.
            collection.HasChangesInternal = this.HasChangesInternal;

            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "Tables");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // An empty list writes no element at all. Tables appears only when there is at least
            // one table, and it holds one Table element for each table.
            if (this.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(rootName);

            foreach (FunctionTableInfo table in this)
            {
                table.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (FunctionTableInfo table in this)
            {
                table.Validate(messages);
            }
        }
    }
}
