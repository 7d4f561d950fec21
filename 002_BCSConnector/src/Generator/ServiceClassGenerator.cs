/*
 * Generates the source text of a static service class, in C# or Visual Basic, from the class and
 * entity metadata held in a ClassInfo. CreateServiceClass picks the language. That branch walks
 * the entity's methods and appends one generated method per method type into a single
 * StringBuilder. It then appends shared helper methods, which every generated method calls, and
 * finally pastes the whole buffer into an embedded template in place of its placeholders. Each
 * generated method either reads a table through ReadTable with a built WHERE clause, or calls an
 * RFC function and maps its exports and result table. The entity's fields, identifiers and filter
 * descriptors drive each step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BCSConnector.Helper;
using BCSConnector.Objects;

namespace BCSConnector.Generator
{
	/// <summary>
	/// Holds no state beyond the two values set in the constructor, so one instance can produce
	/// output repeatedly; each call builds a fresh buffer.
	/// </summary>
	internal class ServiceClassGenerator
	{
		/// <summary>
		/// Source of the namespace, service class name, entity class name and entity metadata used
		/// in every generated line.
		/// </summary>
		public ClassInfo ClassInfo { get; private set; }
		/// <summary>
		/// Any value other than CSharp selects the Visual Basic output path.
		/// </summary>
		public CodeLanguage Language { get; private set; }
		/// <summary>
		/// Shortcut to the entity description, read throughout for fields, identifiers, object type
		/// and object name.
		/// </summary>
		public EntityInfo EntityInfo
			{ get { return this.ClassInfo.EntityInfo; } }

		/// <summary>
		/// Manifest resource names of the embedded template files; they must match the embedded
		/// resource names exactly, or the template stream cannot be found.
		/// </summary>
		public static class ResourceKeys
		{
			public const string ServiceClassCSharpFile = "BCSConnector.Resources.Templates.ServiceClassCSharpFile.txt";
			public const string ServiceClassVisualBasicFile = "BCSConnector.Resources.Templates.ServiceClassVisualBasicFile.txt";
		}

		/// <summary>
		/// Only classInfo is checked; the language value is not validated and falls through to
		/// Visual Basic if it is not CSharp.
		/// </summary>
		public ServiceClassGenerator(ClassInfo classInfo, CodeLanguage language)
		{
			if (classInfo == null)
				throw new ArgumentNullException("classInfo");

			this.ClassInfo = classInfo;
			this.Language = language;
		}

		/// <summary>
		/// Returns the complete generated file as one string. Nothing is written to disk here.
		/// </summary>
		public string CreateServiceClass()
		{
			if (Language == CodeLanguage.CSharp)
				return CreateServiceClassCSharp();
			else
				return CreateServiceClassVisualBasic();
		}

		/// <summary>
		/// The order matters: all entity methods are emitted first, then the shared helpers they
		/// call, and only then is the combined text substituted into the template as the method
		/// body.
		/// </summary>
		private string CreateServiceClassCSharp()
		{
			StringBuilder sb = new StringBuilder();
			
			// Methods are emitted in the order the entity lists them, so the generated class keeps
			// that order.
			foreach (MethodInfo mi in this.ClassInfo.EntityInfo.Methods)
			{
				switch (mi.MethodType)
				{
					case MethodTypes.Finder:
						this.CreateMethodFinderCSharp(mi, sb);
						break;
					case MethodTypes.SpecificFinder:
						this.CreateMethodSpecificFinderCSharp(mi, sb);
						break;
					case MethodTypes.Creator:
						this.CreateMethodCreatorCSharp(mi, sb);
						break;
					case MethodTypes.Updater:
						this.CreateMethodUpdaterCSharp(mi, sb);
						break;
					case MethodTypes.Deleter:
						this.CreateMethodDeleterCSharp(mi, sb);
						break;
					// An unsupported method type aborts the whole generation with an exception, so
					// no partial class is returned.
					default:
						throw new OperationCanceledException("Method type is not valid");
				}
			}

			// Emits UpdateStructureFromEntity, both CreateEntity overloads and both
			// CreateEntityList overloads, which the generated methods above depend on.
			this.CreateCommonCodeCSharp(sb);

			var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			// The template is read from the assembly's own embedded resources, not from a file
			// beside the program.
			var textReader = new StreamReader(executingAssembly.GetManifestResourceStream(ResourceKeys.ServiceClassCSharpFile));
			// Placeholders are replaced by plain string substitution; the timestamp uses the
			// current culture's default date format, and the method body text is inserted last, so
			// any placeholder text it happened to contain would stay untouched.
			return textReader.ReadToEnd().
				Replace("${TIMESTAMP}", DateTime.Now.ToString()).
				Replace("${NAMESPACE}", this.ClassInfo.Namespace).
				Replace("${CLASSNAME}", this.ClassInfo.ServiceClassName).
				Replace("${METHODBODY}", sb.ToString());
		}
		
		/// <summary>
		/// Emits a public static method returning IEnumerable of the entity class, with one
		/// parameter per filter descriptor. Table entities are read with ReadTable, and the filters
		/// become a server-side WHERE clause. Otherwise an RFC function is called, filters mapped
		/// to input parameters are sent as exports, and field-mapped filters are applied afterwards
		/// to the returned DataTable through DataTable.Select.
		/// </summary>
		private void CreateMethodFinderCSharp(MethodInfo mi, StringBuilder sb)
		{
			// The method name passes through ConvertNameToValidIdentifier so that the metadata
			// name can be used as a C# identifier.
			sb.AppendFormat("		public static IEnumerable<{0}> {1}(", this.ClassInfo.Name, ConvertHelper.ConvertNameToValidIdentifier(mi.Name));
			
			// The first flag places ", " only between parameters, never before the first one.
			bool first = true;
			foreach (FilterDescriptorInfo fi in mi.FilterDescriptors)
			{
				if (!first)
					sb.Append(", ");
				first = false;

				// A Limit filter is always typed as System.Int32, because its value becomes a row
				// count. Every other filter takes the type of the field or input parameter it maps
				// to.
				if (fi.Type == FilterTypes.Limit)
					sb.AppendFormat("System.Int32 {0}", fi.ParameterName);
				else
					sb.AppendFormat("{0} {1}", GetTypeNameForFilter(mi, fi), fi.ParameterName);
			}
			// The signature and opening brace are written together, and every generated statement
			// below assumes it sits inside this method body.
			sb.AppendLine(")");
			sb.AppendLine("		{");
			sb.AppendLine("			R3Connection connection = GetConnection();").AppendLine();
			// Entities backed by a table take the ReadTable path; every other object type is
			// treated as an RFC function.
			if (this.EntityInfo.ObjectType == ObjectTypes.Table)
			{
				// ReadTable
				sb.AppendLine("			ReadTable table = new ReadTable(connection);");
				// The table name is written as a string literal in the generated code, so it is
				// fixed at generation time.
				sb.AppendFormat("			table.TableName = \"{0}\";", this.EntityInfo.ObjectName).AppendLine();

				// The flag is reset because it is reused here to place " AND " between WHERE
				// conditions.
				first = true;
				// Counts the placeholders in the generated format string. Each condition takes the
				// next index, so the second loop must supply its arguments in exactly the same
				// order.
				int whereClauseIndex = 0;
				// Builds, as text, a string.Format call that the generated method evaluates at run
				// time to produce the WHERE clause.
				StringBuilder whereClause = new StringBuilder("string.Format(\"");
				foreach (FilterDescriptorInfo fi in mi.FilterDescriptors)
				{
					switch (fi.Type)
					{
						// Limit adds no WHERE condition. It writes a RowCount assignment straight
						// into the method body, before the WhereClause line.
						case FilterTypes.Limit:
							sb.AppendFormat("			table.RowCount = {0};", fi.ParameterName).AppendLine();
							break;
						// The triple braces in the pattern come out as a single {n} placeholder in
						// the generated format string. For example, MappingName NAME1 with index 0
						// yields NAME1 LIKE '{0}'.
						case FilterTypes.Wildcard:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} LIKE '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonEqual:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} = '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonLessThan:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} < '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonLessThanOrEqual:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} <= '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonGreaterThan:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} > '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonGreaterThanOrEqual:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} >= '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
					}
				}
				// With no wildcard or comparison filters, no WhereClause assignment is emitted and
				// the table is read without a filter.
				if (whereClauseIndex > 0)
				{
					// Closes the format string literal and starts the argument list that follows
					// it.
					whereClause.Append("\", ");
					first = true;
					foreach (FilterDescriptorInfo fi in mi.FilterDescriptors)
					{
						// This loop walks the same descriptors in the same order as the one above,
						// skipping Limit, so argument n lines up with placeholder {n}. A new
						// filter type must be added to both loops.
						if (fi.Type == FilterTypes.Wildcard)
						{
							if (!first)
								whereClause.Append(", ");
							first = false;
							// In the generated code a null wildcard becomes empty, * becomes the
							// SQL % wildcard, and single quotes are doubled for the quoted
							// literal. For example, a value of O'B* becomes O''B%.
							whereClause.AppendFormat("({0} ?? String.Empty).Replace(\"*\",\"%\").Replace(\"'\",\"''\")", fi.ParameterName);
						}
						else if (fi.Type.ToString().StartsWith("Comparison"))
						{
							if (!first)
								whereClause.Append(", ");
							first = false;
							// Comparison values of any type are turned into text with
							// String.Format, then single quotes are doubled. For two filters the
							// result looks like string.Format("A = '{0}' AND B > '{1}'", arg0,
							// arg1).
							whereClause.AppendFormat("String.Format(\"{{0}}\", {0}).Replace(\"'\",\"''\")", fi.ParameterName);
						}
					}
					// Closes the string.Format call, so the generated statement assigns its result
					// to WhereClause.
					whereClause.Append(")");
					sb.AppendFormat("			table.WhereClause = {0};", whereClause.ToString()).AppendLine();
				}
				sb.AppendLine("			table.Run();").AppendLine();
				// Passes -1, which the generated CreateEntityList treats as no limit, because any
				// Limit filter was already applied through RowCount.
				sb.AppendLine("			return CreateEntityList(table.Result, -1);");
			}
			else
			{
				// RFCFunction
				sb.AppendFormat("			RFCFunction function = connection.CreateFunction(\"{0}\");", mi.ObjectName).AppendLine();
				// Each RFC input parameter is set from a constant value when one is configured.
				// Otherwise it is set from the finder parameter of the filter descriptor named by
				// its MappingName.
				foreach (InputParameterInfo ii in mi.InputParameters)
				{
					// A non-empty configured value takes precedence over any mapping the parameter
					// also has.
					if (!string.IsNullOrEmpty(ii.Value))
					{
						sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, GetInputParameterValueCSharp(ii)).AppendLine();
					}
					else
					{
						// When no descriptor is found under that name, the export is left unset,
						// so the function runs with its own default for that parameter.
						FilterDescriptorInfo fi = mi.FilterDescriptors[ii.MappingName];
						if (fi != null)
						{
							sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, fi.ParameterName).AppendLine();
						}
					}
				}
				sb.AppendLine("			function.Execute();").AppendLine();
				// The generated method builds a DataTable.Select expression at run time in this
				// StringBuilder, from the field-mapped filters only.
				sb.AppendLine("			StringBuilder filter = new StringBuilder();");
				first = true;
				// Default row limit for the generated CreateEntityList call; -1 means all rows are
				// kept, unless a field-mapped Limit filter replaces it with that filter's
				// parameter name.
				String limitString = "-1";
				// Only descriptors with MappingType Field take part here, because the others were
				// already passed to the function as exports.
				foreach (FilterDescriptorInfo fi in mi.FilterDescriptors)
				{
					if (fi.MappingType == MappingTypes.Field)
					{
						// This is text for an argument expression in the generated code. For a
						// parameter named city it reads String.Format("{0}",
						// city).Replace("'","''"), so quotes cannot break the Select expression.
						string filterValue = string.Format("String.Format(\"{{0}}\", {0}).Replace(\"'\",\"''\")", fi.ParameterName);
						switch (fi.Type)
						{
							// Limit adds no condition and only changes the limit argument. For a
							// parameter named max, the generated call becomes
							// CreateEntityList(..., max).
							case FilterTypes.Limit:
								limitString = fi.ParameterName;
								break;
							case FilterTypes.Wildcard:
								// The first condition emitted gets no " AND " prefix. For example,
								// NAME1 then LAND1 produce NAME1 LIKE '{0}' followed by " AND
								// LAND1 = '{0}'", each formatted with its own value at run time.
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} LIKE '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} LIKE '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonEqual:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} = '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} = '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonLessThan:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} < '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} < '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonLessThanOrEqual:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} <= '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} <= '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonGreaterThan:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} > '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} > '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonGreaterThanOrEqual:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} >= '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} >= '{{0}}'\", {1});", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
						}
					}
				}
				sb.AppendLine();
				// The result table is the function table named by the return parameter, converted
				// to an ADO.NET DataTable.
				sb.AppendFormat("			DataTable result = function.Tables[\"{0}\"].ToADOTable();", mi.ReturnParameter.Name).AppendLine().AppendLine();
				// The generated code skips Select when no field-mapped condition was added, since
				// an empty filter string would select nothing useful.
				sb.AppendLine("			if(filter.Length == 0)");
				sb.AppendFormat("				return CreateEntityList(result, {0});", limitString).AppendLine();
				sb.AppendLine("			else");
				// Select returns a DataRow array, so this call resolves to the DataRow[] overload
				// of CreateEntityList.
				sb.AppendFormat("				return CreateEntityList(result.Select(filter.ToString()), {0});", limitString).AppendLine();
			}

			sb.AppendLine("		}");
			sb.AppendLine();
		}

		/// <summary>
		/// Emits a method that returns a single entity, or null, looked up by the entity's
		/// identifier fields. It reads the table filtered by every identifier, or calls the RFC
		/// function and reads either the first row of a result table or a returned structure.
		/// </summary>
		private void CreateMethodSpecificFinderCSharp(MethodInfo mi, StringBuilder sb)
		{
			sb.AppendFormat("		public static {0} {1}(", this.ClassInfo.Name, ConvertHelper.ConvertNameToValidIdentifier(mi.Name));
			bool first = true;
			// Parameters come from the identifier fields in field order: the field's TypeName
			// becomes the type and its Name the parameter name.
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsIdentifier)
				{
					if (!first)
						sb.Append(", ");
					first = false;
					sb.AppendFormat("{0} {1}", f.TypeName, f.Name);
				}
			}
			sb.AppendLine(")");
			sb.AppendLine("		{");
			sb.AppendLine("			R3Connection connection = GetConnection();").AppendLine();
			if (this.EntityInfo.ObjectType == ObjectTypes.Table)
			{
				// ReadTable
				sb.AppendLine("			ReadTable table = new ReadTable(connection);");
				sb.AppendFormat("			table.TableName = \"{0}\";", this.EntityInfo.ObjectName).AppendLine();

				first = true;
				int whereClauseIndex = 0;
				// Same placeholder technique as in the finder: every identifier field adds an
				// equality on its column name (FieldName), and the generated arguments use the
				// parameter name (Name).
				StringBuilder whereClause = new StringBuilder("string.Format(\"");
				foreach (FieldInfo fi in this.EntityInfo.Fields)
				{
					if (fi.IsIdentifier)
					{
						if (!first)
							whereClause.Append(" AND ");
						first = false;
						// Two identifiers, MANDT and KUNNR, give MANDT = '{0}' AND KUNNR = '{1}'.
						whereClause.AppendFormat("{0} = '{{{1}}}'", fi.FieldName, whereClauseIndex++);
					}
				}
				// With no identifier fields the table is read unfiltered, and the first row, if
				// any, is returned.
				if (whereClauseIndex > 0)
				{
					whereClause.Append("\",");
					first = true;
					foreach (FieldInfo fi in this.EntityInfo.Fields)
					{
						if (fi.IsIdentifier)
						{
							if (!first)
								whereClause.Append(", ");
							first = false;
							// Arguments follow the same identifier order as the conditions, so
							// each value lands in its own placeholder.
							whereClause.AppendFormat("String.Format(\"{{0}}\", {0}).Replace(\"'\",\"''\")", fi.Name);
						}
					}
					whereClause.Append(")");
					sb.AppendFormat("			table.WhereClause = {0};", whereClause.ToString()).AppendLine();
				}
				sb.AppendLine("			table.Run();").AppendLine();
				// Only the first row is used. An empty result makes the generated method return
				// null instead of throwing.
				sb.AppendLine("			return table.Result.Rows.Count > 0 ? CreateEntity(table.Result.Rows[0]) : null;");
			}
			else
			{
				// RFCFunction
				sb.AppendFormat("			RFCFunction function = connection.CreateFunction(\"{0}\");", mi.ObjectName).AppendLine();
				foreach (InputParameterInfo ii in mi.InputParameters)
				{
					if (!string.IsNullOrEmpty(ii.Value))
					{
						sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, GetInputParameterValueCSharp(ii)).AppendLine();
					}
					else
					{
						// Input parameters without a constant value are matched to identifier
						// fields by MappingName. An unmatched parameter is left unset.
						FieldInfo fi = this.EntityInfo.Identifiers[ii.MappingName];
						if (fi != null)
						{
							sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, fi.Name).AppendLine();
						}
					}
				}
				sb.AppendLine("			function.Execute();").AppendLine();
				// The return parameter's Type string selects how the result is read; only "Table"
				// and "Import" produce an entity.
				if (mi.ReturnParameter.Type == "Table")
				{
					sb.AppendFormat("			DataTable result = function.Tables[\"{0}\"].ToADOTable();", mi.ReturnParameter.Name).AppendLine().AppendLine();
					sb.AppendLine("			return result.Rows.Count > 0 ? CreateEntity(result.Rows[0]) : null;");
				}
				else if (mi.ReturnParameter.Type == "Import")
				{
					// For "Import", the named import is read as a structure and passed to the
					// RFCStructure overload of CreateEntity.
					sb.AppendFormat("			RFCStructure result = function.Imports[\"{0}\"].ToStructure();", mi.ReturnParameter.Name).AppendLine().AppendLine();
					sb.AppendLine("			return CreateEntity(result);");
				}
				else
				{
					// Any other return type still yields compilable code, which always returns
					// null and carries a note in the output.
					sb.AppendLine("			// NOTE: Return parameter type is unknown and not valid!");
					sb.AppendLine("			return null;");
				}
			}

			sb.AppendLine("		}");
			sb.AppendLine();
		}

		/// <summary>
		/// Emits a method that takes a whole entity and sends it to the RFC function. Creators are
		/// always generated as function calls, even for table-backed entities.
		/// </summary>
		private void CreateMethodCreatorCSharp(MethodInfo mi, StringBuilder sb)
		{
			sb.AppendFormat("		public static void {0}({1} entity)", ConvertHelper.ConvertNameToValidIdentifier(mi.Name), this.ClassInfo.Name).AppendLine();
			sb.AppendLine("		{");
			sb.AppendLine("			R3Connection connection = GetConnection();").AppendLine();
			sb.AppendFormat("			RFCFunction function = connection.CreateFunction(\"{0}\");", mi.ObjectName).AppendLine().AppendLine();
			// Constant inputs are set as values. The parameter mapped to the special name
			// <<ENTITY>> is filled field by field from the entity through
			// UpdateStructureFromEntity. Other mapped parameters are ignored here.
			foreach (InputParameterInfo ii in mi.InputParameters)
			{
				if (!string.IsNullOrEmpty(ii.Value))
				{
					sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, GetInputParameterValueCSharp(ii)).AppendLine();
				}
				else if (!string.IsNullOrEmpty(ii.MappingName) && ii.MappingName == "<<ENTITY>>")
				{
					// ToStructure is used on the export itself, so the generated helper writes the
					// entity's selected fields into that export's structure before Execute runs.
					sb.AppendFormat("			UpdateStructureFromEntity(function.Exports[\"{0}\"].ToStructure(), entity);", ii.Name).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			function.Execute();");
			sb.AppendLine("		}");
			sb.AppendLine();
		}

		/// <summary>
		/// Emits a method taking the entity followed by its identifier values. The entity fills an
		/// &lt;&lt;ENTITY&gt;&gt; structure, and other mapped inputs take identifier parameters.
		/// </summary>
		private void CreateMethodUpdaterCSharp(MethodInfo mi, StringBuilder sb)
		{
			// The entity parameter is always first. The identifier parameters follow after the
			// written ", ", in field order.
			sb.AppendFormat("		public static void {0}({1} entity, ", ConvertHelper.ConvertNameToValidIdentifier(mi.Name), this.ClassInfo.Name);
			bool first = true;
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsIdentifier)
				{
					if (!first)
						sb.Append(", ");
					first = false;
					sb.AppendFormat("{0} {1}", f.TypeName, f.Name);
				}
			}
			sb.AppendLine(")");
			sb.AppendLine("		{");
			sb.AppendLine("			R3Connection connection = GetConnection();").AppendLine();
			sb.AppendFormat("			RFCFunction function = connection.CreateFunction(\"{0}\");", mi.ObjectName).AppendLine().AppendLine();
			foreach (InputParameterInfo ii in mi.InputParameters)
			{
				if (!string.IsNullOrEmpty(ii.Value))
				{
					sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, GetInputParameterValueCSharp(ii)).AppendLine();
				}
				else if (!string.IsNullOrEmpty(ii.MappingName) && ii.MappingName == "<<ENTITY>>")
				{
					sb.AppendFormat("			UpdateStructureFromEntity(function.Exports[\"{0}\"].ToStructure(), entity);", ii.Name).AppendLine();
				}
				else if (!string.IsNullOrEmpty(ii.MappingName))
				{
					// Mapped inputs other than <<ENTITY>> are resolved through Fields by
					// MappingName and take that field's Name, which matches a generated parameter
					// name only when the field is an identifier.
					sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, this.EntityInfo.Fields[ii.MappingName].Name).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			function.Execute();");
			sb.AppendLine("		}");
			sb.AppendLine();
		}

		/// <summary>
		/// Emits a method that takes only the identifier values and passes them, plus any
		/// constants, to the RFC function.
		/// </summary>
		private void CreateMethodDeleterCSharp(MethodInfo mi, StringBuilder sb)
		{
			// The signature lists identifier fields only, so the generated method has no entity
			// parameter.
			sb.AppendFormat("		public static void {0}(", ConvertHelper.ConvertNameToValidIdentifier(mi.Name), this.ClassInfo.Name);
			bool first = true;
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsIdentifier)
				{
					if (!first)
						sb.Append(", ");
					first = false;
					sb.AppendFormat("{0} {1}", f.TypeName, f.Name);
				}
			}
			sb.AppendLine(")");
			sb.AppendLine("		{");
			sb.AppendLine("			R3Connection connection = GetConnection();").AppendLine();
			sb.AppendFormat("			RFCFunction function = connection.CreateFunction(\"{0}\");", mi.ObjectName).AppendLine().AppendLine();
			foreach (InputParameterInfo ii in mi.InputParameters)
			{
				if (!string.IsNullOrEmpty(ii.Value))
				{
					sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, GetInputParameterValueCSharp(ii)).AppendLine();
				}
				else if (!string.IsNullOrEmpty(ii.MappingName))
				{
					// Each mapped input is bound to the generated parameter named after the mapped
					// field.
					sb.AppendFormat("			function.Exports[\"{0}\"].ParamValue = {1};", ii.Name, this.EntityInfo.Fields[ii.MappingName].Name).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			function.Execute();");
			sb.AppendLine("		}");
			sb.AppendLine();
		}

		/// <summary>
		/// Visual Basic counterpart of CreateServiceClassCSharp, with the same method order, shared
		/// helpers and template substitution, using the VB template resource.
		/// </summary>
		private string CreateServiceClassVisualBasic()
		{
			StringBuilder sb = new StringBuilder();

			// Unsupported method types throw here as well, before any template is read.
			foreach (MethodInfo mi in this.ClassInfo.EntityInfo.Methods)
			{
				switch (mi.MethodType)
				{
					case MethodTypes.Finder:
						this.CreateMethodFinderVisualBasic(mi, sb);
						break;
					case MethodTypes.SpecificFinder:
						this.CreateMethodSpecificFinderVisualBasic(mi, sb);
						break;
					case MethodTypes.Creator:
						this.CreateMethodCreatorVisualBasic(mi, sb);
						break;
					case MethodTypes.Updater:
						this.CreateMethodUpdaterVisualBasic(mi, sb);
						break;
					case MethodTypes.Deleter:
						this.CreateMethodDeleterVisualBasic(mi, sb);
						break;
					default:
						throw new OperationCanceledException("Method type is not valid");
				}
			}

			this.CreateCommonCodeVisualBasic(sb);

			var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			var textReader = new StreamReader(executingAssembly.GetManifestResourceStream(ResourceKeys.ServiceClassVisualBasicFile));
			return textReader.ReadToEnd().
				Replace("${TIMESTAMP}", DateTime.Now.ToString()).
				Replace("${NAMESPACE}", this.ClassInfo.Namespace).
				Replace("${CLASSNAME}", this.ClassInfo.ServiceClassName).
				Replace("${METHODBODY}", sb.ToString());
		}

		/// <summary>
		/// VB version of the finder generator. The function object is named funct because VB
		/// keywords are case-insensitive, so a variable named function would collide with Function.
		/// </summary>
		private void CreateMethodFinderVisualBasic(MethodInfo mi, StringBuilder sb)
		{
			// The return type cannot be written until the parameter list is complete, so it is
			// appended after the loop.
			sb.AppendFormat("		Shared Public Function {0}(", ConvertHelper.ConvertNameToValidIdentifier(mi.Name));

			bool first = true;
			foreach (FilterDescriptorInfo fi in mi.FilterDescriptors)
			{
				if (!first)
					sb.Append(", ");
				first = false;

				if (fi.Type == FilterTypes.Limit)
					sb.AppendFormat("ByVal {0} As System.Int32", fi.ParameterName);
				else
					sb.AppendFormat("ByVal {0} As {1}", fi.ParameterName, GetTypeNameForFilter(mi, fi));
			}
			// Blank lines after the signature only lay out the generated text.
			sb.AppendFormat(") As IEnumerable(Of {0})", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendLine("			Dim connection As R3Connection = GetConnection()").AppendLine();
			if (this.EntityInfo.ObjectType == ObjectTypes.Table)
			{
				// ReadTable
				sb.AppendLine("			Dim table As ReadTable = new ReadTable(connection)");
				sb.AppendFormat("			table.TableName = \"{0}\"", this.EntityInfo.ObjectName).AppendLine();

				first = true;
				int whereClauseIndex = 0;
				// The WHERE clause is built with the same placeholder scheme and the same ordering
				// rule as the C# table finder.
				StringBuilder whereClause = new StringBuilder("String.Format(\"");
				foreach (FilterDescriptorInfo fi in mi.FilterDescriptors)
				{
					switch (fi.Type)
					{
						case FilterTypes.Limit:
							sb.AppendFormat("			table.RowCount = {0}", fi.ParameterName).AppendLine();
							break;
						case FilterTypes.Wildcard:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} LIKE '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonEqual:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} = '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonLessThan:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} < '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonLessThanOrEqual:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} <= '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonGreaterThan:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} > '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
						case FilterTypes.ComparisonGreaterThanOrEqual:
							if (!first)
								whereClause.Append(" AND ");
							first = false;
							whereClause.AppendFormat("{0} >= '{{{1}}}'", fi.MappingName, whereClauseIndex++);
							break;
					}
				}
				if (whereClauseIndex > 0)
				{
					whereClause.Append("\", ");
					first = true;
					foreach (FilterDescriptorInfo fi in mi.FilterDescriptors)
					{
						if (fi.Type == FilterTypes.Wildcard)
						{
							if (!first)
								whereClause.Append(", ");
							first = false;
							// VB's two-argument If replaces a Nothing value with String.Empty
							// before the wildcard and quote replacements, matching the C# ??
							// operator.
							whereClause.AppendFormat("If({0}, String.Empty).Replace(\"*\",\"%\").Replace(\"'\",\"''\")", fi.ParameterName);
						}
						else if (fi.Type.ToString().StartsWith("Comparison"))
						{
							if (!first)
								whereClause.Append(", ");
							first = false;
							whereClause.AppendFormat("String.Format(\"{{0}}\", {0}).Replace(\"'\",\"''\")", fi.ParameterName);
						}
					}
					whereClause.Append(")");
					sb.AppendFormat("			table.WhereClause = {0}", whereClause.ToString()).AppendLine();
				}
				sb.AppendLine("			table.Run()").AppendLine();
				// -1 means no limit in the generated CreateEntityList, since RowCount already
				// limited the read.
				sb.AppendLine("			Return CreateEntityList(table.Result, -1)");
			}
			else
			{
				// RFCFunction
				sb.AppendFormat("			Dim funct As RFCFunction = connection.CreateFunction(\"{0}\")", mi.ObjectName).AppendLine();
				// Constant values win; otherwise the filter descriptor named by MappingName
				// supplies the parameter, and an unmatched parameter is left unset.
				foreach (InputParameterInfo ii in mi.InputParameters)
				{
					if (!string.IsNullOrEmpty(ii.Value))
					{
						sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, GetInputParameterValueVisualBasic(ii)).AppendLine();
					}
					else
					{
						FilterDescriptorInfo fi = mi.FilterDescriptors[ii.MappingName];
						if (fi != null)
						{
							sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, fi.ParameterName).AppendLine();
						}
					}
				}
				sb.AppendLine("			funct.Execute()").AppendLine();
				sb.AppendLine("			Dim filter As StringBuilder = New StringBuilder()");
				first = true;
				String limitString = "-1";
				foreach (FilterDescriptorInfo fi in mi.FilterDescriptors)
				{
					if (fi.MappingType == MappingTypes.Field)
					{
						// The same quote-doubling expression as in C#; the String.Format call is
						// valid VB too, since it calls a .NET method.
						string filterValue = string.Format("String.Format(\"{{0}}\", {0}).Replace(\"'\",\"''\")", fi.ParameterName);
						switch (fi.Type)
						{
							case FilterTypes.Limit:
								// The parameter name replaces -1 as the limit argument in both
								// generated Return statements.
								limitString = fi.ParameterName;
								break;
							case FilterTypes.Wildcard:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} LIKE '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} LIKE '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonEqual:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} = '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} = '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonLessThan:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} < '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} < '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonLessThanOrEqual:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} <= '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} <= '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonGreaterThan:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} > '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} > '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
							case FilterTypes.ComparisonGreaterThanOrEqual:
								if (!first)
									sb.AppendFormat("			filter.AppendFormat(\" AND {0} >= '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								else
									sb.AppendFormat("			filter.AppendFormat(\"{0} >= '{{0}}'\", {1})", fi.MappingName, filterValue).AppendLine();
								first = false;
								break;
						}
					}
				}
				sb.AppendLine();
				// The VB code indexes the Tables collection with parentheses, which is the VB form
				// of the C# indexer.
				sb.AppendFormat("			Dim result As DataTable = funct.Tables(\"{0}\").ToADOTable()", mi.ReturnParameter.Name).AppendLine().AppendLine();
				sb.AppendLine("			If filter.Length = 0 Then");
				sb.AppendFormat("				Return CreateEntityList(result, {0})", limitString).AppendLine();
				sb.AppendLine("			Else");
				sb.AppendFormat("				Return CreateEntityList(result.Select(filter.ToString()), {0})", limitString).AppendLine();
				sb.AppendLine("			End If");
			}

			sb.AppendLine().AppendLine("		End Function").AppendLine();
		}

		/// <summary>
		/// VB version of the single-entity lookup; returns Nothing when no row or structure is
		/// found, or when the return type is unrecognised.
		/// </summary>
		private void CreateMethodSpecificFinderVisualBasic(MethodInfo mi, StringBuilder sb)
		{
			sb.AppendFormat("		Shared Public Function {0}(", ConvertHelper.ConvertNameToValidIdentifier(mi.Name));
			bool first = true;
			// VB parameters are written as ByVal name As type, reversing the C# order of type and
			// name.
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsIdentifier)
				{
					if (!first)
						sb.Append(", ");
					first = false;
					sb.AppendFormat("ByVal {0} As {1}", f.Name, f.TypeName);
				}
			}
			sb.AppendFormat(") As {0}", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendLine("			Dim connection As R3Connection = GetConnection()").AppendLine();
			if (this.EntityInfo.ObjectType == ObjectTypes.Table)
			{
				// ReadTable
				sb.AppendLine("			Dim table As ReadTable = New ReadTable(connection)");
				sb.AppendFormat("			table.TableName = \"{0}\"", this.EntityInfo.ObjectName).AppendLine();

				first = true;
				int whereClauseIndex = 0;
				StringBuilder whereClause = new StringBuilder("String.Format(\"");
				foreach (FieldInfo fi in this.EntityInfo.Fields)
				{
					if (fi.IsIdentifier)
					{
						if (!first)
							whereClause.Append(" AND ");
						first = false;
						// Column names come from FieldName, and the argument expressions below use
						// Name, as in C#.
						whereClause.AppendFormat("{0} = '{{{1}}}'", fi.FieldName, whereClauseIndex++);
					}
				}
				if (whereClauseIndex > 0)
				{
					whereClause.Append("\", ");
					first = true;
					foreach (FieldInfo fi in this.EntityInfo.Fields)
					{
						if (fi.IsIdentifier)
						{
							if (!first)
								whereClause.Append(", ");
							first = false;
							whereClause.AppendFormat("String.Format(\"{{0}}\", {0}).Replace(\"'\",\"''\")", fi.Name);
						}
					}
					whereClause.Append(")");
					sb.AppendFormat("			table.WhereClause = {0}", whereClause.ToString()).AppendLine();
				}
				sb.AppendLine("			table.Run()").AppendLine();
				// An If block replaces the C# conditional operator so that only the first row is
				// converted.
				sb.AppendLine("			If table.Result.Rows.Count > 0 Then");
				sb.AppendLine("				Return CreateEntity(table.Result.Rows(0))");
				sb.AppendLine("			Else");
				sb.AppendLine("				Return Nothing");
				sb.AppendLine("			End If");
			}
			else
			{
				// RFCFunction
				sb.AppendFormat("			Dim funct As RFCFunction = connection.CreateFunction(\"{0}\")", mi.ObjectName).AppendLine();
				foreach (InputParameterInfo ii in mi.InputParameters)
				{
					if (!string.IsNullOrEmpty(ii.Value))
					{
						sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, GetInputParameterValueVisualBasic(ii)).AppendLine();
					}
					else
					{
						// Matches inputs to identifier fields by MappingName; when none matches,
						// no export line is written.
						FieldInfo fi = this.EntityInfo.Identifiers[ii.MappingName];
						if (fi != null)
						{
							sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, fi.Name).AppendLine();
						}
					}
				}
				sb.AppendLine("			funct.Execute()").AppendLine();
				// Dispatches on the return parameter's Type string exactly as the C# version does.
				if (mi.ReturnParameter.Type == "Table")
				{
					sb.AppendFormat("			Dim result As DataTable = funct.Tables(\"{0}\").ToADOTable()", mi.ReturnParameter.Name).AppendLine().AppendLine();
					sb.AppendLine("			If result.Rows.Count > 0 Then");
					sb.AppendLine("				Return CreateEntity(result.Rows(0))");
					sb.AppendLine("			Else");
					sb.AppendLine("				Return Nothing");
					sb.AppendLine("			End If");
				}
				else if (mi.ReturnParameter.Type == "Import")
				{
					sb.AppendFormat("			Dim result As RFCStructure = funct.Imports(\"{0}\").ToStructure()", mi.ReturnParameter.Name).AppendLine().AppendLine();
					sb.AppendLine("			Return CreateEntity(result)");
				}
				else
				{
					sb.AppendLine("			' NOTE: Return parameter type is unknown and not valid!");
					sb.AppendLine("			Return Nothing");
				}
			}

			sb.AppendLine().AppendLine("		End Function").AppendLine();
		}

		/// <summary>
		/// VB version of the creator: a Sub taking the entity, with constants and an
		/// &lt;&lt;ENTITY&gt;&gt; structure as inputs.
		/// </summary>
		private void CreateMethodCreatorVisualBasic(MethodInfo mi, StringBuilder sb)
		{
			sb.AppendFormat("		Shared Public Sub {0}(ByVal entity As {1})", ConvertHelper.ConvertNameToValidIdentifier(mi.Name), this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendLine("			Dim connection As R3Connection = GetConnection()").AppendLine();
			sb.AppendFormat("			Dim funct As RFCFunction = connection.CreateFunction(\"{0}\")", mi.ObjectName).AppendLine();
			foreach (InputParameterInfo ii in mi.InputParameters)
			{
				if (!string.IsNullOrEmpty(ii.Value))
				{
					sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, GetInputParameterValueVisualBasic(ii)).AppendLine();
				}
				else if (!string.IsNullOrEmpty(ii.MappingName) && ii.MappingName == "<<ENTITY>>")
				{
					// The entity's selected fields are copied into the export structure before the
					// function executes.
					sb.AppendFormat("			UpdateStructureFromEntity(funct.Exports(\"{0}\").ToStructure(), entity)", ii.Name).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			funct.Execute()");
			sb.AppendLine().AppendLine("		End Sub").AppendLine();
		}

		/// <summary>
		/// VB version of the updater: entity first, then the identifier parameters, bound to inputs
		/// by mapping name.
		/// </summary>
		private void CreateMethodUpdaterVisualBasic(MethodInfo mi, StringBuilder sb)
		{
			sb.AppendFormat("		Shared Public Sub {0}(ByVal entity As {1}, ", ConvertHelper.ConvertNameToValidIdentifier(mi.Name), this.ClassInfo.Name);
			bool first = true;
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsIdentifier)
				{
					if (!first)
						sb.Append(", ");
					first = false;
					sb.AppendFormat("ByVal {0} As {1}", f.Name, f.TypeName);
				}
			}
			sb.AppendLine(")").AppendLine();
			sb.AppendLine("			Dim connection As R3Connection = GetConnection()").AppendLine();
			sb.AppendFormat("			Dim funct As RFCFunction = connection.CreateFunction(\"{0}\")", mi.ObjectName).AppendLine();
			foreach (InputParameterInfo ii in mi.InputParameters)
			{
				if (!string.IsNullOrEmpty(ii.Value))
				{
					sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, GetInputParameterValueVisualBasic(ii)).AppendLine();
				}
				else if (!string.IsNullOrEmpty(ii.MappingName) && ii.MappingName == "<<ENTITY>>")
				{
					sb.AppendFormat("			UpdateStructureFromEntity(funct.Exports(\"{0}\").ToStructure(), entity)", ii.Name).AppendLine();
				}
				else if (!string.IsNullOrEmpty(ii.MappingName))
				{
					// A mapping name other than <<ENTITY>> binds the input to the parameter named
					// after that field.
					sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, this.EntityInfo.Fields[ii.MappingName].Name).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			funct.Execute()");
			sb.AppendLine().AppendLine("		End Sub").AppendLine();
		}

		/// <summary>
		/// VB version of the deleter; the parameters are the identifier fields only.
		/// </summary>
		private void CreateMethodDeleterVisualBasic(MethodInfo mi, StringBuilder sb)
		{
			sb.AppendFormat("		Shared Public Sub {0}(", ConvertHelper.ConvertNameToValidIdentifier(mi.Name));
			bool first = true;
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsIdentifier)
				{
					if (!first)
						sb.Append(", ");
					first = false;
					sb.AppendFormat("ByVal {0} As {1}", f.Name, f.TypeName);
				}
			}
			sb.AppendLine(")").AppendLine();
			sb.AppendLine("			Dim connection As R3Connection = GetConnection()").AppendLine();
			sb.AppendFormat("			Dim funct As RFCFunction = connection.CreateFunction(\"{0}\")", mi.ObjectName).AppendLine();
			foreach (InputParameterInfo ii in mi.InputParameters)
			{
				if (!string.IsNullOrEmpty(ii.Value))
				{
					sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, GetInputParameterValueVisualBasic(ii)).AppendLine();
				}
				else if (!string.IsNullOrEmpty(ii.MappingName))
				{
					// Binds each mapped input to the generated identifier parameter, as in the C#
					// deleter.
					sb.AppendFormat("			funct.Exports(\"{0}\").ParamValue = {1}", ii.Name, this.EntityInfo.Fields[ii.MappingName].Name).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			funct.Execute()");
			sb.AppendLine().AppendLine("		End Sub").AppendLine();
		}

		/// <summary>
		/// Emits the private helpers shared by all generated C# methods. Only fields marked
		/// IsSelected are copied in either direction, and fields that are not selected stay at
		/// their default values.
		/// </summary>
		private void CreateCommonCodeCSharp(StringBuilder sb)
		{
			sb.AppendFormat("		static void UpdateStructureFromEntity(RFCStructure structure, {0} entity)", this.ClassInfo.Name).AppendLine();
			sb.AppendLine("		{");
			// Writes each selected entity property into the structure column named by FieldName.
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsSelected)
				{
					sb.AppendFormat("			structure[\"{0}\"] = entity.{1};", f.FieldName, f.Name).AppendLine();
				}
			}
			sb.AppendLine("		}").AppendLine();

			// Two CreateEntity overloads with identical bodies are emitted, one for RFCStructure
			// and one for DataRow. Both index by column name, and the compiler picks the overload
			// from the argument type at each call site.
			sb.AppendFormat("		static {0} CreateEntity(RFCStructure row)", this.ClassInfo.Name).AppendLine();
			sb.AppendLine("		{");
			sb.AppendFormat("			{0} entity = new {0}();", this.ClassInfo.Name).AppendLine();
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsSelected)
				{
					// The conversion depends on the .NET type resolved from TypeName. Int32, then
					// decimal without a FormatType, then Double, each get a Convert call;
					// everything else, including decimals that have a FormatType, is read as text
					// with ToString.
					if (TypeHelper.GetDotNetType(f.TypeName) == typeof(Int32)) // INT
						sb.AppendFormat("			entity.{0} = Convert.ToInt32(row[\"{1}\"]);", f.Name, f.FieldName).AppendLine();
					else if ((TypeHelper.GetDotNetType(f.TypeName) == typeof(decimal)) && String.IsNullOrWhiteSpace(f.FormatType)) // DECIMAL
						sb.AppendFormat("			entity.{0} = Convert.ToDecimal(row[\"{1}\"]);", f.Name, f.FieldName).AppendLine();
					else if (TypeHelper.GetDotNetType(f.TypeName) == typeof(Double)) // DOUBLE
						sb.AppendFormat("			entity.{0} = Convert.ToDouble(row[\"{1}\"]);", f.Name, f.FieldName).AppendLine();
					else // STRING
						sb.AppendFormat("			entity.{0} = row[\"{1}\"].ToString();", f.Name, f.FieldName).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			return entity;");
			sb.AppendLine("		}").AppendLine();

			// The DataRow overload serves table reads and the rows returned by Select. Its
			// conversions match the RFCStructure overload line for line.
			sb.AppendFormat("		static {0} CreateEntity(DataRow row)", this.ClassInfo.Name).AppendLine();
			sb.AppendLine("		{");
			sb.AppendFormat("			{0} entity = new {0}();", this.ClassInfo.Name).AppendLine();
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsSelected)
				{
					if (TypeHelper.GetDotNetType(f.TypeName) == typeof(Int32)) // INT
						sb.AppendFormat("			entity.{0} = Convert.ToInt32(row[\"{1}\"]);", f.Name, f.FieldName).AppendLine();
					else if ((TypeHelper.GetDotNetType(f.TypeName) == typeof(decimal)) && String.IsNullOrWhiteSpace(f.FormatType)) // DECIMAL
						sb.AppendFormat("			entity.{0} = Convert.ToDecimal(row[\"{1}\"]);", f.Name, f.FieldName).AppendLine();
					else if (TypeHelper.GetDotNetType(f.TypeName) == typeof(Double)) // DOUBLE
						sb.AppendFormat("			entity.{0} = Convert.ToDouble(row[\"{1}\"]);", f.Name, f.FieldName).AppendLine();
					else // STRING
						sb.AppendFormat("			entity.{0} = row[\"{1}\"].ToString();", f.Name, f.FieldName).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			return entity;");
			sb.AppendLine("		}").AppendLine();

			// Converts every row of a DataTable into an entity, keeping at most limit rows, where
			// -1 means no limit.
			sb.AppendFormat("		static IEnumerable<{0}> CreateEntityList(DataTable result, int limit)", this.ClassInfo.Name).AppendLine();
			sb.AppendLine("		{");
			sb.AppendFormat("			List<{0}> list = new List<{0}>();", this.ClassInfo.Name).AppendLine().AppendLine();
			// -1 is the only value treated as unlimited. Any other negative value, or 0, produces
			// an empty list.
			sb.AppendLine("			if(limit == -1)");
			sb.AppendLine("			{");
			sb.AppendLine("				foreach(DataRow row in result.Rows)");
			sb.AppendLine("					list.Add(CreateEntity(row));");
			sb.AppendLine("			}");
			sb.AppendLine("			else");
			sb.AppendLine("			{");
			sb.AppendLine("				int rowCount = 0;").AppendLine();
			sb.AppendLine("				foreach(DataRow row in result.Rows)");
			sb.AppendLine("				{");
			// The postfix increment compares the old count. With limit 2, rows 0 and 1 are added
			// and row 2 on is skipped, although the loop still visits every row.
			sb.AppendLine("					if(rowCount++ < limit)");
			sb.AppendLine("						list.Add(CreateEntity(row));");
			sb.AppendLine("				}");
			sb.AppendLine("			}").AppendLine();
			sb.AppendLine("			return list;");
			sb.AppendLine("		}").AppendLine();

			// Same as the DataTable overload, but over the DataRow array returned by
			// DataTable.Select.
			sb.AppendFormat("		static IEnumerable<{0}> CreateEntityList(DataRow[] result, int limit)", this.ClassInfo.Name).AppendLine();
			sb.AppendLine("		{");
			sb.AppendFormat("			List<{0}> list = new List<{0}>();", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendLine("			if(limit == -1)");
			sb.AppendLine("			{");
			sb.AppendLine("				foreach(DataRow row in result)");
			sb.AppendLine("					list.Add(CreateEntity(row));");
			sb.AppendLine("			}");
			sb.AppendLine("			else");
			sb.AppendLine("			{");
			sb.AppendLine("				int rowCount = 0;").AppendLine();
			sb.AppendLine("				foreach(DataRow row in result)");
			sb.AppendLine("				{");
			sb.AppendLine("					if(rowCount++ < limit)");
			sb.AppendLine("						list.Add(CreateEntity(row));");
			sb.AppendLine("				}");
			sb.AppendLine("			}").AppendLine();
			sb.AppendLine("			return list;");
			sb.AppendLine("		}");
		}

		/// <summary>
		/// VB counterparts of the shared helpers, with the same IsSelected filtering and the same
		/// type rules.
		/// </summary>
		private void CreateCommonCodeVisualBasic(StringBuilder sb)
		{
			// Column assignments use parentheses, the VB indexer form of the C# structure["..."] =
			// ... line.
			sb.AppendFormat("		Shared Sub UpdateStructureFromEntity(ByRef struct As RFCStructure, ByRef entity As {0})", this.ClassInfo.Name).AppendLine().AppendLine();
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsSelected)
				{
					sb.AppendFormat("			struct(\"{0}\") = entity.{1}", f.FieldName, f.Name).AppendLine();
				}
			}
			sb.AppendLine().AppendLine("		End Sub").AppendLine();

			// RFCStructure overload of CreateEntity; its body matches the DataRow overload below.
			sb.AppendFormat("		Shared Function CreateEntity(ByRef row As RFCStructure) As {0}", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendFormat("			Dim entity As New {0}()", this.ClassInfo.Name).AppendLine();
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsSelected)
				{
					// The same type ladder as in C#: Int32, decimal without FormatType, Double,
					// then everything else read as text.
					if (TypeHelper.GetDotNetType(f.TypeName) == typeof(Int32)) // INT
						sb.AppendFormat("			entity.{0} = Convert.ToInt32(row(\"{1}\"))", f.Name, f.FieldName).AppendLine();
					else if ((TypeHelper.GetDotNetType(f.TypeName) == typeof(decimal)) && String.IsNullOrWhiteSpace(f.FormatType)) // DECIMAL
						sb.AppendFormat("			entity.{0} = Convert.ToDecimal(row(\"{1}\"))", f.Name, f.FieldName).AppendLine();
					else if (TypeHelper.GetDotNetType(f.TypeName) == typeof(Double)) // DOUBLE
						sb.AppendFormat("			entity.{0} = Convert.ToDouble(row(\"{1}\"))", f.Name, f.FieldName).AppendLine();
					else // STRING
						sb.AppendFormat("			entity.{0} = row(\"{1}\").ToString()", f.Name, f.FieldName).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			Return entity");
			sb.AppendLine().AppendLine("		End Function").AppendLine();

			sb.AppendFormat("		Shared Function CreateEntity(ByRef row As DataRow) As {0}", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendFormat("			Dim entity As New {0}()", this.ClassInfo.Name).AppendLine();
			foreach (FieldInfo f in this.EntityInfo.Fields)
			{
				if (f.IsSelected)
				{
					if (TypeHelper.GetDotNetType(f.TypeName) == typeof(Int32)) // INT
						sb.AppendFormat("			entity.{0} = Convert.ToInt32(row(\"{1}\"))", f.Name, f.FieldName).AppendLine();
					else if ((TypeHelper.GetDotNetType(f.TypeName) == typeof(decimal)) && String.IsNullOrWhiteSpace(f.FormatType)) // DECIMAL
						sb.AppendFormat("			entity.{0} = Convert.ToDecimal(row(\"{1}\"))", f.Name, f.FieldName).AppendLine();
					else if (TypeHelper.GetDotNetType(f.TypeName) == typeof(Double)) // DOUBLE
						sb.AppendFormat("			entity.{0} = Convert.ToDouble(row(\"{1}\"))", f.Name, f.FieldName).AppendLine();
					else // STRING
						sb.AppendFormat("			entity.{0} = row(\"{1}\").ToString()", f.Name, f.FieldName).AppendLine();
				}
			}
			sb.AppendLine();
			sb.AppendLine("			Return entity");
			sb.AppendLine().AppendLine("		End Function").AppendLine();

			// DataTable version of the limited list builder. -1 keeps every row, and any other
			// value keeps the first limit rows.
			sb.AppendFormat("		Shared Function CreateEntityList(ByRef result As DataTable, ByVal limit As Integer) As IEnumerable(Of {0})", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendFormat("			Dim list As List(Of {0}) = new List(Of {0})()", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendLine("			If limit = -1 Then");
			sb.AppendLine("				For Each row As DataRow In result.Rows");
			sb.AppendLine("					list.Add(CreateEntity(row))");
			sb.AppendLine("				Next");
			sb.AppendLine("			Else");
			sb.AppendLine("				Dim rowCount As Integer = 0");
			sb.AppendLine("				For Each row As DataRow In result.Rows");
			// VB has no postfix increment, so the count is compared first and increased after each
			// row, which gives the same result as the C# rowCount++ < limit.
			sb.AppendLine("					If rowCount < limit Then");
			sb.AppendLine("						list.Add(CreateEntity(row))");
			sb.AppendLine("					End If");
			sb.AppendLine("					rowCount = rowCount + 1");
			sb.AppendLine("				Next");
			sb.AppendLine("			End If").AppendLine();
			sb.AppendLine("			Return list");
			sb.AppendLine().AppendLine("		End Function").AppendLine();

			// DataRow array version, used for the results of Select.
			sb.AppendFormat("		Shared Function CreateEntityList(ByRef result As DataRow(), ByVal limit As Integer) As IEnumerable(Of {0})", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendFormat("			Dim list As List(Of {0}) = new List(Of {0})()", this.ClassInfo.Name).AppendLine().AppendLine();
			sb.AppendLine("			If limit = -1 Then");
			sb.AppendLine("				For Each row As DataRow In result");
			sb.AppendLine("					list.Add(CreateEntity(row))");
			sb.AppendLine("				Next");
			sb.AppendLine("			Else");
			sb.AppendLine("				Dim rowCount As Integer = 0");
			sb.AppendLine("				For Each row As DataRow In result");
			sb.AppendLine("					If rowCount < limit Then");
			sb.AppendLine("						list.Add(CreateEntity(row))");
			sb.AppendLine("					End If");
			sb.AppendLine("					rowCount = rowCount + 1");
			sb.AppendLine("				Next");
			sb.AppendLine("			End If").AppendLine();
			sb.AppendLine("			Return list");
			sb.AppendLine().AppendLine("		End Function");
		}

		/// <summary>
		/// Turns a configured constant into a C# literal. BCD-typed parameters are parsed as
		/// decimal with the invariant culture, so the dot is always read as the decimal separator,
		/// and all others become a quoted string. For example, 12.50 becomes decimal.Parse("12.50",
		/// NumberStyles.Number, CultureInfo.InvariantCulture).
		/// </summary>
		private string GetInputParameterValueCSharp(InputParameterInfo ipi)
		{
			if (ipi != null && !string.IsNullOrEmpty(ipi.Value) && ipi.ABAPType != null)
			{
				// The ABAP type decides between a decimal expression and a string literal; no
				// other type gets its own conversion.
				if (ipi.ABAPType.Type == ERPConnect.RFCTYPE.BCD)
					return string.Format("decimal.Parse(\"{0}\", NumberStyles.Number, CultureInfo.InvariantCulture)", ipi.Value);
				else
					return string.Format("\"{0}\"", ipi.Value);
			}
			// Callers pass only parameters with a non-empty value, so this null literal is reached
			// only when the parameter has no ABAP type.
			return "null";
		}

		/// <summary>
		/// VB version of the literal builder; it returns Nothing where the C# version returns null.
		/// </summary>
		private string GetInputParameterValueVisualBasic(InputParameterInfo ipi)
		{
			if (ipi != null && !string.IsNullOrEmpty(ipi.Value) && ipi.ABAPType != null)
			{
				if (ipi.ABAPType.Type == ERPConnect.RFCTYPE.BCD)
					return string.Format("Decimal.Parse(\"{0}\", NumberStyles.Number, CultureInfo.InvariantCulture)", ipi.Value);
				else
					return string.Format("\"{0}\"", ipi.Value);
			}
			return "Nothing";
		}

		/// <summary>
		/// Resolves the declared type of a finder parameter from what its filter maps to: an entity
		/// field's type, or otherwise the type of the input parameter it feeds.
		/// </summary>
		private string GetTypeNameForFilter(MethodInfo mi, FilterDescriptorInfo fdi)
		{
			// Field-mapped filters take the entity field's TypeName, looked up by the filter's
			// MappingName.
			if (fdi.MappingType == MappingTypes.Field)
			{
				return this.EntityInfo.Fields[fdi.MappingName].TypeName;
			}
			else
			{
				// Every other mapping type is looked up among the method's input parameters by the
				// same MappingName.
				return mi.InputParameters[fdi.MappingName].TypeName;
			}
		}
	}
}
