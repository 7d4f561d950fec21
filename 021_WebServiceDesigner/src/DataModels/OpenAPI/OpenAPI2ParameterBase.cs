/*
 * Base for OpenAPI 2 parameters and schema properties. Assigning Type runs SetType, which keeps
 * the WSD type name in OriginalType and stores the mapped OpenAPI type and format in _type and
 * _format. Later checks such as IsArray, IsPrimitive and GetArrayItemType read those values. Only
 * name, type, format, schema and x-ms-summary are serialized; everything marked JsonIgnore is
 * working state.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    class OpenAPI2ParameterBase
    {
        #region Constants

        [JsonIgnore]
        protected const string ListOfLiteral = "List of";

        #endregion

        #region Private and protected fields

        [JsonIgnore]
        protected string _type;

        [JsonIgnore]
        protected string _format;

        [JsonIgnore]
        protected string _name;

        [JsonIgnore]
        protected JObject _schema;

        [JsonIgnore]
        protected string _xmsSummary;

        #endregion
        #region Public properties

        [JsonIgnore]
        public OpenAPIOptions OpenAPIOptions { get; set; }

        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type
        {
            get { return _type; }
            set { SetType(value); }
        }

        /// <summary>
        /// Read-only for serialization; Format is set only as a side effect of assigning Type.
        /// </summary>
        [JsonProperty(PropertyName = "format", NullValueHandling = NullValueHandling.Ignore)]
        public string Format
        {
            get { return _format; }
        }

        [JsonProperty(PropertyName = "schema", NullValueHandling = NullValueHandling.Ignore)]
        public JObject Schema
        {
            get { return _schema; }
            set { _schema = value; }
        }

        [JsonProperty(PropertyName = "x-ms-summary", NullValueHandling = NullValueHandling.Ignore)]
        public string XmsSummary
        {
            get { return _xmsSummary; }
            set { _xmsSummary = value; }
        }
        #endregion Public properties

        #region Public properties, not included in the serialization

        [JsonIgnore]
        public string OriginalType { get; set; }

        [JsonIgnore]
        public string DotSeparatedPathToRoot { get; set; }

        /// <summary>
        /// Member properties of a custom type, rendered as nested "properties"; the constructor
        /// creates the list empty.
        /// </summary>
        [JsonIgnore]
        public OpenAPI2ParameterJPropertyList ComplexTypeDefinitions { get; set; }

        /// <summary>
        /// Any type other than array or object counts as primitive, including a null type.
        /// </summary>
        [JsonIgnore]
        public bool IsPrimitive => Type != "array" && Type != "object";

        [JsonIgnore]
        public bool IsArray => Type == "array";

        [JsonIgnore]
        public bool IsObject => Type == "object";

        #endregion Public properties, not included in the serialization

        #region Constructor
        public OpenAPI2ParameterBase()
        {
            ComplexTypeDefinitions = new OpenAPI2ParameterJPropertyList();
        }
        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Based on the WSD data type in sourceType, attempts to find a corresponding OpenAPI format string.
        /// </summary>
        public static string ProbeFormat(string sourceType)
        {
            return OpenAPI2DataTypeHelper.GetOpenAPI2FormatFromWsdParameterInfo(sourceType, false);
        }

        /// <summary>
        /// Based on the WSD data type in sourceType, attempts to find a corresponding OpenAPI data type
        /// </summary>
        public static string ProbeType(string sourceType, bool doThrow = false)
        {
            /** First check whether the type contained by sourceType is already contained by the set of accepted
             * Open API types. If it is, return that type.
             **/
            if (OpenAPI2DataTypeHelper.IsValidOpenAPIType(sourceType))
            {
                return sourceType;
            }

            /** See whether GetOpenAPI2DataTypeFromWsdParameterInfo can translate the data type. For example float to number. If it can
             * return the result from that method.
             **/
            var primitiveType = OpenAPI2DataTypeHelper.GetOpenAPI2DataTypeFromWsdParameterInfo(sourceType, false);

            // A WSD type the helper can translate returns here, before the list and object
            // fallbacks are tried.
            if (primitiveType != null)
            {
                return primitiveType;
            }

            // If the type is a list return array
            if (IsArrayType(sourceType)) return "array";
            // Any name that is not a valid OpenAPI type, not translatable and not a list ends up
            // as "object".
            return "object";
        }

        /// <summary>
        /// OriginalType is stored before probing so that the WSD name survives the conversion, and
        /// both type and format are derived from that same source name; the mapped type is
        /// returned.
        /// </summary>
        public string SetType(string sourceType)
        {
            OriginalType = sourceType;
            var wsdDataType = ProbeType(sourceType, false);
            _type = wsdDataType ?? throw new InvalidOperationException("Could not determine the OpenAPI type of " + sourceType);
            _format = ProbeFormat(sourceType);

            return _type;
        }

        protected static bool IsArrayType(string originalType)
        {
            // This list check ignores case, so "list of X" also counts as an array.
            return originalType.IndexOf(ListOfLiteral, StringComparison.InvariantCultureIgnoreCase) > -1;
        }

        /// <summary>
        /// Strips the list marker to get the item's WSD type, so "List of Customer" gives
        /// "Customer"; without the marker it returns null. OriginalType is used unless a type is
        /// passed in.
        /// </summary>
        public string GetArrayItemType(string originalType = null)
        {
            var wsdOriginalType = originalType ?? OriginalType;

            if (wsdOriginalType.IndexOf(ListOfLiteral) < 0)
            {
                return null;
            }

            return wsdOriginalType.Replace("List of ", string.Empty);
        }

        #endregion

        #region Some static helper methods

        /// <summary>
        /// Static helper that builds {"type": ...}; the array branch of OpenAPI2ParameterJProperty
        /// calls it with an argument to describe array items.
        /// </summary>
        public static JProperty GetTypeProperty(string type)
        {
            return new JProperty("type", type);
        }
        #endregion
    }
}
