/*
 * Converts a System.Data DataTable to and from a JSON object holding the table name, a column list
 * and a row list. On reading, the column definitions are parsed as an ERPDataColumnCollection,
 * each declared type name is mapped back to a CLR type through a fixed list of types, and the rows
 * are then filled by column name. On writing, each column is emitted with its name and full type
 * name, and each row as an object keyed by column name. A written table can therefore be read back
 * only when every column type appears in that list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Data;
using System.Linq;

namespace ERPConnectServices
{
    /// <summary>
    /// Custom converter for <see cref="DataTable"/> objects.
    /// </summary>
    internal class DataTableJsonConverter : ERPJsonConverter<DataTable>
    {
        /// <summary>
        /// These are the types a column may be created with on reading; any other type name in the
        /// JSON makes deserialization fail.
        /// </summary>
        private static readonly Type[] ColumnTypes =
        {
            typeof(bool), typeof(byte), typeof(sbyte), typeof(char), typeof(short), typeof(ushort),
            typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double),
            typeof(decimal), typeof(string), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan),
            typeof(Guid), typeof(byte[]), typeof(object)
        };

        private static Type ResolveColumnType(string typeName)
        {
            // Either the full name or the assembly-qualified name is accepted. For example,
            // "System.Int32" resolves to typeof(int), while a name outside the list yields null
            // and the throw below.
            var type = ColumnTypes.FirstOrDefault(t => t.FullName == typeName || t.AssemblyQualifiedName == typeName);

            if (type == null)
                throw new JsonException($"Column data type '{typeName}' not supported");

            return type;
        }

        protected override object ReadJsonInternal()
        {
            if (ReadTokenType() == JsonToken.Null)
                return null;

            var table = new DataTable();

            ReadStartObject();

            foreach (var propName in ReadPropertyNames("tablename", "columns", "rows"))
            {
                if (propName == "tablename")
                {
                    table.TableName = ReadString();
                    continue;
                }

                if (propName == "columns")
                {
                    var erpColumns = Read<ERPDataColumnCollection>();
                    Read();

                    foreach (ERPDataColumn column in erpColumns)
                    {
                        // Columns are added in JSON order, and that order later fixes the order of
                        // ItemArray when the table is written.
                        table.Columns.Add(column.ColumnName, ResolveColumnType(column.DataType));
                    }

                    continue;
                }

                if (propName == "rows")
                {
                    if (table.Columns == null)
                        throw new JsonException("Table columns not defined or not defined before rows");

                    // Each element of the rows array must be an object; the loop stops at the
                    // first token that does not start one.
                    using (ReadStartArrayScope())
                    {
                        while (ReadTokenType() == JsonToken.StartObject)
                        {
                            ReadDataRow(table);
                        }
                    }

                    continue;
                }
            }

            return table;
        }

        protected override void WriteJsonInternal()
        {
            using (WriteStartObjectScope())
            {
                WriteProperty("tableName", Object.TableName);

                using (WriteStartArrayScope("columns"))
                {
                    foreach (DataColumn column in Object.Columns)
                    {
                        using (WriteStartObjectScope())
                        {
                            WriteProperty("columnName", column.ColumnName);
                            WriteProperty("dataType", column.DataType.FullName);
                        }
                    }
                }

                using (WriteStartArrayScope("rows"))
                {
                    foreach (DataRow row in Object.Rows)
                    {
                        WriteDataRow(row);
                    }
                }
            }
        }

        private void ReadDataRow(DataTable table)
        {
            // NewRow gives a row that matches the table's current columns, so columns absent from
            // the JSON object keep their default value.
            var row = table.NewRow();

            var columns = table.Columns.OfType<DataColumn>();

            using (ReadStartObjectScope())
            {
                while (ReadTokenType() == JsonToken.PropertyName)
                {
                    var colName = ReadPropertyName();

                    // A property that names no column raises a JsonException. For example, a row
                    // {"Qty":1} against columns Id and Name fails.
                    if (columns.FirstOrDefault(c => c.ColumnName == colName) == null)
                        throw new JsonException($"Column with name '{colName}' not defined");

                    row[colName] = ReadRawValue();
                }
            }

            // The row is attached to the table only after its whole object has been read.
            table.Rows.Add(row);
        }

        private void WriteDataRow(DataRow row)
        {
            using (WriteStartObjectScope())
            {
                var columns = row.Table.Columns;

                // ItemArray follows the order of Columns, so index i pairs each value with
                // columns[i].ColumnName.
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    var val = row.ItemArray[i];

                    // With NullValueHandling.Ignore, a null value is dropped instead of being
                    // written as a null property.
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
