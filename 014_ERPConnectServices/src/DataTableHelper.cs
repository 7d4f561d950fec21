/*
 * Builds DataTable instances for three cases. It copies the rows visible through a DataView into a
 * fresh table with the same schema. It builds a fixed two-row table for debugging. It builds a
 * one-row table from a Hashtable of named values, where each entry gets its own column and nested
 * RFC tables and structures are stored only as DBNull.
 */
using System;
using System.Collections;
using System.Data;

using ERPConnect;

namespace ERPConnectServices
{
    internal static class DataTableHelper
    {
        public static DataTable CreateNewTableFromView(this DataView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            // Clone copies only the schema, so the table ends up holding exactly the rows the view
            // exposes, in the view's sort order and after its filter.
            DataTable newTable = view.Table.Clone();
            DataColumnCollection columns = view.Table.Columns;
            int[] orderedColumnIndexes = new int[columns.Count];
            for (int j = 0; j < columns.Count; j++)
            {
                // IndexOf of a table's own column returns its position, so this array holds 0, 1,
                // 2 and so on, and values are copied by position.
                orderedColumnIndexes[j] = columns.IndexOf(columns[j]);
            }
            foreach (DataRowView rowView in view)
            {
                object[] values = new object[columns.Count];
                for (int i = 0; i < orderedColumnIndexes.Length; i++)
                {
                    values[i] = rowView[orderedColumnIndexes[i]];
                }
                newTable.Rows.Add(values);
            }
            return newTable;
        }

        public static DataTable CreateNewTestTableForDebugging()
        {
            DataTable testTable = new DataTable("TESTTABLE")
            {
                Columns = { "Column1", "Column2" }
            };

            var dr = testTable.NewRow();
            dr["Column1"] = "C1R1";
            dr["Column2"] = "C2R1";
            testTable.Rows.Add(dr);
            dr = testTable.NewRow();
            dr["Column1"] = "C1R2";
            dr["Column2"] = "C2R2";
            testTable.Rows.Add(dr);
            return testTable;
        }

        public static DataTable CreateTableFromHashtable(this Hashtable table, string name)
        {
            // Null or empty input gives null rather than an empty table.
            if (table == null || table.Count == 0)
            {
                return null;
            }
            // The table name is upper-cased, for example 'result' becomes 'RESULT'.
            DataTable result = new DataTable(name.ToUpperInvariant());
            foreach (DictionaryEntry entry in table)
            {
                if (entry.Value == null)
                {
                    result.Columns.Add(entry.Key.ToString());
                }
                else
                {
                    // The column type follows the value's runtime type, except that RFCTable and
                    // RFCStructure values get a string column. A null value gives a plain column,
                    // which DataTable types as string.
                    result.Columns.Add(entry.Key.ToString(), ((entry.Value.GetType() == typeof(RFCTable)) || (entry.Value.GetType() == typeof(RFCStructure))) ? typeof(string) : entry.Value.GetType());
                }
            }
            DataRow row = result.NewRow();
            foreach (DictionaryEntry entry in table)
            {
                if (entry.Value == null)
                {
                    row[entry.Key.ToString()] = DBNull.Value;
                }
                else
                {
                    // Nested RFC tables and structures are not flattened. Their cell is left as
                    // DBNull, which fits the string column created for them above.
                    row[entry.Key.ToString()] = ((entry.Value.GetType() == typeof(RFCTable)) || (entry.Value.GetType() == typeof(RFCStructure))) ? DBNull.Value : entry.Value;
                }
            }
            result.Rows.Add(row);
            return result;
        }
    }
}
