/*
 * One setter of a mapping row: a name, a data type and a value, each a change-tracked string
 * property. Validate requires all three to be non-blank, ToXml writes them as attributes of a
 * Setter element, and CreateFromXml reads those attributes back and resets the change state.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {Name}, DataType = {DataType}, Value = {Value}")]
    internal class MappingSetterInfo : InfoObject
    {
        string _name;
        string _dataType;
        string _value;

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name, nameof(Name)); }
        }

        public string DataType
        {
            get { return _dataType; }
            set { SetProperty(value, ref _dataType, nameof(DataType)); }
        }

        public string Value
        {
            get { return _value; }
            set { SetProperty(value, ref _value, nameof(Value)); }
        }

        public MappingSetterInfo() : base()
        {
            // Starts unchanged; there are no child collections to reset.
            SetUnchanged();
        }

        public override void SetUnchanged()
        {
            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // The change flag comes last in the initializer, so the copy matches the source rather
            // than the state left by the three setters.
            return new MappingSetterInfo() { Name = this.Name, DataType = this.DataType, Value = this.Value, HasChangesInternal = HasChangesInternal };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // The operation is used only for its name. Each failing check adds its own message, so
            // a setter with nothing filled in yields three errors.
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();

            if (Name.IsNullOrWhiteSpace())
            {
                messages.AddError("Mapping setter name of one of the fields must be defined for operation '{0}'.", operation.Name);
            }

            if (DataType.IsNullOrWhiteSpace())
            {
                messages.AddError("Mapping setter data type of one of the fields must be defined for operation '{0}'.", operation.Name);
            }

            // A value made only of whitespace is reported as missing, just like null.
            if (Value.IsNullOrWhiteSpace())
            {
                messages.AddError("Mapping setter value of one of the fields must be defined for operation '{0}'.", operation.Name);
            }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Setter");

            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("DataType", DataType);
            writer.WriteAttributeString("Value", Value);

            writer.WriteEndElement();
        }

        public static MappingSetterInfo CreateFromXml(XmlNode node)
        {
            // The initializer assigns all three attributes before SetUnchanged runs, so the loaded
            // setter starts unchanged.
            MappingSetterInfo setter = new MappingSetterInfo()
            {
                Name = XmlHelper.GetXmlAttributeValue(node, "Name"),
                DataType = XmlHelper.GetXmlAttributeValue(node, "DataType"),
                Value = XmlHelper.GetXmlAttributeValue(node, "Value")
            };

            setter.SetUnchanged();

            return setter;
        }
    }
}
