/*
 * Renders an ERPStructure as HTML. It writes one header cell per column and one data row of
 * values. Nested tables and structures are rendered recursively as inner tables inside their
 * cells. ERPTable rendering calls the three-argument overload with createTableAndShowColumns
 * false, so the only output is a single <tr> row, with no table wrapper or headers.
 */
namespace ERPConnectServices
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Text;

    public static class ERPStructureExtensions
    {
        public static string ToHtml(this ERPStructure structure)
        {
            return ToHtml(structure, true, null);
        }

        public static string ToHtml(this ERPStructure structure, string caption)
        {
            return ToHtml(structure, true, caption);
        }

        /// <summary>
        /// Validates its input with InvalidOperationException rather than argument exceptions. A
        /// structure with no columns is refused, even when headers are not wanted.
        /// </summary>
        public static string ToHtml(this ERPStructure structure, bool createTableAndShowColumns, string caption)
        {
            if (structure == null)
            {
                throw new InvalidOperationException("Parameter structure is not defined.");
            }
            if (structure.Columns == null || structure.Columns.Count == 0)
            {
                throw new InvalidOperationException("Parameter structure.Columns is not defined.");
            }
            var columns = structure.Columns;
            var html = new StringBuilder();

            // When false, the caller supplies the surrounding table and headers, and the caption
            // is ignored.
            if (createTableAndShowColumns)
            {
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
            }

            var values = structure.ItemArray;
            // An empty ItemArray adds no data row. With headers on, it yields a table that has
            // only a header row.
            if (values.Length > 0)
            {
                html.Append("<tr>");
                for (int i = 0; i < values.Length; i++)
                {
                    // Nested values are inserted as already-built HTML and are not encoded again.
                    // The nested structure call uses the default overload, so it gets its own
                    // bordered table.
                    if (values[i] is ERPTable)
                    {
                        html.AppendFormat("<td align=\"center\" valign=\"top\">{0}</td>", ((ERPTable)values[i]).ToHtml());
                    }
                    else if (values[i] is ERPStructure)
                    {
                        html.AppendFormat("<td align=\"center\" valign=\"top\">{0}</td>", ((ERPStructure)values[i]).ToHtml());
                    }
                    else
                    {
                        // Convert.ToString turns null into an empty string, so a null field
                        // becomes an empty cell.
                        html.AppendFormat("<td align=\"center\" valign=\"top\">{0}</td>", WebUtility.HtmlEncode(Convert.ToString(values[i])));
                    }
                }
                html.Append("</tr>");
            }

            if (createTableAndShowColumns)
            {
                html.Append("</table>");
            }

            return html.ToString();
        }
    }
}
