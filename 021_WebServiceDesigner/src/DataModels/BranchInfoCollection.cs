/*
 * Ordered list of branches with lookup by ID, deep cloning, XML output and validation; each of
 * these loops over the branches in list order.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class BranchInfoCollection : InfoObjectCollection<BranchInfo>
    {
        public BranchInfo this[string id]
        {
            get
            {
                // Finds a branch by its ID through the shared string-selector helper.
                return GetItemByStringSelector(id, (i) => i.ID);
            }
        }

        public BranchInfoCollection() : base()
        {
        }

        public override object Clone()
        {
            BranchInfoCollection collection = new BranchInfoCollection();
            foreach (BranchInfo item in this)
            {
                collection.Add(item.Clone() as BranchInfo);
            }

            collection.HasChangesInternal = this.HasChangesInternal;

            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "Branches");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // Unlike the parameter collections, this always writes the root element, so an empty
            // collection produces an empty Branches element rather than nothing.
            writer.WriteStartElement(rootName);

            foreach (BranchInfo branch in this)
            {
                branch.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            foreach (BranchInfo branch in this)
            {
                branch.Validate(messages);
            }
        }
    }
}
