using System;
using System.Net;
using System.Text;

namespace ERPConnectServices
{
    public static class ERPStructureExtensions
    {
        /// <summary>
        ///		Converts the specified ERPStructure to an Html table.
        /// </summary>
        /// <returns>
        ///		The specified ERPStructure as Html table.
        /// </returns>
        public static string ToHtml(this ERPStructure structure)
        {     
            return ToHtml(structure, true, null);
        }

        /// <summary>
        ///		Converts the specified ERPStructure to an Html table.
        /// </summary>
        /// <param name="structure"> The structure to convert. </param>
        /// <param name="caption"> The caption of the Html table. </param>
        /// <returns>
        ///		The data of the ERPTable as Html table with the specified caption.
        /// </returns>
        public static string ToHtml(this ERPStructure structure, string caption)
        {
            return ToHtml(structure, true, caption);
        }

        /// <summary>
        ///		Converts the specified ERPStructure to an Html table.
        /// </summary>
        /// <param name="structure">
        ///		The structure to convert.
        /// </param>
        /// <param name="createTableAndShowColumns">
        ///		Specifies if the html tables should contain the opening and closing tags "table" tags and the columns
        ///		should be written in the first row of the html table.
        /// </param>
        /// <param name="caption"> The caption of the Html table. </param>
        public static string ToHtml(this ERPStructure structure, bool createTableAndShowColumns, string caption)
        {
            if (structure == null)
                throw new InvalidOperationException("Parameter structure is not defined.");

            // A structure without columns is rejected before any markup is written.
            if (structure.Columns == null || structure.Columns.Count == 0)
                throw new InvalidOperationException("Parameter structure.Columns is not defined.");

            var columns = structure.Columns;
            var b = new StringBuilder();
            
            // When false, only the bare data row is produced, so a table can embed rows of its
            // structures inside its own table element.
            if(createTableAndShowColumns)
            {
                b.Append("<table border=\"1\" cellspacing=\"2\" cellpadding=\"4\">");
                if (!string.IsNullOrEmpty(caption))
                    b.AppendFormat("<caption>{0}</caption>", WebUtility.HtmlEncode(caption));

                // show column names
                b.Append("<tr>");
                for (int i = 0; i < columns.Count; i++)
                    b.AppendFormat("<th align=\"center\" valign=\"top\">{0}</th>", WebUtility.HtmlEncode(columns[i].Name));
                b.Append("</tr>");
            }

            // show values
            var data = structure.ItemArray;
            // An empty item array adds no row, leaving only the header when tags are requested.
            if (data.Length > 0)
            {
                b.Append("<tr>");
                for (int i = 0; i < data.Length; i++)
                {
                    // Nested tables and structures are rendered recursively as complete inner
                    // tables, with the header and no caption; other values are converted to text
                    // and HTML-encoded.
                    if (data[i] is ERPTable)
                        b.AppendFormat("<td align=\"center\" valign=\"top\">{0}</td>",
                                       ((ERPTable)data[i]).ToHtml());
                    else if (data[i] is ERPStructure)
                        b.AppendFormat("<td align=\"center\" valign=\"top\">{0}</td>",
                                       ((ERPStructure)data[i]).ToHtml());
                    else
                        b.AppendFormat("<td align=\"center\" valign=\"top\">{0}</td>",
                                       WebUtility.HtmlEncode(Convert.ToString(data[i])));
                }

                b.Append("</tr>");
            }
            if (createTableAndShowColumns)
            {
                b.Append("</table>");
            }

            return b.ToString();
        }
    }
}
