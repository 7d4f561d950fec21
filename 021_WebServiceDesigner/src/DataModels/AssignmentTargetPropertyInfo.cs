/*
 * Models one property assignment inside an assignment activity: a property name, its data type and
 * the expression that supplies its value. Items are built from XML or by callers, validated one at
 * a time and written as a "TargetProperty" element whose attributes match what CreateFromXml
 * reads.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    /// <summary>
    /// Shows the three fields in the debugger.
    /// </summary>
    [DebuggerDisplay("Name = {Name}, DataType = {DataType}, Expression = {Expression}")]
    class AssignmentTargetPropertyInfo : InfoObject
    {
        private string _name;
        private string _dataType;
        private string _expression;

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name, "Name"); }
        }

        public string DataType
        {
            get { return _dataType; }
            set { SetProperty(value, ref _dataType, "DataType"); }
        }

        public string Expression
        {
            get { return _expression; }
            set { SetProperty(value, ref _expression, "Expression"); }
        }


        public AssignmentTargetPropertyInfo()
        {
            SetUnchanged();
        }


        /// <summary>
        /// Clears only this item's own change flag, because it has no nested objects.
        /// </summary>
        public override void SetUnchanged()
        {
            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // Copies the change flag as well, so a cloned item reports the same edit state as its
            // source.
            return new AssignmentTargetPropertyInfo() { Name = Name, DataType = DataType, Expression = Expression, HasChangesInternal = HasChangesInternal };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // Needs the current WebServiceOperationInfo in ObjectContext; all three fields are
            // required.
            var operation = ObjectContext.Get<WebServiceOperationInfo>();
            if (Name.IsNullOrWhiteSpace()) { messages.AddError("Target property name must be defined for operation '{0}'.", operation.Name); }
            if (DataType.IsNullOrWhiteSpace()) { messages.AddError("Target property data type must be defined for operation '{0}'.", operation.Name); }
            if (Expression.IsNullOrWhiteSpace()) { messages.AddError("Target property expression must be defined for operation '{0}'.", operation.Name); }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("TargetProperty");
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("DataType", DataType);
            writer.WriteAttributeString("Expression", Expression);
            writer.WriteEndElement();
        }

        public static AssignmentTargetPropertyInfo CreateFromXml(XmlNode node)
        {
            // The property setters run during initialization, so SetUnchanged is called afterwards
            // and a freshly loaded item starts unchanged.
            var info = new AssignmentTargetPropertyInfo() { Name = XmlHelper.GetXmlAttributeValue(node, "Name"), DataType = XmlHelper.GetXmlAttributeValue(node, "DataType"), Expression = XmlHelper.GetXmlAttributeValue(node, "Expression") };
            info.SetUnchanged();
            return info;
        }
    }
}
