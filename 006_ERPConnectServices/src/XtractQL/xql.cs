/*
 * Runs XtractQL command text, or an already parsed result, against an SAP connection and stores
 * each command's result in a shared XQLData dictionary under the command's INTO name or "RETVAL".
 * Execute parses the text, checks that a connection and at least one command exist, opens the
 * connection when asked, and dispatches each command by runtime type to the MDX, function,
 * describe, SAP query, BW query or table-read handler. The same dictionary also supplies input
 * variables: "@name" in ranges and WHERE text, and variable names in function parameters. A later
 * command in a batch can therefore read what an earlier one stored. Validation failures throw
 * XQLException through Abort, and ERPException is rewrapped as XQLException.
 */
#pragma warning disable 0162 //... unreachable code.

using ERPConnect;
using ERPConnect.BW;
using ERPConnect.Queries;
using ERPConnect.Queries.QueryHelper;
using ERPConnect.Utils;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;

namespace ERPConnectServices.XtractQL
{
	/// <summary>
	/// Holds one connection and one XQLData store for its whole life. Each Execute call reads
	/// variables from the store and writes results back into it, so state carries over between
	/// calls on the same instance.
	/// </summary>
	internal sealed class XQL
	{
		// --------------------------------------
		// private fields
		// --------------------------------------

		private R3Connection _connection;
		/// <summary>
		/// Shared store for input variables and command results. TransmitIntoOutput inserts or
		/// overwrites entries here, and the "@" lookups and function parameter variables read from
		/// it.
		/// </summary>
		private XQLData _data;

		// --------------------------------------
		// properties
		// --------------------------------------

		public R3Connection Connection
		{
			get { return _connection; }
			// Can be replaced between Execute calls. Execute reads it once, after parsing and
			// before checking the commands.
			set { _connection = value; }
		}

		public XQLData Data
		{
			// Returns the live store, not a copy. Callers fill it with variables before Execute
			// and read the results from it afterwards.
			get { return _data; }
		}

		// --------------------------------------
		// constructors
		// --------------------------------------

		public XQL()
		{
			// The connection stays null until set. Execute then aborts with "No connection data
			// defined." when it runs.
			_connection = null;
			_data = new XQLData();
		}

		public XQL(R3Connection connection)
		{
			_connection = connection;
			_data = new XQLData();
		}

		public XQL(R3Connection connection, XQLData data)
		{
			_connection = connection;
			// Uses the caller's store directly, so variables added before construction are visible
			// to commands and results land in the caller's object.
			_data = data;
		}

		// --------------------------------------
		// public methods
		// --------------------------------------

		public void Execute(string query)
		{
			// The public entry always parses the text and manages the connection itself: it opens
			// the connection before the commands and closes it afterwards.
			Execute(query, null, true);
		}

		internal void Execute(string query, bool handleConnection)
		{
			// Lets internal callers run on a connection they opened and will close themselves, by
			// passing false.
			Execute(query, null, handleConnection);
		}

		internal void Execute(ParserResult parserResult, bool handleConnection)
		{
			// Passes a null query so the private overload takes the pre-parsed result instead of
			// tokenizing text.
			Execute(null, parserResult, handleConnection);
		}

		// --------------------------------------
		// private methods
		// --------------------------------------

		private void Execute(string query, ParserResult parserResult, bool handleConnection)
		{
			// Declared outside the try so the finally block can see it. It stays null if parsing
			// fails, and the null check in finally then skips Close.
			R3Connection r3 = null;
			try
			{
				// pasring part
				if (String.IsNullOrEmpty(query) && parserResult == null)
					throw new ArgumentNullException("query");

				// Non-empty query text takes precedence over parserResult when both are given.
				// parserResult is used only when the text is null or empty.
				ParserResult pr;
				if (String.IsNullOrEmpty(query))
				{
					pr = parserResult;
				}
				else
				{
					// Parsing happens before any connection work, so a syntax failure returns
					// before the connection is opened.
					Tokenizer tokenizer = new Tokenizer(query);
					Parser parser = new Parser(tokenizer);
					parser.Parse();
					pr = parser.Result;
				}

				// validating and processing part
				r3 = this.Connection;
				// Abort always throws, so the lines below never see a null connection.
				if (r3 == null)
					Abort("No connection data defined.");

				// An empty command list is rejected here, before the connection is opened.
				if (pr.Commands == null || pr.Commands.Count == 0)
					Abort("No SELECT or EXECUTE commands are defined.");

				// With handleConnection true the method opens the connection itself. With false it
				// only checks Ping and refuses to run if the connection does not answer.
				if (handleConnection)
					r3.Open();
				else if (!r3.Ping())
					throw new InvalidOperationException("The parameter 'handleConnection' is set to false and the given R3 connection is not in open status (XtractQL.Execute)");

				MDX mdxCommand;
				Function functionCommand;
				Describe describeCommand;
				Select selectCommand;
				// Commands run in list order and each stores its result before the next one
				// starts. If one fails, the loop stops, and results already stored by earlier
				// commands stay in _data.
				foreach (object batch in pr.Commands)
				{
					// Type tests use "as". Anything that is not MDX, Function or Describe falls
					// through to the cast to Select below.
					mdxCommand = batch as MDX;
					functionCommand = batch as Function;
					describeCommand = batch as Describe;
					if (mdxCommand != null)
					{
						ExecuteMDX(r3, mdxCommand);
					}
					else if (functionCommand != null)
					{
						ExecuteFunction(r3, functionCommand);
					}
					else if (describeCommand != null)
					{
						ExecuteDescribe(r3, describeCommand);
					}
					else
					{
						selectCommand = (Select)batch;
						// Query and QueryBW select a saved SAP query or a BW query. Every other
						// Select type is treated as a direct table read.
						if (selectCommand.Type == Select.Types.Query)
							ExecuteQuery(r3, selectCommand);
						else if (selectCommand.Type == Select.Types.QueryBW)
							ExecuteQueryBW(r3, selectCommand);
						else
							ExecuteTable(r3, selectCommand);
					}
				}

			}
			catch (ERPException exc)
			{
				// The library exception becomes an XQLException with the same message, and the
				// original is kept as the inner exception.
				throw new XQLException(exc.Message, exc);
			}
			finally
			{
				// Close runs whether the commands succeeded or failed. The Ping keeps Close
				// from running on a connection that is no longer open.
				if (handleConnection && r3 != null && r3.Ping())
					r3.Close();
			}
		}

		/// <summary>
		/// The select name must be "workspace|usergroup|query". For example, "G|GRP1|Q1" gives the
		/// global workspace, user group GRP1 and query Q1. The method maps requested fields to
		/// column positions, adds ranges to selection parameters, runs the query, stores the
		/// result, and then renames, drops and reorders the stored table's columns.
		/// </summary>
		private void ExecuteQuery(R3Connection connection, Select select)
		{
			// Anything other than exactly three parts aborts. "G|Q1" gives two parts, and
			// "G|A|B|C" gives four.
			string[] nameParts = select.Name.Split('|');
			if (nameParts.Length != 3)
				Abort("Name of SELECT-QUERY '{0}' is not defined correctly.", select.Name);

			// The != comparison is ordinal, so only uppercase "G" or "S" is accepted.
			if (nameParts[0] != "G" && nameParts[0] != "S")
				Abort("Work space of SELECT-QUERY '{0}' must be either 'G' for global workspace or 'S' for standard workspace.", select.Name);

			WorkSpace workSpace = (nameParts[0] == "G" ? WorkSpace.GlobalWorkspace : WorkSpace.StandardWorkspace);
			string userGroup = nameParts[1];
			string queryName = nameParts[2];
			ERPConnect.Queries.Query query = connection.CreateQuery(workSpace, userGroup, queryName);
			// fieldOutputList maps each requested field name to its position in query.Fields.
			// fieldNamesOfQuery is filled only when no fields are requested, and is used later for
			// positional renaming.
			Hashtable fieldOutputList = new Hashtable();
			StringCollection fieldNamesOfQuery = new StringCollection();

			// check output fields
			if (select.Fields.Count > 0)
			{
				// Each requested field is found by a linear scan that counts positions. With query
				// fields A, B, C and a request for C then A, the list records C→2 and A→0.
				// String.Compare here is case-sensitive.
				foreach (string fieldName in select.Fields)
				{
					bool fieldFound = false;
					int count = 0;
					foreach (QueryField queryField in query.Fields)
					{
						if (String.Compare(queryField.Name, fieldName) == 0)
						{
							// A field listed twice aborts instead of producing two columns.
							if (fieldOutputList.ContainsKey(fieldName))
								Abort("Output field '{0}' is defined multiple for SELECT-QUERY '{1}'.", fieldName, select.Name);

							fieldOutputList.Add(fieldName, count);
							fieldFound = true;
							break;
						}
						count++;
					}
					if (!fieldFound)
						Abort("Output field '{0}' does not exist for SELECT-QUERY '{1}'.", fieldName, select.Name);
				}
			}
			else
			{
				// Records every field name in metadata order. After execution these names are
				// applied to the result columns by position.
				foreach (QueryField queryField in query.Fields)
				{
					fieldNamesOfQuery.Add(queryField.Name);
				}
			}

			// check input ranges (selection parameters)
			foreach (DictionaryEntry range in select.Ranges)
			{
				// Each Ranges entry maps a name to an ArrayList of Range values. Every value is
				// added to each selection parameter whose FieldName or Name equals the key. A key
				// that matches no parameter adds nothing and raises no error.
				string rangeName = range.Key.ToString();
				foreach (Range value in (ArrayList)range.Value)
				{
					foreach (QuerySelectionParameter selectionParameter in query.SelectionParameters)
					{
						if (String.Compare(selectionParameter.FieldName, rangeName) == 0 ||
								String.Compare(selectionParameter.Name, rangeName) == 0)
						{
							// Low and high values pass through PrepareRangeValue, so "@name" is
							// replaced by the stored variable and a null becomes an empty string.
							selectionParameter.AddRange(
									ToSign(value.Sign),
									ToRangeOption(value.Option),
									PrepareRangeValue(select.Name, value.LowValue),
									PrepareRangeValue(select.Name, value.HighValue));
						}
					}
				}
			}

			// set variant if given
			if (!String.IsNullOrEmpty(select.Variant))
				query.Variant = select.Variant;

			// fetch data
			query.MaxRows = (select.Top == 0 ? Int32.MaxValue : select.Top);
			// MaxRows was set just above. A Top of 0 maps to Int32.MaxValue, which means no row
			// limit.
			query.Execute();

			// output data table
			string key = String.IsNullOrEmpty(select.Into) ? "RETVAL" : select.Into;
			// The table is stored first and then read back from _data, so the renaming below edits
			// the stored object itself.
			TransmitIntoOutput(key, query.Result);
			DataTable result = (DataTable)_data[key];

			// set field names of the output fields
			if (select.Fields.Count > 0)
			{
				// remove collects columns to drop. sort maps each remaining column name to its
				// target position in FieldsAs.
				ArrayList remove = new ArrayList();
				Hashtable sort = new Hashtable();
				// Each requested field's column, found by its recorded position, gets the AS name
				// at the same index. This relies on the result columns following the order of
				// query.Fields.
				for (int i = 0; i < select.Fields.Count; i++)
					result.Columns[(int)fieldOutputList[select.Fields[i]]].ColumnName = select.FieldsAs[i];

				// Unrequested columns are collected first and removed afterwards. Removing them
				// inside this index loop would shift the positions still being tested.
				for (int i = 0; i < result.Columns.Count; i++)
				{
					if (!fieldOutputList.ContainsValue(i))
						remove.Add(result.Columns[i]);
				}

				foreach (DataColumn column in remove)
				{
					// CanRemove is false for columns tied to a constraint, relation or expression.
					// Such columns stay in the table.
					if (result.Columns.CanRemove(column))
						result.Columns.Remove(column);
				}

				// With FieldsAs Y, X and result columns X, Y, this gives X→1 and Y→0. SetOrdinal
				// then moves each column to its requested position.
				foreach (DataColumn column in result.Columns)
				{
					sort.Add(column.ColumnName, select.FieldsAs.IndexOf(column.ColumnName));
				}
				foreach (DictionaryEntry column in sort)
					result.Columns[column.Key.ToString()].SetOrdinal((int)column.Value);
			}
			else
			{
				// With no FIELDS list, the column count must equal the metadata field count. The
				// columns are then renamed positionally to the query's field names.
				if (!(fieldNamesOfQuery.Count == result.Columns.Count))
					Abort("The number of fields in the meta data is not matching the number of columns in the result data table for SELECT-QUERY '{0}'.", select.Name);

				int i = 0;
				foreach (string fieldName in fieldNamesOfQuery)
					result.Columns[i++].ColumnName = fieldName;
			}
		}

		private string PrepareRangeValue(string query, string value)
		{
			if (value == null)
				return String.Empty;
			else if (!value.StartsWith("@"))
				return value;

			string key = value.Substring(1);
			if (_data.ContainsKey(key))
				return (_data[key] ?? String.Empty).ToString();
			else
				Abort("Defined variable '{0}' not found in passed parameter collection for SELECT-QUERY '{1}'.", value, query);

			return String.Empty;
		}

		/// <summary>
		/// Opens the BW query by name. Requested fields mark dimensions, dimension properties or
		/// measures for flat MDX, and ranges set query variables. After execution, the stored table
		/// is renamed and reordered to the AS names.
		/// </summary>
		private void ExecuteQueryBW(R3Connection connection, Select select)
		{
			BWCube cube = connection.CreateBWCube(select.Name);
			OrderedDictionary outputDimensions = new OrderedDictionary();
			OrderedDictionary outputProperties = new OrderedDictionary();
			OrderedDictionary outputMeasures = new OrderedDictionary();

			// check output fields
			if (select.Fields.Count == 0)
			{
				// With no field list, every dimension and measure is selected, but no dimension
				// properties are.
				foreach (Dimension dimension in cube.Dimensions)
				{
					dimension.SelectForFlatMDX = true;
				}
				foreach (Dimension measure in cube.Measures)
				{
					measure.SelectForFlatMDX = true;
				}
			}
			else
			{
				// count advances once per requested field, so it indexes FieldsAs in step with
				// Fields.
				int count = 0;
				foreach (string fieldName in select.Fields)
				{
					bool fieldFound = false;
					foreach (Dimension dimension in cube.Dimensions)
					{
						// The name is split on '-' or '.'. "DIM.PROP" gives dimension "DIM" and
						// property "PROP", while "DIM" alone selects the whole dimension.
						string[] parts = fieldName.Split('-', '.');
						if (String.Compare(dimension.Name, parts[0]) == 0)
						{
							if (parts.Length == 1)
							{
								if (outputDimensions.Contains(fieldName))
									Abort("Output field '{0}' is defined multiple for SELECT-BWQUERY '{1}'.", fieldName, select.Name);

								outputDimensions.Add(fieldName, select.FieldsAs[count]);
								dimension.SelectForFlatMDX = true;
								fieldFound = true;
							}
							else
							{
								foreach (Property property in dimension.Properties)
								{
									// Property names are compared after trimming square brackets,
									// so a property named "[PROP]" matches "PROP".
									if (String.Compare(property.Name.Trim("[]".ToCharArray()), parts[1]) == 0)
									{
										if (outputProperties.Contains(fieldName))
											Abort("Output field '{0}' is defined multiple for SELECT-BWQUERY '{1}'.", fieldName, select.Name);

										outputProperties.Add(fieldName, select.FieldsAs[count]);
										property.SelectForFlatMDX = true;
										fieldFound = true;
										break;
									}
								}
							}
							// The search stops at the first dimension with a matching name, even
							// when no property matched. In that case the whole field name is then
							// tried against the measures.
							break;
						}
					}
					if (!fieldFound)
					{
						// A name that is not a dimension or property is compared, unsplit, against
						// the measures.
						foreach (Dimension measure in cube.Measures)
						{
							if (String.Compare(measure.Name, fieldName) == 0)
							{
								if (outputMeasures.Contains(fieldName))
									Abort("Output field '{0}' is defined multiple for SELECT-BWQUERY '{1}'.", fieldName, select.Name);

								outputMeasures.Add(fieldName, select.FieldsAs[count]);
								measure.SelectForFlatMDX = true;
								fieldFound = true;
								break;
							}
						}
					}
					// An unmatched field aborts the command before the cube runs.
					if (!fieldFound)
						Abort("Dimension, property or measure '{0}' does not exist for SELECT-BWQUERY '{1}'.", fieldName, select.Name);

					count++;
				}
			}

			// check input ranges (variables)
			foreach (DictionaryEntry range in select.Ranges)
			{
				// variableSelectionType stays empty when no variable has the given name, so the
				// abort message then shows an empty selection type.
				bool variableFound = false;
				string variableSelectionType = String.Empty;
				string variableName = range.Key.ToString();
				foreach (BWVariable variable in cube.Variables)
				{
					if (String.Compare(variableName, variable.Name) == 0)
					{
						variableSelectionType = variable.SelectionType.ToString();
						// Only Single, Interval and Complex are handled. Any other selection type
						// leaves variableFound false and aborts below.
						switch (variable.SelectionType)
						{
							case BWVariableSelectionType.Single:
								variableFound = PrepareForSelectionTypeSingle(variable, (ArrayList)range.Value);
								break;
							case BWVariableSelectionType.Interval:
								variableFound = PrepareForSelectionTypeInterval(variable, (ArrayList)range.Value);
								break;
							case BWVariableSelectionType.Complex:
								variableFound = PrepareForSelectionTypeComplex(variable, (ArrayList)range.Value);
								break;
						}
						break;
					}
				}
				if (!variableFound)
					Abort("Variable definition '{0}' for SELECT-BWQUERY '{1}' is not valid because of selection type '{2}'.",
							range.Key.ToString(), select.Name, variableSelectionType);
			}

			// fetch data
			DataTable result = cube.Execute();

			// output data table
			string key = String.IsNullOrEmpty(select.Into) ? "RETVAL" : select.Into;
			// The renaming below works on the stored table itself, and only when an explicit field
			// list was given.
			TransmitIntoOutput(key, result);
			// Columns are renamed by position: first all dimensions, then properties, then
			// measures, each in request order. For Fields "M1, D1" AS "m, d", column 0 becomes "d"
			// and column 1 becomes "m". The sort then moves "m" to ordinal 0 and "d" to ordinal 1.
			if (select.Fields.Count > 0)
			{
				DataTable output = (DataTable)_data[key];
				int count = 0;
				Hashtable sort = new Hashtable();
				foreach (DictionaryEntry item in outputDimensions)
					output.Columns[count++].ColumnName = item.Value.ToString();
				foreach (DictionaryEntry item in outputProperties)
					output.Columns[count++].ColumnName = item.Value.ToString();
				foreach (DictionaryEntry item in outputMeasures)
					output.Columns[count++].ColumnName = item.Value.ToString();

				foreach (DataColumn column in output.Columns)
					sort.Add(column.ColumnName, select.FieldsAs.IndexOf(column.ColumnName));
				foreach (DictionaryEntry column in sort)
					output.Columns[column.Key.ToString()].SetOrdinal((int)column.Value);
			}
		}

		/// <summary>
		/// Accepts exactly one range with a comparison option (EQ, NE, GE, GT, LE or LT). BT, MP,
		/// or more than one range returns false, and the caller aborts. Here, as in the interval
		/// and complex cases, values are passed as written, without the "@" lookup used for SAP
		/// query ranges.
		/// </summary>
		private bool PrepareForSelectionTypeSingle(BWVariable variable, ArrayList ranges)
		{
			if (ranges.Count == 1)
			{
				Range range = (Range)ranges[0];
				if (range.Option == Range.Options.EQ || range.Option == Range.Options.NE || range.Option == Range.Options.GE || range.Option == Range.Options.GT || range.Option == Range.Options.LE || range.Option == Range.Options.LT)
				{
					variable.SingleRange.Sign = ToSign(range.Sign);
					variable.SingleRange.Option = ToRangeOption(range.Option);
					variable.SingleRange.LowValue = range.LowValue;
					variable.SingleRange.HighValue = range.HighValue;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Accepts exactly one range with any option. Zero ranges or more than one returns false.
		/// </summary>
		private bool PrepareForSelectionTypeInterval(BWVariable variable, ArrayList ranges)
		{
			if (ranges.Count == 1)
			{
				Range range = (Range)ranges[0];
				variable.SingleRange.Sign = ToSign(range.Sign);
				variable.SingleRange.Option = ToRangeOption(range.Option);
				variable.SingleRange.LowValue = range.LowValue;
				variable.SingleRange.HighValue = range.HighValue;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Appends every range to the variable's complex list. An empty list appends nothing and
		/// still returns true.
		/// </summary>
		private bool PrepareForSelectionTypeComplex(BWVariable variable, ArrayList ranges)
		{
			foreach (Range range in ranges)
			{
				variable.ComplexRanges.Add(new ERPConnect.Queries.Range(ToSign(range.Sign), ToRangeOption(range.Option), range.LowValue, range.HighValue));
			}
			return true;
		}

		/// <summary>
		/// Reads a table directly through ReadTable. It applies Top and Skip, the WHERE text with
		/// variables substituted, the field list and an optional custom function name, then stores
		/// the result and renames the requested columns.
		/// </summary>
		private void ExecuteTable(R3Connection connection, Select select)
		{
			ReadTable readTable = new ReadTable(connection);

			// set table name
			readTable.TableName = select.Name;

			// set parameters
			readTable.RowCount = select.Top;
			// Top is passed unchanged as RowCount, unlike the SAP query path, which maps 0 to
			// Int32.MaxValue.
			readTable.RowSkip = select.Skip;

			// set where clause
			if (!String.IsNullOrEmpty(select.WhereClause))
			{
				if (select.WhereClauseVariables.Count > 0)
				{
					// Each "@variable" in the WHERE text is replaced by the variable's value, with
					// single quotes turned into double quotes so the value does not close the
					// surrounding literal. The replacement is written back into select.WhereClause
					// itself.
					foreach (string variable in select.WhereClauseVariables)
					{
						// Each variable named in the WHERE text must exist in the store. A missing
						// one aborts before the read runs.
						if (!_data.ContainsKey(variable))
							Abort("Defined variable '{0}' not found in passed parameter collection for SELECT-TABLE '{1}'.", variable, select.Name);

						// This is a plain substring replace of every occurrence of "@" followed by
						// the name. A null stored value becomes an empty string.
						select.WhereClause = select.WhereClause.Replace("@" + variable, (_data[variable] ?? String.Empty).ToString().Replace("'", "\""));
					}
				}
				readTable.WhereClause = select.WhereClause;
			}

			// set field list
			if (select.Fields.Count > 0)
			{
				// Fields are added in listed order. With no list, no fields are added here.
				foreach (string field in select.Fields)
					readTable.AddField(field);
			}

			// set options
			if (select.WithOptions.Count > 0)
			{
				// CUSTOMFUNCTIONNAME is the only WITH option read here. Other options have no
				// effect on the read.
				if (select.WithOptions.ContainsKey("CUSTOMFUNCTIONNAME"))
					readTable.SetCustomFunctionName(select.WithOptions["CUSTOMFUNCTIONNAME"]);
			}

			// fetch data
			readTable.Run();

			// output data table
			string key = String.IsNullOrEmpty(select.Into) ? "RETVAL" : select.Into;
			TransmitIntoOutput(key, readTable.Result);
			// Each result column whose name appears in Fields gets the AS name at the same index.
			// Other columns keep their names, and no reordering is done, unlike the two query
			// paths.
			if (select.Fields.Count > 0)
			{
				DataTable result = (DataTable)_data[key];
				foreach (DataColumn column in result.Columns)
				{
					int i = select.Fields.IndexOf(column.ColumnName);
					if (i > -1)
						column.ColumnName = select.FieldsAs[i];
				}
			}
		}

		/// <summary>
		/// Passes the MDX text unchanged to the executer and stores its result under INTO, or
		/// "RETVAL" when INTO is empty.
		/// </summary>
		private void ExecuteMDX(R3Connection connection, MDX mdx)
		{
			ERPConnect.BW.MDXExecuter mdxExecuter = new ERPConnect.BW.MDXExecuter(connection);
			mdxExecuter.MDX = mdx.Query;
			mdxExecuter.Execute();
			string key = String.IsNullOrEmpty(mdx.Into) ? "RETVAL" : mdx.Into;
			TransmitIntoOutput(key, mdxExecuter.Result);
		}

		/// <summary>
		/// The order matters. Imports are validated, exports and tables are filled, and then the
		/// function runs. Afterwards import values and tables are copied back into _data.
		/// </summary>
		private void ExecuteFunction(R3Connection connection, Function function)
		{
			RFCFunction rfcfunction = connection.CreateFunction(function.Name);
			PrepareImports(rfcfunction.Imports, function);
			PrepareExports(rfcfunction.Exports, function);
			PrepareTables(rfcfunction.Tables, function);
			rfcfunction.Execute();
			ProcessImports(rfcfunction.Imports, function);
			ProcessTables(rfcfunction.Tables, function);
		}

		/// <summary>
		/// Only checks that each requested import exists by case-insensitive name and, when an
		/// element is given, that the structure has that column. It sets no values. An element on a
		/// non-structure parameter aborts.
		/// </summary>
		private void PrepareImports(RFCParameterCollection imports, Function function)
		{
			if (function.Imports == null)
				return;
			foreach (DictionaryEntry item in function.Imports)
			{
				FunctionParameter fp = (FunctionParameter)item.Value;
				bool inputParameterFound = false;
				foreach (RFCParameter rfcImport in imports)
				{
					if (!fp.Name.Equals(rfcImport.Name, StringComparison.CurrentCultureIgnoreCase))
						continue;

					if (fp.Element == null)
						inputParameterFound = true;
					else if (rfcImport.IsStructure())
						inputParameterFound = IsElementPartOfStructure(rfcImport.ToStructure().Columns, fp.Element);
					else
						Abort("Could not match '{0}' with parameter '{1}' for EXECUTE command '{2}'.", fp.Key, rfcImport.Name, function.Name);

					break;
				}
				// Also thrown when no parameter has the name, or when the named structure lacks
				// the element.
				if (!inputParameterFound)
					throw new XQLException(String.Format("Import parameter '{0}' for EXECUTE command '{1}' is not defined correctly or does not exist for the function.", fp.Key, function.Name));
			}
		}

		/// <summary>
		/// Fills each requested export parameter. A whole structure comes from a Hashtable
		/// variable. A scalar parameter or a single structure element takes a literal Scalar first,
		/// and otherwise a variable converted by PrepareParameterFromScalar.
		/// </summary>
		private void PrepareExports(RFCParameterCollection exports, Function function)
		{
			if (function.Exports == null)
				return;
			foreach (DictionaryEntry item in function.Exports)
			{
				FunctionParameter fp = (FunctionParameter)item.Value;
				bool exportParameterFound = false;
				foreach (RFCParameter rfcExport in exports)
				{
					if (!fp.Name.Equals(rfcExport.Name, StringComparison.CurrentCultureIgnoreCase))
						continue;

					if (fp.Element == null)
					{
						if (rfcExport.IsStructure())
						{
							if (fp.Scalar != null)
								throw new XQLException("Could not assign scalar value to structural parameter '{0}' for EXECUTE command '{1}'.", rfcExport.Name, function.Name);
							// A missing variable yields null. That fails the Hashtable test and
							// throws the "scalar variable" message.
							object value = (_data.ContainsKey(fp.Variable) ? _data[fp.Variable] : null);
							Hashtable ht = value as Hashtable;
							if (ht != null)
								PrepareParameterFromHashtable(rfcExport, ht);
							else
								throw new XQLException("Could not assign scalar variable to structural parameter '{0}' for EXECUTE command '{1}'.", rfcExport.Name, function.Name);
						}
						else
						{
							// A literal scalar takes precedence over a variable. When neither is
							// set, an XQLException without a message is thrown.
							if (fp.Scalar != null)
								rfcExport.ParamValue = fp.Scalar;
							else if (fp.Variable != null)
								rfcExport.ParamValue = PrepareParameterFromScalar(_data.ContainsKey(fp.Variable) ? _data[fp.Variable] : null, rfcExport.Name);
							else
								throw new XQLException();
						}
					}
					else
					{
						if (rfcExport.IsStructure())
						{
							// The element is checked against the structure's columns before
							// anything is assigned.
							if (!IsElementPartOfStructure(rfcExport.ToStructure().Columns, fp.Element))
								throw new XQLException("Defined structual element '{0}' is not valid for parameter '{1}' and EXECUTE command '{2}'.", fp.Element, rfcExport.Name, function.Name);
							RFCStructure structure = rfcExport.ToStructure();
							if (fp.Scalar != null)
								structure[fp.Element] = fp.Scalar;
							else if (fp.Variable != null)
								structure[fp.Element] = PrepareParameterFromScalar(_data.ContainsKey(fp.Variable) ? _data[fp.Variable] : null, rfcExport.Name);
							else
								throw new XQLException();
						}
						else
						{
							throw new XQLException("Could not assign structural element to scalar parameter '{0}' for EXECUTE command '{1}'.", rfcExport.Name, function.Name);
						}
					}
					exportParameterFound = true;
					break;
				}
				if (!exportParameterFound)
					throw new XQLException(String.Format("Export parameter '{0}' for EXECUTE command '{1}' is not defined correctly or does not exist for the function.", fp.Key, function.Name));
			}
		}

		/// <summary>
		/// Fills table parameters with rows. A variable must hold a DataTable. A literal Table is
		/// used only when it is a DataTable, and otherwise the parameter still counts as found but
		/// gets no rows. Elements are rejected in this section.
		/// </summary>
		private void PrepareTables(RFCTableCollection tables, Function function)
		{
			if (function.Tables == null)
				return;
			foreach (DictionaryEntry item in function.Tables)
			{
				FunctionParameter fp = (FunctionParameter)item.Value;
				bool tableParameterFound = false;
				foreach (RFCTable rfcTable in tables)
				{
					if (!fp.Name.Equals(rfcTable.Name, StringComparison.CurrentCultureIgnoreCase))
						continue;

					if (fp.Element != null)
						throw new XQLException("No structual element allowed in TABLES section for EXECUTE command '{0}'.", function.Name);

					if (fp.Variable != null)
					{
						object value = (_data.ContainsKey(fp.Variable) ? _data[fp.Variable] : null);
						DataTable dt = value as DataTable;

						if (dt != null)
							PrepareParameterFromDataTable(rfcTable, dt);
						else
							throw new XQLException("Could not assign scalar variable to structural parameter '{0}' for EXECUTE command '{1}'.", rfcTable.Name, function.Name);
					}
					else if (fp.Table != null)
					{
						if (fp.Table is DataTable)
							PrepareParameterFromDataTable(rfcTable, fp.Table as DataTable);
					}

					tableParameterFound = true;
					break;
				}
				if (!tableParameterFound)
					throw new XQLException(String.Format("Table parameter '{0}' for EXECUTE command '{1}' is not defined correctly or does not exist for the function.", fp.Key, function.Name));
			}
		}

		/// <summary>
		/// After the call, copies each requested import into _data under its Into name. A structure
		/// becomes a Hashtable of column values, a table becomes a DataTable, and anything else
		/// stores ParamValue. With an element, only that column's value is stored, and a structure
		/// without that column stores nothing.
		/// </summary>
		private void ProcessImports(RFCParameterCollection imports, Function function)
		{
			if (function.Imports == null)
				return;
			foreach (DictionaryEntry item in function.Imports)
			{
				FunctionParameter fp = (FunctionParameter)item.Value;
				foreach (RFCParameter rfcImport in imports)
				{
					if (!fp.Name.Equals(rfcImport.Name, StringComparison.CurrentCultureIgnoreCase))
						continue;

					if (fp.Element == null)
					{
						if (rfcImport.IsStructure())
							TransmitIntoOutput(fp.Into, ToHashtable(rfcImport.ToStructure()));
						else if (rfcImport.IsTable())
							TransmitIntoOutput(fp.Into, rfcImport.ToTable().ToADOTable());
						else
							TransmitIntoOutput(fp.Into, rfcImport.ParamValue);
					}
					else
					{
						if (rfcImport.IsStructure())
						{
							RFCStructure structure = rfcImport.ToStructure();
							for (int i = 0; i < structure.Columns.Count; i++)
							{
								if (fp.Element.Equals(structure.Columns[i].Name, StringComparison.CurrentCultureIgnoreCase))
								{
									TransmitIntoOutput(fp.Into, structure[i]);
									break;
								}
							}
						}
						else
							throw new XQLException(String.Format("Import parameter '{0}' for EXECUTE command '{1}' is not defined correctly or does not exist for the function.", fp.Key, function.Name));
					}

					break;
				}
			}
		}

		/// <summary>
		/// Copies back only the tables that have a non-empty Into name. The lookup here uses
		/// fp.Key, while preparation matched parameters by fp.Name.
		/// </summary>
		private void ProcessTables(RFCTableCollection tables, Function function)
		{
			if (function.Tables == null)
				return;
			foreach (DictionaryEntry item in function.Tables)
			{
				FunctionParameter fp = (FunctionParameter)item.Value;
				if (!String.IsNullOrEmpty(fp.Into) && tables[fp.Key] != null)
					TransmitIntoOutput(fp.Into, tables[fp.Key].ToADOTable());
			}
		}

		/// <summary>
		/// Copies values only for structure columns whose exact name is a Hashtable key, since
		/// Hashtable keys are case-sensitive by default. Extra keys are ignored, and columns
		/// without a key keep their current value.
		/// </summary>
		private void PrepareParameterFromHashtable(RFCParameter parameter, Hashtable value)
		{
			RFCStructure rfcStructure = parameter.ToStructure();
			foreach (RFCTableColumn column in rfcStructure.Columns)
			{
				if (value.ContainsKey(column.Name))
					rfcStructure[column.Name] = value[column.Name];
			}
		}

		/// <summary>
		/// Adds one RFC row per DataRow and copies values by column name.
		/// DataColumnCollection.Contains matches names without regard to case, and RFC columns
		/// missing from the DataTable stay unset.
		/// </summary>
		private void PrepareParameterFromDataTable(RFCTable table, DataTable value)
		{
			foreach (DataRow row in value.Rows)
			{
				RFCStructure rfcStructure = table.AddRow();
				foreach (RFCTableColumn column in rfcStructure.Columns)
				{
					if (row.Table.Columns.Contains(column.Name))
						rfcStructure[column.Name] = row[column.Name];
				}
			}
		}

		/// <summary>
		/// Null passes through as null. Numeric types, char and string are returned unchanged. A
		/// bool becomes "X" for true or an empty string for false, and a DateTime goes through
		/// ConversionUtils.NetDate2SAPDate. Any other type, such as Byte, throws.
		/// </summary>
		private object PrepareParameterFromScalar(object value, string parameterName)
		{
			if (value == null)
			{
				return null;
			}
			else
			{
				switch (value.GetType().FullName)
				{
					case "System.Decimal":
					case "System.Double":
					case "System.Int16":
					case "System.UInt16":
					case "System.Int32":
					case "System.UInt32":
					case "System.Int64":
					case "System.UInt64":
					case "System.Single":
					case "System.Char":
					case "System.String":
						{
							return value;
						}
					case "System.Boolean":
						{
							return (bool)value ? "X" : String.Empty;
						}
					case "System.DateTime":
						{
							return ConversionUtils.NetDate2SAPDate((DateTime)value);
						}
					default:
						{
							throw new XQLException("Could not convert passed parameter value '{0}' to required scalar value", parameterName);
						}
				}
			}
		}

		private void ExecuteDescribe(R3Connection connection, Describe describe)
		{
			// A Describe type not listed here does nothing and stores no result.
			switch (describe.Type)
			{
				case Describe.Types.Table:
					ExecuteDescribeTable(connection, describe);
					break;
				case Describe.Types.TableCatalog:
					ExecuteDescribeTableCatalog(connection, describe);
					break;
				case Describe.Types.Query:
					ExecuteDescribeQuery(connection, describe);
					break;
				case Describe.Types.QueryCatalog:
					ExecuteDescribeQueryCatalog(connection, describe);
					break;
				case Describe.Types.QueryUserGroup:
					ExecuteDescribeQueryUserGroup(connection, describe);
					break;
				case Describe.Types.QueryBW:
					ExecuteDescribeQueryBW(connection, describe);
					break;
				case Describe.Types.QueryBWCatalog:
					ExecuteDescribeQueryBWCatalog(connection, describe);
					break;
				case Describe.Types.Function:
					ExecuteDescribeFunction(connection, describe);
					break;
				case Describe.Types.FunctionCatalog:
					ExecuteDescribeFunctionCatalog(connection, describe);
					break;
				case Describe.Types.Structure:
					ExecuteDescribeStructure(connection, describe);
					break;
			}
		}

		/// <summary>
		/// Loads the table's field list with RetrieveAllFieldsOfTable and turns it into the
		/// five-column FIELDS layout.
		/// </summary>
		private void ExecuteDescribeTable(R3Connection connection, Describe describe)
		{
			ReadTable readTable = new ReadTable(connection);
			readTable.TableName = describe.Table;
			readTable.RetrieveAllFieldsOfTable();

			DataTable metaData = CreateTableForFieldsMetaData(readTable.Fields);

			// output data table
			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, metaData);
		}

		/// <summary>
		/// Reads table names and texts from DD02V, filtered by the given operator, name pattern,
		/// table class and the connection's logon language. '*' becomes '%' and single quotes are
		/// stripped, so "LIKE" with "MARA*" yields "TABNAME LIKE 'MARA%' ...".
		/// </summary>
		private void ExecuteDescribeTableCatalog(R3Connection connection, Describe describe)
		{
			ReadTable readTable = new ReadTable(connection);
			readTable.TableName = "DD02V";
			readTable.AddField("TABNAME");
			readTable.AddField("DDTEXT");
			readTable.WhereClause = String.Format(
					"TABNAME {0} '{1}' AND ( TABCLASS = 'VIEW' OR TABCLASS = 'TRANSP' OR TABCLASS = 'POOL' OR TABCLASS = 'CLUSTER') AND DDLANGUAGE = '{2}'",
					describe.TableWhereOp,
					describe.TableWhereName.Replace("*", "%").Replace("'", ""),
					connection.Language);

			readTable.Run();

			// set field names
			readTable.Result.TableName = "CATALOG";
			// The columns are renamed by position, which relies on TABNAME and DDTEXT being added
			// in that order above.
			readTable.Result.Columns[0].ColumnName = "Name";
			readTable.Result.Columns[1].ColumnName = "Description";

			// output data table
			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, readTable.Result);
		}

		/// <summary>
		/// Uses the same "workspace|usergroup|query" name rules as the SAP query select. QueryGet
		/// is matched after ToUpper. FIELDS and SELECTIONPARAMETERS create the query, while
		/// VARIANTS only searches for variants through QueryHelper.
		/// </summary>
		private void ExecuteDescribeQuery(R3Connection connection, Describe describe)
		{
			string[] nameParts = describe.Query.Split('|');
			if (nameParts.Length != 3)
				Abort("Name of DESCRIBE-QUERY '{0}' is not defined correctly.", describe.Query);

			if (nameParts[0] != "G" && nameParts[0] != "S")
				Abort("Work space of DESCRIBE-QUERY '{0}' must be either 'G' for global workspace or 'S' for standard workspace.", describe.Query);

			WorkSpace workSpace = (nameParts[0] == "G" ? WorkSpace.GlobalWorkspace : WorkSpace.StandardWorkspace);
			string userGroup = nameParts[1];
			string queryName = nameParts[2];
			ERPConnect.Queries.Query query;
			DataTable metaData = null;
			switch (describe.QueryGet.ToUpper())
			{
				case "FIELDS":
					query = connection.CreateQuery(workSpace, userGroup, queryName);
					metaData = CreateTableForFieldsMetaData(query.Fields);
					break;
				case "SELECTIONPARAMETERS":
					query = connection.CreateQuery(workSpace, userGroup, queryName);
					metaData = CreateTableForSelectionParametersMetaData(query.SelectionParameters);
					break;
				case "VARIANTS":
					metaData = CreateTableForVariantsMetaData(connection, workSpace, userGroup, queryName);
					break;
				default:
					Abort("GET declaration part is not defined correctly.");
					break;
			}

			// output data table
			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, metaData);
		}

		/// <summary>
		/// Both overloads build the same FIELDS layout from table fields or from query fields, so
		/// consumers see one shape for either describe.
		/// </summary>
		private DataTable CreateTableForFieldsMetaData(ReadTableFieldCollection fields)
		{
			DataTable table = new DataTable("FIELDS");
			table.Columns.Add(new DataColumn("Name"));
			table.Columns.Add(new DataColumn("Description"));
			table.Columns.Add(new DataColumn("Length"));
			table.Columns.Add(new DataColumn("Decimals"));
			table.Columns.Add(new DataColumn("ABAPType"));
			DataRow row;
			foreach (ReadTableField field in fields)
			{
				row = table.NewRow();
				row["Name"] = field.FieldName;
				row["Description"] = field.FieldText;
				row["Length"] = field.Length;
				row["Decimals"] = field.Decimals;
				row["ABAPType"] = field.ABAPType;
				table.Rows.Add(row);
			}
			return table;
		}

		private DataTable CreateTableForFieldsMetaData(QueryFieldCollection fields)
		{
			DataTable table = new DataTable("FIELDS");
			table.Columns.Add(new DataColumn("Name"));
			table.Columns.Add(new DataColumn("Description"));
			table.Columns.Add(new DataColumn("Length"));
			table.Columns.Add(new DataColumn("Decimals"));
			table.Columns.Add(new DataColumn("ABAPType"));
			DataRow row;
			foreach (QueryField field in fields)
			{
				row = table.NewRow();
				row["Name"] = field.Name;
				row["Description"] = field.Description;
				row["Length"] = field.Length;
				row["Decimals"] = field.Decimals;
				row["ABAPType"] = field.ABAPType;
				table.Rows.Add(row);
			}
			return table;
		}

		/// <summary>
		/// One row per selection parameter, including its kind, display and obligatory flags.
		/// </summary>
		private DataTable CreateTableForSelectionParametersMetaData(QuerySelectionParameterCollection selectionParameters)
		{
			DataTable table = new DataTable("SELECTIONPARAMETERS");
			table.Columns.Add(new DataColumn("Name"));
			table.Columns.Add(new DataColumn("Description"));
			table.Columns.Add(new DataColumn("FieldName"));
			table.Columns.Add(new DataColumn("Length"));
			table.Columns.Add(new DataColumn("Kind"));
			table.Columns.Add(new DataColumn("ABAPType"));
			table.Columns.Add(new DataColumn("NoDisplay"));
			table.Columns.Add(new DataColumn("Obligatory"));
			DataRow row;
			foreach (QuerySelectionParameter selectionParameter in selectionParameters)
			{
				row = table.NewRow();
				row["Name"] = selectionParameter.Name;
				row["Description"] = selectionParameter.DescriptionText;
				row["FieldName"] = selectionParameter.FieldName;
				row["Length"] = selectionParameter.Length;
				row["Kind"] = selectionParameter.Kind;
				row["ABAPType"] = selectionParameter.ABAPType;
				row["NoDisplay"] = selectionParameter.NoDisplay;
				row["Obligatory"] = selectionParameter.Obligatory;
				table.Rows.Add(row);
			}
			return table;
		}

		private DataTable CreateTableForVariantsMetaData(R3Connection connection, WorkSpace workSpace, string userGroup, string name)
		{
			// Projects the helper's VariantName and DescriptionText columns into a two-column
			// VARIANTS table.
			DataTable variants = new QueryHelper(connection).SearchForVariants(workSpace, userGroup, name);

			DataTable metaData = new DataTable("VARIANTS");
			metaData.Columns.Add(new DataColumn("Name"));
			metaData.Columns.Add(new DataColumn("Description"));
			DataRow row;
			foreach (DataRow r in variants.Rows)
			{
				row = metaData.NewRow();
				row["Name"] = r["VariantName"];
				row["Description"] = r["DescriptionText"];
				metaData.Rows.Add(row);
			}

			return metaData;
		}

		private void ExecuteDescribeQueryCatalog(R3Connection connection, Describe describe)
		{
			string queryUserGroup = "*";
			string queryName = "*";
			// An empty user group or query name becomes "*". A workspace of exactly "GLOBAL"
			// selects the global workspace, and anything else, including null, selects the
			// standard one.
			if (!String.IsNullOrEmpty(describe.QueryUserGroup)) queryUserGroup = describe.QueryUserGroup;
			if (!String.IsNullOrEmpty(describe.QueryName)) queryName = describe.QueryName;

			QueryHelper helper = new QueryHelper(connection);
			DataTable queries = helper.SearchForQueries(describe.QueryWorkSpace == "GLOBAL" ? WorkSpace.GlobalWorkspace : WorkSpace.StandardWorkspace, queryUserGroup, queryName, "*");

			DataTable metaData = new DataTable("QUERIES");
			metaData.Columns.Add(new DataColumn("Name"));
			metaData.Columns.Add(new DataColumn("Description"));
			metaData.Columns.Add(new DataColumn("UserGroup"));
			DataRow row;
			foreach (DataRow r in queries.Rows)
			{
				row = metaData.NewRow();
				row["Name"] = r["QueryName"];
				row["Description"] = r["DescriptionText"];
				row["UserGroup"] = r["UserGroup"];
				metaData.Rows.Add(row);
			}

			// output data table
			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, metaData);

		}

		private void ExecuteDescribeQueryUserGroup(R3Connection connection, Describe describe)
		{
			QueryHelper helper = new QueryHelper(connection);

			// Always lists every user group ("*") in the chosen workspace.
			DataTable userGroups = helper.SearchForUserGroups(describe.QueryWorkSpace == "GLOBAL" ? WorkSpace.GlobalWorkspace : WorkSpace.StandardWorkspace, "*");

			DataTable userGroupList = new DataTable("USERGROUPS");
			userGroupList.Columns.Add(new DataColumn("Name"));
			userGroupList.Columns.Add(new DataColumn("Description"));
			DataRow row;
			foreach (DataRow r in userGroups.Rows)
			{
				row = userGroupList.NewRow();
				row["Name"] = r["UserGroup"];
				row["Description"] = r["DescriptionText"];
				userGroupList.Rows.Add(row);
			}

			// output data table
			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, userGroupList);
		}

		private void ExecuteDescribeQueryBW(R3Connection connection, Describe describe)
		{
			BWCube cube = connection.CreateBWCube(describe.Query);
			DataTable metaData = null;

			// MEASURES, VARIABLES, DIMENSIONS and DIMENSIONSPROPERTIES are handled. Any other
			// value has no case here, so null is stored under the key.
			switch (describe.QueryGet.ToUpper())
			{
				case "MEASURES":
					metaData = CreateTableForBWDimensionsMetaData("MEASURES", cube.Measures, null);
					break;
				case "VARIABLES":
					metaData = CreateTableForBWVariablesMetaData(cube.Variables);
					break;
				case "DIMENSIONS":
					metaData = CreateTableForBWDimensionsMetaData("DIMENSIONS", cube.Dimensions, null);
					break;
				case "DIMENSIONSPROPERTIES":
					metaData = CreateTableForBWDimensionsMetaData("DIMENSIONS-PROPERTIES", cube.Dimensions, describe.QueryBWDimensionProperty);
					break;
			}

			// output data table
			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, metaData);
		}

		/// <summary>
		/// Without a dimension name, lists each item with Caption, falling back to Description when
		/// Caption is null. With a name, lists only that dimension's properties with brackets
		/// trimmed, and an unknown name gives an empty table.
		/// </summary>
		private DataTable CreateTableForBWDimensionsMetaData(string typeName, DimensionCollection items, string dimension)
		{
			DataTable table = new DataTable(typeName);
			table.Columns.Add(new DataColumn("Name"));
			table.Columns.Add(new DataColumn("Description"));
			DataRow row;
			if (String.IsNullOrEmpty(dimension))
			{
				foreach (Dimension item in items)
				{
					row = table.NewRow();
					row["Name"] = item.Name;
					row["Description"] = (item.Caption ?? item.Description);
					table.Rows.Add(row);
				}
			}
			else
			{
				foreach (Dimension item in items)
				{
					if (String.Compare(item.Name, dimension) == 0)
					{
						foreach (Property property in item.Properties)
						{
							row = table.NewRow();
							row["Name"] = property.Name.Trim("[]".ToCharArray());
							row["Description"] = property.Caption;
							table.Rows.Add(row);
						}
						break;
					}
				}
			}
			return table;
		}

		private DataTable CreateTableForBWVariablesMetaData(BWVariableCollection items)
		{
			DataTable table = new DataTable("VARIABLES");
			table.Columns.Add(new DataColumn("Name"));
			table.Columns.Add(new DataColumn("Description"));
			DataRow row;
			foreach (BWVariable item in items)
			{
				row = table.NewRow();
				row["Name"] = item.Name;
				row["Description"] = item.Caption;
				table.Rows.Add(row);
			}
			return table;
		}

		private void ExecuteDescribeQueryBWCatalog(R3Connection connection, Describe describe)
		{
			// fetch data
			RFCFunction function = connection.CreateFunction("BAPI_MDPROVIDER_GET_CUBES");
			// Asks the BAPI for query cubes only. The name filter is applied afterwards on the
			// client through a DataView.
			function.Exports["CUBE_TYPE"].ParamValue = "QUERY CUBE";
			function.Execute();
			DataTable queries = function.Tables["CUBES"].ToADOTable();

			DataView view;
			// '*' becomes '%', single quotes are doubled for the filter literal, and the name is
			// uppercased. With LIKE, "ZQ*" gives "CUBE_NAM LIKE 'ZQ%' OR CUBE_NAM LIKE '$ZQ%'". A
			// pattern that starts with '%' gets no '$' alternative. Any other operator tests for
			// equality.
			string cubeName = describe.QueryBWName.Replace("*", "%").Replace("'", "''").ToUpper();
			if (describe.QueryBWNameOp == "LIKE")
				view = new DataView(queries, "CUBE_NAM LIKE '" + cubeName + "' " + (cubeName.StartsWith("%") ? "" : "OR CUBE_NAM LIKE '$" + cubeName + "'"), "", DataViewRowState.CurrentRows);
			else
				view = new DataView(queries, "CUBE_NAM = '" + cubeName + "'", "", DataViewRowState.CurrentRows);

			DataTable queryList = new DataTable("BWQUERY-LIST");
			queryList.Columns.Add(new DataColumn("Name"));
			queryList.Columns.Add(new DataColumn("Description"));
			DataRow row;
			foreach (DataRowView r in view)
			{
				row = queryList.NewRow();
				row["Name"] = r.Row["CUBE_NAM"];
				row["Description"] = r.Row["DSCRPTN"];
				queryList.Rows.Add(row);
			}

			// output data table
			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, queryList);
		}

		private void ExecuteDescribeFunction(R3Connection connection, Describe describe)
		{
			RFCFunction function = connection.CreateFunction(describe.Function);
			DataTable metaData = null;

			// FunctionGet is compared exactly, without the ToUpper used by the query describes. An
			// unknown value aborts.
			switch (describe.FunctionGet)
			{
				case "IMPORTING":
					metaData = CreateTableForFunctionParameter("IMPORTS", function.Imports);
					break;
				case "EXPORTING":
					metaData = CreateTableForFunctionParameter("EXPORTS", function.Exports);
					break;
				case "TABLES":
					metaData = CreateTableForFunctionParameterTables(function.Tables);
					break;
				case "TABLESSTRUCTURE":
					metaData = CreateTableForFunctionParameterTablesStructure(function.Tables, describe.FunctionTable);
					break;
				case "TABLESDATATABLE":
					metaData = CreateTableForFunctionParameterTablesDataTable(function.Tables, describe.FunctionTable);
					break;
				default:
					Abort("GET declaration part is not defined correctly.");
					break;
			}

			// output data table
			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, metaData);
		}

		private DataTable CreateTableForFunctionParameter(string type, RFCParameterCollection parameters)
		{
			DataTable table = new DataTable(type);
			table.Columns.Add(new DataColumn("Name"));
			table.Columns.Add(new DataColumn("Type"));
			table.Columns.Add(new DataColumn("Length"));
			table.Columns.Add(new DataColumn("Decimals"));
			DataRow row;
			foreach (RFCParameter parameter in parameters)
			{
				row = table.NewRow();
				row["Name"] = parameter.Name;
				row["Type"] = parameter.Type;
				row["Length"] = parameter.Length;
				row["Decimals"] = parameter.Decimals;
				table.Rows.Add(row);
			}
			return table;
		}

		private DataTable CreateTableForFunctionParameterTables(RFCTableCollection tables)
		{
			DataTable table = new DataTable("TABLES");
			table.Columns.Add(new DataColumn("Name"));
			DataRow row;
			foreach (RFCTable item in tables)
			{
				row = table.NewRow();
				row["Name"] = item.Name;
				table.Rows.Add(row);
			}
			return table;
		}

		/// <summary>
		/// Columns are added only once the named table is found. A name no table matches throws
		/// instead of returning an empty table.
		/// </summary>
		private DataTable CreateTableForFunctionParameterTablesStructure(RFCTableCollection tables, string name)
		{
			DataTable table = new DataTable("TABLES-STRUCTURE");
			bool tableFound = false;
			foreach (RFCTable rfcTable in tables)
			{
				if (!rfcTable.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
					continue;

				tableFound = true;
				table.Columns.Add(new DataColumn("Name"));
				table.Columns.Add(new DataColumn("Type"));
				table.Columns.Add(new DataColumn("Length"));
				table.Columns.Add(new DataColumn("Decimals"));
				DataRow row;
				foreach (RFCTableColumn column in rfcTable.Columns)
				{
					row = table.NewRow();
					row["Name"] = column.Name;
					row["Type"] = column.Type;
					row["Length"] = column.Length;
					row["Decimals"] = column.Decimals;
					table.Rows.Add(row);
				}
				break;
			}
			if (!tableFound)
				throw new XQLException(String.Format("Table name '{0}' for DESCRIBE FUNCTION command is not defined correctly or does not exist for the function.", name));

			return table;
		}

		private DataTable CreateTableForFunctionParameterTablesDataTable(RFCTableCollection tables, string name)
		{
			DataTable table = null;
			bool tableFound = false;
			foreach (RFCTable rfcTable in tables)
			{
				if (!rfcTable.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
					continue;

				tableFound = true;
				// Converts the table parameter to a DataTable and names it after the parameter, so
				// the result keeps the parameter's column layout.
				table = rfcTable.ToADOTable();
				table.TableName = rfcTable.Name;
				break;
			}
			if (!tableFound)
				throw new XQLException(String.Format("Table name '{0}' for DESCRIBE FUNCTION command is not defined correctly or does not exist for the function.", name));

			return table;
		}

		private void ExecuteDescribeFunctionCatalog(R3Connection connection, Describe describe)
		{
			RFCFunction function = connection.CreateFunction("RFC_FUNCTION_SEARCH");
			// Passes the name pattern unchanged to RFC_FUNCTION_SEARCH and maps FUNCNAME and STEXT
			// to Name and Description.
			function.Exports["FUNCNAME"].ParamValue = describe.FunctionName;
			function.Execute();

			DataTable metaData = new DataTable("FUNCTION-LIST");
			metaData.Columns.Add(new DataColumn("Name"));
			metaData.Columns.Add(new DataColumn("Description"));
			DataRow row;
			foreach (DataRow item in function.Tables["FUNCTIONS"].ToADOTable().Rows)
			{
				row = metaData.NewRow();
				row["Name"] = item["FUNCNAME"];
				row["Description"] = item["STEXT"];
				metaData.Rows.Add(row);
			}

			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, metaData);
		}

		private void ExecuteDescribeStructure(R3Connection connection, Describe describe)
		{
			RFCFunction function = connection.CreateFunction("RFC_GET_STRUCTURE_DEFINITION");
			function.Exports["TABNAME"].ParamValue = describe.Structure;
			function.Execute();

			DataTable metaData = new DataTable(describe.Structure);
			metaData.Columns.Add(new DataColumn("Name"));
			metaData.Columns.Add(new DataColumn("Type"));
			metaData.Columns.Add(new DataColumn("Length"));
			metaData.Columns.Add(new DataColumn("Decimals"));
			DataRow row;
			foreach (DataRow item in function.Tables["FIELDS"].ToADOTable().Rows)
			{
				row = metaData.NewRow();
				row["Name"] = item["FIELDNAME"];
				// The EXID letter is mapped through GetRFCTYPE. Length and decimals are converted
				// to int and back to string, which turns the stored text into plain decimal
				// numbers.
				row["Type"] = GetRFCTYPE(item["EXID"].ToString());
				row["Length"] = Convert.ToInt32(item["INTLENGTH"]).ToString();
				row["Decimals"] = Convert.ToInt32(item["DECIMALS"]).ToString();
				metaData.Rows.Add(row);
			}

			string key = String.IsNullOrEmpty(describe.Into) ? "RETVAL" : describe.Into;
			TransmitIntoOutput(key, metaData);
		}

		/// <summary>
		/// Maps seven one-letter type codes. Any other code, including an empty one, falls back to
		/// RFCTYPE_CHAR.
		/// </summary>
		private RFCTYPE GetRFCTYPE(string type)
		{
			switch (type)
			{
				case "C": return RFCTYPE.RFCTYPE_CHAR;
				case "N": return RFCTYPE.RFCTYPE_NUM;
				case "I": return RFCTYPE.RFCTYPE_INT;
				case "F": return RFCTYPE.RFCTYPE_FLOAT;
				case "D": return RFCTYPE.RFCTYPE_DATE;
				case "T": return RFCTYPE.RFCTYPE_TIME;
				case "P": return RFCTYPE.RFCTYPE_BCD;
			}
			return RFCTYPE.RFCTYPE_CHAR;
		}

		/// <summary>
		/// Inserts the value or overwrites an existing entry. Several commands without INTO all
		/// write "RETVAL", so after a batch only the last one's result remains there.
		/// </summary>
		private void TransmitIntoOutput(string key, object value)
		{
			if (_data.ContainsKey(key))
				_data[key] = value;
			else
				_data.Add(key, value);
		}

		/// <summary>
		/// Matches the element against column names using the current culture, ignoring case.
		/// </summary>
		private bool IsElementPartOfStructure(RFCTableColumnCollection columns, string element)
		{
			foreach (RFCTableColumn column in columns)
			{
				if (element.Equals(column.Name, StringComparison.CurrentCultureIgnoreCase))
					return true;
			}
			return false;
		}

		private Hashtable ToHashtable(RFCStructure structure)
		{
			// Keys are the structure's column names in column order, and each value is the field's
			// current content.
			Hashtable ht = new Hashtable();
			for (int i = 0; i < structure.Columns.Count; i++)
				ht.Add(structure.Columns[i].Name, structure[i]);
			return ht;
		}

		private ERPConnect.Queries.Sign ToSign(Range.Signs sign)
		{
			// Converts by member name, so both enums must share names. A name missing from the
			// library enum makes Enum.Parse throw ArgumentException.
			return (ERPConnect.Queries.Sign)Enum.Parse(typeof(ERPConnect.Queries.Sign), sign.ToString());
		}

		private ERPConnect.Queries.RangeOption ToRangeOption(Range.Options option)
		{
			// Eight options are mapped. Any other value throws "Unsupported range option found.".
			switch (option)
			{
				case Range.Options.BT: return RangeOption.Between;
				case Range.Options.EQ: return RangeOption.Equal;
				case Range.Options.GT: return RangeOption.GreaterThan;
				case Range.Options.GE: return RangeOption.GreaterEqual;
				case Range.Options.LT: return RangeOption.LessThan;
				case Range.Options.LE: return RangeOption.LessEqual;
				case Range.Options.MP: return RangeOption.Pattern;
				case Range.Options.NE: return RangeOption.NotEqual;
				default: throw new XQLException("Unsupported range option found.");
			}
		}

		private void Abort(string message, params string[] arg)
		{
			// Always throws, with the message formatted from the arguments. Callers rely on this
			// to stop execution, for example after the null-connection check.
			throw new XQLException(message, arg);
		}
	}
}
