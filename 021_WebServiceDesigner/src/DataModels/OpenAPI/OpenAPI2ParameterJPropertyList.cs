/*
 * Lists that render parameters in bulk: OpenAPI2ParameterObjectList gives the JSON array used for
 * an operation's "parameters", and OpenAPI2ParameterJPropertyList gives a JSON object of named
 * schema properties used for "properties" maps.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    class OpenAPI2ParameterJPropertyListOptions
    {
        public string TitlePrefix { get; set; }
    }

    class OpenAPI2ParameterObjectList : List<OpenAPI2ParameterObject>
    {
        /// <summary>
        /// Each parameter becomes one array element in list order, and the options are passed
        /// through unchanged.
        /// </summary>
        public JArray GetParameters(OpenAPIOptions openAPIOptions)
        {
            JArray parameterList = new JArray();

            foreach (OpenAPI2ParameterObject parameter in this)
            {
                parameterList.Add(parameter.GetParameter(openAPIOptions));
            }
            return parameterList;
        }
    }

    class OpenAPI2ParameterJPropertyList : List<OpenAPI2ParameterJProperty>
    {
        public OpenAPIOptions OpenAPIOptions;

        #region Public methods
        #region Generate output

        /// <summary>
        /// Properties are keyed by Name, so two entries with the same name make JObject.Add throw.
        /// Options passed in take precedence over the list's own OpenAPIOptions field.
        /// </summary>
        internal JObject GetParameters(OpenAPIOptions openAPIOptions = null)
        {
            JObject parameterList = new JObject();

            var effectiveOpenAPIOptions = openAPIOptions ?? OpenAPIOptions;

            foreach (OpenAPI2ParameterJProperty parameter in this)
            {
                parameterList.Add(parameter.GetParameter(effectiveOpenAPIOptions));
            }
            return parameterList;
        }
        #endregion
        #endregion Public methods
        #region Public constructors
        public OpenAPI2ParameterJPropertyList()
        {

        }

        public OpenAPI2ParameterJPropertyList(OpenAPIOptions openAPIOptions) : this()
        {
            OpenAPIOptions = openAPIOptions;
        }
        #endregion 
    };
}
