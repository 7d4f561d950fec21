/*
 * Static helpers that read metadata from an SAP system through ERPConnect and turn it into the
 * designer's own models. Each public method that talks to SAP first checks the SAPConnection and
 * its text argument. If either check fails it throws OperationCanceledException with a StringTable
 * message; otherwise it opens an R3Connection from the connection string, runs one lookup and
 * closes the connection. The two search methods return name and description pairs for function
 * modules and tables, the Create methods build activity info objects with typed fields, and the
 * GetPropertyDescriptorBindings methods produce flat name and type bindings.
 * CreateFunctionParameterFields and AdjustLength serve the function paths: the first recurses into
 * nested columns and the second halves lengths on Unicode systems.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using global::WebServiceDesigner.Core;
using global::WebServiceDesigner.DataModels;
using global::WebServiceDesigner.Resources;
using ERPConnect;
using ERPConnect.Utils;

namespace WebServiceDesigner.Helpers
{
    /// <summary>
    /// Has no fields and every member is static, and each call opens and closes its own connection,
    /// so no state carries from one call to the next.
    /// </summary>
    class SAPHelper
    {
        /// <summary>
        /// Finds function modules with the RFC_FUNCTION_SEARCH module and returns one SearchResult
        /// per row of its FUNCTIONS table, taking the name from FUNCNAME and the text from STEXT.
        /// </summary>
        public static List<SearchResult> SearchFunction(SAPConnection sapConnection, string searchText)
        {
            // The connection must be non-null and non-empty and must pass Validate; failing any
            // check throws before a connection is opened.
            if(sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
            {
                throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);
            }

            if (string.IsNullOrEmpty(searchText))
            {
                throw new OperationCanceledException(StringTable.SearchTextNotValid);
            }

            R3Connection connection = new R3Connection(sapConnection.ToR3ConnectionString());
            connection.Open();
            RFCFunction rfcFunction = connection.CreateFunction("RFC_FUNCTION_SEARCH");
            // Turns % wildcards into *, so "BAPI_USER%" is sent as "BAPI_USER*"; text with no %
            // passes through unchanged.
            rfcFunction.Exports["FUNCNAME"].ParamValue = (searchText ?? string.Empty).Replace("%", "*");
            rfcFunction.Execute();
            // The connection is closed before the results are read, and the loop below reads only
            // the FUNCTIONS table already held by rfcFunction.
            connection.Close();

            List<SearchResult> searchResultCollection = new List<SearchResult>();
            // ToADOTable gives a DataTable so rows can be read by column name; a search with no
            // hits yields an empty list, not null.
            foreach (DataRow row in rfcFunction.Tables["FUNCTIONS"].ToADOTable().Rows)
            {
                searchResultCollection.Add(new SearchResult()
                {
                    Name = row["FUNCNAME"].ToString(),
                    Description = row["STEXT"].ToString()
                });
            }

            return searchResultCollection;
        }

        /// <summary>
        /// Finds tables and views whose name or description matches the pattern by reading the
        /// DD02V dictionary view with a generated WHERE clause.
        /// </summary>
        public static List<SearchResult> SearchTables(SAPConnection sapConnection, string searchText)
        {
            if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
            {
                throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);
            }

            if (string.IsNullOrEmpty(searchText))
            {
                throw new OperationCanceledException(StringTable.SearchTextNotValid);
            }

            R3Connection connection = new R3Connection(sapConnection.ToR3ConnectionString());
            connection.Open();
            // The direction here is the reverse of SearchFunction: * becomes % for the LIKE
            // clause, and apostrophes are dropped because the text is placed inside single-quoted
            // literals below. For example, "mara*" becomes "mara%".
            string search = (searchText ?? string.Empty).Replace("*", "%").Replace("'", string.Empty);
            // Names are matched in upper case while descriptions keep the user's casing, so
            // "mara%" compares TABNAME with 'MARA%' and DDTEXT with 'mara%'.
            string searchUpper = search.ToUpper();
            ReadTable readTable = new ReadTable(connection) { TableName = "DD02V" };
            readTable.AddField("TABNAME");
            readTable.AddField("DDTEXT");
            // Only views and transparent, pool and cluster tables are returned, and only rows
            // whose description language equals the connection's language.
            readTable.WhereClause = string.Format(
                "(TABNAME LIKE '{0}' OR DDTEXT LIKE '{1}') AND ( TABCLASS = 'VIEW' OR TABCLASS = 'TRANSP' OR TABCLASS = 'POOL' OR TABCLASS = 'CLUSTER') AND DDLANGUAGE = '{2}'",
                searchUpper, search, connection.Language);
            // Run executes the query, and readTable.Result is read after the connection is closed.
            readTable.Run();
            connection.Close();

            List<SearchResult> searchResultCollection = new List<SearchResult>();
            foreach (DataRow row in readTable.Result.Rows)
            {
                searchResultCollection.Add(new SearchResult()
                {
                    Name = row["TABNAME"].ToString(),
                    Description = row["DDTEXT"].ToString()
                });
            }

            return searchResultCollection;
        }

        /// <summary>
        /// Builds a FunctionActivityInfo for the named function module, listing its export, import,
        /// changing and table parameters, with field lists for parameters that have columns.
        /// </summary>
        public static FunctionActivityInfo CreateFunctionActivityInfo(SAPConnection sapConnection, string name, string description)
        {
            if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
            {
                throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new OperationCanceledException(StringTable.FunctionNameNotValid);
            }

            R3Connection connection = new R3Connection(sapConnection.ToR3ConnectionString());
            connection.Open();
            RFCFunction rfcFunction = connection.CreateFunction(name);
            // IsUnicode is read while the connection is open and passed on, so every length below,
            // including nested fields, is adjusted the same way.
            bool isUnicode = connection.IsUnicode;
            connection.Close();

            FunctionActivityInfo functionActivityInfo = new FunctionActivityInfo();
            functionActivityInfo.Name = rfcFunction.Name;
            // Name and Subtext come from the name held by the RFCFunction object rather than from
            // the name argument.
            functionActivityInfo.Subtext = functionActivityInfo.Name;
            functionActivityInfo.Description = description;

            foreach (RFCParameter rfcParameter in rfcFunction.Exports)
            {
                FunctionExportInfo functionParameterInfo = new FunctionExportInfo();
                functionParameterInfo.Name = rfcParameter.Name;
                functionParameterInfo.DataType = DataTypeHelper.GetDataTypeFromRFCTYPE(rfcParameter.Type);
                functionParameterInfo.ABAPType = rfcParameter.Type.ToString();                
                functionParameterInfo.ABAPLength = AdjustLength(rfcParameter.Length, isUnicode);
                functionParameterInfo.ABAPDecimals = rfcParameter.Decimals;
                // The table test comes before the structure test; scalar parameters get no Fields
                // assigned here. The same pattern repeats for imports and changings below.
                if (rfcParameter.IsTable()) 
                {
                    functionParameterInfo.Fields = CreateFunctionParameterFields(rfcParameter.ToTable().Columns, isUnicode);
                }
                else if (rfcParameter.IsStructure()) 
                {
                    functionParameterInfo.Fields = CreateFunctionParameterFields(rfcParameter.ToStructure().Columns, isUnicode);
                }
                functionActivityInfo.Exports.Add(functionParameterInfo);
            }

            foreach (RFCParameter rfcParameter in rfcFunction.Imports)
            {
                FunctionImportInfo functionParameterInfo = new FunctionImportInfo();
                functionParameterInfo.Name = rfcParameter.Name;
                functionParameterInfo.DataType = DataTypeHelper.GetDataTypeFromRFCTYPE(rfcParameter.Type);
                functionParameterInfo.ABAPType = rfcParameter.Type.ToString();
                functionParameterInfo.ABAPLength = AdjustLength(rfcParameter.Length, isUnicode);
                functionParameterInfo.ABAPDecimals = rfcParameter.Decimals;
                if (rfcParameter.IsTable())
                {
                    functionParameterInfo.Fields = CreateFunctionParameterFields(rfcParameter.ToTable().Columns, isUnicode);
                }
                else if (rfcParameter.IsStructure())
                {
                    functionParameterInfo.Fields = CreateFunctionParameterFields(rfcParameter.ToStructure().Columns, isUnicode);
                }
                functionActivityInfo.Imports.Add(functionParameterInfo);
            }

            foreach (RFCParameter rfcParameter in rfcFunction.Changings)
            {
                FunctionChangingInfo functionParameterInfo = new FunctionChangingInfo();
                functionParameterInfo.Name = rfcParameter.Name;
                functionParameterInfo.DataType = DataTypeHelper.GetDataTypeFromRFCTYPE(rfcParameter.Type);
                functionParameterInfo.ABAPType = rfcParameter.Type.ToString();
                functionParameterInfo.ABAPLength = AdjustLength(rfcParameter.Length, isUnicode);
                functionParameterInfo.ABAPDecimals = rfcParameter.Decimals;
                if (rfcParameter.IsTable())
                {
                    functionParameterInfo.Fields = CreateFunctionParameterFields(rfcParameter.ToTable().Columns, isUnicode);
                }
                else if (rfcParameter.IsStructure())
                {
                    functionParameterInfo.Fields = CreateFunctionParameterFields(rfcParameter.ToStructure().Columns, isUnicode);
                }
                functionActivityInfo.Changings.Add(functionParameterInfo);
            }

            // Entries in Tables are read without any type test: fields come straight from their
            // columns, and no type or length is set on the parameter itself.
            foreach (RFCTable rfcTable in rfcFunction.Tables)
            {
                FunctionTableInfo functionParameterInfo = new FunctionTableInfo();
                functionParameterInfo.Name = rfcTable.Name;
                functionParameterInfo.Fields = CreateFunctionParameterFields(rfcTable.Columns, isUnicode);
                functionActivityInfo.Tables.Add(functionParameterInfo);
            }

            // SetUnchanged runs only after all four collections are filled, so the state it
            // records covers the complete object.
            functionActivityInfo.SetUnchanged();
            return functionActivityInfo;
        }

        /// <summary>
        /// Builds a TableActivityInfo whose fields come from the full field list of the named table
        /// as ReadTable retrieves it.
        /// </summary>
        public static TableActivityInfo CreateTableActivityInfo(SAPConnection sapConnection, string name, string description)
        {
            if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
            {
                throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new OperationCanceledException(StringTable.FunctionNameNotValid);
            }

            R3Connection connection = new R3Connection(sapConnection.ToR3ConnectionString());
            connection.Open();
            bool isUnicode = connection.IsUnicode;
            ReadTable readTable = new ReadTable(connection);
            readTable.TableName = name;
            // RetrieveAllFieldsOfTable fills readTable.Fields while the connection is open, and
            // the loop below reads that list after Close.
            readTable.RetrieveAllFieldsOfTable();
            connection.Close();

            TableActivityInfo tableInfo = new TableActivityInfo();
            tableInfo.Name = name;
            tableInfo.Subtext = tableInfo.Name;
            tableInfo.Description = description;
            foreach (ReadTableField readTableField in readTable.Fields)
            {
                FieldInfo fieldInfo = new FieldInfo();
                fieldInfo.Name = readTableField.FieldName;
                fieldInfo.DataType = DataTypeHelper.GetDataTypeFromABAPType(readTableField.ABAPType, true);
                // The ABAP type is translated to its RFCTYPE name, so stored ABAPType values have
                // the same form as on the function paths, which store
                // rfcParameter.Type.ToString().
                fieldInfo.ABAPType = DataTypeHelper.GetRFCTYPEFromABAPType(readTableField.ABAPType).ToString();
                // The length is stored as ReadTable reports it, without AdjustLength.
                fieldInfo.ABAPLength = readTableField.Length;
                fieldInfo.ABAPDecimals = readTableField.Decimals;
                tableInfo.Fields.Add(fieldInfo);
            }

            tableInfo.SetUnchanged();
            return tableInfo;
        }

        public static List<FunctionParameter> GetStructuredParametersFromFunction(SAPConnection sapConnection, string functionName)
        {
            if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
            {
                throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);
            }

            if (string.IsNullOrEmpty(functionName))
            {
                throw new OperationCanceledException(StringTable.SearchTextNotValid);
            }

            R3Connection connection = new R3Connection(sapConnection.ToR3ConnectionString());
            connection.Open();
            RFCFunction rfcFunction = connection.CreateFunction(functionName);

            List<FunctionParameter> functionParameterCollection = new List<FunctionParameter>();
            foreach (RFCParameter rfcParameter in rfcFunction.Exports)
            {
                RFCTableColumnCollection columns = null;
                // Here the structure test comes before the table test. Parameters that are neither
                // leave columns null and are skipped.
                if (rfcParameter.IsStructure())
                {
                    columns = rfcParameter.ToStructure().Columns;
                }
                else if (rfcParameter.IsTable())
                {
                    columns = rfcParameter.ToTable().Columns;
                }

                if (columns != null)
                {
                    functionParameterCollection.Add(new FunctionParameter
                    {
                        Name = rfcParameter.Name,
                        Type = "E",                        
                        StructureName = columns.ABAPStructureName,
                        Fields = SAPHelper.GetPropertyDescriptorBindingsFromFunction(columns)
                    });
                }
            }

            foreach (RFCParameter rfcParameter in rfcFunction.Imports)
            {
                RFCTableColumnCollection columns = null;
                if (rfcParameter.IsStructure())
                {
                    columns = rfcParameter.ToStructure().Columns;
                }
                else if (rfcParameter.IsTable())
                {
                    columns = rfcParameter.ToTable().Columns;
                }

                if (columns != null)
                {
                    functionParameterCollection.Add(new FunctionParameter
                    {
                        Name = rfcParameter.Name,
                        Type = "I",
                        StructureName = columns.ABAPStructureName,
                        Fields = SAPHelper.GetPropertyDescriptorBindingsFromFunction(columns)
                    });
                }
            }

            foreach (RFCParameter rfcParameter in rfcFunction.Changings)
            {
                RFCTableColumnCollection columns = null;
                if (rfcParameter.IsStructure())
                {
                    columns = rfcParameter.ToStructure().Columns;
                }
                else if (rfcParameter.IsTable())
                {
                    columns = rfcParameter.ToTable().Columns;
                }

                if (columns != null)
                {
                    functionParameterCollection.Add(new FunctionParameter
                    {
                        Name = rfcParameter.Name,
                        Type = "C",
                        StructureName = columns.ABAPStructureName,
                        Fields = SAPHelper.GetPropertyDescriptorBindingsFromFunction(columns)
                    });
                }
            }

            // Every entry of Tables is added, using its own column collection.
            foreach (RFCTable rfcTable in rfcFunction.Tables)
            {
                functionParameterCollection.Add(new FunctionParameter
                {
                    Name = rfcTable.Name,
                    Type = "T",
                    StructureName = rfcTable.Columns.ABAPStructureName,
                    Fields = SAPHelper.GetPropertyDescriptorBindingsFromFunction(rfcTable.Columns)
                });
            }

            // Unlike the other methods, this one keeps the connection open until all parameters
            // have been read.
            connection.Close();
            return functionParameterCollection;
        }
        
        /// <summary>
        /// Produces flat bindings from RFC columns, keeping only columns whose mapped type is
        /// neither null, "Structure" nor "Table"; nested columns are skipped, not expanded.
        /// </summary>
        public static PropertyDescriptorBindingInfoCollection GetPropertyDescriptorBindingsFromFunction(RFCTableColumnCollection columns)
        {
            PropertyDescriptorBindingInfoCollection infoCollection = new PropertyDescriptorBindingInfoCollection();
            foreach (RFCTableColumn column in columns)
            {
                string dataType = DataTypeHelper.GetDataTypeFromRFCTYPE(column.Type);
                // A null result means the RFC type has no mapping, so such columns are dropped
                // along with structure and table columns.
                if (dataType != null && dataType != "Structure" && dataType != "Table")
                {
                    infoCollection.Add(new PropertyDescriptorBindingInfo(column.Name, dataType));
                }
            }
            infoCollection.SetUnchanged();
            return infoCollection;
        }

        /// <summary>
        /// Follows the same flow as CreateTableActivityInfo, but returns name and type bindings and
        /// drops fields whose ABAP type maps to null.
        /// </summary>
        public static PropertyDescriptorBindingInfoCollection GetPropertyDescriptorBindingsFromTable(SAPConnection sapConnection, string tableName)
        {
            if (sapConnection == null || sapConnection.IsEmpty() || !sapConnection.Validate())
            {
                throw new OperationCanceledException(StringTable.SAPConnectionIsNotValid);
            }

            if (string.IsNullOrEmpty(tableName))
            {
                throw new OperationCanceledException(StringTable.SearchTextNotValid);
            }

            R3Connection connection = new R3Connection(sapConnection.ToR3ConnectionString());
            connection.Open();
            ReadTable readTable = new ReadTable(connection);
            readTable.TableName = tableName;
            readTable.RetrieveAllFieldsOfTable();
            connection.Close();

            PropertyDescriptorBindingInfoCollection infoCollection = new PropertyDescriptorBindingInfoCollection();
            foreach (ReadTableField readTableField in readTable.Fields)
            {
                // Passes false to the shared mapper, where CreateTableActivityInfo passes true for
                // the same kind of field.
                string dataType = DataTypeHelper.GetDataTypeFromABAPType(readTableField.ABAPType, false);
                if (dataType != null)
                {
                    infoCollection.Add(new PropertyDescriptorBindingInfo(readTableField.FieldName, dataType));
                }
            }
            infoCollection.SetUnchanged();
            return infoCollection;
        }

        /// <summary>
        /// Turns a column collection into FieldInfo entries, recursing into structure and table
        /// columns so the result follows the full nesting depth.
        /// </summary>
        internal static FieldInfoCollection CreateFunctionParameterFields(RFCTableColumnCollection columns, bool isUnicode)
        {
            FieldInfoCollection fields = new FieldInfoCollection();
            foreach (RFCTableColumn rfcColumn in columns)
            {
                FieldInfo fieldInfo = new FieldInfo();
                fieldInfo.Name = rfcColumn.Name;
                fieldInfo.DataType = DataTypeHelper.GetDataTypeFromRFCTYPE(rfcColumn.Type);
                fieldInfo.ABAPType = rfcColumn.Type.ToString();               
                fieldInfo.ABAPLength = AdjustLength(rfcColumn.Length, isUnicode);
                fieldInfo.ABAPDecimals = rfcColumn.Decimals;
                if (rfcColumn.Type == RFCTYPE.STRUCTURE || rfcColumn.Type == RFCTYPE.ITAB)
                {
                    // A structure or table column with no nested columns is still added, just
                    // without child fields.
                    if (rfcColumn.NestedColumns != null)
                    {
                        fieldInfo.Fields = CreateFunctionParameterFields(rfcColumn.NestedColumns, isUnicode);
                    }
                }
                fields.Add(fieldInfo);
            }

            return fields;
        }

        /// <summary>
        /// Halves positive lengths on Unicode systems using integer division, so 40 becomes 20 and
        /// 7 becomes 3. Zero, negative values and every non-Unicode length come back unchanged.
        /// </summary>
        internal static int AdjustLength(int length, bool isUnicode)
        {
            if (length > 0 && isUnicode)
            {
                return length / 2;
            }
            return length;
        }
    }
}
