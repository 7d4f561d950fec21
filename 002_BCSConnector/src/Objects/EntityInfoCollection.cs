using System.Xml;

namespace BCSConnector.Objects
{
    internal class EntityInfoCollection : InfoObjectCollection<EntityInfo>
    {
        public override object Clone()
        {
            EntityInfoCollection obj = new EntityInfoCollection();
            foreach (EntityInfo ei in this)
            {
                obj.Add(ei.Clone() as EntityInfo);
            }
            obj.HasChangesInternal = this.HasChangesInternal;
            return obj;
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
