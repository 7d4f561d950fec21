/*
 * Converts an ERPTableCollection to and from a JSON object keyed by table name, where each value
 * is a table read and written by the table converter. On reading, the keys are passed over, and
 * each table takes its name from its own "name" property.
 */
using Newtonsoft.Json;

namespace ERPConnectServices
{
    /// <summary>
    /// Custom converter for <see cref="ERPTableCollection"/> objects.
    /// </summary>
    internal class ERPTableCollectionJsonConverter : ERPJsonConverter<ERPTableCollection>
    {
        protected override object ReadJsonInternal()
        {
            if (ReadTokenType() == JsonToken.Null)
                return null;

            var tables = new ERPTableCollection();

            ReadStartObject();

            while (ReadTokenType() == JsonToken.PropertyName)
            {
                Read();
                var table = Read<ERPTable>();
                Read();
                tables.Add(table);
            }

            return tables;
        }

        protected override void WriteJsonInternal()
        {
            using (WriteStartObjectScope())
            {
                foreach (var table in Object)
                {
                    Write(table.Name, table);
                }
            }
        }
    }
}
