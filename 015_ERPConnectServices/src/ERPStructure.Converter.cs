/*
 * Converts an ERPStructure to and from a JSON object with a "columns" collection and a "values"
 * object. The values are read and written against those columns by shared helpers, so the columns
 * are needed first.
 */
using Newtonsoft.Json;

namespace ERPConnectServices
{
    /// <summary>
    /// Custom converter for <see cref="ERPStructure"/> objects.
    /// </summary>
    internal class ERPStructureJsonConverter : ERPJsonConverter<ERPStructure>
    {
        protected override object ReadJsonInternal()
        {
            if (ReadTokenType() == JsonToken.Null)
                return null;

            ERPStructure structure = null;
            ERPTableColumnCollection columns = null;

            ReadStartObject();

            foreach (var propName in ReadPropertyNames("columns", "values"))
            {
                if (propName == "columns")
                {
                    columns = Read<ERPTableColumnCollection>();
                    Read();
                }
                else if (propName == "values")
                {
                    // Values cannot be interpreted without their columns, so "columns" must come
                    // first in the JSON.
                    if (columns == null)
                        throw new JsonException("Structure columns not defined or not defined before values");

                    structure = ReadStructure(columns);
                }
            }

            // A JSON object without a "values" property is rejected with an exception rather than
            // returned as null.
            if (structure == null)
                throw new JsonException("Structure could not be deserialized");

            return structure;
        }

        protected override void WriteJsonInternal()
        {
            using (WriteStartObjectScope())
            {
                Serialize("columns", Object.Columns);
                WritePropertyName("values", false);
                WriteStructure(Object);
            }
        }
    }
}
