/*
 * Assembles a Swagger 2.0 document for a web service. Setting Url decides the host, the scheme and
 * whether routes follow the service-bus layout. GetJObject combines the operations in Paths,
 * optional Definitions, fixed security schemes and, when the options ask for them, the known
 * default operations, and GetJson returns that object as indented JSON. OpenAPIOptions must be
 * assigned before GetJObject runs, because GetJObject reads it without a null check.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    internal class OpenAPI2Skeleton
    {
        //// Reference> https://swagger.io/specification/v2/ 


        const string ECS_ROUTE_ROOT = "/";
        /// <summary>
        /// Direct hosts use base path "/", "/wsd" for web-service operations and "/ecs" for default
        /// ones; service-bus hosts use "/ecs/ws", "/custom" and an empty default prefix.
        /// </summary>
        const string ECS_DIRECT_ROUTE_API = "/ecs";
        const string ECS_DIRECT_WEBSERVICE_ROUTE = "/wsd";
        const string ECS_SERVICEBUS_ROUTE = "/ecs/ws";
        const string ECS_WEBSERVICE_SERVICEBUS_ROUTE = "/custom";
        /// <summary>
        /// A host containing this text switches every route to the service-bus layout.
        /// </summary>
        const string ASB_SUBPATH = "servicebus.windows.net";

        private string sourceUrl;

        /// <summary>
        /// False until Url is set, so the direct-host routes apply by default.
        /// </summary>
        private bool _hasServiceBusUrl;
        public WebServiceDesigner.Core.OpenAPIOptions OpenAPIOptions { get; set; }

        public bool HasServiceBusUrl
        {
            get { return this._hasServiceBusUrl; }
        }

        private string CurrentDefaultApisRoutePrefix
        {
            get
            {
                if (!HasServiceBusUrl)
                    return ECS_DIRECT_ROUTE_API;
                else
                    return string.Empty;
            }
        }
        private string CurrentWebServiceRoutePrefix
        {
            get
            {

                if (!HasServiceBusUrl)
                    return ECS_DIRECT_WEBSERVICE_ROUTE;
                else
                    return ECS_WEBSERVICE_SERVICEBUS_ROUTE;
            }
        }
       
        public WebServiceDesigner.DataModels.CustomDataTypeInfoCollection WsdCustomDataTypeInfoCollection { get; set; }

        public string Url
        {
            set
            {
                // new Uri throws for null, relative or malformed values; no field changes then,
                // because the assignments come after this line.
                Uri url = new Uri(value);

                string urlHost = url.Host;
                // The port is kept unless it is 80 or 443, whatever the scheme: port 8080 on host
                // h gives Host "h:8080", while https on its default port gives just "h".
                if (url.Port!=80 && url.Port!=443)
                {
                    urlHost += string.Format(":{0}", url.Port);
                }
                 

                this.sourceUrl = value;
                this.Scheme = url.Scheme;
                this.Host = urlHost;
                // Uri.Host is lower-cased, so this case-sensitive IndexOf still matches a
                // service-bus address written in mixed case.
                this._hasServiceBusUrl = url.Host.IndexOf(ASB_SUBPATH) > -1;


            }
        }
        public string Host { get; set; }
        public string BasePath
        {
            get
            {
                return (HasServiceBusUrl ? ECS_SERVICEBUS_ROUTE : ECS_ROUTE_ROOT) ?? "";
            }
        }
        public string Scheme { get; set; }


        const string DefaultUrl = "http://localhost:8080/wsd";
        const string OpenAPISwaggerVersion = "2.0";
        const string DefaultContentType = "application/json";
        const string DefaultDefinitionVersion = "1.0.0";
        const string DefaultDefinitionTitle = "WebService";
        public string Title { get; set; }
        public string Version { get; set; }

        public string WebServiceName { get; set; }

        /// <summary>
        /// C4W-User input
        /// </summary>
        public string ConsumesContentType { get; set; }

        /// <summary>
        /// C4W-User input
        /// </summary>
        public string ProducesContentType { get; set; }
        
        /// <summary>
        /// Defaults are version 1.0.0, title WebService, JSON for both content types and an empty
        /// operation list; Host and Scheme stay null until Url is set.
        /// </summary>
        public OpenAPI2Skeleton() {
            this.Version = DefaultDefinitionVersion;
            this.Title = DefaultDefinitionTitle;
            this.ConsumesContentType = DefaultContentType;
            this.ProducesContentType = DefaultContentType;


            this.Paths = new OpenAPI2OperationList();

        }
        public OpenAPI2OperationList Paths { get; set; }
        /// <summary>
        /// Two schemes: api_key, an API key sent in the Authorization header, and Basic
        /// authentication.
        /// </summary>
        public object GetDefaultSecurityDefinition()
        {
            JObject securityDefinition = new JObject();
            securityDefinition.Add(new JProperty("api_key", JObject.FromObject(new { type = "apiKey", name = "Authorization", @in = "header" })));
            securityDefinition.Add(new JProperty("Basic", JObject.FromObject(new { type = "basic" })));
            return securityDefinition;
        }
        public JObject Definitions {get;set;}
        public JObject GetJObject()
        {

            // Designed web-service operations get the web-service route prefix and the service
            // name.
            OpenAPIOperationOptions openAPIOperationOptions = new OpenAPIOperationOptions()
            {
                OperationPathPrefix = this.CurrentWebServiceRoutePrefix,
                WebServiceName = WebServiceName
            };
            JObject paths = this.Paths.GetPaths(openAPIOperationOptions);

            OpenAPI2DataContract apiSchema = new OpenAPI2DataContract()
            {

                swagger = OpenAPISwaggerVersion,
                info = JObject.FromObject(new { version = Version, title = Title }),
                host = this.Host,
                basePath = this.BasePath,
                schemes = JArray.FromObject(new[] { this.Scheme }),
                consumes = JArray.FromObject(new[] { this.ConsumesContentType }),
                produces = JArray.FromObject(new[] { this.ProducesContentType }),
                paths = paths,
                securityDefinitions = JObject.FromObject(this.GetDefaultSecurityDefinition())
            };

            // Without Definitions, the contract's definitions member keeps whatever value
            // OpenAPI2DataContract gives it.
            if (this.Definitions!= null)
            {
                apiSchema.definitions = this.Definitions;
            }
             
            // The default operations get the default-API prefix and no WebServiceName, and they
            // are added to the same paths object as the web-service operations.
            if (OpenAPIOptions.AddDefaultApis)
            {
                OpenAPIOperationOptions openAPIOperationOptionsDefault = new OpenAPIOperationOptions()
                {

                    OperationPathPrefix = this.CurrentDefaultApisRoutePrefix
                };
                foreach (OpenAPI2Operation openAPI2Operation in OpenAPIKnownOperations.GetDefaultOperationPaths(openAPIOperationOptionsDefault,this.OpenAPIOptions))
                {
                    apiSchema.paths.Add(openAPI2Operation.GetOperation(null, this.OpenAPIOptions));
                }
            }

            return apiSchema.GetJson();
        }

        public string GetJson()
        {
            JObject jObject = GetJObject();
            return jObject.ToString(Formatting.Indented);

        }


    }
}
