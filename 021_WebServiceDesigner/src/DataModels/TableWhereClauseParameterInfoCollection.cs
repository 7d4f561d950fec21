/*
 * Holds the WHERE clause parameters of an operation and looks them up by parameter name. Clone
 * deep-copies the items and keeps the collection's change flag. ToXml wraps every parameter in one
 * root element, and Validate lets each parameter add its own messages.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class TableWhereClauseParameterInfoCollection : InfoObjectCollection<TableWhereClauseParameterInfo>
    {
        #region Indexers
        public TableWhereClauseParameterInfo this[string name]
        {
            // Matches against Name as stored, so a lookup for a parameter named @id must include
            // the @ sign.
            get { return GetItemByStringSelector(name, i => i.Name); }
        }
        #endregion  // Indexers

        #region Public Constructors
        public TableWhereClauseParameterInfoCollection()
            : base()
        { }
        #endregion  // Public Constructors

        #region InfoObject Implementation
        #region Clonable Members
        public override object Clone()
        {
            TableWhereClauseParameterInfoCollection collection = new TableWhereClauseParameterInfoCollection();
            foreach (TableWhereClauseParameterInfo item in this)
                collection.Add(item.Clone() as TableWhereClauseParameterInfo);

            // The source flag is copied after the loop, so adding the clones does not decide the
            // copy's flag.
            collection.HasChangesInternal = this.HasChangesInternal;
            return collection;
        }
        #endregion  // Clonable Members

        #region IXmlSerializable Members
        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "WhereClauseParameters");
        }
        public void ToXml(XmlTextWriter writer, string rootName)
        {
            // Unlike the resource type collection, this writes the root element even when the
            // collection is empty, giving an empty WhereClauseParameters element.
            writer.WriteStartElement(rootName);

            // Serialize WHERE clause parameters.
            foreach (TableWhereClauseParameterInfo info in this)
                info.ToXml(writer);

            writer.WriteEndElement();
        }
        #endregion  // IXmlSerializable Members

        #region IValidatable Members
        /// <summary>
        /// Parameters read the operation from ObjectContext, so the caller must set it before this
        /// is called. Every parameter is checked, with at most one error each.
        /// </summary>
        public void Validate(ValidationInfoCollection messages)
        {
            foreach (TableWhereClauseParameterInfo info in this)
                info.Validate(messages);
        }
        #endregion // IValidatable Members
        #endregion  // InfoObject Implementation
    }
}
