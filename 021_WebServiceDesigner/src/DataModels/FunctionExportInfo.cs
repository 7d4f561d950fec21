/*
 * Describes one export parameter of an operation: a name, a data type, an ABAP type with length
 * and decimals, and sub-fields that are allowed only for STRUCTURE or TABLE. The parameter reports
 * changes when its own flag or its field collection does. Validate checks the required texts and
 * the field rule. ToXml and CreateFromXml write and read an Export element, and Clone makes a deep
 * copy.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {Name}, DataType = {DataType}")]
    internal class FunctionExportInfo : InfoObject
    {
        string _name;
        string _dataType;
        string _abapType;
        int _abapLength;
        int _abapDecimals;
        FieldInfoCollection _fields;

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name, nameof(Name)); }
        }

        public string NameAsIdentifier
        {
            // A name that is not blank is converted with ConvertNameToValidIdentifier using '.'
            // and '_'. A null or whitespace name is passed back untouched.
            get { return (!Name.IsNullOrWhiteSpace() ? Name.ConvertNameToValidIdentifier('.', '_') : Name); }
        }

        public string DataType
        {
            get { return _dataType; }
            set { SetProperty(value, ref _dataType, nameof(DataType)); }
        }

        public string ABAPType
        {
            get { return _abapType; }
            set { SetProperty(value, ref _abapType, nameof(ABAPType)); }
        }

        public int ABAPLength
        {
            get { return _abapLength; }
            set { SetProperty(value, ref _abapLength, nameof(ABAPLength)); }
        }

        public int ABAPDecimals
        {
            get { return _abapDecimals; }
            set { SetProperty(value, ref _abapDecimals, nameof(ABAPDecimals)); }
        }

        public FieldInfoCollection Fields
        {
            get { return _fields; }
            set { SetProperty(value, ref _fields, nameof(Fields), true); }
        }

        public override bool HasChanges
        {
            // Combines the own flag with the field collection's changes, guarding against Fields
            // having been set to null.
            get { return base.HasChanges || (Fields != null && Fields.HasChanges); }
        }

        public FunctionExportInfo() : base()
        {
            // Assigned before SetUnchanged, which resets the field collection's state too.
            Fields = new FieldInfoCollection();

            SetUnchanged();
        }

        public override void SetUnchanged()
        {
            Fields.SetUnchanged();

            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // The change flag is set last so the clone reports the same state as the source; the
            // field collection is a deep copy.
            return new FunctionExportInfo() { Name = this.Name, DataType = this.DataType, ABAPType = this.ABAPType, ABAPLength = this.ABAPLength, ABAPDecimals = this.ABAPDecimals, Fields = this.Fields.Clone() as FieldInfoCollection, HasChangesInternal = HasChangesInternal };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // The operation is fetched only to name it in error messages, and it is read only when
            // one of the errors below is added.
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();

            if (Name.IsNullOrWhiteSpace())
            {
                messages.AddError("Export parameter name must be defined for operation '{0}'.", operation.Name);
            }

            if (DataType.IsNullOrWhiteSpace())
            {
                messages.AddError("Data type of export parameter '{0}' must be defined for operation '{1}'.", Name, operation.Name);
            }

            // Exactly one of these branches can fire. A blank ABAP type reports only that error.
            // TABLE with zero fields reports the missing sub-fields, and INT with one field
            // reports that fields are not allowed. The matching is case-sensitive.
            if (ABAPType.IsNullOrWhiteSpace())
            {
                messages.AddError("ABAP type of export parameter '{0}' must be defined for operation '{1}'.", Name, operation.Name);
            }
            else if (ABAPType == "STRUCTURE" || ABAPType == "TABLE")
            {
                if (Fields.Count == 0)
                {
                    messages.AddError("No sub fields defined for export parameter '{0}' ({1}) must be defined for operation '{2}'.", Name, ABAPType, operation.Name);
                }
            }
            else if (ABAPType != "STRUCTURE" && ABAPType != "TABLE" && Fields.Count > 0)
            {
                messages.AddError("For data type fields are not allowed to define for export parameter '{0}' ({1}) must be defined for operation '{2}'.", Name, ABAPType, operation.Name);
            }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Export");

            writer.WriteAttributeString("Name", this.Name);
            writer.WriteAttributeString("DataType", this.DataType);
            writer.WriteAttributeString("ABAPType", this.ABAPType);
            // Numeric attributes are written unconditionally, so zero appears as "0".
            writer.WriteAttributeString("ABAPLength", this.ABAPLength.ToString());
            writer.WriteAttributeString("ABAPDecimals", this.ABAPDecimals.ToString());

            // Sub-fields reach the XML only for STRUCTURE or TABLE; for other ABAP types any
            // fields present are left out of the output.
            if (ABAPType == "STRUCTURE" || ABAPType == "TABLE")
            {
                Fields.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public static FunctionExportInfo CreateFromXml(XmlNode node)
        {
            FunctionExportInfo item = new FunctionExportInfo();

            item.Name = XmlHelper.GetXmlAttributeValue(node, "Name");
            item.DataType = XmlHelper.GetXmlAttributeValue(node, "DataType");
            item.ABAPType = XmlHelper.GetXmlAttributeValue(node, "ABAPType");
            // Length and decimals default to 0 when their attributes are missing.
            item.ABAPLength = XmlHelper.GetXmlAttributeValueAsInteger(node, "ABAPLength", 0);
            item.ABAPDecimals = XmlHelper.GetXmlAttributeValueAsInteger(node, "ABAPDecimals", 0);

            foreach (XmlNode fieldNode in node.SelectNodes("Fields/Field"))
            {
                item.Fields.Add(FieldInfo.CreateFromXml(fieldNode));
            }

            // Clears the change state once loading is complete, so the new parameter starts
            // unchanged.
            item.SetUnchanged();

            return item;
        }
    }
}
