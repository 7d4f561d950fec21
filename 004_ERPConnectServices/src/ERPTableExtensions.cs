using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;

namespace ERPConnectServices
{
    public static class ERPTableExtensions
    {
        /// <summary>
        ///		Converts the specified ERPTable to an Html table.
        /// </summary>
        /// <returns>
        ///		The data of the ERPTable as Html table.
        /// </returns>
        public static string ToHtml(this ERPTable table)
        {
            return ToHtml(table, null);
        }

        /// <summary>
        ///		Converts the specified ERPTable to an Html table.
        /// </summary>
        /// <param name="caption"> The caption of the Html table. </param>
        /// <returns>
        ///		The data of the ERPTable as Html table with the specified caption.
        /// </returns>
        public static string ToHtml(this ERPTable table, string caption)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            var columns = table.Columns;
            var b = new StringBuilder();

            // begin Html table tags
            b.Append("<table border=\"1\" cellspacing=\"2\" cellpadding=\"4\">");
            if (!string.IsNullOrEmpty(caption))
                b.AppendFormat("<caption>{0}</caption>", WebUtility.HtmlEncode(caption));

            // show column names
            b.Append("<tr>");
            for (int i = 0; i < columns.Count; i++)
                b.AppendFormat("<th align=\"center\" valign=\"top\">{0}</th>", WebUtility.HtmlEncode(columns[i].Name));
            b.Append("</tr>");

            // show values
            if (table.RowCount > 0)
            {
                // Each row is written without table tags or header, since this method already
                // wrote them once for all rows.
                foreach (ERPStructure row in table.Rows)
                {
                    // the data of the row as html table row
                    b.Append(row.ToHtml(false, null));
                }
            }

            // end Html table tags
            b.Append("</table>");

            return b.ToString();
        }

        /// <summary>
        /// Converts the ERPTable to an ADO.NET compatible System.Data.DataTable.
        /// </summary>
        /// <returns>An instance of System.Data.DataTable which contains all the data of the ERPTable.</returns>
        public static DataTable ToADOTable(this ERPTable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            // Uses every column in its original order.
            return ToADOTable(table, table.Columns.Select(c => c.Name).ToArray());
        }

        /// <summary>
        /// Converts the ERPTable to an ADO.NET compatible System.Data.DataTable.
        /// </summary>
        /// <param name="columns">The names of the columns to that should be included in the resulting System.Data.DataTable.</param>
        /// <returns>An instance of System.Data.DataTable which contains the data of the ERPTable of the column with the specified name.</returns>
        public static DataTable ToADOTable(this ERPTable table, string[] columns)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            // Falls back to the name "ERPTable" when the table has no name.
            DataTable dataTable = new DataTable(table.Name ?? "ERPTable");

            dataTable.BeginInit();
            foreach (string columnName in columns)
            {
                // Names are trimmed and upper-cased before lookup, so " matnr" and "MATNR" select
                // the same column.
                string upperName = columnName.Trim().ToUpper();
                // Structure and table columns cannot map to a flat column and cause the whole
                // conversion to fail.
                if (table.Columns[upperName].Type == ERPType.STRUCTURE || table.Columns[upperName].Type == ERPType.ITAB)
                    throw new ArgumentException(Messages.CannotConvertTablesWithNestedStructures);
                dataTable.Columns.Add(upperName, Converts.ERPTypeToSystemType(table.Columns[upperName].Type));
            }
            dataTable.EndInit();

            for (int i = 0; i < table.Rows.Count; i++)
            {
                object[] rowValues = new object[columns.Length];
                for (int c = 0; c < columns.Length; c++)
                {
                    // Values are read by the same trimmed, upper-cased name used for the
                    // schema.
                    object columnValue = table.Rows[i, columns[c].Trim().ToUpper()];
                    // Byte arrays become lowercase hex text, two characters per byte; { 0x0A, 0xFF
                    // } gives "0aff".
                    if (columnValue is byte[])
                    {
                        var byteArray = columnValue as byte[];
                        var s = new StringBuilder(byteArray.Length * 2);
                        foreach (byte b in byteArray)
                            s.AppendFormat("{0:x2}", b);

                        rowValues[c] = s.ToString();
                    }
                    else
                        rowValues[c] = columnValue;
                }
                dataTable.Rows.Add(rowValues);
            }

            return dataTable;
        }

        public static DataTable ToADOTable(this ERPTable table, string filter)
        {
            // Converts all columns first, then keeps only the rows matching the DataTable.Select
            // filter expression.
            return FilterDataTable(filter, table.ToADOTable());
        }

        public static DataTable ToADOTable(this ERPTable table, string[] columns, string filter)
        {
            return FilterDataTable(filter, table.ToADOTable(columns));
        }

        private static DataTable FilterDataTable(string filter, DataTable source)
        {
            // Clone copies the schema only, so matching rows are copied value by value into the
            // new table.
            var filteredTable = source.Clone();

            foreach (var row in source.Select(filter))
            {
                var newRow = filteredTable.NewRow();
                for (var i = 0; i < filteredTable.Columns.Count; i++)
                    newRow[i] = row[i];

                filteredTable.Rows.Add(newRow);
            }

            return filteredTable;
        }

    }
}
