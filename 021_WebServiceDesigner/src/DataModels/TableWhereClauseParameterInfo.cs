/*
 * Models one named parameter of a table WHERE clause together with the expression that supplies
 * its value. Setters go through the base SetProperty, and the constructor, CreateFromXml and
 * SetUnchanged clear the change flag. Validate depends on a WebServiceOperationInfo already stored
 * in ObjectContext and uses its Name in every message. ToXml and CreateFromXml round-trip a
 * WhereClauseParameter element.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {Name}, Expression = {Expression}")]
    internal class TableWhereClauseParameterInfo : InfoObject
    {
        #region Fields
        private string _name;
        private string _expression;
        #endregion  // Fields

        #region Properties
        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name); }
        }
        public string Expression
        {
            get { return _expression; }
            set { SetProperty(value, ref _expression); }
        }
        #endregion  // Properties

        #region Public Constructors
        public TableWhereClauseParameterInfo()
        {
            SetUnchanged();
        }
        #endregion  // Public Constructors

        #region InfoObject Implementation
        public override void SetUnchanged()
        {
            HasChangesInternal = false;
        }

        #region Clonable Members
        /// <summary>
        /// Initializer assignments run in the order written, so HasChangesInternal is set last and
        /// overrides whatever the Name and Expression setters did.
        /// </summary>
        public override object Clone()
        {
            return new TableWhereClauseParameterInfo
            {
                Name = this.Name,
                Expression = this.Expression,
                HasChangesInternal = this.HasChangesInternal
            };
        }
        #endregion  // Clonable Members

        #region IValidatable Members
        public void Validate(ValidationInfoCollection messages)
        {
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();
            if (Name.IsNullOrWhiteSpace() == true)
            {
                messages.AddError("Where clause parameter name must be defined for operation '{0}'.", operation.Name);
                return;
            }

            if (Name.StartsWith("@") == false)
            {
                messages.AddError("Where clause parameter name must start with '@' for operation '{0}'.", operation.Name);
                return;
            }

            if (Expression.IsNullOrWhiteSpace() == true)
                messages.AddError("Where clause parameter expression must be defined for operation '{0}'.", operation.Name);
        }
        #endregion // IValidatable Members

        #region IXmlSerializable Members
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("WhereClauseParameter");
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("Expression", Expression);
            writer.WriteEndElement();
        }
        public static TableWhereClauseParameterInfo CreateFromXml(XmlNode node)
        {
            TableWhereClauseParameterInfo info = new TableWhereClauseParameterInfo
            {
                Name = node.GetXmlAttributeValue("Name"),
                Expression = node.GetXmlAttributeValue("Expression")
            };

            // The initializer setters run after the constructor's SetUnchanged, so the flag is
            // cleared again here.
            info.SetUnchanged();
            return info;
        }
        #endregion  // IXmlSerializable Members
        #endregion  // InfoObject Implementation
    }
}
