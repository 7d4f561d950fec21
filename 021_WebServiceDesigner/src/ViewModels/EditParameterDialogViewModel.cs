/*
 * Edits one parameter of an operation on a clone, or on a new parameter when none is passed, and
 * keeps the original reference for comparisons. The constructor loads the built-in and
 * user-defined data types and computes which directions the dialog offers from the web service
 * type, the package target and whether another return parameter exists, all read from
 * ObjectContext. Validate runs basic name and type rules, then target-specific rules for
 * SharePoint OData and ECSCore default services, then uniqueness across parameters, the current
 * operation's variables and the web service's custom data types. NeedsUsageChecking tells the
 * caller whether an existing parameter's name, type or direction changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebServiceDesigner.ViewModels
{
    internal class EditParameterDialogViewModel : Core.ViewModelBase
    {
        #region Properties

        public List<Core.DataType> DataTypes { get; private set; }

        /// <summary>
        /// Direction names as enum ToString values, computed once at construction, so they reflect
        /// ObjectContext at that moment.
        /// </summary>
        public List<string> Directions { get; private set; }

        public DataModels.ParameterInfo Parameter { get; private set; }

        public DataModels.ParameterInfo ParameterOriginal { get; private set; }

        #endregion

        #region Constructors

        public EditParameterDialogViewModel(DataModels.ParameterInfo parameter)
        {
            this.DataTypes = Helpers.DataTypeHelper.GetBuiltInAndUserDefinedDataTypes();
            this.Parameter = parameter != null ? parameter.Clone() as DataModels.ParameterInfo : new DataModels.ParameterInfo();
            this.ParameterOriginal = parameter;
            // GetDirections reads ParameterOriginal, so it must run after that property is
            // assigned.
            this.Directions = GetDirections();
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Only the first failing rule sets the message; the uniqueness checks run only when every
        /// earlier rule passed.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null; 

            // Both values are read up front; webService is used without a null check inside the
            // target branches.
            DataModels.WebServiceInfo webService = Core.ObjectContext.Get<DataModels.WebServiceInfo>();
            DataModels.ParameterInfoCollection parameters = Core.ObjectContext.Get<DataModels.ParameterInfoCollection>();
            
            if (this.Parameter.Name.IsNullOrWhiteSpace())
            {
                message = "Parameter name must be defined.";
            }
            else if (!Helpers.ConvertHelper.IsValidIdentifier(this.Parameter.Name))
            {
                message = "Parameter name is not a valid identifier name.";
            }
            else if (Helpers.ConvertHelper.IsReservedName(this.Parameter.Name))
            {
                message = "Parameter name is a reserved name.";
            }
            else if (this.Parameter.DataType.IsNullOrWhiteSpace())
            {
                message = "Parameter type must be defined.";
            }
            else
            {
                // GetDataType returns null for a type name it cannot resolve, which gives the "not
                // valid" message.
                Core.DataType dataType = Helpers.DataTypeHelper.GetDataType(this.Parameter.DataType);

                if (dataType == null)
                {
                    message = "Parameter type is not valid.";
                }
                else if (dataType.IsUserDefined && this.Parameter.HasDefaultValue)
                {
                    // User-defined types may not carry a default value, while a built-in default
                    // must pass CanConvertTo for the chosen type.
                    message = "Parameter default value is not allowed for defined type.";
                }
                else if (!dataType.IsUserDefined && this.Parameter.HasDefaultValue && !Helpers.DataTypeHelper.CanConvertTo(this.Parameter.DefaultValue, this.Parameter.DataType))
                {
                    message = "Parameter default value is not valid for defined type.";
                }
                else
                {   
                    // check target type related stuff
                    DataModels.PackageInfo package = Core.ObjectContext.Get<DataModels.PackageInfo>();
                    
                    // Target rules apply only to a SharePoint target with an OData service or an
                    // ECSCore target with a default service; other combinations add no rules here.
                    if (package.IsSharePointTarget)
                    {
                        if (webService.Type == Core.WebServiceTypes.OData)
                        {
                            // only input parameter type must not be a collection or user defined
                            if (this.Parameter.Direction != Core.ParameterDirections.Input && this.Parameter.Direction != Core.ParameterDirections.Return)
                            {
                                message = "Parameter must be an input or return parameter.";
                            }
                            else
                            {
                                // An input must be a single, non-user-defined, primitive type.
                                if (this.Parameter.Direction == Core.ParameterDirections.Input && (dataType.IsCollection || dataType.IsUserDefined || !Helpers.DataTypeHelper.IsPrimitiveDataType(dataType.TypeName)))
                                {
                                    message = "Parameter type must be a primitive type for input parameters.";
                                }
                                else if (this.Parameter.Direction == Core.ParameterDirections.Return)
                                {
                                    // Return rules: a collection of a built-in type fails; a
                                    // single built-in must be primitive; a user-defined type,
                                    // single or collection, must be listed in ResourceTypes.
                                    // Example: a return typed as a collection of "Order" passes
                                    // only if ResourceTypes["Order"] is not null.
                                    if (dataType.IsCollection && !dataType.IsUserDefined)
                                    {
                                        message = "Parameter type cannot be a collection of base type for return parameters.";
                                    }
                                    else if (!dataType.IsCollection && !dataType.IsUserDefined && !Helpers.DataTypeHelper.IsPrimitiveDataType(dataType.TypeName))
                                    {
                                        message = "Parameter type cannot be a non-primitive type (like DateTime) beside entity types for return parameters.";
                                    }
                                    else if (dataType.IsUserDefined && webService.ResourceTypes[dataType.Name] == null)
                                    {
                                        message = "Parameter type cannot be a custom data type that is not defined as entity type for return parameters.";
                                    }
                                }
                            }
                        }
                    }
                    else if (package.IsECSCoreTarget)
                    {
                        if (webService.Type == Core.WebServiceTypes.Default)
                        {
                            if (this.Parameter.Direction != Core.ParameterDirections.Input && this.Parameter.Direction != Core.ParameterDirections.Output && this.Parameter.Direction != Core.ParameterDirections.Return)
                            {
                                message = "Parameter must be an input, output or return parameter.";
                            }
                            else if (this.Parameter.Direction == Core.ParameterDirections.Output && parameters != null && parameters.Count > 0 && parameters.ReturnParameter == null)
                            {
                                message = "Parameter must be defined as return parameter.";
                            }
                        }
                    }
                }
            }
            
            if (message == null)
            {
                // check name in use
                if (parameters != null && parameters.Count > 0 && parameters.Any(p => this.ParameterOriginal != null ? p.Name.ToLower() == this.Parameter.Name.ToLower() && p != this.ParameterOriginal : p.Name.ToLower() == this.Parameter.Name.ToLower()))
                {
                    message = "Parameter name is already defined.";
                }
                else if (this.Parameter.Direction == Core.ParameterDirections.Return && parameters != null && parameters.Count > 0 && parameters.Any(p => this.ParameterOriginal != null ? p.Direction == Core.ParameterDirections.Return && p != this.ParameterOriginal : p.Direction == Core.ParameterDirections.Return))
                {
                    message = "Only one parameter can be defined as return parameter.";
                }
                else
                {
                    // check name used as variable
                    DataModels.VariableInfoCollection variables  = Core.ObjectContext.Get<DataModels.WebServiceOperationInfo>().Variables;

                    if (variables != null && variables.Count > 0 && variables.Any(v => v.Name.ToLower() == this.Parameter.Name.ToLower()))
                    {
                        message = "Parameter name is already used as variable name.";
                    }
                    else
                    {
                        // check name used as custom data type
                        DataModels.CustomDataTypeInfoCollection customDataTypes  = Core.ObjectContext.Get<DataModels.WebServiceInfo>().CustomDataTypes;

                        if (customDataTypes != null && customDataTypes.Count > 0 && customDataTypes.Any(t => t.Name.ToLower() == this.Parameter.Name.ToLower()))
                        {
                            message = "Parameter name is already used as custom data type name.";
                        }
                    }
                }
            }

            return (message == null);
        }

        /// <summary>
        /// False for a new parameter because ParameterOriginal is null. The name comparison is
        /// case-sensitive, so renaming "id" to "Id" returns true.
        /// </summary>
        public bool NeedsUsageChecking()
        {
            return (this.ParameterOriginal != null && (this.Parameter.Name != this.ParameterOriginal.Name || this.Parameter.DataType != this.ParameterOriginal.DataType || this.Parameter.Direction != this.ParameterOriginal.Direction));
        }

        /// <summary>
        /// Starts with Input, InputOutput and Output; an OData service narrows this to Input, and
        /// that check comes first, so it wins even on an ECSCore target. Return is appended only
        /// when no other parameter is already Return, and on ECSCore Output is then dropped.
        /// Example: ECSCore default service, new parameter, no existing return gives Input and
        /// Return; if another parameter is Return it gives Input and Output.
        /// </summary>
        private List<string> GetDirections()
        {
            List<string> directions = new List<string>() { Core.ParameterDirections.Input.ToString(), Core.ParameterDirections.InputOutput.ToString(), Core.ParameterDirections.Output.ToString() };
            DataModels.ParameterInfoCollection parameters = Core.ObjectContext.Get<DataModels.ParameterInfoCollection>();
            DataModels.PackageInfo package = Core.ObjectContext.Get<DataModels.PackageInfo>();
            
            if (Core.ObjectContext.Get<DataModels.WebServiceInfo>().Type == Core.WebServiceTypes.OData)
            {
                directions = new List<string>() { Core.ParameterDirections.Input.ToString() };
            }
            else if (package.IsECSCoreTarget)
            {
                directions = new List<string>() { Core.ParameterDirections.Input.ToString(), Core.ParameterDirections.Output.ToString() };
            }

            if (parameters == null || parameters.Count == 0 || !parameters.Any(i => this.ParameterOriginal != null ? i.Direction == Core.ParameterDirections.Return && i != this.ParameterOriginal : i.Direction == Core.ParameterDirections.Return))
            {
                directions.Add(Core.ParameterDirections.Return.ToString());
            }
            
            if (package.IsECSCoreTarget)
            {
                // outputs are not allowed when there is a return parameter
                if (directions.Contains(Core.ParameterDirections.Return.ToString()))
                {
                    directions.Remove(Core.ParameterDirections.Output.ToString());
                }
            }

            return directions;
        }
        #endregion
    }
}
