/*
 * Holds one response entry, a description and a schema, and serializes it with Json.NET, leaving
 * null members out of the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    class OpenAPI2OperationContract
    {
        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "schema", NullValueHandling = NullValueHandling.Ignore)]
        public JObject Schema { get; set; }

        /// <summary>
        /// Serialization follows the JsonProperty attributes, giving "description" and "schema"
        /// keys.
        /// </summary>
        public JObject GetJson()
        {
            return JObject.FromObject(this);
        }
    }
}
