/*
 * Models a table query activity: a table name plus paging, selected field names, a where clause
 * with named parameters, field definitions and input/output mappings. Besides cloning, validation,
 * change tracking and XML round-tripping, it answers whether a parameter, variable or custom type
 * property is referenced by its where clause parameters, mappings or setters. GenerateSourceCodes
 * emits C# that fills an ExecuteTableQuerySettings object and calls client.ExecuteTableQuery. It
 * then assigns each output mapping, either directly from a parsed expression or, for collection
 * types with setters, by looping over the result rows and building one item per row. The private
 * helpers serve that row loop: they pick fields and properties, build the expression context,
 * declare row field locals and join the generated parts.
 */
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using WebServiceDesigner.Activities;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	[ActivityVisualElement("TableActivity")]
	[DebuggerDisplay("Name = {Name}")]
	internal class TableActivityInfo: ActivityInfo
	{
		#region Fields
		private string _name;
		private string _customFunction;
		/// <summary>
		/// Values of zero or less are not written into the generated settings, so zero leaves the
		/// setting unassigned.
		/// </summary>
		private int _rowSkip;
		private int _rowCount;
		/// <summary>
		/// Comma-separated field names; blank or "*" selects all fields, and the constructor, the
		/// XML writer and the XML reader all fall back to "*".
		/// </summary>
		private string _selectedFields;
		private FieldInfoCollection _fields;
		/// <summary>
		/// Parameter names inside this text are replaced by string.Format placeholders during
		/// generation.
		/// </summary>
		private string _whereClause;
		private string _orderClause;
		private TableWhereClauseParameterInfoCollection _whereClauseParameters;
		private MappingInfoCollection _mappings;
		#endregion

		#region Properties
		public string Name
		{
			get { return _name; }
			set { SetProperty(value, ref _name, "Name"); }
		}
		public string CustomFunction
		{
			get { return _customFunction; }
			set { SetProperty(value, ref _customFunction, "CustomFunction"); }
		}
		public int RowSkip
		{
			get { return _rowSkip; }
			set { SetProperty(value, ref _rowSkip, "RowSkip"); }
		}
		public int RowCount
		{
			get { return _rowCount; }
			set { SetProperty(value, ref _rowCount, "RowCount"); }
		}
		public string SelectedFields
		{
			get { return _selectedFields; }
			set { SetProperty(value, ref _selectedFields, "SelectedFields"); }
		}
		public FieldInfoCollection Fields
		{
			get { return _fields; }
			set { SetProperty(value, ref _fields, "Fields", true); }
		}
		public string WhereClause
		{
			get { return _whereClause; }
			set { SetProperty(value, ref _whereClause, "WhereClause"); }
		}
		public string OrderClause
		{
			get { return _orderClause; }
			set { SetProperty(value, ref _orderClause, "OrderClause"); }
		}
		public TableWhereClauseParameterInfoCollection WhereClauseParameters
		{
			get { return _whereClauseParameters; }
			set { SetProperty(value, ref _whereClauseParameters, "WhereClauseParameters", true); }
		}
		public MappingInfoCollection Mappings
		{
			get { return _mappings; }
			set { SetProperty(value, ref _mappings, "Mappings", true); }
		}

		public bool HasMappings
		{
			// True only for a non-null, non-empty collection.
			get { return (Mappings != null) && (Mappings.Count > 0); }
		}

		public override bool HasChanges
		{
			get
			{
				// Any change inside the fields, the where clause parameters or the mappings marks
				// the activity as changed; null collections count as unchanged.
				return (base.HasChanges ||
					((Fields != null) && Fields.HasChanges) ||
					((WhereClauseParameters != null) && WhereClauseParameters.HasChanges) ||
					((Mappings != null) && Mappings.HasChanges));
			}
		}
		#endregion

		#region Constructors
		public TableActivityInfo(): base("Table", "EXECUTE TABLE")
		{
			// Collections start empty rather than null, so the methods that iterate them directly
			// work on a new instance.
			this.SelectedFields = "*";
			this.Fields = new FieldInfoCollection();
			this.WhereClauseParameters = new TableWhereClauseParameterInfoCollection();
			this.Mappings = new MappingInfoCollection();
			// Reset last so these defaults are not reported as user changes.
			this.SetUnchanged();
		}
		#endregion

		#region Methods
		public override void SetUnchanged()
		{
			this.Fields.SetUnchanged();
			this.WhereClauseParameters.SetUnchanged();
			this.Mappings.SetUnchanged();
			this.HasChangesInternal = false;
		}

		protected override void CloneInternal(ActivityInfo activity)
		{
			(activity as TableActivityInfo).Name = this.Name;
			(activity as TableActivityInfo).CustomFunction = this.CustomFunction;
			(activity as TableActivityInfo).RowSkip = this.RowSkip;
			(activity as TableActivityInfo).RowCount = this.RowCount;
			(activity as TableActivityInfo).SelectedFields = this.SelectedFields;
			(activity as TableActivityInfo).Fields = this.Fields.Clone() as FieldInfoCollection;
			(activity as TableActivityInfo).WhereClause = this.WhereClause;
			(activity as TableActivityInfo).OrderClause = this.OrderClause;
			(activity as TableActivityInfo).WhereClauseParameters = this.WhereClauseParameters.Clone() as TableWhereClauseParameterInfoCollection;
			(activity as TableActivityInfo).Mappings = this.Mappings.Clone() as MappingInfoCollection;
		}

		protected override void ValidateInternal(ValidationInfoCollection messages)
		{
			var operation = ObjectContext.Get<WebServiceOperationInfo>();

			// Only the name is required; the collections validate their own items.
			if (this.Name.IsNullOrWhiteSpace())
				messages.AddError("Table name must be defined for operation '{0}'.", operation.Name);
			if (this.Fields != null)
				this.Fields.Validate(messages);
			if (this.WhereClauseParameters != null)
				this.WhereClauseParameters.Validate(messages);
			if (this.Mappings != null)
				this.Mappings.Validate(messages);
		}
		protected override void ToXmlInternal(XmlTextWriter writer)
		{
			writer.WriteStartElement("Table");
			writer.WriteAttributeString("Name", this.Name);
			writer.WriteAttributeString("CustomFunction", this.CustomFunction);
			writer.WriteAttributeString("RowSkip", this.RowSkip.ToString());
			writer.WriteAttributeString("RowCount", this.RowCount.ToString());
			// A null selection is written as "*", the same default the reader applies.
			writer.WriteAttributeString("SelectedFields", this.SelectedFields ?? "*");
			writer.WriteAttributeString("WhereClause", this.WhereClause);
			writer.WriteAttributeString("OrderClause", this.OrderClause);
			// Empty collections are not written; the reader copes because SelectNodes then finds
			// no nodes.
			if ((this.Fields != null) && (this.Fields.Count > 0))
				this.Fields.ToXml(writer);
			if ((this.WhereClauseParameters != null) && (this.WhereClauseParameters.Count > 0))
				this.WhereClauseParameters.ToXml(writer);
			if ((this.Mappings != null) && (this.Mappings.Count > 0))
				this.Mappings.ToXml(writer);
			writer.WriteEndElement();
		}
		protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
		{
			var tableActivity = activity as TableActivityInfo;
			var tableNode = node.SelectSingleNode("Table");

			tableActivity.Name = tableNode.GetXmlAttributeValue("Name");
			tableActivity.CustomFunction = tableNode.GetXmlAttributeValue("CustomFunction");
			// Missing numeric attributes default to 0 and a missing selection to "*", matching the
			// constructor.
			tableActivity.RowSkip = tableNode.GetXmlAttributeValueAsInteger("RowSkip", 0);
			tableActivity.RowCount = tableNode.GetXmlAttributeValueAsInteger("RowCount", 0);
			tableActivity.SelectedFields = tableNode.GetXmlAttributeValue("SelectedFields", "*");
			tableActivity.WhereClause = tableNode.GetXmlAttributeValue("WhereClause");
			tableActivity.OrderClause = tableNode.GetXmlAttributeValue("OrderClause");
			// Loaded items are added to whatever the collections already hold.
			foreach (XmlNode fieldNode in tableNode.SelectNodes("Fields/Field"))
				tableActivity.Fields.Add(FieldInfo.CreateFromXml(fieldNode));
			foreach (XmlNode whereClauseParameterNode in tableNode.SelectNodes("WhereClauseParameters/WhereClauseParameter"))
				tableActivity.WhereClauseParameters.Add(TableWhereClauseParameterInfo.CreateFromXml(whereClauseParameterNode));
			foreach (XmlNode mappingNode in tableNode.SelectNodes("Mappings/Mapping"))
				tableActivity.Mappings.Add(MappingInfo.CreateFromXml(mappingNode));
		}

		public override bool IsExpressionObjectUsed(string value)
		{
			// Where clause parameters are checked first, and blank expressions are skipped.
			foreach (var whereClauseParameter in this.WhereClauseParameters)
				if (!whereClauseParameter.Expression.IsNullOrWhiteSpace() && ExpressionHelper.IsExpressionObjectUsed(whereClauseParameter.Expression, value))
					return true;

			// An output mapping writes into a parameter or variable by name, so the value is
			// resolved to that name. A mapping also counts as using the value when its Value
			// expression or any setter value refers to it. Each mapping is tested in turn, and the
			// first hit returns true.
			var mapping = MappingItemHelper.GetItemCollectionForParametersAndVariables().GetByValue(value);
			var mappingName = (mapping == null ? string.Empty : mapping.Name);
			foreach (var map in this.Mappings)
				if ((map.Direction == MappingDirections.Output) && (map.Name == mappingName))
					return true;
				else if (!map.Value.IsNullOrWhiteSpace() && ExpressionHelper.IsExpressionObjectUsed(map.Value, value))
					return true;
				else if (map.Setters != null && map.Setters.Count > 0)
				{
					foreach (var setter in map.Setters)
						if (!setter.Value.IsNullOrWhiteSpace() && ExpressionHelper.IsExpressionObjectUsed(setter.Value, value))
							return true;
				}

			return false;
		}
		public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
		{
			// Only setter values are searched for custom type property descriptors; mapping values
			// and where clause parameters are not.
			foreach (MappingInfo mapping in Mappings)
				if (mapping.Setters != null && mapping.Setters.Count > 0)
					foreach (MappingSetterInfo setter in mapping.Setters)
						if (!setter.Value.IsNullOrWhiteSpace() && ExpressionHelper.IsExpressionObjectUsed(setter.Value, value))
							return true;
			return false;
		}
		public override void GenerateSourceCodes(SourceCode sourceCode)
		{
			var operation = ObjectContext.Get<WebServiceOperationInfo>();
			var uniqueNameCollection = ObjectContext.Get<UniqueNameCollection>();
			// Example: if GetUniqueName returned table1, the generated code uses table1_settings
			// and table1_RESULT.
			var variableName = uniqueNameCollection.GetUniqueName("table");
			var settingsVariableName = "{0}_settings".ReplaceWith(variableName);
			var resultVariableName = "{0}_RESULT".ReplaceWith(variableName);

			sourceCode.AppendLineWithIndent("var {0} = new ExecuteTableQuerySettings();", settingsVariableName);
			// RowCount 10 emits table1_settings.RowCount = 10; a zero or negative value emits
			// nothing.
			if (this.RowCount > 0)
				sourceCode.AppendLineWithIndent("{0}.RowCount = {1};", settingsVariableName, this.RowCount);
			if (this.RowSkip > 0)
				sourceCode.AppendLineWithIndent("{0}.RowSkip = {1};", settingsVariableName, this.RowSkip);
			if (!this.CustomFunction.IsNullOrWhiteSpace())
				sourceCode.AppendLineWithIndent("{0}.CustomFunction = \"{1}\";", settingsVariableName, this.CustomFunction);
			// "*" or blank adds no Fields entries. "A,,B" gives A and B because empty entries are
			// dropped, while spaces around names are kept.
			var names = string.IsNullOrWhiteSpace(this.SelectedFields) || (this.SelectedFields == "*") ? new List<string>() : new List<string>(this.SelectedFields.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
			foreach (var name in names)
				sourceCode.AppendLineWithIndent("{0}.Fields.Add(\"{1}\");", settingsVariableName, name);
			if (!this.WhereClause.IsNullOrWhiteSpace())
			{
				// Literal braces are doubled before the placeholders are inserted. string.Format
				// in the generated code then prints them unchanged, and the inserted placeholders
				// are not doubled.
				var whereClause = this.WhereClause.Replace("{", "{{").Replace("}", "}}");
				var parameters = new StringBuilder();
				var whereExpressionObjects = MappingItemHelper.GetItemCollectionForParametersAndVariables();
				var index = 0;
				foreach (var whereClauseParameter in this.WhereClauseParameters)
				{
					// Each parameter name is replaced by its index placeholder, and its expression
					// is appended in the same pass, so placeholder n matches the nth argument. For
					// example, WHERE Id = @id with parameter @id becomes WHERE Id = {0}, and the
					// arguments become ", " followed by the parsed expression.
					whereClause = whereClause.Replace(whereClauseParameter.Name, "{{{0}}}".ReplaceWith(index++));
					var expression = ExpressionHelper.ParseValue(whereClauseParameter.Expression ?? string.Empty, whereExpressionObjects);
					parameters.AppendFormat(", {0}", expression);
				}
				// Backslashes are escaped first so that the later escapes for quotes, CR and LF
				// are not doubled, which yields a valid C# string literal.
				sourceCode.AppendLineWithIndent("{0}.WhereClause = string.Format(\"{1}\"{2});", settingsVariableName, whereClause.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n"), parameters);
			}
			sourceCode.AppendLine();
			sourceCode.AppendLineWithIndent("var {0} = client.ExecuteTableQuery(\"{1}\", {2});", resultVariableName, this.Name, settingsVariableName);
			sourceCode.AppendLine();

			// Records the index locals already declared during this call, so a second mapping over
			// the same table reassigns them instead of declaring them again, which would not
			// compile.
			var initializedLoopVariableNames = new List<string>();
			// Unlike the where clause context, this context also includes the table parameters of
			// this activity.
			var contextExpressionObjects = MappingItemHelper.GetItemCollectionForParametersAndVariablesAndTableParameters(this);
			var contextExpressionObjectsUsed = new MappingItemCollection();
			// Only output mappings produce code here.
			var mappingInfos = this.Mappings.Output.ToList();
			var newContextExpressionObjectsUsed = new MappingItemCollection();
			if (mappingInfos.Count > 0)
			{
				foreach (var mappingInfo in mappingInfos)
				{
					sourceCode.AppendLine();
					var dataType = mappingInfo.DataType.GetDataType();
					if (mappingInfo.DataType.IsBaseDataType() || (dataType.IsUserDefined && (mappingInfo.Setters.Count == 0)))
					{
						// For Default and User Defined DataTypes with no Setters, mapping to the DataTypes
						var value = ExpressionHelper.ParseValue(mappingInfo.Value ?? string.Empty, contextExpressionObjects, newContextExpressionObjectsUsed, variableName);
						sourceCode.AppendLineWithIndent("{0} = {1};", mappingInfo.NameAsIdentifier, value);
					}
					else
					{
						// For User Defined DataTypes with Setters, mapping with Complex Type
						var item = contextExpressionObjects.GetByValue(mappingInfo.Value);
						// For a type with setters, Value must name a context object; code is
						// produced only when that object has type "Table" and the target type is a
						// collection.
						if (item != null)
							if (item.Type == "Table")
							{
								newContextExpressionObjectsUsed.AddIfNameNotExists(item);
								if (dataType.IsCollection)
								{
									sourceCode.AppendLineWithIndent("{0} = new {1}();", mappingInfo.NameAsIdentifier, dataType.CSharpTypeName);
									sourceCode.AppendLine();
									var tableName = "{0}_{1}".ReplaceWith(variableName, item.NameAsIdentifier);
									// Example: table1 and an item named Orders give table1_Orders.
									// A user-defined type Order then gives table1_Orders_Order,
									// while a built-in type named X Y gives
									// table1_Orders_Item_OfType_X_Y.
									var itemName = "{0}_{1}".ReplaceWith(tableName, dataType.IsUserDefined ? dataType.Name : "Item_OfType_" + dataType.Name.Replace(" ", "_"));
									var indexVariable = "{0}_Index".ReplaceWith(tableName);
									var isEvenIndexVariable = "{0}_IsEvenIndex".ReplaceWith(tableName);
									// Each index local is declared with var the first time and
									// reset by plain assignment afterwards.
									if (initializedLoopVariableNames.Contains(indexVariable))
										sourceCode.AppendLineWithIndent("{0} = 0;", indexVariable);
									else
									{
										sourceCode.AppendLineWithIndent("var {0} = 0;", indexVariable);
										initializedLoopVariableNames.Add(indexVariable);
									}
									if (initializedLoopVariableNames.Contains(isEvenIndexVariable))
										sourceCode.AppendLineWithIndent("{0} = true;", isEvenIndexVariable);
									else
									{
										sourceCode.AppendLineWithIndent("var {0} = true;", isEvenIndexVariable);
										initializedLoopVariableNames.Add(isEvenIndexVariable);
									}
									sourceCode.AppendLine();
									using (sourceCode.AppendLineWithIndent("foreach(DataRow row in {0}.Rows)", tableName).AppendBracketOpen())
									{
										// User-defined items start as new instances; built-in
										// types start at the C# default value of the type that
										// DataTypeHelper returns.
										if (dataType.IsUserDefined)
										{
											sourceCode.AppendLineWithIndent("var {0} = new {1}();", itemName, dataType.Name);
											sourceCode.AppendLine();
										}
										else
										{
											var dataTypeCSharp = DataTypeHelper.GetDataType(dataType.Name);
											sourceCode.AppendLineWithIndent("{0} {1} = {2};", dataTypeCSharp.CSharpTypeName, itemName, dataTypeCSharp.CSharpDefaultValue);
											sourceCode.AppendLine();
										}
										var itemFields = this.GetFields(item);
										var properties = this.GetProperties(dataType);
										// The row context adds the table's fields, the type's
										// property descriptors and, because the type is a
										// collection here, the loop items.
										var rowContextExpressionObjects = this.GetContextExpressionObjects(contextExpressionObjects, itemFields, properties, dataType.IsCollection);
										var rowContextExpressionObjectsUsed = new MappingItemCollection();
										// Setter assignments go to part 2 first. Part 1 receives
										// field declarations only after every setter has been
										// parsed with rowContextExpressionObjectsUsed, and the
										// merge then places part 1 above part 2, so the locals are
										// declared before they are used.
										var sourceCodePart1 = sourceCode.CreateEmptyCopy();
										var sourceCodePart2 = sourceCode.CreateEmptyCopy();
										foreach (var setter in mappingInfo.Setters)
										{
											var value = ExpressionHelper.ParseValue(setter.Value, rowContextExpressionObjects, rowContextExpressionObjectsUsed, variableName, tableName, itemName, tableName);
											if (dataType.IsUserDefined)
												sourceCodePart2.AppendLineWithIndent("{0}.{1} = {2};", itemName, setter.Name, value);
											else
												sourceCodePart2.AppendLineWithIndent("{0} = {1};", itemName, value);
										}
										this.GenerateContextFields(rowContextExpressionObjects, rowContextExpressionObjectsUsed, newContextExpressionObjectsUsed, sourceCodePart1, tableName, "row");
										this.MergeSourceCodeParts(sourceCode, sourceCodePart1, sourceCodePart2);
										// Each row's item is added to the target collection, then
										// the index advances and IsEvenIndex is recomputed: true
										// for row 0, false after the first row (index 1), and true
										// again after the second.
										sourceCode.AppendLineWithIndent("{0}.Add({1});", mappingInfo.NameAsIdentifier, itemName);
										sourceCode.AppendLine();
										sourceCode.AppendLineWithIndent("{0}_Index++;", tableName);
										sourceCode.AppendLineWithIndent("{0}_IsEvenIndex = (({0}_Index % 2) == 0);", tableName);

									}
								}
							}
					}
				}
			}
		}

		private FieldInfoCollection GetFields(MappingItem item)
		{
			// The caller reaches this only with an item of type "Table", whose fields are this
			// activity's Fields; any other type throws.
			if (item.Type == "Table")
				return this.Fields;
			else
				throw new InvalidOperationException("Item type '{0}' is not valid.".ReplaceWith(item.Type));
		}
		private PropertyDescriptorInfoCollection GetProperties(DataType dataType)
		{
			// User-defined types take their property descriptors from the custom data type of that
			// name in the WebServiceInfo from ObjectContext; other types get an empty collection.
			if (dataType.IsUserDefined)
			{
				var package = ObjectContext.Get<WebServiceInfo>();
				return package.CustomDataTypes[dataType.Name].PropertyDescriptors;
			}
			else
				return new PropertyDescriptorInfoCollection();
		}
		private MappingItemCollection GetContextExpressionObjects(MappingItemCollection mainExpressionObjects, IEnumerable<FieldInfo> fields, IEnumerable<PropertyDescriptorInfo> properties, bool addLoopVariables)
		{
			// Union drops items equal to earlier ones, so on duplicates the order of precedence is
			// the main objects, then fields, then property descriptors and, when requested, loop
			// items.
			if (addLoopVariables)
				return new MappingItemCollection(mainExpressionObjects.Union(MappingItemHelper.GetItemCollectionForFields(fields, true))
					.Union(MappingItemHelper.GetItemCollectionForPropertyDescriptors(properties).Union(MappingItemHelper.GetItemCollectionForLoop())));
			else
				return new MappingItemCollection(mainExpressionObjects.Union(MappingItemHelper.GetItemCollectionForFields(fields, true))
					.Union(MappingItemHelper.GetItemCollectionForPropertyDescriptors(properties)));
		}
		private void GenerateContextFields(MappingItemCollection contextExpressionObjects, MappingItemCollection contextExpressionObjectsUsed, MappingItemCollection itemsUsed, SourceCode sourceCode, string itemName, string sourceName)
		{
			var package = ObjectContext.Get<PackageInfo>();
			// Only used items of type "Field" produce a local, named from the given prefix and the
			// field; for example, table1_Orders_Amount is read from row["Amount"] in the generated
			// loop.
			foreach (var mappingItem in contextExpressionObjectsUsed)
				if (mappingItem.Type == "Field")
				{
					var variableName = "{0}_{1}".ReplaceWith(itemName, mappingItem.NameAsIdentifier);
					var field = this.Fields[mappingItem.Name];
					var dataType = mappingItem.DataType.GetDataType();
					// String columns are cast directly; other types pass through
					// ECSUtility.ConvertValue with the target type before the cast.
					if (dataType.Name == "String")
						sourceCode.AppendLineWithIndent("var {0} = ({1}){2}[\"{3}\"];", variableName, dataType.CSharpTypeName, sourceName, mappingItem.Name);
					else
						sourceCode.AppendLineWithIndent("var {0} = ({1})ECSUtility.ConvertValue({2}[\"{3}\"], typeof({1}));", variableName, dataType.CSharpTypeName, sourceName, mappingItem.Name);
				}
		}
		private void MergeSourceCodeParts(SourceCode sourceCode, SourceCode sourceCodePart1, SourceCode sourceCodePart2 = null)
		{
			// Trailing empty lines of the target and leading ones of each part are stripped, then
			// one AppendLine separates the sections. The joined code therefore has a single
			// separator line between sections, whatever blank lines the parts carried.
			sourceCode.RemoveEmptyLinesAtEnd().AppendLine();
			sourceCode.AppendLine(sourceCodePart1.RemoveEmptyLinesAtStart().ToString());
			sourceCode.RemoveEmptyLinesAtEnd().AppendLine();
			if (sourceCodePart2 != null)
			{
				sourceCode.AppendLine(sourceCodePart2.RemoveEmptyLinesAtStart().ToString());
				sourceCode.RemoveEmptyLinesAtEnd().AppendLine();
			}
		}
		#endregion
	}
}
