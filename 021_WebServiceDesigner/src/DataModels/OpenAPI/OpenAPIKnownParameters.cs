/*
 * Supplies the route options for generated operations, plus factory methods for the parameters and
 * response properties that the known operations share. Every call builds new objects, and the
 * openAPIOptions argument is passed on to each OpenAPI2ParameterJPropertyList that is created.
 */
using System;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    /// <summary>
    /// OpenAPI2Skeleton fills both values for designed web-service operations but only the prefix
    /// for the default operations, which leaves WebServiceName null there.
    /// </summary>
    public class OpenAPIOperationOptions
    {
        public string OperationPathPrefix { get; set; }
        public string WebServiceName { get; set; }

    }
    internal static class OpenAPIKnownParameters
    {
        

        /// <summary>
        /// The options argument is unused. The result is an optional query parameter named
        /// applicationName, and because Required is false rather than null, "required": false
        /// appears in the JSON.
        /// </summary>
        public static OpenAPI2ParameterObject GetApplicationNameParameter(WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null)
        {
            return new OpenAPI2ParameterObject()
            {
                Name = "applicationName",
                  In = OpenAPI2ParameterObject.Direction.Query,
                 Type = "string",
                 Required = false,
                 Description = "Custom Service Application"
                
            };
        }

        /// <summary>
        /// Result layout for table and XQL queries: a table name, then columns and rows as arrays
        /// of objects.
        /// </summary>
        public static OpenAPI2ParameterJPropertyList GetXqlResultParameters(WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null)
        {
            return new OpenAPI2ParameterJPropertyList(openAPIOptions)
            {
                new OpenAPI2ParameterJProperty() { Name = "tableName",Title="Table Name", Type = "string" },
                 new OpenAPI2ParameterJProperty() { Name = "columns", Title="Columns",Type = "array",SubtypeExplicit="object"},
                 new OpenAPI2ParameterJProperty() { Name = "rows",Title="Rows", Type = "array" ,SubtypeExplicit="object"},

            };
        }


        /// <summary>
        /// TitlePrefix is prepended to each title only, while the JSON names stay fixed: with
        /// "output." the titles read output.name, output.imports and so on.
        /// </summary>
        public static OpenAPI2ParameterJPropertyList GetFunctionBodyParameters(WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null, string TitlePrefix = ""  )
        {
            return new OpenAPI2ParameterJPropertyList(openAPIOptions)
            {
                new OpenAPI2ParameterJProperty() { Title=TitlePrefix+ "name", Name = "name", Type = "string" },
                 new OpenAPI2ParameterJProperty() { Title = TitlePrefix + "imports",Name = "imports", Type = "object" },
                 new OpenAPI2ParameterJProperty() { Title = TitlePrefix + "exports", Name = "exports", Type = "object" },
                 new OpenAPI2ParameterJProperty() { Title = TitlePrefix + "changings", Name = "changings", Type = "object" },
                 new OpenAPI2ParameterJProperty() { Title = TitlePrefix + "tables", Name = "tables", Type = "object" },

            };
        }

        /// <summary>
        /// Builds an error object holding message, stackTrace and type strings, titled
        /// error.message, error.stackTrace and error.type.
        /// </summary>
        public static OpenAPI2ParameterJProperty GetErrorProperty(WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null)
        {
            return new OpenAPI2ParameterJProperty()
            {
                Name = "error",
                Title = "Error",
                Type = "object",
                ComplexTypeDefinitions = new OpenAPI2ParameterJPropertyList(openAPIOptions)
                {
                     new OpenAPI2ParameterJProperty(){ Title = "error.message", Name= "message", Type = "string"},
                      new OpenAPI2ParameterJProperty(){ Title = "error.stackTrace", Name= "stackTrace", Type = "string" },
                       new OpenAPI2ParameterJProperty(){ Title = "error.type", Name= "type", Type = "string"},
                }
            };
        }
    }
}
