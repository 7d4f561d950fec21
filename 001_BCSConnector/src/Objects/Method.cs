/*
 * Builds the connector's description of a BCS method from its name, its instance type and its
 * custom properties. ObjectName is required, TableWhereClause is optional, and InputParameters and
 * ReturnParameters are parsed from serialized strings into collections. Each collection stays null
 * when its property is absent or not a string, and becomes empty when the property is an empty
 * string, so callers must tell these cases apart. Model errors are raised as ModelException
 * carrying the method name.
 */
using BCSConnector.Core;
using BCSConnector.Helper;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.MetadataModel.Collections;
using Microsoft.SharePoint;
using System;
using System.Diagnostics;
using System.Linq;

namespace BCSConnector.Objects
{
    [DebuggerDisplay("ObjectName = {ObjectName}")]
    internal class Method
    {
        public string Name { get; set; }

        public string ObjectName { get; set; }

        public string TableWhereClause { get; set; }

        public MethodTypes Type { get; set; }

        public InputParameterCollection InputParameters { get; set; }

        public ReturnParameterCollection ReturnParameters { get; set; }

        /// <summary>
        /// Create an object of type <see cref="Method"/> from the BCS method <paramref name="method"/>.
        /// </summary>
        public static Method CreateFrom(IMethod method, MethodInstanceType methodInstanceType)
        {
            //
            // Check arguments.
            //
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            Method result = new Method();

            //
            // Get standard properties.
            //
            result.Name = method.Name;
            result.Type = MethodHelper.ConvertToMethodTypes(methodInstanceType);

            //
            // Get custom properties.
            //
            Object propertyValue;
            INamedPropertyDictionary properties = method.GetProperties();

            if (properties.TryGetValue("ObjectName", out propertyValue) && (propertyValue is String))
            {
                result.ObjectName = propertyValue as String;
            }
            if (properties.TryGetValue("TableWhereClause", out propertyValue) && (propertyValue is String))
            {
                result.TableWhereClause = propertyValue as String;
            }

            if (String.IsNullOrEmpty(result.ObjectName))
            {
                // Checked before the parameter properties are parsed, so a method without
                // ObjectName fails on that alone.
                throw new ModelException("Property 'ObjectName' not defined for method '{0}'", result.Name);
            }

            // Input parameters
            if (properties.TryGetValue("InputParameters", out propertyValue) && (propertyValue is String))
            {
                String inputParameters = propertyValue as String;

                if (String.IsNullOrEmpty(inputParameters))
                {
                    result.InputParameters = new InputParameterCollection();
                }
                else
                {
                    result.InputParameters = new InputParameterCollection(inputParameters);
                }
            }

            // Return type for Import, Table or General methods
            if (properties.TryGetValue("ReturnParameters", out propertyValue) && (propertyValue is String))
            {
                String returnParameters = propertyValue as String;

                if (String.IsNullOrEmpty(returnParameters))
                {
                    result.ReturnParameters = new ReturnParameterCollection();
                }
                else
                {
                    // The value must split on '|' into exactly two parts, the selected parameter
                    // name and the parameter list; no '|' or more than one throws, so neither part
                    // may contain '|'. Example: "R|L" gives selected name "R" and list "L".
                    String[] parts = returnParameters.Split('|');
                    if (parts.Length != 2)
                    {
                        throw new ModelException("Property 'ReturnParameters' is invalid for method '{0}'", result.Name);
                    }

                    // 2nd part: All return parameters
                    result.ReturnParameters = new ReturnParameterCollection(parts[1]);
                    // A list that parses to no parameters is rejected even though the property
                    // itself was not empty.
                    if (result.ReturnParameters.Count == 0)
                    {
                        throw new ModelException("Property 'ReturnParameters' has no valid values for method '{0}'", result.Name);
                    }

                    // 1st part: Selected return parameter
                    var selected = result.ReturnParameters[parts[0]];
                    if (selected == null)
                    {
                        throw new ModelException("Property 'ReturnParameters' has no valid return parameter for method '{0}'", result.Name);
                    }
                    // Selected is set only on this path; an empty ReturnParameters property leaves
                    // it null.
                    result.ReturnParameters.Selected = selected;
                }
            }

            return result;
        }
    }
}
