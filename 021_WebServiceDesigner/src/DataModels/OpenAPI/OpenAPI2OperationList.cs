/*
 * Collects operations and renders them as the OpenAPI paths object, with one property per
 * operation path.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    class OpenAPI2OperationList : List<OpenAPI2Operation>
    {
        #region Properties

        public OpenAPIOperationOptions OpenAPIOperationOptions { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Options given here override the list's stored OpenAPIOperationOptions for every
        /// operation. Each operation adds its own path key, so two operations with the same path
        /// make JObject.Add throw.
        /// </summary>
        public JObject GetPaths(OpenAPIOperationOptions openAPIOperationOptions = null, OpenAPIOptions openAPIOptions = null)
        {
            JObject paths = new JObject();

            OpenAPIOperationOptions effectiveOperationOptions = openAPIOperationOptions ?? this.OpenAPIOperationOptions;

            foreach (OpenAPI2Operation operation in this)
            {
                paths.Add(operation.GetOperation(effectiveOperationOptions, openAPIOptions));
            }
            return paths;
        }

        #endregion

        #region Constructors

        public OpenAPI2OperationList()
        {

        }

        #endregion
    }
}
