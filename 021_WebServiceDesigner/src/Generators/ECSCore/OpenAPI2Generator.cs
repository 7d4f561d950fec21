using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.DataModels.OpenAPI;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Generators.ECSCore
{
    /// <summary>
    /// Builds an OpenAPI 2 definition with one path entry per operation of the package's web
    /// service.
    /// </summary>
    internal class OpenAPI2Generator
    {
        /// <summary>
        /// Gets the output directory.
        /// </summary>
        public string OutputDirectory { get; private set; }

        /// <summary>
        /// Gets the connection information of the ECS Core service.
        /// </summary>
        public ECSCoreConnection ECSCoreConnection { get; internal set; }

        /// <summary>
        /// Gets the options for OpenAPI generation.
        /// </summary>
        public OpenAPIOptions OpenAPIOptions { get; internal set; }

        /// <summary>
        /// Gets the package information for the web service.
        /// </summary>
        public PackageInfo PackageInfo { get; internal set; }

        /// <summary>
        /// Generate OpenAPI definition from package info.
        /// </summary>
        /// <returns>OpenAPI definition file.</returns>
        public OpenAPI2Skeleton GenerateDefinitionFromPackageInfo()
        {
            // ECSCoreConnection, PackageInfo and OpenAPIOptions must be set before this call; a
            // null connection or package throws here.
            var definition = new OpenAPI2Skeleton()
            {
                Url = this.ECSCoreConnection.BaseAddress,
                Title = this.PackageInfo.Title,
                WebServiceName = this.PackageInfo.Name,
                OpenAPIOptions = this.OpenAPIOptions
            };

            var webServiceInfo = this.PackageInfo.WebService;
            foreach (var method in webServiceInfo.Operations)
            {
                // Custom data types are passed to each operation so that its parameters can refer
                // to those shared types.
                definition.Paths.Add(method.ToOpenAPIOperation(webServiceInfo.CustomDataTypes, this.OpenAPIOptions));
            }

            return definition;
        }
    }
}
