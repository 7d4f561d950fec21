/*
 * Describes one table parameter of an operation: a name and the fields that make up a table row,
 * with change tracking that includes the field collection. Validate requires a name and at least
 * one field. ToXml writes a Table element with its fields, and CreateFromXml reads the
 * Fields/Field children back and resets the change state.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {Name}")]
    internal class FunctionTableInfo : InfoObject
    {
        string _name;
        FieldInfoCollection _fields;

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name, nameof(Name)); }
        }

        public string NameAsIdentifier
        {
            // Blank or null names are returned unchanged; other names go through
            // ConvertNameToValidIdentifier with '.' and '_'.
            get { return (!Name.IsNullOrWhiteSpace() ? Name.ConvertNameToValidIdentifier('.', '_') : Name); }
        }

        public string DataType
        {
            // The data type is fixed text rather than stored state, so it is not cloned, written
            // to XML or read from it.
            get { return "Table"; }
        }

        public FieldInfoCollection Fields
        {
            get { return _fields; }
            set { SetProperty(value, ref _fields, nameof(Fields), true); }
        }

        public override bool HasChanges
        {
            // Changed when the table's own flag is set or any change is reported by its fields.
            get { return base.HasChanges || (Fields != null && Fields.HasChanges); }
        }

        public FunctionTableInfo() : base()
        {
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
            // Copies the name and a deep copy of the fields. The change flag is assigned last so
            // the copy keeps the source's value.
            return new FunctionTableInfo() { Name = this.Name, Fields = this.Fields.Clone() as FieldInfoCollection, HasChangesInternal = HasChangesInternal };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();

            if (Name.IsNullOrWhiteSpace())
            {
                messages.AddError("Table parameter name must be defined for operation '{0}'.", operation.Name);
            }

            // Unlike changing and export parameters, a table always needs at least one field; a
            // null collection skips this check.
            if (Fields != null && Fields.Count == 0)
            {
                messages.AddError("No fields defined for table parameter '{0}' must be defined for operation '{1}'.", Name, operation.Name);
            }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Table");

            writer.WriteAttributeString("Name", this.Name);

            // Fields are written unconditionally, which matches the rule that every table has
            // fields.
            Fields.ToXml(writer);

            writer.WriteEndElement();
        }

        public static FunctionTableInfo CreateFromXml(XmlNode node)
        {
            FunctionTableInfo item = new FunctionTableInfo();

            item.Name = XmlHelper.GetXmlAttributeValue(node, "Name");

            foreach (XmlNode fieldNode in node.SelectNodes("Fields/Field"))
            {
                item.Fields.Add(FieldInfo.CreateFromXml(fieldNode));
            }

            item.SetUnchanged();

            return item;
        }
    }
}
