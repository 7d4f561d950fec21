/*
 * Models one switch case: an ID that links it to a branch and the expression compared against the
 * switch variable. The XML form writes a number chosen by the caller in place of the stored ID,
 * and CreateFromXml reads back the ID and the expression.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("ID = {ID}, Expression = {Expression}")]
    class SwitchCaseInfo : InfoObject
    {
        private string _id;
        private string _expression;

        public string ID
        {
            get { return _id; }
            set { SetProperty(value, ref _id, "ID"); }
        }

        public string Expression
        {
            get { return _expression; }
            set { SetProperty(value, ref _expression, "Expression"); }
        }


        public SwitchCaseInfo()
        {
            SetUnchanged();
        }


        public override void SetUnchanged()
        {
            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // Copies the change flag, so a clone reports the same edit state as its source.
            return new SwitchCaseInfo() { ID = ID, Expression = Expression, HasChangesInternal = HasChangesInternal };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // Needs the current WebServiceOperationInfo in ObjectContext; both the ID and the
            // expression are required.
            var operation = ObjectContext.Get<WebServiceOperationInfo>();
            if (ID.IsNullOrWhiteSpace()) { messages.AddError("Switch case ID must be defined for operation '{0}'.", operation.Name); }
            if (Expression.IsNullOrWhiteSpace()) { messages.AddError("Switch case expression must be defined for operation '{0}'.", operation.Name); }
        }

        /// <summary>
        /// The ID attribute comes from the id argument, not the ID property. SwitchActivityInfo
        /// first renumbers IDs to the same 1..n sequence, so the two agree.
        /// </summary>
        public void ToXml(XmlTextWriter writer, int id)
        {
            writer.WriteStartElement("SwitchCase");
            writer.WriteAttributeString("ID", id.ToString());
            writer.WriteAttributeString("Expression", Expression);
            writer.WriteEndElement();
        }

        public static SwitchCaseInfo CreateFromXml(XmlNode node)
        {
            // SetUnchanged after initialization makes a freshly loaded case start unchanged.
            var info = new SwitchCaseInfo() { ID = XmlHelper.GetXmlAttributeValue(node, "ID"), Expression = XmlHelper.GetXmlAttributeValue(node, "Expression") };
            info.SetUnchanged();
            return info;
        }
    }
}
