/*
 * Converts Web Service Designer operation and parameter models into OpenAPI 2 operation and
 * parameter objects. ToOpenAPIOperation sorts an operation's parameters into query parameters,
 * body properties and outputs. It calls ToOpenAPIQueryParameter for primitives sent in the query
 * and ToOpenAPIParameterJProperty for everything that goes into a JSON schema.
 * ToOpenAPIParameterJProperty resolves custom types through the supplied
 * CustomDataTypeInfoCollection, so that collection must be passed whenever a parameter is neither
 * primitive nor a list of primitives. The resulting OpenAPI2Operation only holds these lists, and
 * its own methods turn them into JSON later.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    static class OpenAPI2ExtensionsWSDModel
    {
        public static OpenAPI2Operation ToOpenAPIOperation(this WebServiceOperationInfo wsdOperation, CustomDataTypeInfoCollection customDataTypeInfoCollection, OpenAPIOptions openAPIOptions = null)
        {
            // Name, summary and description all start as the operation name, replacing the
            // "WebServiceOperation" defaults set by the OpenAPI2Operation constructor; OperationId
            // is left unset and so falls back to OperationName.
            OpenAPI2Operation openAPIOperation = new OpenAPI2Operation()
                                                     {
                                                         Description = wsdOperation.Name,
                                                         Summary = wsdOperation.Name,
                                                         OperationName = wsdOperation.Name,
                                                         OpenAPIOptions = openAPIOptions
                                                     };

            // The number of complex inputs decides where primitive inputs go: with zero or one
            // complex input they become query parameters, with two or more they join the body. For
            // example, two primitives and one complex input give two query parameters and a body
            // that is the complex type itself, while two primitives and two complex inputs give a
            // body object with four properties.
            int complexInParameterCount = wsdOperation.Parameters.ComplexInParameters.Count();

            // IN params
            foreach (ParameterInfo wsdParameter in wsdOperation.Parameters.PrimitiveInParameters)
            {
                if (complexInParameterCount < 2)
                {
                    openAPIOperation.InputParameters.Add(wsdParameter.ToOpenAPIQueryParameter(openAPIOptions));
                }
                else
                {
                    // Passing null for the custom type collection works here only because a
                    // primitive parameter returns before the collection is consulted.
                    openAPIOperation.BodyParmeters.Add(wsdParameter.ToOpenAPIParameterJProperty(null, openAPIOptions));
                }
            }

            // LIST parameters dependent on the amount of complex types passed
            if (complexInParameterCount == 1)
            {
                openAPIOperation.BodyParmeters.Add(wsdOperation.Parameters.ComplexInParameters.First()
                                                       .ToOpenAPIParameterJProperty(customDataTypeInfoCollection, openAPIOptions));
            }
            else
            {
                // With zero complex inputs this loop adds nothing, so BodyParmeters stays empty
                // unless the primitives were routed there above.
                foreach (ParameterInfo wsdComplexInParameter in wsdOperation.Parameters.ComplexInParameters)
                {
                    openAPIOperation.BodyParmeters.Add(wsdComplexInParameter.ToOpenAPIParameterJProperty(customDataTypeInfoCollection, openAPIOptions));
                }
            }

            // Determine output mode.
            if (wsdOperation.Parameters.OutParameters.Count() + wsdOperation.Parameters.InOutParameters.Count() == 0)
            {
                // With no out or in-out parameters the return value alone is the result; it may be
                // null, in which case GetOperation builds a "result" object from the empty
                // OutputParameters.
                openAPIOperation.ReturnParameter = wsdOperation.Parameters.ReturnParameter?.ToOpenAPIParameterJProperty(customDataTypeInfoCollection, openAPIOptions);
            }
            else
            {
                // Otherwise ReturnParameter stays null, and the return value, then the out
                // parameters, then the in-out parameters are listed in OutputParameters, which
                // GetOperation wraps as the properties of a single "result" object.
                if (wsdOperation.Parameters.ReturnParameter != null)
                {
                    openAPIOperation.OutputParameters.Add(
                        wsdOperation.Parameters.ReturnParameter.ToOpenAPIParameterJProperty(customDataTypeInfoCollection, openAPIOptions));
                }
                foreach (ParameterInfo wsdOutParameter in wsdOperation.Parameters.OutParameters)
                {
                    openAPIOperation.OutputParameters.Add(wsdOutParameter.ToOpenAPIParameterJProperty(customDataTypeInfoCollection, openAPIOptions));
                }
                foreach (ParameterInfo wsdInOutParameter in wsdOperation.Parameters.InOutParameters)
                {
                    openAPIOperation.OutputParameters.Add(wsdInOutParameter.ToOpenAPIParameterJProperty(customDataTypeInfoCollection, openAPIOptions));
                }
            }

            // The application name parameter is appended after all other query parameters, and
            // only when the option is explicitly true; null options skip it.
            if (openAPIOptions?.AddServiceApplicationParameterToWebServices == true)
            {
                openAPIOperation.InputParameters.Add(OpenAPIKnownParameters.GetApplicationNameParameter(null));
            }
            return openAPIOperation;
        }

        /// <summary>
        /// Builds a parameter object whose description is the parameter name, with Required always
        /// set to true.
        /// </summary>
        public static OpenAPI2ParameterObject ToOpenAPIParameterInput(this ParameterInfo wsdParameter,
                                                                      CustomDataTypeInfoCollection wsdCustomDataTypeInfoCollection = null,
                                                                      OpenAPIOptions openAPIOptions = null)
        {
            return new OpenAPI2ParameterObject()
                       {
                           OpenAPIOptions = openAPIOptions,
                           Description = wsdParameter.Name,
                           Required = true,
                       };
        }

        /// <summary>
        /// Builds a schema property for a parameter and, for a custom type, attaches one level of
        /// member properties as ComplexTypeDefinitions. Assigning Type runs SetType, which keeps
        /// the WSD type in OriginalType and maps it to an OpenAPI type such as array or object.
        /// </summary>
        public static OpenAPI2ParameterJProperty ToOpenAPIParameterJProperty(this ParameterInfo wsdParameterInfo,
                                                                             CustomDataTypeInfoCollection customDataTypeInfoCollection = null,
                                                                             OpenAPIOptions openAPIOptions = null)
        {
            OpenAPI2ParameterJProperty openAPIParameterProperty = new OpenAPI2ParameterJProperty()
                                                                      {
                                                                          OpenAPIOptions = openAPIOptions,
                                                                          Name = wsdParameterInfo.Name,
                                                                          Type = wsdParameterInfo.DataType
                                                                      };

            var wsdDataTypeGuess = OpenAPI2DataTypeHelper.GetOpenAPI2DataTypeFromWsdParameterInfo(wsdParameterInfo.DataType);

            // Primitive types, and below that lists of primitive types, need no type definitions
            // and return before the collection is touched.
            if (openAPIParameterProperty.IsPrimitive)
            {
                return openAPIParameterProperty;
            }

            var primitiveArrayItemGuess =
                OpenAPI2DataTypeHelper.GetOpenAPI2DataTypeFromWsdParameterInfo(openAPIParameterProperty.GetArrayItemType());
            
            if (primitiveArrayItemGuess != null)
            {
                // This is an array of primitive types (e.g. List of String)
                return openAPIParameterProperty;
            }

            // From here on the parameter is a custom type or a list of a custom type, so the
            // definitions collection must be present.
            customDataTypeInfoCollection.ThrowIfNull(
                "Custom types definitions required for a custom type " + wsdParameterInfo.DataType);
            // A list such as "List of Address" is looked up by its item type "Address"; a plain
            // custom type is looked up by its own WSD name.
            var wsdDataType = customDataTypeInfoCollection[
                openAPIParameterProperty.IsArray ? openAPIParameterProperty.GetArrayItemType() : openAPIParameterProperty.OriginalType];

            wsdDataType.ThrowIfNull("Type " + wsdParameterInfo.DataType + " not found in type definitions.");

            // Each member becomes a child property whose Type also goes through SetType. The
            // children's own ComplexTypeDefinitions stay empty, so nested custom types are not
            // expanded here and render with empty properties.
            foreach (PropertyDescriptorInfo propertyDescriptorInfo in wsdDataType.PropertyDescriptors)
            {
                openAPIParameterProperty.ComplexTypeDefinitions.Add(
                    new OpenAPI2ParameterJProperty()
                        {
                            Name = propertyDescriptorInfo.Name,
                            Type = propertyDescriptorInfo.DataType,
                            OpenAPIOptions = openAPIOptions
                        });
            }
            return openAPIParameterProperty;
        }

        /// <summary>
        /// A query parameter carries the WSD name as both name and description; setting Type
        /// converts the WSD type and fills Format.
        /// </summary>
        public static OpenAPI2ParameterObject ToOpenAPIQueryParameter(this ParameterInfo wsdParameter, OpenAPIOptions openAPIOptions)
        {
            return new OpenAPI2ParameterObject()
                       {
                           OpenAPIOptions = openAPIOptions,
                           Description = wsdParameter.Name,
                           In = "query",
                           Name = wsdParameter.Name,
                           Type = wsdParameter.DataType
                       };
        }
    }
}
