/*
 * Models one OpenAPI 2 operation and renders it as a path entry with a single POST method.
 * ToOpenAPIOperation fills InputParameters, BodyParmeters, OutputParameters and ReturnParameter.
 * GetOperation then builds the 200 response schema from the outputs and calls GetParameterArray,
 * which folds the body properties into one "body" parameter appended to the query parameters.
 * Options passed to a method take precedence over the ones stored on the instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Linq;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    [DebuggerDisplay("OperationId = {OperationId}, WebServiceName = {WebServiceName}, Summary = {Summary}, Description = {Description}")]
    internal class OpenAPI2Operation
    {
        /// <summary>
        /// Backing field for OperationId; while it is null, the operation name is used instead.
        /// </summary>
        private string _operationId;

        #region Constants

        private const string DefaultDefinitionTitle = "WebServiceOperation";

        private const string DefaultSuccessResponseDescription = "OK";

        #endregion

        #region Properties

        public string OperationName { get; set; }

        public OpenAPI2ParameterObjectList InputParameters { get; set; }

        /// <summary>
        /// Properties that make up the single JSON request body; GetBodyParameter merges them into
        /// one parameter.
        /// </summary>
        public OpenAPI2ParameterJPropertyList BodyParmeters { get; set; }

        public OpenAPI2ParameterJPropertyList OutputParameters { get; set; }

        /// <summary>
        /// When set, this is the whole "result" of the response; when null, OutputParameters are
        /// wrapped into a "result" object instead.
        /// </summary>
        public OpenAPI2ParameterJProperty ReturnParameter { get; set; }

        public string Summary { get; set; }

        public string Description { get; set; }

        public string OperationId
        {
            get { return _operationId ?? OperationName; }
            set { _operationId = value; }
        }

        public OpenAPIOptions OpenAPIOptions { get; set; }

        public OpenAPIOperationOptions OpenAPIOperationOptions { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The lists are created empty so callers can add to them straight away; Summary and
        /// Description keep the default title until set.
        /// </summary>
        public OpenAPI2Operation()
        {
            Summary = DefaultDefinitionTitle;
            Description = DefaultDefinitionTitle;
            this.InputParameters = new OpenAPI2ParameterObjectList();
            this.BodyParmeters = new OpenAPI2ParameterJPropertyList();
            this.OutputParameters = new OpenAPI2ParameterJPropertyList();
            this.OpenAPIOperationOptions = new OpenAPIOperationOptions();
        }

        public OpenAPI2Operation(OpenAPIOperationOptions openAPIOperationOptions)
            : this()
        {
            OpenAPIOperationOptions = openAPIOperationOptions;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A single body property supplies the body schema directly, so a lone complex input is
        /// sent unwrapped, while two or more are gathered as properties of an object schema.
        /// Example: body properties a and b give {"type":"object","properties":{"a":...,"b":...}}.
        /// </summary>
        private OpenAPI2ParameterObject GetBodyParameter(OpenAPIOptions openAPIOptions = null)
        {
            var effectiveOpenAPIOptions = openAPIOptions ?? OpenAPIOptions;

            JObject schema;
            if (BodyParmeters.Count == 1)
            {

                // The cast relies on GetParameter building a JObject value, which both of its
                // branches do.
                schema = (JObject)BodyParmeters.First().GetParameter(effectiveOpenAPIOptions).Value;
            }
            else
            {
                schema = JObject.FromObject(new
                {
                    type = "object",
                    properties = BodyParmeters.GetParameters(effectiveOpenAPIOptions)
                });
            }

            return new OpenAPI2ParameterObject()
            {
                In = "body",
                Name = "body",
                Schema = schema
            };
        }

        #endregion

        #region Public methods

        public JArray GetParameterArray(OpenAPIOptions openAPIOptions = null)
        {
            var effectiveOpenAPIOptions = openAPIOptions ?? OpenAPIOptions;

            // The body parameter is added to InputParameters itself, after any query parameters,
            // before the list is rendered.
            if (BodyParmeters.Count > 0)
            {
                InputParameters.Add(GetBodyParameter(effectiveOpenAPIOptions));
            }

            return InputParameters.GetParameters(effectiveOpenAPIOptions);
        }

        public JProperty GetOperation(OpenAPIOperationOptions openAPIOperationOptions = null,
                                      OpenAPIOptions openAPIOptions = null)
        {
            OpenAPIOperationOptions effectiveOperationOptions = openAPIOperationOptions ?? this.OpenAPIOperationOptions;
            OpenAPIOptions effectiveOpenAPIOptions = openAPIOptions ?? OpenAPIOptions;

            // The success response always has an object schema; its properties are filled in
            // below.
            OpenAPI2OperationContract operationContract = new OpenAPI2OperationContract()
            {
                Description = DefaultSuccessResponseDescription,
                Schema = new JObject(new JProperty("type", "object"))
            };

            OpenAPI2ParameterJPropertyList returnParameterList = new OpenAPI2ParameterJPropertyList();

            // Without a return parameter, the outputs become the properties of an object named
            // "result"; with no outputs that object has empty properties.
            if (ReturnParameter == null)
            {
                JObject propertyUnderResult = new JObject();

                if (OutputParameters.Count > 0)
                {
                    propertyUnderResult.Add(new JProperty("properties", OutputParameters.GetParameters(effectiveOpenAPIOptions)));
                }

                returnParameterList.Add(
                    new OpenAPI2ParameterJProperty() { Name = "result", Type = "object", ComplexTypeDefinitions = OutputParameters });
            }
            else
            {
                // Renames the stored return parameter in place, so the response property is always
                // "result" whatever its WSD name was.
                ReturnParameter.Name = "result";
                returnParameterList.Add(ReturnParameter);
            }

            // An error property sits next to "result" in every response.
            returnParameterList.Add(OpenAPIKnownParameters.GetErrorProperty(effectiveOpenAPIOptions));

            operationContract.Schema.Add(new JProperty("properties", returnParameterList.GetParameters(effectiveOpenAPIOptions)));

            JObject responseObject = new JObject(new JProperty("200", operationContract.GetJson()));

            // The path key is the prefix, then the web service name, then the operation name, with
            // each non-blank section ending in one slash. Example: prefix "api/", service "Orders"
            // and operation "Get" give "api/Orders/Get".
            return new JProperty(
                AppendToPath(effectiveOperationOptions.OperationPathPrefix) + AppendToPath(effectiveOperationOptions.WebServiceName)
                + this.OperationName,
                JObject.FromObject(
                    new
                        {
                            post =
                                JObject.FromObject(
                                    new
                                        {
                                            summary = Summary,
                                            description = Description,
                                            operationId = OperationId ?? string.Empty,
                                            parameters = GetParameterArray(effectiveOpenAPIOptions),
                                            responses = responseObject,
                                            security =
                                                new JArray(
                                                    JObject.FromObject(
                                                        new { api_key = new JArray(), Basic = new JArray() }))
                                        })
                        }));
        }

        /// <summary>
        /// A blank section vanishes; any other section has its trailing slashes trimmed and exactly
        /// one added, so "api//" becomes "api/".
        /// </summary>
        private string AppendToPath(string nextSection)
        {
            return nextSection.IsNullOrWhiteSpace() ? string.Empty : nextSection.TrimEnd('/') + "/";
        }

        #endregion
    }
}
