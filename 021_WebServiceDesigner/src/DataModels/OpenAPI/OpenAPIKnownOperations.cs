/*
 * Builds the four fixed operations a generated API can expose besides the designed web services:
 * function metadata, function execution, table query and XQL query. Each builder creates an
 * OpenAPI2Operation with the caller's path options and sets its description, summary and operation
 * name. It then adds the optional applicationName query parameter and describes the request body
 * and the response as OpenAPI2ParameterJProperty trees. The openAPIOptions argument is handed to
 * every property list these builders create, and both arguments may be null.
 */
using System;
using System.Collections.Generic;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    /// <summary>
    /// Each call creates new operation and parameter objects, so returned objects are never shared
    /// between calls.
    /// </summary>
    internal static class OpenAPIKnownOperations
    {
        /// <summary>
        /// List order is CreateFunction, ExecuteFunction, ExecuteTableQuery, ExecuteXQL;
        /// OpenAPI2Skeleton adds them to its paths in this order when AddDefaultApis is on. Both
        /// arguments are forwarded unchanged to every builder.
        /// </summary>
        public static OpenAPI2OperationList GetDefaultOperationPaths(OpenAPIOperationOptions openAPIOperationOptions = null, WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null)
        {
            return new OpenAPI2OperationList()
            {
                 GetCreateFunctionOperation(openAPIOperationOptions, openAPIOptions), // CreateFunction
                 GetExecuteFunctionOperation(openAPIOperationOptions, openAPIOptions), // ExecuteFunction
                 GetExecuteTableQueryOperation(openAPIOperationOptions, openAPIOptions), // ExecuteTableQuery
                 GetExecuteXQLOperation(openAPIOperationOptions, openAPIOptions) // ExecuteXQL
            };
        }

         /// <summary>
        /// Creates the 'CreateFunction' OpenAPI2Operation
        /// </summary>
        public static OpenAPI2Operation GetCreateFunctionOperation(OpenAPIOperationOptions openAPIOperationOptions = null, WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null)
        {
           
            // OpenAPI2Skeleton passes operation options whose OperationPathPrefix is "/ecs" for
            // direct hosts and empty for service-bus hosts.
            OpenAPI2Operation fOpenAPI2Operation = new OpenAPI2Operation(openAPIOperationOptions);
            fOpenAPI2Operation.Description = "ECS SAP Function Metadata";
            fOpenAPI2Operation.Summary = "ECS Get SAP Function Metadata";
            // The response lists name, imports, exports, changings and tables from
            // GetFunctionBodyParameters, titled with the "output." prefix, such as output.imports.
            fOpenAPI2Operation.OperationName = "CreateFunction";



            // ==================
            // fOpenAPI2Operation.InputParameters
            fOpenAPI2Operation.InputParameters.Add(OpenAPIKnownParameters.GetApplicationNameParameter());
            // ==================

            // ==================
            // fOpenAPI2Operation.BodyParmeters
            fOpenAPI2Operation.BodyParmeters.Add(new OpenAPI2ParameterJProperty()
            {
                Name = "body",
                Type = "object",
                ComplexTypeDefinitions = new OpenAPI2ParameterJPropertyList(openAPIOptions)
                {
                    new OpenAPI2ParameterJProperty()
                    {
                        // The request body is one object property named body that holds a single
                        // string, name, for the function to describe.
                        Title = "SAP Function Name",
                         Name = "name", 
                          Type = "string"
                    }

                }
            });
            // ==================



            // ==================
            // fOpenAPI2Operation.OutputParameters
            fOpenAPI2Operation.OutputParameters.AddRange(OpenAPIKnownParameters.GetFunctionBodyParameters(openAPIOptions,"output."));
            // ==================


            return fOpenAPI2Operation;
        }


        /// <summary>
        /// Creates the 'ExecuteFunction' OpenAPI2Operation
        /// </summary>
        public static OpenAPI2Operation GetExecuteFunctionOperation(OpenAPIOperationOptions openAPIOperationOptions = null, WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null)
        {
            // Uses the same query parameter and the same response layout as CreateFunction; only
            // the body differs.
            OpenAPI2Operation fOpenAPI2Operation = new OpenAPI2Operation(openAPIOperationOptions);
             // Description and Summary share one text here, whereas CreateFunction uses two
             // different texts.
             fOpenAPI2Operation.Description = "ECS Execute SAP Function";
            fOpenAPI2Operation.Summary = "ECS Execute SAP Function";

            fOpenAPI2Operation.OperationName = "ExecuteFunction";
            
            // ==================
            // fOpenAPI2Operation.InputParameters
            fOpenAPI2Operation.InputParameters.Add(OpenAPIKnownParameters.GetApplicationNameParameter());
            // ==================

            
            // ==================
            // fOpenAPI2Operation.BodyParmeters
            fOpenAPI2Operation.BodyParmeters.Add(new OpenAPI2ParameterJProperty()
            {
                Name = "body",
                Type = "object",
                ComplexTypeDefinitions = new OpenAPI2ParameterJPropertyList(openAPIOptions)
                {
                    new OpenAPI2ParameterJProperty()
                    {
                        // The body wraps a function object holding the same five function parts,
                        // titled input.name, input.imports and so on, so request and response
                        // share one layout and differ only in title prefix.
                        Title = "Function Signature",
                        Name = "function", Type = "object",
                        ComplexTypeDefinitions = OpenAPIKnownParameters.GetFunctionBodyParameters(openAPIOptions,"input.")

                    }

                }
            });
            // ==================



            // ==================
            // fOpenAPI2Operation.OutputParameters
            fOpenAPI2Operation.OutputParameters.AddRange(OpenAPIKnownParameters.GetFunctionBodyParameters(openAPIOptions, "output."));
            // ==================


            return fOpenAPI2Operation;
        }

        /// <summary>
        /// Creates the 'ExecuteTableQuery' OpenAPI2Operation
        /// </summary>
        public static OpenAPI2Operation GetExecuteTableQueryOperation(OpenAPIOperationOptions openAPIOperationOptions = null, WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null)
        {

            // Unlike the other builders, this body is two top-level properties, tableName and
            // settings, added with AddRange instead of one property named body.
            OpenAPI2Operation fOpenAPI2Operation = new OpenAPI2Operation(openAPIOperationOptions);
            fOpenAPI2Operation.Description = "ECS SAP Table Query";
            fOpenAPI2Operation.Summary = "ECS Table Query";
            fOpenAPI2Operation.OperationName = "ExecuteTableQuery";

            // ==================
            // fOpenAPI2Operation.InputParameters
            fOpenAPI2Operation.InputParameters.Add(OpenAPIKnownParameters.GetApplicationNameParameter());
            // ==================

            
            // ==================
            // fOpenAPI2Operation.BodyParmeters
            fOpenAPI2Operation.BodyParmeters.AddRange(new OpenAPI2ParameterJPropertyList(openAPIOptions)
            {
           

                new OpenAPI2ParameterJProperty() { Name = "tableName",Title="Table Name", Type = "string" },
                 new OpenAPI2ParameterJProperty()
                {
                    Name = "settings",
                    Type = "object" ,
                    ComplexTypeDefinitions = new OpenAPI2ParameterJPropertyList(openAPIOptions)
                    {
                        new OpenAPI2ParameterJProperty(){ Name = "rowSkip", Type = "integer",Title="Row Skip" },
                        new OpenAPI2ParameterJProperty(){ Name = "rowCount",Type = "integer",Title="Row Count" },
                        new OpenAPI2ParameterJProperty(){ Name = "whereClause",Type = "string",Title="Where" },
                        new OpenAPI2ParameterJProperty(){ Name = "orderClause",Type = "string",Title="Order by" },
                        new OpenAPI2ParameterJProperty(){ Name = "customfunction",Type = "string",Title="Custom Function" },
                        new OpenAPI2ParameterJProperty(){ Name = "useMultibyteExtraction",Type = "boolean",Title="Use Multibyte Extraction" },
                        new OpenAPI2ParameterJProperty(){
                            Name = "fields",Type = "object" ,
                            ComplexTypeDefinitions = new OpenAPI2ParameterJPropertyList(openAPIOptions)
                            {
                                 new OpenAPI2ParameterJProperty()
                                 {
                                     // Nesting runs settings, then fields, then items; every
                                     // nested list receives the same openAPIOptions as the outer
                                     // one.
                                     Title = "Columns to retrieve",
                                     Name = "items",
                                      Type = "array" ,
                                       SubtypeExplicit = "string"
                                 }
                            }
                        }
                       

                    }
                },


            });
             

       
            

            // The response is the shared result layout from GetXqlResultParameters: tableName plus
            // columns and rows as arrays of objects.
            fOpenAPI2Operation.OutputParameters.AddRange(OpenAPIKnownParameters.GetXqlResultParameters(openAPIOptions));
            // ==================



            return fOpenAPI2Operation;
        }

        /// <summary>
        /// Creates the 'ExecuteXQL' OpenAPI2Operation
        /// </summary>
        public static OpenAPI2Operation GetExecuteXQLOperation(OpenAPIOperationOptions openAPIOperationOptions = null, WebServiceDesigner.Core.OpenAPIOptions openAPIOptions = null)
        {

            // Builds the XQL operation: a body object holding a single query string, the same
            // applicationName parameter and the same table-style result as ExecuteTableQuery.
            OpenAPI2Operation fOpenAPI2Operation = new OpenAPI2Operation(openAPIOperationOptions);
            fOpenAPI2Operation.Description = "ECS XQL Query";
            fOpenAPI2Operation.Summary = "ECS XQL Query";
            fOpenAPI2Operation.OperationName = "ExecuteXQL";

            // ==================
            // fOpenAPI2Operation.InputParameters
            fOpenAPI2Operation.InputParameters.Add(OpenAPIKnownParameters.GetApplicationNameParameter());
            // ==================
            // ==================
            // fOpenAPI2Operation.BodyParmeters
            fOpenAPI2Operation.BodyParmeters.Add(new OpenAPI2ParameterJProperty()
            {
                Name = "body",
                Type = "object",

                ComplexTypeDefinitions = new OpenAPI2ParameterJPropertyList(openAPIOptions)
                {
                    new OpenAPI2ParameterJProperty()
                    {
                        Title = "XQL Query",
                         Name = "query", 
                         Type = "string"
                    }

                }
            });
            // ==================



            // ==================
            // fOpenAPI2Operation.OutputParameters
            fOpenAPI2Operation.OutputParameters.AddRange(OpenAPIKnownParameters.GetXqlResultParameters(openAPIOptions));
            // ==================



            return fOpenAPI2Operation;
        }

    }
}
