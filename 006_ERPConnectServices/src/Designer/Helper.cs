/*
 * Holds the designer's parameter descriptions (import, export, changing and table parameters) and
 * the table definitions, and converts each of them to and from XML. Each type has a ToXml that
 * writes one element to a caller-owned XmlTextWriter and a static Create that rebuilds an instance
 * from an XmlNode. Both directions use the same attribute names, so each type reads back what it
 * wrote. Nested structures are stored as "fields/field" children: the parameter types hold
 * StructureFieldDefinition lists, and those lists may nest further. TableDefinition also generates
 * C# or Visual Basic source: a partial class with one property per selected column, plus a query
 * property that returns that class's rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Describes one import parameter. Every value, flags included, is kept as a string exactly as
    /// it appears in the XML attributes.
    /// </summary>
    public class ImportDefinition
    {
        public String Name;
        public String DataType;
        public String Returned;
        public String Passed;
        public String Variable;
        public String StructureName;
        public String FixedLength;
        public String ABAPStructureName;

		/// <summary>
		/// The list is created when the object is, so Create and ToXml can use it without a null
		/// check; an empty list still produces an empty fields element.
		/// </summary>
		public List<StructureFieldDefinition>	StructureFields = new List<StructureFieldDefinition>();
		
        public ImportDefinition()
        {
        }

		/// <summary>
		/// Sets ABAPStructureName to empty, which ToXml then leaves out. The parameterless
		/// constructor leaves it null, and ToXml also skips null through IsNullOrEmpty.
		/// </summary>
		public ImportDefinition(String name, String dataType,  String returned, String passed, String variable, String structureName, String fixedLength)
		{
			Name = name;
			DataType = dataType;
			Returned = returned;
			Passed = passed;
			Variable = variable;
			StructureName = structureName;
			FixedLength = fixedLength;
			ABAPStructureName = string.Empty;
		}

		/// <summary>
		/// Writes name, dataType, returned and passed on every call; the later optional attributes
		/// are written only when they hold text. For example, Variable "" and StructureName "ADDR"
		/// produce structureName="ADDR" and no variable attribute.
		/// </summary>
		public void ToXml(XmlTextWriter writer) 
		{
			writer.WriteStartElement("import");
				writer.WriteAttributeString("name", Name);
                writer.WriteAttributeString("dataType", DataType);
				writer.WriteAttributeString("returned", Returned);
                writer.WriteAttributeString("passed", Passed);
                if (!String.IsNullOrEmpty(Variable)) writer.WriteAttributeString("variable", Variable);
                if (!String.IsNullOrEmpty(StructureName)) writer.WriteAttributeString("structureName", StructureName);
                if (!String.IsNullOrEmpty(FixedLength)) writer.WriteAttributeString("fixedLength", FixedLength);
                if (!String.IsNullOrEmpty(ABAPStructureName)) writer.WriteAttributeString("abapStructureName", ABAPStructureName);
							// The fields wrapper is written even when StructureFields is empty.
							// Create reads "fields/field", so an empty wrapper loads back as an
							// empty list.
							writer.WriteStartElement("fields");
						foreach(StructureFieldDefinition field in StructureFields)
                            field.ToXml(writer);
							writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Every attribute read except name supplies a fallback third argument; for example,
        /// dataType falls back to "String" and returned falls back to "False".
        /// </summary>
        public static ImportDefinition Create(XmlNode node)
        {
		    ImportDefinition import = new ImportDefinition();

            import.Name = DesignHelper.GetXmlAttributeValue(node,  "name");
            import.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", "String");
            import.Returned = DesignHelper.GetXmlAttributeValue(node, "returned", "False");
            import.Passed = DesignHelper.GetXmlAttributeValue(node, "passed", "False");
            import.Variable = DesignHelper.GetXmlAttributeValue(node, "variable", String.Empty);
            import.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", String.Empty);
            import.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", String.Empty);
            import.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", String.Empty);

	        // The XPath is relative to this import node, so only its own direct fields/field
	        // children are loaded, in document order; deeper levels are loaded by
	        // StructureFieldDefinition.Create.
	        foreach (XmlNode fieldNode in node.SelectNodes("fields/field"))
		        import.StructureFields.Add(StructureFieldDefinition.Create(fieldNode));

            return import;
        }
    }

    /// <summary>
    /// Describes one export parameter. Unlike the import, it has a Value and no Returned flag.
    /// </summary>
    public class ExportDefinition
    {
        public String Name;
        public String DataType;
        public String Passed;
        public String Variable;
        public String Value;
        public String StructureName;
        public String FixedLength;
        public String ABAPStructureName;

        public List<StructureFieldDefinition>	StructureFields = new List<StructureFieldDefinition>();
		
        public ExportDefinition()
        {
        }

        public ExportDefinition(String name, String dataType, String passed, String variable, String value, String structureName, String fixedLength)
        {
			Name = name;
			DataType = dataType;
			Passed = passed;
			Variable = variable;
			Value = value;
			StructureName = structureName;
			FixedLength = fixedLength;
			ABAPStructureName = string.Empty;
        }

        public void ToXml(XmlTextWriter writer) 
		{
			writer.WriteStartElement("export");
				writer.WriteAttributeString("name", Name);
                writer.WriteAttributeString("dataType", DataType);
                writer.WriteAttributeString("passed", Passed);
                // Variable and Value are written on every call, unlike the optional attributes
                // below. Create reads them with a null fallback.
                writer.WriteAttributeString("variable", Variable);
                writer.WriteAttributeString("value", Value);
                if (!String.IsNullOrEmpty(StructureName)) writer.WriteAttributeString("structureName", StructureName);
                if (!String.IsNullOrEmpty(FixedLength)) writer.WriteAttributeString("fixedLength", FixedLength);
                if (!String.IsNullOrEmpty(ABAPStructureName)) writer.WriteAttributeString("abapStructureName", ABAPStructureName);
							writer.WriteStartElement("fields");
						foreach(StructureFieldDefinition field in StructureFields)
							field.ToXml(writer);
							writer.WriteEndElement();
            writer.WriteEndElement();
        }		
		
        /// <summary>
        /// Mirrors ToXml: missing structureName, fixedLength and abapStructureName become empty
        /// strings, and empty strings are dropped again on the next save.
        /// </summary>
        public static ExportDefinition Create(XmlNode node)
        {
		    ExportDefinition export = new ExportDefinition();

            export.Name = DesignHelper.GetXmlAttributeValue(node,  "name");
            export.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", "String");
            export.Passed = DesignHelper.GetXmlAttributeValue(node, "passed", "False");
            export.Variable = DesignHelper.GetXmlAttributeValue(node, "variable", null);
            export.Value = DesignHelper.GetXmlAttributeValue(node, "value", null);
            export.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", String.Empty);
            export.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", String.Empty);
            export.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", String.Empty);

	        foreach (XmlNode fieldNode in node.SelectNodes("fields/field"))
		        export.StructureFields.Add(StructureFieldDefinition.Create(fieldNode));

            return export;
        }
    }

	/// <summary>
	/// Describes one changing parameter. It has no Returned flag, and StructureName is written on
	/// every save rather than only when set.
	/// </summary>
	public class ChangingDefinition
	{
		public String Name;
		public String DataType;
		public String Passed;
		public String Variable;
		public String StructureName;
        public String FixedLength;
        public String ABAPStructureName;

        public List<StructureFieldDefinition>	StructureFields = new List<StructureFieldDefinition>();

		public ChangingDefinition()
		{
		}

		/// <summary>
		/// This constructor takes no fixed length, so FixedLength starts empty and is not written
		/// until a caller assigns it.
		/// </summary>
		public ChangingDefinition(String name, String dataType, String passed, String variable, String structureName)
		{
			Name = name;
			DataType = dataType;
			Passed = passed;
			Variable = variable;
			StructureName = structureName;
            FixedLength = String.Empty;
            ABAPStructureName = String.Empty;
		}

		public void ToXml(XmlTextWriter writer) 
		{
			writer.WriteStartElement("changing");
				writer.WriteAttributeString("name", Name);
				// DataType, Variable and StructureName are always written, even when they are null.
				// Create can leave DataType and Variable null when the XML lacks them; such values
				// are saved as empty attributes.
				writer.WriteAttributeString("dataType", DataType);
                writer.WriteAttributeString("passed", Passed);
                writer.WriteAttributeString("variable", Variable);
                writer.WriteAttributeString("structureName", StructureName);
                if (!String.IsNullOrEmpty(FixedLength)) writer.WriteAttributeString("fixedLength", FixedLength);
                if (!String.IsNullOrEmpty(ABAPStructureName)) writer.WriteAttributeString("abapStructureName", ABAPStructureName);
							writer.WriteStartElement("fields");
						foreach(StructureFieldDefinition field in StructureFields)
                            field.ToXml(writer);
							writer.WriteEndElement();
            writer.WriteEndElement();
        }

		/// <summary>
		/// Passed falls back to "False", while Variable and DataType fall back to null. The read
		/// order differs from the field order, but each read is independent.
		/// </summary>
		public static ChangingDefinition Create(XmlNode node)
		{
			ChangingDefinition changing = new ChangingDefinition();

            changing.Name = DesignHelper.GetXmlAttributeValue(node, "name");
            changing.Passed = DesignHelper.GetXmlAttributeValue(node, "passed", "False");
            changing.Variable = DesignHelper.GetXmlAttributeValue(node, "variable", null);
            changing.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", null);
            changing.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", String.Empty);
            changing.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", String.Empty);
            changing.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", String.Empty);

			foreach (XmlNode fieldNode in node.SelectNodes("fields/field")) 
				changing.StructureFields.Add(StructureFieldDefinition.Create(fieldNode));
			return changing;
		}
	}

    /// <summary>
    /// Describes one table parameter. It has no DataType; TableName is stored alongside the
    /// optional StructureName.
    /// </summary>
    public class FTableDefinition
    {
        public String Name;
        public String Returned;
        public String Passed;
        public String Variable;
        public String TableName;
        public String StructureName;
        public String FixedLength;
        public String ABAPStructureName;

        public List<StructureFieldDefinition>	StructureFields = new List<StructureFieldDefinition>();

        public FTableDefinition()
        {
        }

        public FTableDefinition(String name, String returned, String passed, String variable, String tableName, String structureName, String fixedLength)
        {
			Name = name;
			Returned = returned;
			Passed = passed;
			Variable = variable;
			TableName = tableName;
			StructureName = structureName;
			FixedLength = fixedLength;
			ABAPStructureName = string.Empty;
        }

        public void ToXml(XmlTextWriter writer) 
		{
			// This element is also named "table", like TableDefinition's. The two are told apart
			// only by where they appear in the document that contains them.
			writer.WriteStartElement("table");
				writer.WriteAttributeString("name",  Name);
                writer.WriteAttributeString("returned", Returned);
                writer.WriteAttributeString("passed", Passed);
                writer.WriteAttributeString("variable",  Variable);
                writer.WriteAttributeString("tableName",  TableName);
                if (!String.IsNullOrEmpty(StructureName)) writer.WriteAttributeString("structureName", StructureName);
                if (!String.IsNullOrEmpty(FixedLength)) writer.WriteAttributeString("fixedLength", FixedLength);
                if (!String.IsNullOrEmpty(ABAPStructureName)) writer.WriteAttributeString("abapStructureName", ABAPStructureName);
							writer.WriteStartElement("fields");
						foreach(StructureFieldDefinition field in StructureFields)
							field.ToXml(writer);
							writer.WriteEndElement();
            writer.WriteEndElement();
        }	
		
        /// <summary>
        /// Returned and Passed fall back to "False"; Variable and TableName fall back to null.
        /// StructureFields is filled from the node's own fields/field children.
        /// </summary>
        public static FTableDefinition Create(XmlNode node)
        {
		    FTableDefinition table = new FTableDefinition();
		
            table.Name = DesignHelper.GetXmlAttributeValue(node,  "name");
            table.Returned = DesignHelper.GetXmlAttributeValue(node, "returned", "False");
            table.Passed = DesignHelper.GetXmlAttributeValue(node, "passed", "False");
            table.Variable = DesignHelper.GetXmlAttributeValue(node, "variable", null);
            table.TableName = DesignHelper.GetXmlAttributeValue(node, "tableName", null);
            table.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", String.Empty);
            table.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", String.Empty);
            table.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", String.Empty);

	        foreach (XmlNode fieldNode in node.SelectNodes("fields/field"))
		        table.StructureFields.Add(StructureFieldDefinition.Create(fieldNode));

            return table;
        }
    }

    /// <summary>
    /// Shows a field's Name, Property and DataType in the debugger's variable window, in place of
    /// the type name.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Name = {Name}, Property = {Property}, DataType = {DataType}")]
    public class StructureFieldDefinition
    {
        public String Name;
        public String Skip;
        public String Property;
        public String DataType;
        public String RFCType;
        public String Length;
        public String Decimals;
        public String Offset;
        public String StructureName;
        public String FixedLength;
        public String ABAPStructureName;

		/// <summary>
		/// Holds the nested fields when this field is itself a structure. Each entry can hold
		/// further entries, so the tree can be any depth.
		/// </summary>
		public List<StructureFieldDefinition>	StructureFields;
		
		/// <summary>
		/// Starts with an empty StructureName and an empty list. The other constructor chains here,
		/// so every instance built through a constructor has a list.
		/// </summary>
		public StructureFieldDefinition()
        {
			StructureName = String.Empty;
			StructureFields = new List<StructureFieldDefinition>();
        }

        /// <summary>
        /// Calls this() first, so StructureName and StructureFields are set before the named values
        /// are copied. FixedLength and ABAPStructureName start empty.
        /// </summary>
        public StructureFieldDefinition(String name, String skip, String property, String dataType, String rfcType, String length, String decimals, String offset) : this()
        {
            this.Name = name;
            this.Skip = skip;
            this.Property = property;
            this.DataType = dataType;
            this.RFCType = rfcType;
            this.Length = length;
            this.Decimals = decimals;
            this.Offset = offset;
			this.FixedLength = String.Empty;
			this.ABAPStructureName = String.Empty;
		}

        public void ToXml(XmlTextWriter writer) 
		{
			writer.WriteStartElement("field");
				writer.WriteAttributeString("name", Name);
				writer.WriteAttributeString("skip", Skip);
				writer.WriteAttributeString("property", Property);
				writer.WriteAttributeString("dataType", DataType);
				writer.WriteAttributeString("rfcType", RFCType);
				writer.WriteAttributeString("length", Length);
				writer.WriteAttributeString("decimals", Decimals);
				writer.WriteAttributeString("offset", Offset);
                if (!String.IsNullOrEmpty(StructureName)) writer.WriteAttributeString("structureName", StructureName);
                if (!String.IsNullOrEmpty(FixedLength)) writer.WriteAttributeString("fixedLength", FixedLength);
                if (!String.IsNullOrEmpty(ABAPStructureName)) writer.WriteAttributeString("abapStructureName", ABAPStructureName);
			// Unlike the parameter types, a field writes its fields wrapper only when it has
			// children, so leaf fields stay as single elements. The null check covers callers that
			// assign the public list to null.
			if(StructureFields != null && StructureFields.Count > 0)
				{
						writer.WriteStartElement("fields");
					foreach(StructureFieldDefinition field in StructureFields)
						field.ToXml(writer);
						writer.WriteEndElement();
				}
			writer.WriteEndElement();
        }	
		
        /// <summary>
        /// Fallbacks give an unspecified field a one-character CHAR string at offset 0 with no
        /// decimals; in XML those read back as length "1", decimals "0" and offset "0".
        /// </summary>
        public static StructureFieldDefinition Create(XmlNode node)
        {
		    StructureFieldDefinition field = new StructureFieldDefinition();
		
		    field.Name = DesignHelper.GetXmlAttributeValue(node,  "name");
            field.Skip = DesignHelper.GetXmlAttributeValue(node, "skip", "False");
            field.Property = DesignHelper.GetXmlAttributeValue(node, "property", null);
            field.DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", "String");
            field.RFCType = DesignHelper.GetXmlAttributeValue(node, "rfcType", "CHAR");
            field.Length = DesignHelper.GetXmlAttributeValue(node, "length", "1");
            field.Decimals = DesignHelper.GetXmlAttributeValue(node, "decimals", "0");
            field.Offset = DesignHelper.GetXmlAttributeValue(node, "offset", "0");
            field.StructureName = DesignHelper.GetXmlAttributeValue(node, "structureName", String.Empty);
            field.FixedLength = DesignHelper.GetXmlAttributeValue(node, "fixedLength", String.Empty);
            field.ABAPStructureName = DesignHelper.GetXmlAttributeValue(node, "abapStructureName", String.Empty);

	        // Calls Create recursively for each child. The recursion ends at a field with no
	        // fields/field children.
	        foreach (XmlNode fieldNode in node.SelectNodes("fields/field"))
		        field.StructureFields.Add(Create(fieldNode));

            return field;
        }
    }

    /// <summary>
    /// Describes a database table the designer maps to a generated class. It produces the class
    /// source and the query property that exposes the table's rows.
    /// </summary>
    public class TableDefinition
    {
		/// <summary>
		/// Suffix for the query property's name. It is used by GetUsedObjectNames and ToCSharp;
		/// ToVisualBasic writes "List" literally, so changing this constant does not change the
		/// Visual Basic output.
		/// </summary>
		private const String TableListExtra = "List";

        public String Name;
        public String ClassName;
        public String AccessModifier;
        public String CustomFunction;
        public String Description;
		
        public List<TableFieldDefinition> Fields = new List<TableFieldDefinition>();

        public TableDefinition()
        {
        }

		public TableDefinition(String name, String className, String accessModifier, String customFunction, string description)
        {
            Name = name;
            ClassName = className;
            AccessModifier = accessModifier;
            CustomFunction = customFunction;
            Description = description;
        }

        /// <summary>
        /// Returns a new one-item list with the table name on every call, so callers can change it
        /// freely.
        /// </summary>
        public List<String> GetUsedABAPStructureNames()
        {
            return new List<String>() { Name };
        }

        /// <summary>
        /// Returns both names this table adds to generated code. For example, ClassName "Customer"
        /// gives "Customer" and "CustomerList".
        /// </summary>
        public List<String> GetUsedObjectNames()
        {
            return new List<String>() { ClassName, ClassName + TableListExtra };
        }

        /// <summary>
        /// Builds two parts: objectsCode holds the partial class, and code holds the query
        /// property. Both are returned together when createObjectsOutsideOfContextClass is false.
        /// When it is true, the class is appended to the caller's outsideOfContextClassCode builder
        /// and only the property is returned.
        /// </summary>
        public String ToCSharp(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<String, String> generatedObjectMap, Boolean createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
        {
			StringBuilder    code = new StringBuilder();
			// When the class goes outside, this variable refers to the caller's builder itself, so
			// everything appended below is added to what the caller has already collected.
			StringBuilder    objectsCode = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : new StringBuilder();

            DesignHelper.WriteXmlCommentForCSharp(objectsCode, Description, "\t\t");

            // Chooses the ERPTable attribute form. The table name is written only when it differs
            // from the class name, and the custom function only when one is set. For example, Name
            // "KNA1", ClassName "Customer" and no function gives [ERPTable("KNA1")]. When the
            // names match and there is no function, no attribute is written.
            if (Name != ClassName && String.IsNullOrEmpty(CustomFunction))
                objectsCode.AppendFormat("\t\t[ERPTable(\"{0}\")]", Name).AppendLine();
            else if (Name != ClassName && !String.IsNullOrEmpty(CustomFunction))
                objectsCode.AppendFormat("\t\t[ERPTable(\"{0}\", CustomFunctionName = \"{1}\")]", Name, CustomFunction).AppendLine();
            else if (Name == ClassName && !String.IsNullOrEmpty(CustomFunction))
                objectsCode.AppendFormat("\t\t[ERPTable(CustomFunctionName = \"{0}\")]", CustomFunction).AppendLine();

            // C# forbids protected on a top-level type, so the modifier is dropped when the class
            // is placed outside the context class. Contains is case-sensitive and only matches a
            // capital P. In every other case the modifier is lowercased; for example, "Public"
            // becomes "public".
            if (createObjectsOutsideOfContextClass && AccessModifier.Contains("Protected"))
                objectsCode.AppendFormat("\t\tpartial class {0}", ClassName).AppendLine();
            else
                objectsCode.AppendFormat("\t\t{0} partial class {1}", AccessModifier.ToLower(), ClassName).AppendLine();

            objectsCode.AppendLine("\t\t{");

            // Counts the selected fields written so far. It is used only to put a blank line
            // between properties and not before the first one.
            int iField = 0;
            // Only fields whose Selected text converts to true become properties.
            // Convert.ToBoolean accepts "True" or "False" in any letter case, treats null as
            // false, and throws FormatException for other text.
            foreach (TableFieldDefinition field in Fields)
                if (Convert.ToBoolean(field.Selected))
                {
                    if (iField > 0)
                        objectsCode.AppendLine();
                    ++iField;

                    DesignHelper.WriteXmlCommentForCSharp(objectsCode, field.Description, "\t\t\t");

                    // The column attribute is needed only when the generated member name differs
                    // from the column name. For example, column "NAME1" with member "Name" gets
                    // [ERPColumn("NAME1")].
                    if (field.Name != field.MemberName)
                        objectsCode.AppendFormat("\t\t\t[ERPColumn(\"{0}\")]", field.Name).AppendLine();
                    // The doubled braces are format escapes. The output line is, for example,
                    // public string Name { get; set; }, with the type name taken from
                    // DesignHelper.GetTypeNameCSharp.
                    objectsCode.AppendFormat("\t\t\tpublic {0} {1} {{ get; set; }}", DesignHelper.GetTypeNameCSharp(field.DataType), field.MemberName).AppendLine();
                }

            objectsCode.AppendLine("\t\t}");

			// The blank line separates the property from the class text that comes before it in
			// the same returned string. When the class goes elsewhere, the property starts without
			// it.
			if(createObjectsOutsideOfContextClass == false)
                code.AppendLine();
            // Generates, for example, public ERPTableQuery<Customer> CustomerList with a getter
            // that returns a new query over the context object on every access.
            code.AppendFormat("\t\t{0} ERPTableQuery<{1}> {1}{2}", AccessModifier.ToLower(), ClassName, TableListExtra).AppendLine();
            code.AppendLine("\t\t{");
            code.AppendFormat("\t\t\tget {{ return new ERPTableQuery<{0}>(this); }}", ClassName).AppendLine();
            code.AppendLine("\t\t}");

			// Decides what the caller receives: the class plus the property, or only the property
			// when the class was appended to the shared builder.
			return (createObjectsOutsideOfContextClass ? String.Empty : objectsCode.ToString()) + code.ToString();
        }

        public String ToVisualBasic(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<String, String> generatedObjectMap, Boolean createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
        {
            StringBuilder    code = new StringBuilder();
			// Same split as ToCSharp: the class goes to the caller's builder or to a local one,
			// and the property goes to code.
			StringBuilder    objectsCode = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : new StringBuilder();

            // In this version, the blank line before an inline class is added at the start of
            // objectsCode, and a blank line is added before the property only when the class is
            // placed outside.
            if(createObjectsOutsideOfContextClass == false)
                objectsCode.AppendLine();
            DesignHelper.WriteXmlCommentForVisualBasic(objectsCode, Description, "\t\t");

            // Same three cases as the C# version, in Visual Basic attribute syntax: := for named
            // arguments and a trailing " _" so the attribute continues onto the class line.
            if (Name != ClassName && String.IsNullOrEmpty(CustomFunction))
                objectsCode.AppendFormat("\t\t<ERPTable(\"{0}\")> _", Name).AppendLine();
            else if (Name != ClassName && !String.IsNullOrEmpty(CustomFunction))
                objectsCode.AppendFormat("\t\t<ERPTable(\"{0}\", CustomFunctionName := \"{1}\")> _", Name, CustomFunction).AppendLine();
            else if (Name == ClassName && !String.IsNullOrEmpty(CustomFunction))
                objectsCode.AppendFormat("\t\t<ERPTable(CustomFunctionName := \"{0}\")> _", CustomFunction).AppendLine();

            // The modifier is dropped for an outside class whose AccessModifier contains
            // "Protected". Otherwise it is mapped through
            // DesignHelper.GetAccessModifierVisualBasic rather than simply lowercased.
            if (createObjectsOutsideOfContextClass && AccessModifier.Contains("Protected"))
                objectsCode.AppendFormat("\t\tPartial Class {0}", ClassName).AppendLine().AppendLine();
            else
                objectsCode.AppendFormat("\t\t{0} Partial Class {1}", DesignHelper.GetAccessModifierVisualBasic(AccessModifier), ClassName).AppendLine().AppendLine();

            // First pass: declares one private backing field per selected column. The field name
            // is the member name with an underscore in front, for example _Name.
            foreach (TableFieldDefinition field in Fields)
                if (Convert.ToBoolean(field.Selected))
                    objectsCode.AppendFormat("\t\t\tPrivate _{0} As {1}", field.MemberName, DesignHelper.GetTypeNameVisualBasic(field.DataType)).AppendLine();

            objectsCode.AppendLine();

            // Second pass, over the same selection test: writes a full Property with Get and Set
            // that reads and writes the backing field declared above.
            foreach (TableFieldDefinition field in Fields)
                if (Convert.ToBoolean(field.Selected))
                {
                    DesignHelper.WriteXmlCommentForVisualBasic(objectsCode, field.Description, "\t\t\t");

                    if (field.Name != field.MemberName)
                        objectsCode.AppendFormat("\t\t\t<ERPColumn(\"{0}\")> _", field.Name).AppendLine();
                    objectsCode.AppendFormat("\t\t\tPublic Property {0}() As {1}", field.MemberName, DesignHelper.GetTypeNameVisualBasic(field.DataType)).AppendLine();
                    objectsCode.AppendLine("\t\t\t\tGet");
                    objectsCode.AppendFormat("\t\t\t\t\tReturn _{0}", field.MemberName).AppendLine();
                    objectsCode.AppendLine("\t\t\t\tEnd Get");
                    objectsCode.AppendFormat("\t\t\t\tSet(ByVal value As {0})", DesignHelper.GetTypeNameVisualBasic(field.DataType)).AppendLine();
                    objectsCode.AppendFormat("\t\t\t\t\t_{0} = value", field.MemberName).AppendLine();
                    objectsCode.AppendLine("\t\t\t\tEnd Set");
                    objectsCode.AppendLine("\t\t\tEnd Property");
                    objectsCode.AppendLine();
                }

            objectsCode.AppendLine("\t\tEnd Class").AppendLine();

			// The blank line is added only for the outside case; for an inline class, the class
			// text already ends with a blank line after End Class.
			if(createObjectsOutsideOfContextClass)
                code.AppendLine();
            // Generates a read-only property, for example CustomerList() As ERPTableQuery(Of
            // Customer), that creates a new query over Me on every access.
            code.AppendFormat("\t\t{0} ReadOnly Property {1}List() As ERPTableQuery(Of {1})", DesignHelper.GetAccessModifierVisualBasic(AccessModifier), ClassName).AppendLine();
            code.AppendLine("\t\t\tGet");
            code.AppendFormat("\t\t\t\tReturn New ERPTableQuery(Of {0})(Me)", ClassName).AppendLine();
            code.AppendLine("\t\t\tEnd Get");
            code.AppendLine("\t\tEnd Property");

			// Returns the same combination as ToCSharp, depending on where the class was placed.
			return (createObjectsOutsideOfContextClass ? String.Empty : objectsCode.ToString()) + code.ToString();
		}

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("table");
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("className", ClassName);
            writer.WriteAttributeString("accessModifier", AccessModifier);
            writer.WriteAttributeString("customFunction", CustomFunction);
            // Description is passed through EncodeXml before it is written, and Create decodes
            // it again, so repeated save-load cycles add no further escaping.
            writer.WriteAttributeString("description", DesignHelper.EncodeXml(Description));

            writer.WriteStartElement("fields");
            foreach (TableFieldDefinition field in Fields)
                field.ToXml(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

		/// <summary>
		/// Writes this table as an indented XML fragment into an in-memory StringWriter and returns
		/// the text. Create(String) can parse that text again.
		/// </summary>
		public String ToXml()
		{
            StringWriter result = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(result);
			writer.Formatting = Formatting.Indented;
			ToXml(writer);
			return result.ToString();
		}

        /// <summary>
        /// The table element must be the document root; its attributes and its fields/field
        /// children are read from there. A missing accessModifier falls back to "public", which
        /// generation lowercases unchanged.
        /// </summary>
        public static TableDefinition Create(String xml)
        {
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);

            TableDefinition table = new TableDefinition(
				DesignHelper.GetXmlAttributeValue(document.DocumentElement, "name"),
				DesignHelper.GetXmlAttributeValue(document.DocumentElement, "className"),
				DesignHelper.GetXmlAttributeValue(document.DocumentElement, "accessModifier", "public"),
				DesignHelper.GetXmlAttributeValue(document.DocumentElement, "customFunction", String.Empty),
                DesignHelper.DecodeXml(DesignHelper.GetXmlAttributeValue(document.DocumentElement, "description", String.Empty)));

            // Columns keep document order, which sets the order of the generated properties and
            // backing fields.
            foreach (XmlNode fieldNode in document.DocumentElement.SelectNodes("fields/field"))
                table.Fields.Add(TableFieldDefinition.Create(fieldNode));

            return table;
        }
    }

    /// <summary>
    /// Describes one column of a mapped table: the column name, the generated member name, the
    /// type, the selection flag and a description.
    /// </summary>
    public class TableFieldDefinition
    {
        public String Name;
        public String MemberName;
        public String DataType;
        public String Selected;
        public String Description;

        public TableFieldDefinition()
        {
        }

        public TableFieldDefinition(String name, String memberName, String dataType, String selected, string description)
        {
            Name = name;
			// Only this constructor passes the member name through ConvertNameToValidIdentifier.
			// Create assigns the stored memberName directly, so a loaded name is used as saved.
			MemberName = DesignHelper.ConvertNameToValidIdentifier(memberName);
            DataType = dataType;
            Selected = selected;
            Description = description;
        }

        public void ToXml(XmlTextWriter writer) 
		{
			writer.WriteStartElement("field");
				writer.WriteAttributeString("name",  Name);
				writer.WriteAttributeString("memberName",  MemberName);
				writer.WriteAttributeString("dataType", DataType);
                writer.WriteAttributeString("selected", Selected);
                writer.WriteAttributeString("description", DesignHelper.EncodeXml(Description));
				writer.WriteEndElement();
        }	
		
        /// <summary>
        /// Uses the object initializer on the parameterless constructor. Values arrive as stored:
        /// the member name is not converted again, and the description is decoded to undo the
        /// encoding applied by ToXml.
        /// </summary>
        public static TableFieldDefinition Create(XmlNode node)
        {
            return new TableFieldDefinition
            {
                Name = DesignHelper.GetXmlAttributeValue(node, "name"),
                MemberName = DesignHelper.GetXmlAttributeValue(node, "memberName", null),
                DataType = DesignHelper.GetXmlAttributeValue(node, "dataType", null),
                Selected = DesignHelper.GetXmlAttributeValue(node, "selected", null),
                Description = DesignHelper.DecodeXml(DesignHelper.GetXmlAttributeValue(node, "description", null))
            };
        }
    }
}
