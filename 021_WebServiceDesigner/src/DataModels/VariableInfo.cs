/*
 * Models a named, typed variable of a web service operation, with optional default value, change
 * tracking, cloning, validation and XML round-tripping. VariableInfo writes itself as one Variable
 * element and is rebuilt from one by CreateFromXml. VariableInfoCollection wraps the variables in
 * a root element and clones or validates each item in turn. Validation reads the current
 * WebServiceOperationInfo from ObjectContext, so one must be set before Validate is called.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {Name}, DataType = {DataType}")]
    class VariableInfo : InfoObject
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name, nameof(Name)); }
        }

        private string _dataType;
        public string DataType
        {
            get { return _dataType; }
            set { SetProperty(value, ref _dataType, nameof(DataType)); }
        }

        private string _defaultValue;
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { SetProperty(value, ref _defaultValue, nameof(DefaultValue)); }
        }

        /// <summary>
        /// A whitespace-only default such as "  " counts as no default, so Validate skips the
        /// conversion check for it.
        /// </summary>
        public bool HasDefaultValue { get { return !_defaultValue.IsNullOrWhiteSpace(); } }

        public VariableInfo()
        {
            // A freshly constructed variable starts with no pending changes.
            SetUnchanged();
        }

        public override void SetUnchanged()
        {
            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // HasChangesInternal is assigned last in the initializer, so the copy keeps the
            // source's change state whatever the earlier setters did to it.
            return new VariableInfo
            {
                Name = this.Name,
                DataType = this.DataType,
                DefaultValue = this.DefaultValue,
                HasChangesInternal = this.HasChangesInternal
            };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // The operation is used only to name the context in error messages.
            var operation = ObjectContext.Get<WebServiceOperationInfo>();

            // The name checks form an else-if chain, so at most one name error is reported per
            // variable.
            if (Name.IsNullOrWhiteSpace())
            {
                messages.AddError("Variable name must be defined for operation '{0}'.", operation.Name);
            }
            else if (!Name.IsValidIdentifier())
            {
                messages.AddError("Variable name '{0}' is not a valid identifier name for operation '{1}'.", Name, operation.Name);
            }
            else if (Name.IsReservedName())
            {
                messages.AddError("Variable name '{0}' is a reserved name in C# or/and Visual Basic for operation '{1}'.", Name, operation.Name);
            }

            // The data type check runs independently of the name checks, so a variable can report
            // both a name error and a data type error.
            if (DataType.IsNullOrWhiteSpace())
            {
                messages.AddError("Data type of variable '{0}' must be defined for operation '{1}'.", Name, operation.Name);
            }

            // This check runs only when a default value is present.
            if (HasDefaultValue && !DefaultValue.CanConvertTo(DataType))
            {
                messages.AddError("Default value of variable '{0}' is not valid for operation '{1}'.", Name, operation.Name);
            }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Variable");
            writer.WriteAttributeString("Name", this.Name);
            writer.WriteAttributeString("DataType", this.DataType);
            writer.WriteAttributeString("DefaultValue", this.DefaultValue);
            writer.WriteEndElement();
        }

        public static VariableInfo CreateFromXml(XmlNode node)
        {
            var variable = new VariableInfo
            {
                Name = node.GetXmlAttributeValue("Name"),
                DataType = node.GetXmlAttributeValue("DataType"),
                DefaultValue = node.GetXmlAttributeValue("DefaultValue")
            };

            // The change flag is cleared only after all three attributes are assigned, so a loaded
            // variable reports no changes.
            variable.SetUnchanged();

            return variable;
        }
    }

    class VariableInfoCollection : InfoObjectCollection<VariableInfo>
    {
        public VariableInfo this[string name] { get { return GetItemByStringSelector(name, i => i.Name); } }

        public VariableInfoCollection() {}

        public override object Clone()
        {
            var collection = new VariableInfoCollection();
            foreach (var variableInfo in this)
            {
                // Each item is cloned, so edits to the copy do not reach the original variables.
                collection.Add(variableInfo.Clone() as VariableInfo);
            }
            // The change flag is copied after the Add calls, so the clone reports the source's
            // state.
            collection.HasChangesInternal = this.HasChangesInternal;

            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            // With no root name given, the default element name Variables is used.
            ToXml(writer, "Variables");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            writer.WriteStartElement(rootName);
            foreach (var item in this)
            {
                item.ToXml(writer);
            }
            writer.WriteEndElement();
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // Every variable is validated and all errors are collected; it does not stop at the
            // first failure.
            foreach (var variable in this)
            {
                variable.Validate(messages);
            }
        }
    }
}
