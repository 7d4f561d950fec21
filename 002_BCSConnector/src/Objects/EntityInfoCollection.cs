/*
 * Holds a model's entities: Clone makes a deep copy by cloning each EntityInfo, and ToXml wraps
 * each entity's own XML in one entities element.
 */
using System.Xml;

namespace BCSConnector.Objects
{
    internal class EntityInfoCollection : InfoObjectCollection<EntityInfo>
    {
        public override object Clone()
        {
            EntityInfoCollection clone = new EntityInfoCollection();
            foreach (EntityInfo ei in this)
            {
                clone.Add(ei.Clone() as EntityInfo);
            }
            // Adding the clones marks the copy as changed, so the source's flag is copied back
            // quietly.
            clone.HasChangesInternal = this.HasChangesInternal;
            return clone;
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("entities");
            foreach (EntityInfo info in this)
            {
                info.ToXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
