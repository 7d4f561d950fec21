/*
 * Supplies the JSON handling for ERP tables and their columns. Columns are created by a creation
 * converter, and the serializer then fills that instance from the JSON. A table is a JSON object
 * with a name, a column collection and an array of rows. Each row is read and written as an
 * ERPStructure against the table's columns.
 */
using Newtonsoft.Json.Converters;
using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Custom converter for <see cref="ERPTableColumn"/> objects.
    /// </summary>
    internal class ERPTableColumnCreationConverter : CustomCreationConverter<ERPTableColumn>
    {
        /// <summary>
        /// Json.NET calls this to get an instance and then populates it from the JSON, so the
        /// constructor argument is a placeholder that the JSON can overwrite.
        /// </summary>
        public override ERPTableColumn Create(Type objectType)
        {
            return new ERPTableColumn("C");
        }
    }

    /// <summary>
    /// Custom converter for <see cref="ERPTable"/> objects.
    /// </summary>
    internal class ERPTableJsonConverter : ERPJsonConverter<ERPTable>
    {
        protected override object ReadJsonInternal()
        {
            if (ReadTokenType() == Newtonsoft.Json.JsonToken.Null)
                return null;

            var table = new ERPTable();

            ReadStartObject();

            foreach (var propName in ReadPropertyNames("name", "columns", "rows"))
            {
                if (propName == "name")
                {
                    table.Name = ReadString();
                }
                else if (propName == "columns")
                {
                    table.Columns = Read<ERPTableColumnCollection>();
                    Read();
                }
                else if (propName == "rows")
                {
                    // Rows depend on the columns, so "columns" must precede "rows" or reading
                    // fails.
                    if (table.Columns == null)
                        throw new Newtonsoft.Json.JsonException("Table columns not defined or not defined before rows");

                    table.Rows = new ERPStructureCollection(table.Columns);

                    using (ReadStartArrayScope())
                    {
                        // Reading stops at the first array element that is not an object.
                        while (ReadTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            table.Rows.Add(ReadStructure(table.Columns));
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
                WriteProperty("name", Object.Name);
                Serialize("columns", Object.Columns);

                using (WriteStartArrayScope("rows"))
                {
                    // Enumerating the table yields its rows, each an ERPStructure written against
                    // the table's columns.
                    foreach (ERPStructure row in Object)
                    {
                        WriteStructure(row);
                    }
                }
            }
        }
    }
}
