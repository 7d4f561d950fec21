/*
 * Renders a parameter or schema member as a named JSON property for OpenAPI 2 schemas.
 * GetParameter emits a $ref to a shared definition when SchemaReferenceName is set. Otherwise it
 * builds an inline schema from Type, an optional title and, for objects and arrays, the nested
 * ComplexTypeDefinitions. The nesting recurses through
 * OpenAPI2ParameterJPropertyList.GetParameters, so a whole tree of these properties renders in one
 * call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    [DebuggerDisplay("Name = {Name}, Type = {Type}, OriginalType = {OriginalType}")]
    class OpenAPI2ParameterJProperty : OpenAPI2ParameterBase
    {
        [JsonIgnore]
        protected string _title;

        #region Private fields
        [JsonIgnore]
        private string _schemaReferenceName;
        #endregion

        /// <summary>
        /// When set, overrides the array item type that would otherwise be derived from
        /// OriginalType.
        /// </summary>
        [JsonIgnore]
        public string SubtypeExplicit;

        #region Public properties

        [JsonProperty(PropertyName = "title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Name of an entry under #/definitions; when it is non-null, the output is only a
        /// reference and no inline type is written.
        /// </summary>
        [JsonIgnore]
        public string SchemaReferenceName
        {
            get { return _schemaReferenceName; }
            set { _schemaReferenceName = value; }
        }
        #endregion

        #region Public Constructor
        public OpenAPI2ParameterJProperty()
        {

        }


        #endregion
        #region Public methods
        #region Generate output

        public JProperty GetReferenceToDefinitionProperty(string definitionName = null)
        {
            // Example: a reference name "Order" yields "$ref": "#/definitions/Order".
            return new JProperty("$ref", "#/definitions/" + (definitionName ?? SchemaReferenceName));
        }

        /// <summary>
        /// Writes an empty string when Type is null; this parameterless version hides the base
        /// static helper only for calls without an argument.
        /// </summary>
        protected JProperty GetTypeProperty()
        {
            return new JProperty("type", Type ?? "");
        }

        public object GetPropertyValue()
        {
            return null;
        }

        public JProperty GetParameter(OpenAPIOptions openAPIOptions = null)
        {
            if (SchemaReferenceName != null)
            {
                return GetParameterWithSchema(openAPIOptions);
            }
            else
            {
                return GetParameterWithoutSchema(openAPIOptions);
            }
        }

        /// <summary>
        /// The reference replaces all other content, so type, title and nested properties are not
        /// emitted in this form.
        /// </summary>
        public JProperty GetParameterWithSchema(OpenAPIOptions openAPIOptions = null)
        {
            JObject parameterContents = new JObject(
                GetReferenceToDefinitionProperty(null)
                );

            return new JProperty(Name, parameterContents);
        }

        public JProperty GetParameterWithoutSchema(OpenAPIOptions openAPIOptions = null)
        {
            JObject parameterContents = new JObject();

            JProperty typeJProperty = new JProperty("type", Type);

            OpenAPIOptions effectiveOpenAPIOptions = openAPIOptions ?? OpenAPIOptions;

            parameterContents.Add(typeJProperty);

            // The title appears only when the option is explicitly true; an empty title is filled
            // from Name and kept on the instance for later calls.
            if (effectiveOpenAPIOptions?.UseVariableNamesAsTitles == true)
            {
                if (Title.IsNullOrWhiteSpace())
                {
                    Title = Name;
                }
                parameterContents.Add(new JProperty("title", Title));
            }

            // Type is already the mapped OpenAPI type, so only the four primitives, object and
            // array are accepted; any other value throws ArgumentException.
            switch (Type)
            {
                case "object":

                    // An object lists its member properties; an object with no definitions gets an
                    // empty properties object.
                    JProperty parameters = new JProperty("properties", ComplexTypeDefinitions.GetParameters(effectiveOpenAPIOptions));
                    parameterContents.Add(parameters);

                    break;
                case "array":

                    // A primitive item type gives items of {"type": subtype}; a null subtype gives
                    // an object item carrying the member properties from ComplexTypeDefinitions.
                    // The call to GetTypeProperty with an argument resolves to the base static
                    // helper.
                    string subtype = SubtypeExplicit ?? OpenAPI2DataTypeHelper.GetOpenAPI2DataTypeFromWsdParameterInfo(GetArrayItemType());
                    /** IF the subtype is not in OpenAPI's primitive types list, it is a custom type. Write properties
                     * The item type when subtype == null is "object": {"properties": {}}
                     * The item type when subtype is something else: {"type": "subtype"}
                     */
                    JObject itemsOfArrays = new JObject(GetTypeProperty(subtype ?? "object"));
                    if (subtype == null)
                        itemsOfArrays.Add(new JProperty("properties", ComplexTypeDefinitions.GetParameters(effectiveOpenAPIOptions)));


                    JProperty itemsProperty = new JProperty("items", itemsOfArrays);

                    parameterContents.Add(itemsProperty);
                    break;
                case "string":
                case "integer":
                case "number":
                case "boolean":
                    // Primitive types need nothing beyond the type and optional title already
                    // added; Format is not written in this output.
                    break;
                default:
                    throw new System.ArgumentException("Type " + Type + " is not supported.");
            }

            return new JProperty(Name, parameterContents);
        }
        #endregion
        #endregion Public methods
    }
}
