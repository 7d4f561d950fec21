/*
 * Models a Swagger 2.0 parameter whose "in" location, description and required flag are serialized
 * by Json.NET, alongside the Name and Type it inherits.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    // Implemented according to
    // https://github.com/OAI/OpenAPI-Specification/blob/3.0.2/versions/2.0.md#parameterObject

    /*
     * {
 "name": "username",
 "in": "path",
 "description": "username to fetch",
 "required": true,
 "type": "string"
}
    */
    [DebuggerDisplay("Name = {Name}, Type = {Type}, OriginalType = {OriginalType}, In = {In}")]
    internal class OpenAPI2ParameterObject : OpenAPI2ParameterBase
    {
        /// <summary>
        /// Values for In; GetApplicationNameParameter uses Query.
        /// </summary>
        public static class Direction {
            public static string Body = "body";
            public static string Query = "query";
        }

        [JsonProperty(PropertyName = "in")]
        public string In { get; set; }

        /// <summary>
        /// A null value is left out of the JSON, whereas Required set to false is still written.
        /// </summary>
        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description;

         [JsonProperty(PropertyName = "required", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Required;

        /// <summary>
        /// The options argument is ignored; the whole object, inherited public members included, is
        /// converted with JObject.FromObject.
        /// </summary>
        public JObject GetParameter(WebServiceDesigner.Core.OpenAPIOptions openAPIOptions= null)
        {
            return JObject.FromObject(this);
        }

    }
}
