/*
 * Ordered list of changing parameters with lookup by name, deep cloning, per-parameter validation
 * and XML output under a Changings root.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class FunctionChangingInfoCollection : InfoObjectCollection<FunctionChangingInfo>
    {
        public FunctionChangingInfo this[string name]
        {
            get
            {
                // Finds a parameter by Name through the shared string-selector helper.
                return GetItemByStringSelector(name, (i) => i.Name);
            }
        }

        public FunctionChangingInfoCollection() : base()
        {
        }

        public override object Clone()
        {
            FunctionChangingInfoCollection collection = new FunctionChangingInfoCollection();
            foreach (FunctionChangingInfo item in this)
            {
                collection.Add(item.Clone() as FunctionChangingInfo);
            }

            // The copy keeps the source collection's own change flag as well as deep copies of
            // every parameter.
            collection.HasChangesInternal = this.HasChangesInternal;

            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "Changings");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // An empty collection writes nothing at all, not even the root element. With three
            // parameters it writes one Changings element holding three Changing elements.
            if (this.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(rootName);

            foreach (FunctionChangingInfo changing in this)
            {
                changing.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (FunctionChangingInfo changing in this)
            {
                changing.Validate(messages);
            }
        }
    }
}
