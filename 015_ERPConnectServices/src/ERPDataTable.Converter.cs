/*
 * Converts an ERPDataTable to and from a JSON object with a table name, a column collection and an
 * array of rows. Columns are read and written as an ERPDataColumnCollection through the
 * serializer. Each row is an object whose property names must match one of those columns. The
 * columns must appear before the rows in the JSON, because the row collection and every row are
 * built against the columns already read.
 */
using Newtonsoft.Json;
using System.Linq;

namespace ERPConnectServices
{
    /// <summary>
    /// Custom converter for <see cref="ERPDataTable"/> objects.
    /// </summary>
    internal class ERPDataTableJsonConverter : ERPJsonConverter<ERPDataTable>
    {
        protected override object ReadJsonInternal()
        {
            if (ReadTokenType() == JsonToken.Null)
                return null;

            var table = new ERPDataTable();

            ReadStartObject();

            foreach (var propName in ReadPropertyNames("tablename", "columns", "rows"))
            {
                if (propName == "tablename")
                {
                    table.TableName = ReadString();
                }
                else if (propName == "columns")
                {
                    table.Columns = Read<ERPDataColumnCollection>();
                    Read();
                }
                else if (propName == "rows")
                {
                    if (table.Columns == null)
                        throw new JsonException("Table columns not defined or not defined before rows");

                    // The row collection is created here and bound to the columns read earlier, so
                    // a table with columns but no "rows" property keeps whatever Rows its
                    // constructor set.
                    table.Rows = new ERPDataRowCollection(table.Columns);

                    using (ReadStartArrayScope())
                    {
                        while (ReadTokenType() == JsonToken.StartObject)
                        {
                            // Each object in the array becomes one ERPDataRow; reading stops at
                            // the first element that is not an object.
                            table.Rows.Add(ReadDataRow(table.Columns));
                        }
                    }
                }
            }

            return table;
        }

        protected override void WriteJsonInternal()
        {
            using (WriteStartObjectScope())
            {
                WriteProperty("tableName", Object.TableName);
                Serialize("columns", Object.Columns);

                using (WriteStartArrayScope("rows"))
                {
                    // Enumerating the table itself yields its rows, one ERPDataRow each.
                    foreach (ERPDataRow row in Object)
                    {
                        WriteDataRow(row);
                    }
                }
            }
        }

        private ERPDataRow ReadDataRow(ERPDataColumnCollection columns)
        {
            var row = new ERPDataRow(columns);

            using (ReadStartObjectScope())
            {
                while (ReadTokenType() == JsonToken.PropertyName)
                {
                    var colName = ReadPropertyName();

                    // Unknown property names throw rather than being skipped, so a row can carry
                    // values only for declared columns.
                    if (row.Columns.FirstOrDefault(c => c.ColumnName == colName) == null)
                        throw new JsonException($"Column with name '{colName}' not defined");

                    row[colName] = ReadRawValue();
                }
            }

            return row;
        }

        private void WriteDataRow(ERPDataRow row)
        {
            using (WriteStartObjectScope())
            {
                var columns = row.Columns;

                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    var val = row.ItemArray[i];

                    // Null values are left out when the serializer is set to ignore nulls;
                    // otherwise they are written as null properties.
                    if (Serializer.NullValueHandling == NullValueHandling.Ignore)
                    {
                        if (val == null)
                            continue;
                    }

                    WritePropertyName(columns[i].ColumnName);
                    Serialize(val);
                }
            }
        }
    }
}
