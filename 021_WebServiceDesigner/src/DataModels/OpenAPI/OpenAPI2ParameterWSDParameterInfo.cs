/*
 * Parameter property backed directly by a WSD ParameterInfo; assigning WsdParameterInfo sets Type
 * through SetType, so the type and format follow the parameter's data type.
 */
using Newtonsoft.Json;


namespace WebServiceDesigner.DataModels.OpenAPI
{
    class OpenAPI2ParameterWSDParameterInfo : OpenAPI2ParameterJProperty
    {
        [JsonIgnore]
        private ParameterInfo _wsdParameterInfo;

        /// <summary>
        /// These new members hide the base ones only when accessed through this type; base-class
        /// code such as GetParameterWithoutSchema still reads the inherited Name.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public new string Name => WsdParameterInfo.Name;

        [JsonIgnore]
        public new string OriginalType => WsdParameterInfo.DataType;

        [JsonIgnore]
        public string WsdArrayItemType => GetArrayItemType(WsdParameterInfo.DataType);

        [JsonIgnore]
        public new bool IsArray => WsdParameterInfo.DataType.IndexOf(ListOfLiteral) > -1;

        [JsonIgnore]
        public new bool IsObject => false;

        [JsonIgnore]
        public ParameterInfo WsdParameterInfo
        {
            get { return _wsdParameterInfo; }
            set
            {
                _wsdParameterInfo = value;
                // A null ParameterInfo makes this line throw NullReferenceException.
                Type = _wsdParameterInfo.DataType;
            }
        }
    }
}
