/*
 * Holds the resource types of a service and looks them up by custom data type name. Clone
 * deep-copies each item and keeps the collection's change flag. ToXml writes a root element only
 * when there is at least one item. Validate asks each item in turn to add its messages to the
 * shared collection.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class ResourceTypeInfoCollection : InfoObjectCollection<ResourceTypeInfo>
    {
        #region Indexers
        public ResourceTypeInfo this[string name]
        {
            // The lookup key is CustomDataTypeName; EntitySetName is not searched.
            get { return GetItemByStringSelector(name, i => i.CustomDataTypeName); }
        }
        #endregion  // Indexers

        #region Public Constructors
        public ResourceTypeInfoCollection()
            : base()
        { }
        #endregion  // Public Constructors

        #region InfoObject Implementation
        #region Clonable Members
        public override object Clone()
        {
            ResourceTypeInfoCollection collection = new ResourceTypeInfoCollection();
            foreach (ResourceTypeInfo item in this)
                collection.Add(item.Clone() as ResourceTypeInfo);

            // The source flag is copied after the loop, so adding the clones does not decide the
            // copy's flag.
            collection.HasChangesInternal = this.HasChangesInternal;
            return collection;
        }
        #endregion  // Clonable Members

        #region IXmlSerializable Members
        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "ResourceTypes");
        }
        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // An empty collection writes nothing at all, not even an empty root element.
            if (this.Count > 0)
            {
                writer.WriteStartElement(rootName);

                // Serialize resource types.
                foreach (ResourceTypeInfo info in this)
                    info.ToXml(writer);

                writer.WriteEndElement();
            }
        }
        #endregion  // IXmlSerializable Members

        #region IValidatable Members
        /// <summary>
        /// Each item's Validate stores itself in ObjectContext, so after the loop the context holds
        /// the last item.
        /// </summary>
        public void Validate(ValidationInfoCollection messages)
        {
            foreach (ResourceTypeInfo info in this)
                info.Validate(messages);
        }
        #endregion // IValidatable Members
        #endregion  // InfoObject Implementation
    }
}
