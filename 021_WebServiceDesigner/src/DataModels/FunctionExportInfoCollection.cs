/*
 * Ordered list of export parameters, searchable by name, with deep cloning, validation of every
 * parameter and XML output under an Exports root.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class FunctionExportInfoCollection : InfoObjectCollection<FunctionExportInfo>
    {
        public FunctionExportInfo this[string name]
        {
            get
            {
                // Name-based lookup through the shared string-selector helper.
                return GetItemByStringSelector(name, (i) => i.Name);
            }
        }

        public FunctionExportInfoCollection() : base()
        {
        }

        public override object Clone()
        {
            FunctionExportInfoCollection collection = new FunctionExportInfoCollection();
            foreach (FunctionExportInfo item in this)
            {
                collection.Add(item.Clone() as FunctionExportInfo);
            }

            // Carries the collection's own change flag over to the copy, next to the cloned items.
            collection.HasChangesInternal = this.HasChangesInternal;

            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "Exports");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // Nothing is written for an empty list, so no Exports element appears. Two exports
            // produce one Exports element with two Export children.
            if (this.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(rootName);

            foreach (FunctionExportInfo export in this)
            {
                export.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (FunctionExportInfo export in this)
            {
                export.Validate(messages);
            }
        }
    }
}
