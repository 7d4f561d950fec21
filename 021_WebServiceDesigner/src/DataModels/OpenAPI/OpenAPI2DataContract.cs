/*
 * Holds the top-level sections of a Swagger 2.0 (OpenAPI 2) document as raw Json.NET tokens and
 * turns them back into one JObject. Each public field is mapped by attribute to its JSON key, and
 * null fields are left out of the output, so a caller fills only the sections it needs and then
 * calls GetJson.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    [Serializable]
    internal class OpenAPI2DataContract
    {

        /// <summary>
        /// Every field uses NullValueHandling.Ignore, so a section that was never assigned is left
        /// out rather than written as "key": null.
        /// </summary>
        [JsonProperty(PropertyName="swagger", NullValueHandling = NullValueHandling.Ignore)]
        public string swagger;
        [JsonProperty(PropertyName="info", NullValueHandling = NullValueHandling.Ignore)]
        public JObject info;
        [JsonProperty(PropertyName="host", NullValueHandling = NullValueHandling.Ignore)]
        public string host;
        [JsonProperty(PropertyName = "basePath", NullValueHandling = NullValueHandling.Ignore)]
        public string basePath;
        [JsonProperty(PropertyName = "schemes", NullValueHandling = NullValueHandling.Ignore)]
        public JArray schemes;
        [JsonProperty(PropertyName="consumes", NullValueHandling = NullValueHandling.Ignore)]
        public JArray consumes;
        [JsonProperty(PropertyName = "produces", NullValueHandling = NullValueHandling.Ignore)]
        public JArray produces;
        [JsonProperty(PropertyName="paths", NullValueHandling = NullValueHandling.Ignore)]
        public JObject paths;
        [JsonProperty(PropertyName = "definitions", NullValueHandling = NullValueHandling.Ignore)]
        public JObject definitions;
        [JsonProperty(PropertyName = "securityDefinitions", NullValueHandling = NullValueHandling.Ignore)]
        public JObject securityDefinitions;

        public OpenAPI2DataContract() { }

        /// <summary>
        /// JObject.FromObject applies the JsonProperty attributes, so keys come out as written
        /// there, e.g. "basePath" and "securityDefinitions", and only non-null fields appear.
        /// </summary>
        public JObject GetJson()
        {
            return JObject.FromObject(this);
        }
    }
}
