/*
 * Holds the designer's in-memory model of RFC function parameters (import, export, changing and
 * table parameters) and of SAP tables, and saves each one to XML and reads it back. Each class
 * writes itself as one element through ToXml(XmlTextWriter) and is rebuilt by a static Create that
 * reads the same attribute names. Nested structure fields are stored as "fields/field" child
 * elements, which StructureFieldDefinition reads and writes recursively. All values are kept as
 * strings; flags such as Passed, Skip and Selected hold text like "False", and Selected becomes a
 * bool through Convert.ToBoolean only during code generation. TableDefinition also emits C# or
 * Visual Basic source for a partial class and a query property. It either returns both or sends
 * the class text into a builder supplied by the caller.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using ERPConnect;

#endregion

namespace ERPConnectServices.Designer
{
    #region ImportDefinition
    /// <summary>
    /// This entits represents one RFC import paramater, its data type and the mapping to a ADM command parameter.
    /// </summary>
    public class ImportDefinition
    {
        #region Fields

        public string Name;
        public string DataType;
        /// <summary>
        /// Returned and Passed hold boolean text; ToXml always writes both, and Create passes
        /// "False" as their default.
        /// </summary>
        public string Returned;
        public string Passed;
        /// <summary>
        /// Variable, StructureName, FixedLength and ABAPStructureName are optional: ToXml omits
        /// each one when it is null or empty, and Create passes an empty string as their default.
        /// </summary>
        public string Variable;
        public string StructureName;
        public string FixedLength;
        public string ABAPStructureName;
        /// <summary>
        /// Initialized at declaration, so every constructor leaves a usable list that ToXml can
        /// iterate and Create can append to; each entry is serialized as a field element under
        /// fields.
        /// </summary>
        public List<StructureFieldDefinition> StructureFields = new List<StructureFieldDefinition>();

        #endregion

        #region Constructors

        // Constructors
        public ImportDefinition() { }

        /// <summary>
        /// Has no parameter for ABAPStructureName or the structure fields, so ABAPStructureName
        /// starts empty and the list starts with no entries until they are assigned after
        /// construction.
        /// </summary>
        public ImportDefinition(string name, string dataType, string returned, string passed, string variable, string structureName, string fixedLength)
            : this()
        {
            this.Name = name;
            this.DataType = dataType;
            this.Returned = returned;
            this.Passed = passed;
            this.Variable = variable;
            this.StructureName = structureName;
            this.FixedLength = fixedLength;
            this.ABAPStructureName = string.Empty;
        }

        #endregion

        #region XML + Create

        /// <summary>
        /// Writes one import element with its attributes, then a fields element holding each
        /// structure field; the writer must already be positioned where the element belongs, and it
        /// is left just after the closing import tag.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("import");
            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("dataType", this.DataType);
            writer.WriteAttributeString("returned", this.Returned);
            writer.WriteAttributeString("passed", this.Passed);
            // An empty string and a missing value serialize the same way here, because the
            // attribute is skipped in both cases.
            if (!string.IsNullOrEmpty(this.Variable))
                writer.WriteAttributeString("variable", this.Variable);
            if (!string.IsNullOrEmpty(this.StructureName))
                writer.WriteAttributeString("structureName", this.StructureName);
            if (!string.IsNullOrEmpty(this.FixedLength))
                writer.WriteAttributeString("fixedLength", this.FixedLength);
            if (!string.IsNullOrEmpty(this.ABAPStructureName))
                writer.WriteAttributeString("abapStructureName", this.ABAPStructureName);

            // The fields wrapper is written even when the list is empty, which gives an empty
            // fields element; Create then simply finds no field nodes.
            writer.WriteStartElement("fields");
            foreach (StructureFieldDefinition structureField in this.StructureFields)
            {
                structureField.ToXml(writer);
            }
            writer.WriteEndElement();

            // Closes import; the two WriteEndElement calls close fields first and import second,
            // so their order must match the two start calls.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Rebuilds an ImportDefinition from an import element in the shape ToXml writes; dataType
        /// gets "String" as its default, returned and passed get "False", and the optional
        /// attributes get an empty string.
        /// </summary>
        public static ImportDefinition Create(XmlNode node)
        {
            ImportDefinition field = new ImportDefinition();
            field.Name = DesignHelper.GetXmlAttributeValue(node, "name");
            field.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", "String");
            field.Returned = DesignHelper.GetXmlAttributeValue(node, "returned", "False");
            field.Passed = DesignHelper.GetXmlAttributeValue(node, "passed", "False");
            field.Variable = DesignHelper.GetXmlAttributeValue(node, "variable", string.Empty);
            field.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", string.Empty);
            field.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", string.Empty);
            field.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", string.Empty);
            // The relative path fields/field matches only field elements directly inside this
            // node's own fields child; deeper nesting is read by StructureFieldDefinition.Create
            // itself.
            foreach (XmlNode structureFieldNode in node.SelectNodes("fields/field"))
            {
                field.StructureFields.Add(StructureFieldDefinition.Create(structureFieldNode));
            }
            return field;
        }

        #endregion

    }
    #endregion

    #region ExportDefinition
    /// <summary>
    /// This entity represents a RFC export paramater, its data type and the mapping to an ADM command parameter.
    /// </summary>
    public class ExportDefinition
    {
        #region Fields

        public string Name;
        public string DataType;
        public string Passed;
        public string Variable;
        /// <summary>
        /// Value and Variable have no null check in ToXml; Create passes null as their default, and
        /// XmlTextWriter writes a null value as an empty attribute.
        /// </summary>
        public string Value;
        public string StructureName;
        public string FixedLength;
        public string ABAPStructureName;
        public List<StructureFieldDefinition> StructureFields = new List<StructureFieldDefinition>();

        #endregion

        #region Constructors

        // Constructors
        public ExportDefinition() { }

        /// <summary>
        /// Sets ABAPStructureName to empty and leaves StructureFields as an empty list; there is no
        /// parameter for either.
        /// </summary>
        public ExportDefinition(string name, string dataType, string passed, string variable, string value, string structureName, string fixedLength)
            : this()
        {
            this.Name = name;
            this.DataType = dataType;
            this.Passed = passed;
            this.Variable = variable;
            this.Value = value;
            this.StructureName = structureName;
            this.FixedLength = fixedLength;
            this.ABAPStructureName = string.Empty;
        }

        #endregion

        #region XML + Create

        /// <summary>
        /// Writes one export element. Unlike import, it has no returned attribute, and variable and
        /// value are written unconditionally. Only structureName, fixedLength and abapStructureName
        /// are dropped when empty.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("export");
            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("dataType", this.DataType);
            writer.WriteAttributeString("passed", this.Passed);
            writer.WriteAttributeString("variable", this.Variable);
            writer.WriteAttributeString("value", this.Value);
            if (!string.IsNullOrEmpty(this.StructureName))
                writer.WriteAttributeString("structureName", this.StructureName);
            if (!string.IsNullOrEmpty(this.FixedLength))
                writer.WriteAttributeString("fixedLength", this.FixedLength);
            if (!string.IsNullOrEmpty(this.ABAPStructureName))
                writer.WriteAttributeString("abapStructureName", this.ABAPStructureName);

            writer.WriteStartElement("fields");
            foreach (StructureFieldDefinition structureField in this.StructureFields)
            {
                structureField.ToXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Rebuilds an ExportDefinition from an export element; unlike ImportDefinition.Create, it
        /// passes null rather than an empty string as the default for variable and value.
        /// </summary>
        public static ExportDefinition Create(XmlNode node)
        {
            ExportDefinition field = new ExportDefinition();
            field.Name = DesignHelper.GetXmlAttributeValue(node, "name");
            field.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", "String");
            field.Passed = DesignHelper.GetXmlAttributeValue(node, "passed", "False");
            field.Variable = DesignHelper.GetXmlAttributeValue(node, "variable", null);
            field.Value = DesignHelper.GetXmlAttributeValue(node, "value", null);
            field.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", string.Empty);
            field.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", string.Empty);
            field.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", string.Empty);
            foreach (XmlNode structureFieldNode in node.SelectNodes("fields/field"))
            {
                field.StructureFields.Add(StructureFieldDefinition.Create(structureFieldNode));
            }
            return field;
        }

        #endregion

    }
    #endregion

    #region ChangingDefinition
    /// <summary>
    /// This entity represents a RFC changing paramater, its data type and the mapping to an ADM command parameter.
    /// </summary>
    public class ChangingDefinition
    {
        #region Fields

        public string Name;
        public string DataType;
        public string Passed;
        public string Variable;
        public string StructureName;
        public string FixedLength;
        public string ABAPStructureName;
        public List<StructureFieldDefinition> StructureFields = new List<StructureFieldDefinition>();
        #endregion

        #region Constructors

        // Constructors
        public ChangingDefinition() { }

        /// <summary>
        /// Takes no fixed length: FixedLength and ABAPStructureName start empty, so ToXml leaves
        /// them out until they are set.
        /// </summary>
        public ChangingDefinition(string name, string dataType, string passed, string variable, string structureName)
            : this()
        {
            this.Name = name;
            this.DataType = dataType;
            this.Passed = passed;
            this.Variable = variable;
            this.StructureName = structureName;
            this.FixedLength = string.Empty;
            this.ABAPStructureName = string.Empty;
        }

        #endregion

        #region XML + Create

        /// <summary>
        /// Writes one changing element; unlike import, variable and structureName are always
        /// emitted, while fixedLength and abapStructureName are dropped when empty.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("changing");
            writer.WriteAttributeString("name", this.Name);
            // DataType, Variable and StructureName may be null here, and are then written as empty
            // attributes; Create leaves Variable and DataType null when absent.
            writer.WriteAttributeString("dataType", this.DataType);
            writer.WriteAttributeString("passed", this.Passed);
            writer.WriteAttributeString("variable", this.Variable);
            writer.WriteAttributeString("structureName", this.StructureName);
            if (!string.IsNullOrEmpty(this.FixedLength))
                writer.WriteAttributeString("fixedLength", this.FixedLength);
            if (!string.IsNullOrEmpty(this.ABAPStructureName))
                writer.WriteAttributeString("abapStructureName", this.ABAPStructureName);

            writer.WriteStartElement("fields");
            foreach (StructureFieldDefinition structureField in this.StructureFields)
            {
                structureField.ToXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Passes null as the default for dataType, so a changing element without that attribute
        /// yields DataType null, whereas the import and export readers pass "String".
        /// </summary>
        public static ChangingDefinition Create(XmlNode node)
        {
            ChangingDefinition field = new ChangingDefinition();
            field.Name = DesignHelper.GetXmlAttributeValue(node, "name");
            field.Passed = DesignHelper.GetXmlAttributeValue(node, "passed", "False");
            field.Variable = DesignHelper.GetXmlAttributeValue(node, "variable", null);
            field.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", null);
            field.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", string.Empty);
            field.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", string.Empty);
            field.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", string.Empty);
            foreach (XmlNode structureFieldNode in node.SelectNodes("fields/field"))
            {
                field.StructureFields.Add(StructureFieldDefinition.Create(structureFieldNode));
            }
            return field;
        }

        #endregion

    }
    #endregion

    #region FTableDefinition
    /// <summary>
    /// This entity represents a RFC table parameter, the corresponding SAP table and the mapping to either a ADM command parameter or a SQL table/query.
    /// </summary>
    public class FTableDefinition
    {
        #region Fields

        public string Name;
        public string Returned;
        public string Passed;
        public string Variable;
        /// <summary>
        /// TableName is always written by ToXml, and Create passes null as its default.
        /// </summary>
        public string TableName;
        public string StructureName;
        public string FixedLength;
        public string ABAPStructureName;
        public List<StructureFieldDefinition> StructureFields = new List<StructureFieldDefinition>();

        #endregion

        #region Constructors

        // Constructors
        public FTableDefinition() : base() { }

        /// <summary>
        /// Does not chain to the parameterless constructor, but StructureFields is still non-null
        /// because field initializers run for every constructor.
        /// </summary>
        public FTableDefinition(string name, string returned, string passed, string variable, string tableName, string structureName, string fixedLength)
        {
            this.Name = name;
            this.Returned = returned;
            this.Passed = passed;
            this.Variable = variable;
            this.TableName = tableName;
            this.StructureName = structureName;
            this.FixedLength = fixedLength;
            this.ABAPStructureName = string.Empty;
        }

        #endregion

        #region XML + Create

        /// <summary>
        /// Writes a table element, the same element name that TableDefinition.ToXml uses, but with
        /// the parameter attributes returned, passed, variable and tableName.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("table");
            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("returned", this.Returned);
            writer.WriteAttributeString("passed", this.Passed);
            writer.WriteAttributeString("variable", this.Variable);
            writer.WriteAttributeString("tableName", this.TableName);
            if (!string.IsNullOrEmpty(this.StructureName))
                writer.WriteAttributeString("structureName", this.StructureName);
            if (!string.IsNullOrEmpty(this.FixedLength))
                writer.WriteAttributeString("fixedLength", this.FixedLength);
            if (!string.IsNullOrEmpty(this.ABAPStructureName))
                writer.WriteAttributeString("abapStructureName", this.ABAPStructureName);

            writer.WriteStartElement("fields");
            foreach (StructureFieldDefinition structureField in this.StructureFields)
            {
                structureField.ToXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Rebuilds an FTableDefinition; returned and passed get "False" as their default, variable
        /// and tableName get null, and the remaining optional attributes get an empty string.
        /// </summary>
        public static FTableDefinition Create(XmlNode node)
        {
            FTableDefinition field = new FTableDefinition();
            field.Name = DesignHelper.GetXmlAttributeValue(node, "name");
            field.Returned = DesignHelper.GetXmlAttributeValue(node, "returned", "False");
            field.Passed = DesignHelper.GetXmlAttributeValue(node, "passed", "False");
            field.Variable = DesignHelper.GetXmlAttributeValue(node, "variable", null);
            field.TableName = DesignHelper.GetXmlAttributeValue(node, "tableName", null);
            field.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", string.Empty);
            field.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", string.Empty);
            field.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", string.Empty);
            foreach (XmlNode structureFieldNode in node.SelectNodes("fields/field"))
            {
                field.StructureFields.Add(StructureFieldDefinition.Create(structureFieldNode));
            }
            return field;
        }

        #endregion

    }
    #endregion

    #region StructureFieldDefinition
    /// <summary>
    /// This entity represents a structure field, its data type and the mapping to either a ADM command parameter or a DataTable column.
    /// </summary>
    [DebuggerDisplay("Name = {Name}, Property = {Property}, DataType = {DataType}")]
    public class StructureFieldDefinition
    {
        #region Fields

        public string Name;
        /// <summary>
        /// Skip holds boolean text; Create passes "False" as its default.
        /// </summary>
        public string Skip;
        public string Property;
        public string DataType;
        /// <summary>
        /// RFCType, Length, Decimals and Offset describe the field's RFC type and layout as text;
        /// Create passes "CHAR", "1", "0" and "0" as their defaults.
        /// </summary>
        public string RFCType;
        public string Length;
        public string Decimals;
        public string Offset;
        public string StructureName;
        public string FixedLength;
        public string ABAPStructureName;
        /// <summary>
        /// Child fields used when this field is itself a structure; the parameterless constructor
        /// creates the list, and the other constructor chains to it.
        /// </summary>
        public List<StructureFieldDefinition> StructureFields;

        #endregion

        #region Constructors

        // Constructors
        public StructureFieldDefinition()
        {
            // StructureName starts empty, so ToXml omits it; FixedLength and ABAPStructureName
            // stay null here until the other constructor or Create sets them.
            this.StructureName = string.Empty;
            this.StructureFields = new List<StructureFieldDefinition>();
        }

        public StructureFieldDefinition(string name, string skip, string property, string dataType, string rfcType, string length, string decimals, string offset) :
            this()
        {
            this.Name = name;
            this.Skip = skip;
            this.Property = property;
            this.DataType = dataType;
            this.RFCType = rfcType;
            this.Length = length;
            this.Decimals = decimals;
            this.Offset = offset;
            this.FixedLength = string.Empty;
            this.ABAPStructureName = string.Empty;
        }

        #endregion

        #region XML + Create

        /// <summary>
        /// Writes one field element whose eight core attributes are always present, followed by the
        /// optional ones. Unlike the parameter classes, the fields wrapper appears only when there
        /// are child fields, so a leaf field is a single element.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("field");
            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("skip", this.Skip);
            writer.WriteAttributeString("property", this.Property);
            writer.WriteAttributeString("dataType", this.DataType);
            writer.WriteAttributeString("rfcType", this.RFCType);
            writer.WriteAttributeString("length", this.Length);
            writer.WriteAttributeString("decimals", this.Decimals);
            writer.WriteAttributeString("offset", this.Offset);
            if (!string.IsNullOrEmpty(this.StructureName))
                writer.WriteAttributeString("structureName", this.StructureName);
            if (!string.IsNullOrEmpty(this.FixedLength))
                writer.WriteAttributeString("fixedLength", this.FixedLength);
            if (!string.IsNullOrEmpty(this.ABAPStructureName))
                writer.WriteAttributeString("abapStructureName", this.ABAPStructureName);

            // The null check covers a list replaced through the public field; an empty list writes
            // no wrapper at all.
            if (this.StructureFields != null && this.StructureFields.Count > 0)
            {
                writer.WriteStartElement("fields");
                foreach (StructureFieldDefinition structureField in this.StructureFields)
                {
                    structureField.ToXml(writer);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Rebuilds a field and its children recursively: each fields/field child is passed back
        /// into Create, so each level of XML nesting becomes one level of StructureFields lists.
        /// </summary>
        public static StructureFieldDefinition Create(XmlNode node)
        {
            StructureFieldDefinition field = new StructureFieldDefinition();
            field.Name = DesignHelper.GetXmlAttributeValue(node, "name");
            field.Skip = DesignHelper.GetXmlAttributeValue(node, "skip", "False");
            // Property gets null as its default, so a field with no mapped property comes back
            // from ToXml as an empty property attribute.
            field.Property = DesignHelper.GetXmlAttributeValue(node, "property", null);
            field.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", "String");
            field.RFCType = DesignHelper.GetXmlAttributeValue(node, "rfcType", "CHAR");
            field.Length = DesignHelper.GetXmlAttributeValue(node, "length", "1");
            field.Decimals = DesignHelper.GetXmlAttributeValue(node, "decimals", "0");
            field.Offset = DesignHelper.GetXmlAttributeValue(node, "offset", "0");
            field.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", string.Empty);
            field.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", string.Empty);
            field.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", string.Empty);
            foreach (XmlNode structureFieldNode in node.SelectNodes("fields/field"))
            {
                field.StructureFields.Add(Create(structureFieldNode));
            }
            return field;
        }

        #endregion

    }
    #endregion

    #region TableDefinition
    /// <summary>
    /// This entity represents a SAP table, the class generated for it and the mapping of its fields to class members.
    /// </summary>
    public class TableDefinition
    {
        #region Fields

        /// <summary>
        /// Suffix appended to ClassName to name the generated query property; for example, class
        /// Customer gets CustomerList. GetUsedObjectNames and ToCSharp both build the name from it.
        /// </summary>
        private const string TableListExtra = "List";

        /// <summary>
        /// Name is the SAP table name and ClassName is the generated class name; when they differ,
        /// the generated class carries an ERPTable attribute naming the table.
        /// </summary>
        public string Name;
        public string ClassName;
        /// <summary>
        /// Lowercased, it becomes the C# modifier; for Visual Basic it goes through
        /// DesignHelper.GetAccessModifierVisualBasic. The protected check in both generators looks
        /// for the exact text "Protected".
        /// </summary>
        public string AccessModifier;
        /// <summary>
        /// When non-empty, it is written into the generated ERPTable attribute as
        /// CustomFunctionName.
        /// </summary>
        public string CustomFunction;
        public string Description;
        public List<TableFieldDefinition> Fields = new List<TableFieldDefinition>();

        #endregion

        #region TableMapping

        public TableDefinition() { }

        public TableDefinition(string name, string className, string accessModifier, string customFunction, string description)
        {
            this.Name = name;
            this.ClassName = className;
            this.AccessModifier = accessModifier;
            this.CustomFunction = customFunction;
            this.Description = description;
        }

        #endregion

        #region GetUsedTypeExprs

        /// <summary>
        /// The only ABAP structure name this definition reports is its own table name.
        /// </summary>
        public List<string> GetUsedABAPStructureNames()
        {
            return new List<string>() { this.Name };
        }

        /// <summary>
        /// Lists the two identifiers that generation creates for this table, the class and its
        /// query property, for example Customer and CustomerList.
        /// </summary>
        public List<string> GetUsedObjectNames()
        {
            return new List<string>() { this.ClassName, this.ClassName + TableListExtra };
        }

        #endregion

        #region ToCSharp

        /// <summary>
        /// Generates the C# partial class for the table and a query property meant for the context
        /// class. When createObjectsOutsideOfContextClass is true, the class text is appended to
        /// outsideOfContextClassCode and only the property text is returned. Otherwise a local
        /// builder is used, and the return value is the class text followed by the property text.
        /// </summary>
        public string ToCSharp(
            ProjectType projectType,
            bool reuseClasses,
            Definitions definitions,
            Dictionary<string, string> generatedObjectMap,
            bool createObjectsOutsideOfContextClass, ref 
            System.Text.StringBuilder outsideOfContextClassCode)
        {
            System.Text.StringBuilder codeInClass = new System.Text.StringBuilder();
            // Pointing code at the shared builder is what routes the class text out; in that mode
            // everything appended to code below ends up in the caller's builder.
            System.Text.StringBuilder code = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : new System.Text.StringBuilder();

            #region Class Tag

            DesignHelper.WriteXmlCommentForCSharp(code, this.Description, "\t\t");
            // Chooses at most one ERPTable attribute from Name and CustomFunction. For example,
            // Name "MYTAB" with ClassName "MyTab" and no custom function gives
            // [ERPTable("MYTAB")]. Adding CustomFunction "Z_READ" gives [ERPTable("MYTAB",
            // CustomFunctionName = "Z_READ")]. Equal names with no custom function give no
            // attribute. The string comparison is case-sensitive.
            if (this.Name != this.ClassName && string.IsNullOrEmpty(this.CustomFunction))
                code.AppendFormat("\t\t[ERPTable(\"{0}\")]", this.Name).AppendLine();
            if (this.Name != this.ClassName && !string.IsNullOrEmpty(this.CustomFunction))
                code.AppendFormat("\t\t[ERPTable(\"{0}\", CustomFunctionName = \"{1}\")]", this.Name, this.CustomFunction).AppendLine();
            if (this.Name == this.ClassName && !string.IsNullOrEmpty(this.CustomFunction))
                code.AppendFormat("\t\t[ERPTable(CustomFunctionName = \"{0}\")]", this.CustomFunction).AppendLine();
            // Outside a containing class, C# does not accept a protected modifier on a class, so
            // the modifier is left off there; the test is case-sensitive, so lower-case
            // "protected" does not match.
            if (createObjectsOutsideOfContextClass && this.AccessModifier.Contains("Protected"))
                code.AppendFormat("\t\tpartial class {0}", this.ClassName).AppendLine();
            else
                code.AppendFormat("\t\t{0} partial class {1}", this.AccessModifier.ToLower(), this.ClassName).AppendLine();
            code.AppendLine("\t\t{");

            #endregion

            #region Field Properties

            // count puts one blank line between properties without one before the first, and it
            // counts only selected fields.
            int count = 0;
            foreach (TableFieldDefinition tableField in this.Fields)
            {
                // Convert.ToBoolean accepts "True" or "False" in any case and treats null as
                // false; any other text throws FormatException and stops generation.
                if (Convert.ToBoolean(tableField.Selected))
                {
                    if (count > 0)
                        code.AppendLine();
                    count = count + 1;

                    DesignHelper.WriteXmlCommentForCSharp(code, tableField.Description, "\t\t\t");
                    // ERPColumn is emitted only when the member name differs from the SAP field
                    // name; for example, field "NAME1" mapped to member "Name1" gets
                    // [ERPColumn("NAME1")].
                    if (tableField.Name != tableField.MemberName)
                        code.AppendFormat("\t\t\t[ERPColumn(\"{0}\")]", tableField.Name).AppendLine();
                    // Doubled braces in the format string produce literal braces, giving for
                    // example public T Name1 { get; set; }, where T comes from
                    // DesignHelper.GetTypeNameCSharp.
                    code.AppendFormat("\t\t\tpublic {0} {1} {{ get; set; }}", DesignHelper.GetTypeNameCSharp(tableField.DataType), tableField.MemberName).AppendLine();
                }
            }
            code.AppendLine("\t\t}");

            #endregion

            #region ERPTable collection

            // In inline mode, a blank line separates the property from the class text that comes
            // before it in the returned string.
            if (!createObjectsOutsideOfContextClass)
                codeInClass.AppendLine();
            // For ClassName Customer with AccessModifier public, this emits public
            // ERPTableQuery<Customer> CustomerList, whose getter returns new
            // ERPTableQuery<Customer>(this); the text goes inside the context class, so the
            // generated this refers to the context object.
            codeInClass.AppendFormat("\t\t{0} ERPTableQuery<{1}> {1}{2}", this.AccessModifier.ToLower(), this.ClassName, TableListExtra).AppendLine();
            codeInClass.AppendLine("\t\t{");
            codeInClass.AppendFormat("\t\t\tget {{ return new ERPTableQuery<{0}>(this); }}", this.ClassName).AppendLine();
            codeInClass.AppendLine("\t\t}");

            #endregion

            // In outside mode the class text is already in the caller's builder, so only the
            // property is returned; returning code as well would duplicate the class.
            return (createObjectsOutsideOfContextClass ? string.Empty : code.ToString()) + codeInClass.ToString();
        }
        #endregion

        #region ToVisualBasic

        /// <summary>
        /// Visual Basic counterpart of ToCSharp, with the same routing of class text and the same
        /// return value; it writes explicit backing fields and Get/Set blocks instead of
        /// auto-properties.
        /// </summary>
        public string ToVisualBasic(
            ProjectType projectType,
            bool reuseClasses,
            Definitions definitions,
            Dictionary<string, string> generatedObjectMap,
            bool createObjectsOutsideOfContextClass,
            ref System.Text.StringBuilder outsideOfContextClassCode)
        {
            System.Text.StringBuilder codeInClass = new System.Text.StringBuilder();
            System.Text.StringBuilder code = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : new System.Text.StringBuilder();

            #region Class Tag

            // Blank-line placement differs from ToCSharp: here the class text starts with a blank
            // line in inline mode, and the property text gets one in outside mode.
            if (!createObjectsOutsideOfContextClass)
                code.AppendLine();
            DesignHelper.WriteXmlCommentForVisualBasic(code, this.Description, "\t\t");
            // Same three attribute cases as ToCSharp, in Visual Basic syntax: angle brackets, :=
            // for named arguments, and a trailing _ that continues the line onto the class
            // declaration.
            if (this.Name != this.ClassName && string.IsNullOrEmpty(this.CustomFunction))
                code.AppendFormat("\t\t<ERPTable(\"{0}\")> _", this.Name).AppendLine();
            if (this.Name != this.ClassName && !string.IsNullOrEmpty(this.CustomFunction))
                code.AppendFormat("\t\t<ERPTable(\"{0}\", CustomFunctionName := \"{1}\")> _", this.Name, this.CustomFunction).AppendLine();
            if (this.Name == this.ClassName && !string.IsNullOrEmpty(this.CustomFunction))
                code.AppendFormat("\t\t<ERPTable(CustomFunctionName := \"{0}\")> _", this.CustomFunction).AppendLine();
            // Same protected handling as ToCSharp; the two AppendLine calls leave a blank line
            // after the class header.
            if (createObjectsOutsideOfContextClass && this.AccessModifier.Contains("Protected"))
                code.AppendFormat("\t\tPartial Class {0}", this.ClassName).AppendLine().AppendLine();
            else
                code.AppendFormat("\t\t{0} Partial Class {1}", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier), this.ClassName).AppendLine().AppendLine();

            #endregion

            #region Field Properties

            // First pass declares one private backing field per selected column before any
            // property, for example Private _Name1 As T.
            foreach (TableFieldDefinition tableField in this.Fields)
            {
                if (Convert.ToBoolean(tableField.Selected))
                    code.AppendFormat("\t\t\tPrivate _{0} As {1}", tableField.MemberName, DesignHelper.GetTypeNameVisualBasic(tableField.DataType)).AppendLine();
            }
            code.AppendLine();
            // Second pass writes the properties over the same selection; both loops must apply the
            // same Selected test, or a property would refer to a backing field that was never
            // declared.
            foreach (TableFieldDefinition tableField in this.Fields)
            {
                if (Convert.ToBoolean(tableField.Selected))
                {
                    DesignHelper.WriteXmlCommentForVisualBasic(code, tableField.Description, "\t\t\t");
                    if (tableField.Name != tableField.MemberName)
                        code.AppendFormat("\t\t\t<ERPColumn(\"{0}\")> _", tableField.Name).AppendLine();
                    code.AppendFormat("\t\t\tPublic Property {0}() As {1}", tableField.MemberName, DesignHelper.GetTypeNameVisualBasic(tableField.DataType)).AppendLine();
                    code.AppendLine("\t\t\t\tGet");
                    code.AppendFormat("\t\t\t\t\tReturn _{0}", tableField.MemberName).AppendLine();
                    code.AppendLine("\t\t\t\tEnd Get");
                    code.AppendFormat("\t\t\t\tSet(ByVal value As {0})", DesignHelper.GetTypeNameVisualBasic(tableField.DataType)).AppendLine();
                    code.AppendFormat("\t\t\t\t\t_{0} = value", tableField.MemberName).AppendLine();
                    code.AppendLine("\t\t\t\tEnd Set");
                    code.AppendLine("\t\t\tEnd Property");
                    code.AppendLine();
                }
            }
            code.AppendLine("\t\tEnd Class").AppendLine();

            #endregion

            #region ERPTable collection

            if (createObjectsOutsideOfContextClass)
                codeInClass.AppendLine();
            // The property name is ClassName plus a literal List, the same name that
            // TableListExtra produces in C# and that GetUsedObjectNames reports.
            codeInClass.AppendFormat("\t\t{0} ReadOnly Property {1}List() As ERPTableQuery(Of {1})", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier), this.ClassName).AppendLine();
            codeInClass.AppendLine("\t\t\tGet");
            codeInClass.AppendFormat("\t\t\t\tReturn New ERPTableQuery(Of {0})(Me)", this.ClassName).AppendLine();
            codeInClass.AppendLine("\t\t\tEnd Get");
            codeInClass.AppendLine("\t\tEnd Property");

            #endregion

            return (createObjectsOutsideOfContextClass ? string.Empty : code.ToString()) + codeInClass.ToString();
        }
        #endregion

        #region XML + Create

        /// <summary>
        /// Writes a table element with all five attributes, passing Description through
        /// DesignHelper.EncodeXml first, then one field element per column inside fields.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("table");
            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("className", this.ClassName);
            writer.WriteAttributeString("accessModifier", this.AccessModifier);
            writer.WriteAttributeString("customFunction", this.CustomFunction);
            writer.WriteAttributeString("description", DesignHelper.EncodeXml(this.Description));

            writer.WriteStartElement("fields");
            foreach (TableFieldDefinition structureField in this.Fields)
            {
                structureField.ToXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Serializes into a string with indentation; there is no WriteStartDocument call, so the
        /// text has no XML declaration and starts at the table element, the form that
        /// Create(string) parses.
        /// </summary>
        public string ToXml()
        {
            StringWriter s = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(s);
            w.Formatting = Formatting.Indented;
            this.ToXml(w);
            return s.ToString();
        }

        /// <summary>
        /// Parses text produced by ToXml() and uses the root element whatever its name;
        /// accessModifier gets "public" as its default, and customFunction and description get an
        /// empty string.
        /// </summary>
        public static TableDefinition Create(string xml)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // A null XmlResolver stops LoadXml from resolving external DTDs or entities referenced
            // in the text.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(xml);
            XmlNode xmlNode = xmlDocument.DocumentElement;
            TableDefinition tableMapping = new TableDefinition(
                DesignHelper.GetXmlAttributeValue(xmlNode, "name"),
                DesignHelper.GetXmlAttributeValue(xmlNode, "className"),
                DesignHelper.GetXmlAttributeValue(xmlNode, "accessModifier", "public"),
                DesignHelper.GetXmlAttributeValue(xmlNode, "customFunction", string.Empty),
                DesignHelper.GetXmlAttributeValue(xmlNode, "description", string.Empty));
            // Columns are added in document order, the order in which ToCSharp and ToVisualBasic
            // later emit their members.
            foreach (XmlNode fieldNode in xmlNode.SelectNodes("fields/field"))
            {
                tableMapping.Fields.Add(TableFieldDefinition.Create(fieldNode));
            }
            return tableMapping;
        }

        #endregion

    }
    #endregion

    #region TableFieldDefinition
    /// <summary>
    /// This entity represents a field of a SAP table, its data type and the class member it is mapped to.
    /// </summary>
    public class TableFieldDefinition
    {
        #region Fields

        public string Name;
        /// <summary>
        /// MemberName is the generated property name; both generators compare it with Name to
        /// decide whether to add an ERPColumn attribute.
        /// </summary>
        public string MemberName;
        public string DataType;
        /// <summary>
        /// Boolean text read with Convert.ToBoolean during generation; only selected columns become
        /// members.
        /// </summary>
        public string Selected;
        public string Description;

        #endregion

        #region Constructor

        public TableFieldDefinition() : base() { }

        /// <summary>
        /// Passes memberName through DesignHelper.ConvertNameToValidIdentifier so the stored value
        /// can serve as a generated identifier, while Name keeps the raw field name.
        /// </summary>
        public TableFieldDefinition(string name, string memberName, string dataType, string selected, string description) :
            this()
        {
            this.Name = name;
            this.MemberName = DesignHelper.ConvertNameToValidIdentifier(memberName);
            this.DataType = dataType;
            this.Selected = selected;
            this.Description = description;
        }

        #endregion

        #region XML + Create

        /// <summary>
        /// Writes a single field element with no children; description passes through
        /// DesignHelper.EncodeXml.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("field");
            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("memberName", this.MemberName);
            writer.WriteAttributeString("dataType", this.DataType);
            writer.WriteAttributeString("selected", this.Selected);
            writer.WriteAttributeString("description", DesignHelper.EncodeXml(this.Description));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Takes memberName as stored, without the identifier conversion the constructor applies;
        /// the other attributes get null as their default, and a null Selected counts as false
        /// during generation.
        /// </summary>
        public static TableFieldDefinition Create(XmlNode node)
        {
            TableFieldDefinition field = new TableFieldDefinition();
            field.Name = DesignHelper.GetXmlAttributeValue(node, "name");
            field.MemberName = DesignHelper.GetXmlAttributeValue(node, "memberName", null);
            field.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", null);
            field.Selected = DesignHelper.GetXmlAttributeValue(node, "selected", null);
            field.Description = DesignHelper.GetXmlAttributeValue(node, "description", null);
            return field;
        }

        #endregion

    }
    #endregion
}
