using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BCSConnector.Core;
using BCSConnector.Resources;
using ERPConnect;
using ERPConnect.Utils;

namespace BCSConnector.Helper
{
	/// <summary>
	/// Encapsulated helper procedures to simplify the access to the SAP connection.
	/// </summary>
	internal class SAPHelper
	{
		/// <summary>
		/// Searches the corresponding tables with given text.
		/// If search text is empty, all tables would be returned.
		/// </summary>
		public static DataTable SearchTables(SAPConnection sapConnection, string searchText)
		{
			// All three checks must pass before a connection is opened; a null connection is
			// rejected first.
			if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
				throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);

			if (string.IsNullOrEmpty(searchText))
				throw new OperationCanceledException(StringTable.SearchTextNotValid);

			// Open connection.
			R3Connection con = new R3Connection(sapConnection.ToR3ConnectionString());
			con.Open();
			ReadTable rt;
			try
			{

			// Start search.
			rt = new ReadTable(con);
			// DD02V lists dictionary tables with language-dependent texts, which is why the query
			// also filters on DDLANGUAGE.
			rt.TableName = "DD02V";
			rt.AddField("TABNAME");
			rt.AddField("DDTEXT");

			// Exclude cluster before SAP 7.00
			rt.WhereClause = string.Format
			(
				"TABNAME LIKE '{0}' AND ( TABCLASS = 'VIEW' OR TABCLASS = 'TRANSP' OR TABCLASS = 'POOL' OR TABCLASS = 'CLUSTER') AND DDLANGUAGE = '{1}'",
				searchText.Replace("*", "%").Replace("'", ""),
				con.Language
			);
			rt.Run();
			}
			finally
			{
				// Close connection.
				con.Close();
			}

			// Change column names.
			rt.Result.Columns[0].ColumnName = "Name";
			rt.Result.Columns[1].ColumnName = "Description";
			return rt.Result;
		}

		/// <summary>
		/// Searches the corresponding functions with given text.
		/// </summary>
		public static DataTable SearchFunction(SAPConnection sapConnection, string searchText)
		{
			if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
				throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);

			if (string.IsNullOrEmpty(searchText))
				throw new OperationCanceledException(StringTable.SearchTextNotValid);

			// Open connection.
			R3Connection con = new R3Connection(sapConnection.ToR3ConnectionString());
			con.Open();
			RFCFunction fc;
			try
			{

			// Start search.
			fc = con.CreateFunction("RFC_FUNCTION_SEARCH");
			// RFC_FUNCTION_SEARCH uses asterisk wildcards, so percent signs are turned back into
			// asterisks. For example "BAPI%" becomes "BAPI*".
			fc.Exports["FUNCNAME"].ParamValue = (searchText ?? string.Empty).Replace("%", "*");
			fc.Execute();
			}
			finally
			{
				// Close connection.
				con.Close();
			}

			// Create result table.
			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("Name"));
			dt.Columns.Add(new DataColumn("Description"));

			// Add possible entities from function exports and tables.
			foreach (DataRow functionRow in fc.Tables["FUNCTIONS"].ToADOTable().Rows)
			{
				DataRow dr = dt.NewRow();
				dr["Name"] = functionRow["FUNCNAME"];
				dr["Description"] = functionRow["STEXT"];
				dt.Rows.Add(dr);
			}

			// Set result.
			return dt;
		}

		/// <summary>
		/// Get possible entities contained in given function.
		/// Please the the usage of this function with little bit caution.
		/// Only fields and values that are primitive types are handled as possible entity matches,
		/// because functions, which are containing tables or structures with complex ABAP types and nested structures
		/// within structures or tables will create a FunctionParameter with an incorrect mapping.
		/// Because the models Find & FindByIdentifier can only handle one-dimensional lists this is
		/// the only way to prevent this nonsense. Of course a Entity Parameter Help would be the better way, 
		/// but until now, the most functions with these parameter types are only BAPI's. 
		/// And BAPI's are suitable for creating CUD methods and has none of these parameter types.
		/// The concrete example on this point is MAKT. The our current mapping for FindByIdentifier is MAKT-SPRAS 
		/// which is a primitive type and correct.
		/// </summary>
		public static List<FunctionParameter> GetPossibleEntitiesFromFunction(SAPConnection sapConnection, string functionName)
		{
			if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
				throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);

			if (string.IsNullOrEmpty(functionName))
				throw new OperationCanceledException(StringTable.SearchTextNotValid);

			// Open connection.
			R3Connection con = new R3Connection(sapConnection.ToR3ConnectionString());
			con.Open();
			try
			{
			RFCFunction fc = con.CreateFunction(functionName);

			List<FunctionParameter> functionParameters = new List<FunctionParameter>();

			// Get possible entities from function.
			foreach (RFCParameter rp in fc.Imports)
			{
				// Only rps of type structure or table would be entity candidates.
				RFCTableColumnCollection columns = null;
				// Imports of a simple type give null columns and are skipped.
				if (rp.IsStructure())
				{
					columns = rp.ToStructure().Columns;
				}
				else if (rp.IsTable())
				{
					columns = rp.ToTable().Columns;
				}

				// Create RFCTableColumn collections.
				if (columns != null && !HasNestedStructuresOrNonPrimitiveTypes(columns))
				{
					// Type "I" marks a parameter taken from the imports, and "T" marks one taken
					// from the table parameters.
					functionParameters.Add(new FunctionParameter
					{
						Name = rp.Name,
						Type = "I",
						StructureName = columns.ABAPStructureName,
						Fields = CreateFunctionParameterFields(columns, con.IsUnicode)
					});
				}
			}

			// At last add tables as function parameters.
			foreach (RFCTable rt in fc.Tables)
			{
				// Check for nested structures and non primitive types.
				if (!HasNestedStructuresOrNonPrimitiveTypes(rt.Columns))
				{
					// Add to the returned function parameters.
					functionParameters.Add(new FunctionParameter
					{
						Name = rt.Name,
						Type = "T",
						StructureName = rt.Columns.ABAPStructureName,
						Fields = CreateFunctionParameterFields(rt.Columns, con.IsUnicode)
					});
				}
			}

			return functionParameters;
			}
			finally
			{
				con.Close();
			}
		}

		/// <summary>
		/// Checks for nested structures and non primitive types.
		/// </summary>
		internal static bool HasNestedStructuresOrNonPrimitiveTypes(RFCTableColumnCollection columns)
		{
			foreach (RFCTableColumn column in columns)
			{
				if (column.Type == RFCTYPE.STRUCTURE || column.Type == RFCTYPE.ITAB)
				{
					return true;
				}

				// A column type that GetDotNetTypeName rejects by throwing is treated as
				// non-primitive.
				try
				{
					TypeHelper.GetDotNetTypeName(column.Type.ToString());
				}
				catch
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Create collection of entity fields for columns object.
		/// </summary>
		internal static List<FunctionParameterFieldInfo> CreateFunctionParameterFields(RFCTableColumnCollection columns, bool isUnicode)
		{
			List<FunctionParameterFieldInfo> returnValue = new List<FunctionParameterFieldInfo>();

			// Adjust length to datatype.
			Func<int, int> byteSize = length =>
				{
					// On Unicode systems the reported length is halved, so 20 becomes 10. Zero or
					// negative lengths stay as they are.
					return length > 0 & isUnicode ? length/2 : length;
				};

			// Create columns.
			foreach (RFCTableColumn column in columns)
			{
				returnValue.Add(new FunctionParameterFieldInfo
				{
					Name = column.Name,
					ABAPTypeName = column.Type.ToString(),
					Length = byteSize(column.Length)
				});
			}

			return returnValue;
		}
		
	}
}
