// Stands in for an SAP system: the function modules that its data file lists, each run by the
// implementation its "does" attribute names. They compute from the dictionary and the table rows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ERPConnect
{
    internal partial class SapSystem
    {
        private void Run(SapFunctionModule module, RFCFunction function)
        {
            switch (module.Does)
            {
                case "readtable": ReadTable(function); break;
                case "functionsearch": FunctionSearch(function); break;
                case "fieldinfo": FieldInfo(function); break;
                case "structuredef": StructureDefinition(function); break;
                case "cubes": Cubes.List(function); break;
                case "commit": Commit(function); break;
                case "getlist": GetList(module, function); break;
                case "getdetail": GetDetail(module, function); break;
                case "create": Create(module, function); break;
                case "change": Change(module, function); break;
                case "delete": Delete(module, function); break;
                default: throw new AbapException("FUNCTION_NOT_IMPLEMENTED");
            }
        }

        private static string Text(RFCParameterCollection parameters, string name)
        {
            RFCParameter parameter = parameters.Find(name);
            return parameter == null ? string.Empty : Convert.ToString(parameter.ParamValue, CultureInfo.InvariantCulture).Trim();
        }

        /// <summary>RFC_READ_TABLE: the rows of QUERY_TABLE that the WHERE lines in OPTIONS select,
        /// after ROWSKIPS rows, at most ROWCOUNT of them (0: all), each as one line of the FIELDS
        /// parted by DELIMITER. NO_DATA = X returns the field list only.</summary>
        private void ReadTable(RFCFunction function)
        {
            SapStructure table = Structure(Text(function.Exports, "QUERY_TABLE"));
            if (table == null || table.Rows == null)
                throw new AbapException("TABLE_NOT_AVAILABLE");
            string delimiter = Text(function.Exports, "DELIMITER");

            RFCTable fieldTable = function.Tables["FIELDS"];
            List<int> indexes = new List<int>();
            foreach (RFCStructure requested in fieldTable.Rows)
            {
                int index = table.IndexOf(((string)requested["FIELDNAME"]).Trim());
                if (index < 0)
                    throw new AbapException("FIELD_NOT_VALID");
                indexes.Add(index);
            }
            if (indexes.Count == 0)
                indexes.AddRange(Enumerable.Range(0, table.Fields.Count));
            fieldTable.Rows.Clear();
            int offset = 0;
            foreach (int index in indexes)
            {
                SapField field = table.Fields[index];
                RFCStructure row = fieldTable.AddRow();
                row["FIELDNAME"] = field.Name;
                row["OFFSET"] = offset;
                row["LENGTH"] = field.Length;
                row["DECIMALS"] = field.Decimals;
                row["TYPE"] = field.InternalType;
                row["FIELDTEXT"] = field.Text;
                offset += field.Length + delimiter.Length;
            }
            if (Text(function.Exports, "NO_DATA") == "X")
                return;

            string where = string.Concat(function.Tables["OPTIONS"].Rows.Select(r => (string)r["TEXT"]));
            Func<object[], bool> selects = Selection.Where(where, table);
            int skip = Convert.ToInt32(function.Exports["ROWSKIPS"].ParamValue);
            int count = Convert.ToInt32(function.Exports["ROWCOUNT"].ParamValue);
            IEnumerable<object[]> rows = table.Rows.Where(selects).Skip(skip);
            if (count > 0)
                rows = rows.Take(count);
            // Unlike the real RFC_READ_TABLE, which raises DATA_BUFFER_EXCEEDED when the joined
            // fields of a row exceed the 512 characters of a DATA line, this stub writes each
            // joined line without checking its length.
            RFCTable data = function.Tables["DATA"];
            foreach (object[] row in rows.ToList())
                data.AddRow()["WA"] = string.Join(delimiter, indexes.Select(i => AbapValue.ToText(row[i])));
        }

        /// <summary>RFC_FUNCTION_SEARCH: the function modules whose names match FUNCNAME (* and ? as
        /// wildcards), or NO_FUNCTION_FOUND.</summary>
        private void FunctionSearch(RFCFunction function)
        {
            string pattern = Text(function.Exports, "FUNCNAME").Replace('?', '+');
            RFCTable result = function.Tables["FUNCTIONS"];
            foreach (SapFunctionModule module in functions.Where(f => Selection.Matches(f.Name, pattern, '*', '+')).OrderBy(f => f.Name, StringComparer.Ordinal))
            {
                RFCStructure row = result.AddRow();
                row["FUNCNAME"] = module.Name;
                row["GROUPNAME"] = module.Group;
                row["STEXT"] = module.Text;
            }
            if (result.RowCount == 0)
                throw new AbapException("NO_FUNCTION_FOUND");
        }

        /// <summary>DDIF_FIELDINFO_GET: the fields of table or structure TABNAME in DFIES_TAB.</summary>
        private void FieldInfo(RFCFunction function)
        {
            SapStructure structure = Structure(Text(function.Exports, "TABNAME"));
            if (structure == null)
                throw new AbapException("NOT_FOUND");
            string only = Text(function.Exports, "FIELDNAME");
            RFCTable result = function.Tables["DFIES_TAB"];
            int offset = 0;
            for (int i = 0; i < structure.Fields.Count; i++)
            {
                SapField field = structure.Fields[i];
                if (only.Length == 0 || string.Equals(only, field.Name, StringComparison.OrdinalIgnoreCase))
                {
                    RFCStructure row = result.AddRow();
                    row["TABNAME"] = structure.Name;
                    row["FIELDNAME"] = field.Name;
                    row["POSITION"] = i + 1;
                    row["OFFSET"] = offset;
                    row["DATATYPE"] = field.DataType;
                    row["INTTYPE"] = field.InternalType;
                    row["LENG"] = field.Length;
                    row["INTLEN"] = field.ByteLength(Unicode);
                    row["DECIMALS"] = field.Decimals;
                    row["KEYFLAG"] = field.Key ? "X" : string.Empty;
                    row["FIELDTEXT"] = field.Text;
                }
                offset += field.ByteLength(Unicode);
            }
            if (result.RowCount == 0)
                throw new AbapException("NOT_FOUND");
        }

        /// <summary>RFC_GET_STRUCTURE_DEFINITION: the fields of TABNAME with their internal lengths.</summary>
        private void StructureDefinition(RFCFunction function)
        {
            SapStructure structure = Structure(Text(function.Exports, "TABNAME"));
            if (structure == null)
                throw new AbapException("TABLE_NOT_ACTIVE");
            RFCTable result = function.Tables["FIELDS"];
            int offset = 0;
            for (int i = 0; i < structure.Fields.Count; i++)
            {
                SapField field = structure.Fields[i];
                RFCStructure row = result.AddRow();
                row["TABNAME"] = structure.Name;
                row["FIELDNAME"] = field.Name;
                row["POSITION"] = i + 1;
                row["OFFSET"] = offset;
                row["INTLENGTH"] = field.ByteLength(Unicode);
                row["DECIMALS"] = field.Decimals;
                row["EXID"] = field.InternalType;
                offset += field.ByteLength(Unicode);
            }
        }

        /// <summary>BAPI_TRANSACTION_COMMIT: the function modules of this system write their changes
        /// themselves, so nothing waits for the commit; RETURN stays empty, as after a commit without
        /// errors.</summary>
        private static void Commit(RFCFunction function)
        {
            string wait = Text(function.Exports, "WAIT");
            if (wait.Length > 0 && wait != "X")
                throw new AbapException("WAIT_NOT_VALID");
        }

        /// <summary>The parameters of a table function that stand for fields of its table, with their
        /// field's index.</summary>
        private static IEnumerable<KeyValuePair<RFCParameter, int>> FieldParameters(SapFunctionModule module, RFCParameterCollection parameters)
        {
            foreach (SapParameter parameter in module.Parameters.Where(p => p.Field != null))
            {
                RFCParameter rfcParameter = parameters.Find(parameter.Name);
                if (rfcParameter != null)
                    yield return new KeyValuePair<RFCParameter, int>(rfcParameter, module.Table.IndexOf(parameter.Field));
            }
        }

        /// <summary>The row whose key the exported key parameters give; else null, and RETURN says
        /// that the entry does not exist.</summary>
        private static object[] FindByKey(SapFunctionModule module, RFCFunction function)
        {
            List<KeyValuePair<RFCParameter, int>> keys = FieldParameters(module, function.Exports).ToList();
            object[] found = module.Table.Rows.FirstOrDefault(row => keys.All(k => Selection.Compare(module.Table.Fields[k.Value], row[k.Value], AbapValue.ToText(k.Key.ParamValue)) == 0));
            if (found == null)
                Return(function, "E", "Entry does not exist in table " + module.Table.Name);
            return found;
        }

        private static void CopyRow(SapStructure table, object[] row, RFCStructure target)
        {
            for (int i = 0; i < target.Columns.Count; i++)
            {
                int index = table.IndexOf(target.Columns[i].Name);
                if (index >= 0)
                    target[i] = row[index];
            }
        }

        /// <summary>Fills the RETURN structure (BAPIRET2) if the function has one.</summary>
        private static void Return(RFCFunction function, string type, string message)
        {
            RFCParameter parameter = function.Imports.Find("RETURN");
            if (parameter == null)
                return;
            RFCStructure result = parameter.ToStructure();
            result["TYPE"] = type;
            result["ID"] = "ECS";
            result["NUMBER"] = type == "E" ? "001" : "000";
            result["MESSAGE"] = message;
        }

        /// <summary>The rows that the exported field parameters select (blank: any value; * and + as
        /// wildcards), at most as many as a MAX_ROWS parameter allows, into the table parameter.</summary>
        private static void GetList(SapFunctionModule module, RFCFunction function)
        {
            SapStructure table = module.Table;
            List<KeyValuePair<RFCParameter, int>> filters = FieldParameters(module, function.Exports)
                .Where(f => AbapValue.ToText(f.Key.ParamValue).Trim().Length > 0).ToList();
            IEnumerable<object[]> rows = table.Rows.Where(row => filters.All(f =>
            {
                string value = AbapValue.ToText(f.Key.ParamValue).Trim();
                return value.IndexOfAny(new[] { '*', '+' }) >= 0
                    ? Selection.Matches(row[f.Value], value, '*', '+')
                    : Selection.Compare(table.Fields[f.Value], row[f.Value], value) == 0;
            }));
            RFCParameter maxRows = function.Exports.Find("MAX_ROWS");
            if (maxRows != null && Convert.ToInt32(maxRows.ParamValue) > 0)
                rows = rows.Take(Convert.ToInt32(maxRows.ParamValue));
            RFCTable result = function.Tables[0];
            foreach (object[] row in rows)
                CopyRow(table, row, result.AddRow());
        }

        private static void GetDetail(SapFunctionModule module, RFCFunction function)
        {
            object[] row = FindByKey(module, function);
            if (row == null)
                return;
            foreach (RFCParameter parameter in function.Imports.Where(p => p.IsStructure() && p.Name != "RETURN"))
                CopyRow(module.Table, row, parameter.ToStructure());
        }

        /// <summary>Inserts the row that the exported structure gives; its key must be new and filled.</summary>
        private static void Create(SapFunctionModule module, RFCFunction function)
        {
            SapStructure table = module.Table;
            object[] row = table.Fields.Select(f => f.Value(null)).ToArray();
            ApplyData(table, function, row, true);
            string key = table.KeyText(row);
            if (table.Fields.Where((f, i) => f.Key && AbapValue.ToText(row[i]).Trim().Length == 0).Any())
            {
                Return(function, "E", "The key of the new entry is not filled");
                return;
            }
            if (table.Rows.Any(r => table.KeyText(r) == key))
            {
                Return(function, "E", "Entry " + key + " already exists in table " + table.Name);
                return;
            }
            table.Rows.Add(row);
            foreach (KeyValuePair<RFCParameter, int> output in FieldParameters(module, function.Imports))
                output.Key.ParamValue = row[output.Value];
            Return(function, "S", "Entry " + key + " created in table " + table.Name);
        }

        /// <summary>Overwrites the fields that are not part of the key with the exported structure's values.</summary>
        private static void Change(SapFunctionModule module, RFCFunction function)
        {
            object[] row = FindByKey(module, function);
            if (row == null)
                return;
            ApplyData(module.Table, function, row, false);
            Return(function, "S", "Entry " + module.Table.KeyText(row) + " changed in table " + module.Table.Name);
        }

        private static void Delete(SapFunctionModule module, RFCFunction function)
        {
            object[] row = FindByKey(module, function);
            if (row == null)
                return;
            module.Table.Rows.Remove(row);
            Return(function, "S", "Entry " + module.Table.KeyText(row) + " deleted from table " + module.Table.Name);
        }

        private static void ApplyData(SapStructure table, RFCFunction function, object[] row, bool withKey)
        {
            foreach (RFCParameter parameter in function.Exports.Where(p => p.IsStructure()))
            {
                RFCStructure data = parameter.ToStructure();
                for (int i = 0; i < data.Columns.Count; i++)
                {
                    int index = table.IndexOf(data.Columns[i].Name);
                    if (index >= 0 && (withKey || !table.Fields[index].Key))
                        row[index] = table.Fields[index].Value(data[i]);
                }
            }
        }
    }
}
