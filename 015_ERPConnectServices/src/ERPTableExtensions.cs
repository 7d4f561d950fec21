/*
 * Turns ERPTable objects into HTML tables or ADO.NET DataTables. ToHtml writes a header row and
 * then renders each row through ERPStructureExtensions in row-only mode. ToADOTable builds typed
 * DataColumns from the ERP column types and then copies every row. The filter overloads build the
 * full DataTable first and then copy the rows that match a DataTable.Select expression into a
 * clone.
 */
namespace ERPConnectServices
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Net;
    using System.Text;

    public static class ERPTableExtensions
    {
        public static string ToHtml(this ERPTable table)
        {
            return ToHtml(table, null);
        }

        public static string ToHtml(this ERPTable table, string caption)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            ERPTableColumnCollection columns = table.Columns;
            var html = new StringBuilder();

            html.Append("<table border=\"1\" cellspacing=\"2\" cellpadding=\"4\">");

            if (!string.IsNullOrEmpty(caption))
            {
                html.AppendFormat("<caption>{0}</caption>", WebUtility.HtmlEncode(caption));
            }

            html.Append("<tr>");
            for (int col = 0; col < columns.Count; col++)
            {
                html.AppendFormat("<th align=\"center\" valign=\"top\">{0}</th>", WebUtility.HtmlEncode(columns[col].Name));
            }
            html.Append("</tr>");

            // Each row is an ERPStructure rendered without its own table or headers, so all rows
            // share this table. With zero rows, only the header row is produced.
            if (table.RowCount > 0)
            {
                foreach (ERPStructure row in table.Rows)
                {
                    html.Append(row.ToHtml(false, null));
                }
            }
            html.Append("</table>");

            return html.ToString();
        }

        public static DataTable ToADOTable(this ERPTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            return table.ToADOTable(table.Columns.Select(c => c.Name).ToArray());
        }

        /// <summary>
        /// Columns are matched case-insensitively through upper-casing, and the order of the array
        /// sets the order of the DataTable columns. Passing a subset projects the table.
        /// </summary>
        public static DataTable ToADOTable(this ERPTable table, string[] columns)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            var dt = new DataTable(table.Name ?? "ERPTable");
            dt.BeginInit();
            foreach (var c in columns)
            {
                // The name is trimmed and upper-cased for the schema lookup and the DataColumn
                // name. The row lookup below uses the name as passed in.
                var column = c.Trim().ToUpper();
                // Nested STRUCTURE or ITAB columns cannot map to a flat column, so the whole
                // conversion fails before any row is read.
                if (table.Columns[column].Type == ERPType.STRUCTURE || table.Columns[column].Type == ERPType.ITAB)
                {
                    throw new ArgumentException(Messages.CannotConvertTablesWithNestedStructures);
                }
                dt.Columns.Add(column, Converts.ERPTypeToSystemType(table.Columns[column].Type));
            }
            dt.EndInit();

            for (int row = 0; row < table.Rows.Count; row++)
            {
                var fieldValues = new object[columns.Length];
                for (int i = 0; i < columns.Length; i++)
                {
                    var value = table.Rows[row, columns[i]];
                    // Byte arrays become lowercase hex strings, two characters per byte. For
                    // example, bytes 0x0A and 0xFF become "0aff".
                    var array = value as byte[];
                    if (array != null)
                    {
                        var hex = new StringBuilder(array.Length*2);
                        foreach (byte b in array)
                        {
                            hex.AppendFormat("{0:x2}", b);
                        }
                        fieldValues[i] = hex.ToString();
                    }
                    else
                    {
                        fieldValues[i] = value;
                    }
                }
                dt.Rows.Add(fieldValues);
            }
            return dt;
        }

        public static DataTable ToADOTable(this ERPTable table, string filter)
        {
            return FilterDataTable(filter, table.ToADOTable());
        }

        public static DataTable ToADOTable(this ERPTable table, string[] columns, string filter)
        {
            return FilterDataTable(filter, table.ToADOTable(columns));
        }

        /// <summary>
        /// Clone copies the schema but no rows. Each matched row is then copied value by value by
        /// column index, which works because both tables have the same columns.
        /// </summary>
        private static DataTable FilterDataTable(string filter, DataTable source)
        {
            DataTable result = source.Clone();
            foreach (DataRow row in source.Select(filter))
            {
                DataRow line = result.NewRow();
                for (int i = 0; i < result.Columns.Count; i++)
                {
                    line[i] = row[i];
                }
                result.Rows.Add(line);
            }

            return result;
        }
    }
}
