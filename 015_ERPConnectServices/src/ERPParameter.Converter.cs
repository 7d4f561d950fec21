/*
 * Converts ERP parameters and their collections to and from JSON. A collection is a JSON object
 * whose keys are the parameter names and whose values are parameter objects, read and written by
 * the second converter. A parameter object carries its name, length, decimals, type name,
 * dictionary field type and value. The value is read and written according to the parameter's
 * type.
 */
using Newtonsoft.Json;

namespace ERPConnectServices
{
    /// <summary>
    /// Custom converter for <see cref="ERPParameterCollection"/> objects.
    /// </summary>
    internal class ERPParameterCollectionJsonConverter : ERPJsonConverter<ERPParameterCollection>
    {
        protected override object ReadJsonInternal()
        {
            if (ReadTokenType() == JsonToken.Null)
                return null;

            var parameters = new ERPParameterCollection();

            ReadStartObject();

            // The property key itself is not kept; each parameter's name comes from the "name"
            // property inside its own object.
            while (ReadTokenType() == JsonToken.PropertyName)
            {
                // This moves from the key onto the parameter's object before the object is read.
                Read();
                var parameter = Read<ERPParameter>();
                Read();
                parameters.Add(parameter);
            }

            return parameters;
        }

        protected override void WriteJsonInternal()
        {
            using (WriteStartObjectScope())
            {
                foreach (var parameter in Object)
                {
                    Write(parameter.Name, parameter);
                }
            }
        }
    }

    /// <summary>
    /// Custom converter for <see cref="ERPParameter"/> objects.
    /// </summary>
    internal class ERPParameterJsonConverter : ERPJsonConverter<ERPParameter>
    {
        protected override object ReadJsonInternal()
        {
            if (ReadTokenType() == JsonToken.Null)
                return null;

            // The name and type given here are placeholders that the JSON properties below
            // overwrite.
            var parameter = new ERPParameter("P", ERPType.CHAR);

            ReadStartObject();

            foreach (var propName in ReadPropertyNames("name", "length", "decimals", "type", "ddicfieldtype", "paramvalue"))
            {
                if (propName == "name")
                {
                    parameter.Name = ReadString();
                }
                else if (propName == "length")
                {
                    parameter.Length = ReadInteger();
                }
                else if (propName == "decimals")
                {
                    parameter.Decimals = ReadInteger();
                }
                else if (propName == "type")
                {
                    parameter.Type = ReadType();
                }
                else if (propName == "ddicfieldtype")
                {
                    parameter.DDICFieldType = ReadStringOrEmpty();
                }
                else if (propName == "paramvalue")
                {
                    // The value is read with whatever type has been set so far, so "type" must
                    // come before "paramvalue". If it comes after, the value is read as CHAR, the
                    // placeholder type. The writer below emits type before the value.
                    parameter.ParamValue = Read(parameter.Type);
                }
            }

            return parameter;
        }

        protected override void WriteJsonInternal()
        {
            using (WriteStartObjectScope())
            {
                WriteProperty("name", Object.Name);
                WriteProperty("length", Object.Length);
                WriteProperty("decimals", Object.Decimals);
                WriteProperty("type", Object.Type.ToString());
                // A null dictionary field type is written as an empty string.
                WriteProperty("ddicFieldType", Object.DDICFieldType ?? string.Empty);
                WriteProperty("paramValue", Object.ParamValue, Object.Type);
            }
        }
    }
}
