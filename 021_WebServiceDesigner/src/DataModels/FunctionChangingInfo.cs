/*
 * Describes one changing parameter of an operation: its name, data type, ABAP type, length and
 * decimals, plus sub-fields that only STRUCTURE and TABLE types may carry. Change tracking joins
 * the parameter's own flag with the flag of its field collection, and Clone copies the fields
 * deeply. Validate checks the required texts and the field rule. ToXml writes a Changing element
 * whose fields appear only for STRUCTURE or TABLE, and CreateFromXml reads that element back and
 * resets the change state.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {Name}, DataType = {DataType}")]
    internal class FunctionChangingInfo : InfoObject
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
            // Non-blank names go through ConvertNameToValidIdentifier with '.' and '_'. A null or
            // blank name is returned as it is, so the conversion never sees it.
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
            // True when the parameter's own flag is set or the field collection reports changes;
            // the null check covers a Fields property that was set to null.
            get { return base.HasChanges || (Fields != null && Fields.HasChanges); }
        }

        public FunctionChangingInfo() : base()
        {
            // The field collection has to exist before SetUnchanged runs, because SetUnchanged
            // calls Fields.SetUnchanged.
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
            // HasChangesInternal is assigned last, so the copy carries the source's change flag
            // rather than whatever the preceding setters left. The field collection is cloned
            // rather than shared.
            return new FunctionChangingInfo() { Name = this.Name, DataType = this.DataType, ABAPType = this.ABAPType, ABAPLength = this.ABAPLength, ABAPDecimals = this.ABAPDecimals, Fields = this.Fields.Clone() as FieldInfoCollection, HasChangesInternal = HasChangesInternal };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // The surrounding operation comes from ObjectContext and is read only for its name
            // when an error is added.
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();

            if (Name.IsNullOrWhiteSpace())
            {
                messages.AddError("Changing parameter name must be defined for operation '{0}'.", operation.Name);
            }

            if (DataType.IsNullOrWhiteSpace())
            {
                messages.AddError("Data type of changing parameter '{0}' must be defined for operation '{1}'.", Name, operation.Name);
            }

            // Only the first matching branch runs. With a blank ABAP type only that error is
            // raised and the field rule is skipped. For example, ABAPType STRUCTURE with no fields
            // gives the sub-field error, while CHAR with two fields gives the not-allowed error.
            // The comparisons are case-sensitive, so 'structure' is treated as a plain type.
            if (ABAPType.IsNullOrWhiteSpace())
            {
                messages.AddError("ABAP type of changing parameter '{0}' must be defined for operation '{1}'.", Name, operation.Name);
            }
            else if (ABAPType == "STRUCTURE" || ABAPType == "TABLE")
            {
                if (Fields.Count == 0)
                {
                    messages.AddError("No sub fields defined for changing parameter '{0}' ({1}) must be defined for operation '{2}'.", Name, ABAPType, operation.Name);
                }
            }
            else if (ABAPType != "STRUCTURE" && ABAPType != "TABLE" && Fields.Count > 0)
            {
                messages.AddError("For data type fields are not allowed to define for changing parameter '{0}' ({1}) must be defined for operation '{2}'.", Name, ABAPType, operation.Name);
            }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Changing");

            writer.WriteAttributeString("Name", this.Name);
            writer.WriteAttributeString("DataType", this.DataType);
            writer.WriteAttributeString("ABAPType", this.ABAPType);
            // Length and decimals are always written as their integer text, even when they are
            // zero.
            writer.WriteAttributeString("ABAPLength", this.ABAPLength.ToString());
            writer.WriteAttributeString("ABAPDecimals", this.ABAPDecimals.ToString());

            // Fields are written only for STRUCTURE or TABLE. Fields attached to any other ABAP
            // type are not saved, although CreateFromXml reads Fields/Field whatever the type.
            if (ABAPType == "STRUCTURE" || ABAPType == "TABLE")
            {
                Fields.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public static FunctionChangingInfo CreateFromXml(XmlNode node)
        {
            FunctionChangingInfo item = new FunctionChangingInfo();

            item.Name = XmlHelper.GetXmlAttributeValue(node, "Name");
            item.DataType = XmlHelper.GetXmlAttributeValue(node, "DataType");
            item.ABAPType = XmlHelper.GetXmlAttributeValue(node, "ABAPType");
            // A missing length or decimals attribute falls back to 0.
            item.ABAPLength = XmlHelper.GetXmlAttributeValueAsInteger(node, "ABAPLength", 0);
            item.ABAPDecimals = XmlHelper.GetXmlAttributeValueAsInteger(node, "ABAPDecimals", 0);

            foreach (XmlNode fieldNode in node.SelectNodes("Fields/Field"))
            {
                item.Fields.Add(FieldInfo.CreateFromXml(fieldNode));
            }

            // Resets the change state after all values and fields are assigned, so a freshly read
            // parameter starts unchanged.
            item.SetUnchanged();

            return item;
        }
    }
}
