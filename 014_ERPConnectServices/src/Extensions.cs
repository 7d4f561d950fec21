/*
 * Converts between the ERPConnect RFC object model and the service's ERP data types, and turns
 * exceptions into WCF faults. Prepare pushes values from an ERPFunction into the matching
 * parameters and tables of an RFCFunction. Process pulls imports, changings and tables from the
 * RFCFunction back into the ERPFunction. Both match entries by name and ignore names present on
 * only one side. The To* converters recurse through nested structures and tables and map the two
 * type enums by member name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

using ERPConnect;

namespace ERPConnectServices
{
	internal static class Extensions
	{
		public static FaultException<ERPConnectServiceFault> GetFaultException(this Exception e)
		{
			if (e == null) throw new ArgumentNullException("e");

			ERPConnectServiceFault fault = new ERPConnectServiceFault(e);
			// The fault's own Message becomes the fault reason text.
			return new FaultException<ERPConnectServiceFault>(fault, fault.Message);
		}

		public static Exception CreateFaultException(this Exception e)
		{
			try
			{
				// Existing ERPConnect service faults pass through unchanged and are not logged
				// again.
				if (e is FaultException<ERPConnectServiceFault> == false)
				{
					if (ApplicationSettings.ExceptionLogging)
					{
						LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Unexpected, e.ToString());
					}
					// Outside a WCF operation the original exception is returned after logging.
					if (OperationContext.Current != null)
					{
						return e.GetFaultException();
					}
				}
				return e;
			}
			catch
			{
				// Any failure while logging or building the fault falls back to returning the
				// original exception, so this method itself never throws.
				return e;
			}
		}

		public static void CopyRows(this ERPTable t, RFCTable table, string functionName, string parameterName, string parameterType)
		{
			if (t == null) throw new ArgumentNullException("t");
			if (table == null) throw new ArgumentNullException("table");

			// Target rows are cleared first, so the RFC table ends up holding exactly the source
			// rows, in the same order.
			table.Rows.Clear();
			foreach (ERPStructure row in t.Rows)
			{
				row.CopyValues(table.AddRow(), functionName, parameterName, parameterType);
			}
		}

		public static void CopyValues(this ERPStructure s, RFCStructure structure, string functionName, string parameterName, string parameterType)
		{
			if (s == null) throw new ArgumentNullException("s");
			if (structure == null) throw new ArgumentNullException("structure");

			// Values are copied by column position, not by name, so the two structures must have
			// the same column count.
			if (structure.Columns.Count != s.Columns.Count)
			{
				throw new ArgumentException(string.Format("The number of columns of the structure '{0}' does not match the number of columns of the orginal RFC structure for the {1} parameter '{2}' of function '{3}'",
					structure.Columns.ABAPStructureName ?? "UNKNOWN",
					parameterType ?? "UNKNOWN",
					parameterName ?? "UNKNOWN",
					functionName ?? "UNKNOWN"));
			}
			for (int i = 0; i < structure.Columns.Count; i++)
			{
				// Nested structures and tables recurse, carrying the function, parameter and
				// section names into any column-count mismatch message.
				if (s[i] is ERPStructure)
				{
					(s[i] as ERPStructure).CopyValues(structure[i] as RFCStructure, functionName, parameterName, parameterType);
				}
				else if (s[i] is ERPTable)
				{
					(s[i] as ERPTable).CopyRows(structure[i] as RFCTable, functionName, parameterName, parameterType);
				}
				else
				{
					structure[i] = s[i];
				}
			}
		}

		public static RFCTYPE ToRFCType(this ERPType t)
		{
			// Conversion is by member name, so it works only for ERPType members whose names also
			// exist in RFCTYPE; any other name makes Enum.Parse throw ArgumentException.
			return (RFCTYPE)Enum.Parse(typeof(RFCTYPE), t.ToString());
		}

		public static void Prepare(this RFCFunction f, ERPFunction function)
		{
			if (f == null) throw new ArgumentNullException("f");
			if (function == null) throw new ArgumentNullException("function");

			// Parameters are matched by name. Caller exports with no RFC counterpart are ignored,
			// and only the first RFC parameter with that name is filled.
			foreach (ERPParameter parameter in function.Exports)
			{
				foreach (RFCParameter rfcParameter in f.Exports)
				{
					if (rfcParameter.Name == parameter.Name)
					{
						// The RFC parameter's type, not the ERP one, chooses the copy path; an
						// ITAB parameter, for example, has its rows copied into the existing RFC
						// table.
						if (rfcParameter.Type == RFCTYPE.ITAB)
						{
							parameter.ToTable().CopyRows(rfcParameter.ToTable(), f.Name, rfcParameter.Name, "Exports");
						}
						else if (rfcParameter.Type == RFCTYPE.STRUCTURE)
						{
							parameter.ToStructure().CopyValues(rfcParameter.ToStructure(), f.Name, rfcParameter.Name, "Exports");
						}
						else
						{
							rfcParameter.ParamValue = parameter.ParamValue;
						}
						break;
					}
				}
			}
			foreach (ERPParameter parameter in function.Changings)
			{
				foreach (RFCParameter rfcParameter in f.Changings)
				{
					if (rfcParameter.Name == parameter.Name)
					{
						if (rfcParameter.Type == RFCTYPE.ITAB)
						{
							parameter.ToTable().CopyRows(rfcParameter.ToTable(), f.Name, rfcParameter.Name, "Changings");
						}
						else if (rfcParameter.Type == RFCTYPE.STRUCTURE)
						{
							parameter.ToStructure().CopyValues(rfcParameter.ToStructure(), f.Name, rfcParameter.Name, "Changings");
						}
						else
						{
							rfcParameter.ParamValue = parameter.ParamValue;
						}
						break;
					}
				}
			}
			// Only the first RFC table whose name matches receives the rows.
			foreach (ERPTable table in function.Tables)
			{
				for (int i = 0; i < f.Tables.Count; i++)
				{
					if (f.Tables[i].Name == table.Name)
					{
						table.CopyRows(f.Tables[i], f.Name, f.Tables[i].Name, "Tables");
						break;
					}
				}
			}
		}

		public static void Process(this RFCFunction f, ERPFunction function)
		{
			if (f == null) throw new ArgumentNullException("f");
			if (function == null) throw new ArgumentNullException("function");

			// Only names already present in the ERPFunction are updated. Each match is replaced by
			// a freshly converted ERPParameter, so the caller's original parameter objects are not
			// modified.
			foreach (RFCParameter rfcParameter in f.Imports)
			{
				for (int i = 0; i < function.Imports.Count; i++)
				{
					if (function.Imports[i].Name == rfcParameter.Name)
					{
						function.Imports[i] = rfcParameter.ToERPParameter();
						break;
					}
				}
			}
			foreach (RFCParameter rfcParameter in f.Changings)
			{
				for (int i = 0; i < function.Changings.Count; i++)
				{
					if (function.Changings[i].Name == rfcParameter.Name)
					{
						function.Changings[i] = rfcParameter.ToERPParameter();
						break;
					}
				}
			}
			// Tables are replaced in the same way, by new ERPTable objects built from the RFC
			// tables.
			foreach (RFCTable rfcTable in f.Tables)
			{
				for (int i = 0; i < function.Tables.Count; i++)
				{
					if (function.Tables[i].Name == rfcTable.Name)
					{
						function.Tables[i] = rfcTable.ToERPTable();
						break;
					}
				}
			}
		}

		public static ERPFunction ToERPFunction(this RFCFunction f)
		{
			if (f == null) throw new ArgumentNullException("f");

			// All four sections are copied in full and in RFC order, giving a complete description
			// of the function.
			ERPFunction function = new ERPFunction(f.Name);
			foreach (RFCParameter parameter in f.Imports)
			{
				function.Imports.Add(parameter.ToERPParameter());
			}
			foreach (RFCParameter parameter in f.Exports)
			{
				function.Exports.Add(parameter.ToERPParameter());
			}
			foreach (RFCParameter parameter in f.Changings)
			{
				function.Changings.Add(parameter.ToERPParameter());
			}
			foreach (RFCTable table in f.Tables)
			{
				function.Tables.Add(table.ToERPTable());
			}
			return function;
		}

		public static ERPParameter ToERPParameter(this RFCParameter p)
		{
			if (p == null) throw new ArgumentNullException("p");

			object value = p.ParamValue;
			// ITAB and STRUCTURE values are converted recursively; every other type keeps
			// ParamValue as it is.
			if (p.Type == RFCTYPE.ITAB)
			{
				value = p.ToTable().ToERPTable();
			}
			else if (p.Type == RFCTYPE.STRUCTURE)
			{
				value = p.ToStructure().ToERPStructure();
			}
			return new ERPParameter(p.Name, p.Type.ToERPType(), p.Length, p.Decimals, value)
			{
				DDICFieldType = p.DDICFieldType
			};
		}

		public static ERPTable ToERPTable(this RFCTable t)
		{
			if (t == null) throw new ArgumentNullException("t");

			ERPTable table = new ERPTable(t.Name, t.Columns.ToERPTableColumnCollection());
			// Rows are touched only when the RFC table has any. The ERP rows are then cleared, so
			// the table holds exactly the converted rows, each built against table.Columns.
			if (t.RowCount > 0)
			{
				table.Rows.Clear();
				foreach (RFCStructure row in t.Rows)
				{
					table.Rows.Add(row.ToERPStructure(table.Columns));
				}
			}
			return table;
		}

		public static ERPTableColumn ToERPTableColumn(this RFCTableColumn c)
		{
			if (c == null) throw new ArgumentNullException("c");

			// Structure and table columns carry their nested column definitions, converted
			// recursively.
			if (c.Type == RFCTYPE.STRUCTURE || c.Type == RFCTYPE.ITAB)
			{
				return new ERPTableColumn(c.Name, c.Length, c.Decimals, c.Type.ToERPType(), c.Offset, c.NestedColumns.ToERPTableColumnCollection());
			}
			return new ERPTableColumn(c.Name, c.Length, c.Decimals, c.Type.ToERPType(), c.Offset);
		}

		public static ERPTableColumnCollection ToERPTableColumnCollection(this RFCTableColumnCollection c)
		{
			if (c == null) throw new ArgumentNullException("c");

			ERPTableColumnCollection columns = new ERPTableColumnCollection();
			columns.ABAPStructureName = c.ABAPStructureName;
			columns.FixedLength = c.FixedLength;
			foreach (RFCTableColumn column in c)
			{
				columns.Add(column.ToERPTableColumn());
			}
			return columns;
		}

		public static ERPStructure ToERPStructure(this RFCStructure s)
		{
			// Builds a column collection from the structure's own columns; the overload below lets
			// table rows share one collection instead.
			return s.ToERPStructure(s.Columns.ToERPTableColumnCollection());
		}

		public static ERPStructure ToERPStructure(this RFCStructure s, ERPTableColumnCollection columns)
		{
			if (s == null) throw new ArgumentNullException("s");

			ERPStructure structure = new ERPStructure(columns);
			foreach (ERPTableColumn column in columns)
			{
				object value = s[column.Name];
				// Columns are read by name. Nested structures and tables are converted
				// recursively, and a null nested value stays null.
				if (column.Type == ERPType.STRUCTURE)
				{
					structure[column.Name] = value != null ? ((RFCStructure)value).ToERPStructure() : null;
				}
				else if (column.Type == ERPType.ITAB)
				{
					structure[column.Name] = value != null ? ((RFCTable)value).ToERPTable() : null;
				}
				else
				{
					structure[column.Name] = s[column.Name];
				}
			}
			return structure;
		}

		public static ERPType ToERPType(this RFCTYPE t)
		{
			// The mapping is by name, so an RFCTYPE with no same-named ERPType makes Enum.Parse
			// throw.
			return (ERPType)Enum.Parse(typeof(ERPType), t.ToString());
		}

		public static ERPDataTable ToERPDataTable(this DataTable dt)
		{
			if (dt == null) throw new ArgumentNullException("dt");

			ERPDataTable table = new ERPDataTable(dt.TableName);
			foreach (DataColumn column in dt.Columns)
			{
				table.Columns.Add(column.ToERPDataColumn());
			}
			// Default values are computed once from the finished column list and handed to every
			// row.
			List<object> defaultValues = table.Columns.GetDefaultValues();
			foreach (DataRow row in dt.Rows)
			{
				table.Rows.Add(row.ToERPDataRow(table.Columns, defaultValues));
			}
			return table;
		}

		public static ERPDataColumn ToERPDataColumn(this DataColumn dc)
		{
			if (dc == null) throw new ArgumentNullException("dc");

			return new ERPDataColumn(dc.ColumnName, dc.DataType);
		}

		public static ERPDataRow ToERPDataRow(this DataRow dr, ERPDataColumnCollection columns, List<object> defaultValues)
		{
			if (dr == null) throw new ArgumentNullException("dr");

			ERPDataRow row = new ERPDataRow(columns, defaultValues);
			// Values are copied by position; ToERPDataTable adds the columns in source order, so
			// the positions line up.
			for (int i = 0; i < dr.ItemArray.Length; i++)
			{
				row[i] = dr.ItemArray[i];
			}
			return row;
		}
	}
}
