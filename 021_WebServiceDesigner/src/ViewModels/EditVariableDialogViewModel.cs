/*
 * Edits one variable of an operation on a clone, or on a new variable when none is passed, and
 * keeps the original reference. The dialog offers built-in and user-defined data types. Validate
 * checks the name and type first, then requires the name to be unused among the variables in
 * ObjectContext, the current operation's parameters and the web service's custom data types.
 * NeedsUsageChecking reports whether an existing variable's name or type changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebServiceDesigner.ViewModels
{
    internal class EditVariableDialogViewModel : Core.ViewModelBase
    {
        #region Properties

        public List<Core.DataType> DataTypes { get; private set; }

        public DataModels.VariableInfo Variable { get; private set; }

        

        public DataModels.VariableInfo VariableOriginal { get; private set; }

        #endregion

        #region Constructors

        public EditVariableDialogViewModel(DataModels.VariableInfo variable)
        {
            // Loaded once at construction from the helper.
            this.DataTypes = Helpers.DataTypeHelper.GetBuiltInAndUserDefinedDataTypes();
            // With a null argument VariableOriginal stays null, so the duplicate check below
            // compares against every variable.
            this.Variable = variable != null ? variable.Clone() as DataModels.VariableInfo : new DataModels.VariableInfo();
            this.VariableOriginal = variable;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The name and type rules form an else-if chain, and the uniqueness checks run only when
        /// that chain set no message.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;
            
            if (this.Variable.Name.IsNullOrWhiteSpace())
            {
                message = "Variable name must be defined.";
            }
            else if (!Helpers.ConvertHelper.IsValidIdentifier(this.Variable.Name))
            {
                message = "Variable name is not a valid identifier name.";
            }
            else if (Helpers.ConvertHelper.IsReservedName(this.Variable.Name))
            {
                message = "Variable name is a reserved name.";
            }
            else if (this.Variable.DataType.IsNullOrWhiteSpace())
            {
                message = "Variable type must be defined.";
            }
            else
            {
                // A null result means the type name could not be resolved.
                Core.DataType dataType = Helpers.DataTypeHelper.GetDataType(this.Variable.DataType);

                if (dataType == null)
                {
                    message = "Variable type is not valid.";
                }
                else if (dataType.IsUserDefined && this.Variable.HasDefaultValue)
                {
                    // User-defined types may not carry a default value; a built-in default must
                    // pass CanConvertTo.
                    message = "Variable default value is not allowed for defined type.";
                }
                else if (!dataType.IsUserDefined && this.Variable.HasDefaultValue && !Helpers.DataTypeHelper.CanConvertTo(this.Variable.DefaultValue, this.Variable.DataType))
                {
                    message = "Variable default value is not valid for defined type.";
                }
            }


            if (message == null)
            {
                // check name in use
                DataModels.VariableInfoCollection variables = Core.ObjectContext.Get<DataModels.VariableInfoCollection>();

                // Case-insensitive match; when editing, the original is excluded by reference.
                if (variables != null && variables.Count > 0 && variables.Any(v => this.VariableOriginal != null ? v.Name.ToLower() == this.Variable.Name.ToLower() && v != this.VariableOriginal : v.Name.ToLower() == this.Variable.Name.ToLower()))
                {
                    message = "Variable name is already defined.";
                }
                else
                {
                    // check name used as parameter
                    DataModels.ParameterInfoCollection parameters  = Core.ObjectContext.Get<DataModels.WebServiceOperationInfo>().Parameters;

                    if (parameters != null && parameters.Count > 0 && parameters.Any(p => p.Name.ToLower() == this.Variable.Name.ToLower()))
                    {
                        message = "Variable name is already used as parameter name.";
                    }
                    else
                    {
                        // check name used as custom data type
                        DataModels.CustomDataTypeInfoCollection customDataTypes  = Core.ObjectContext.Get<DataModels.WebServiceInfo>().CustomDataTypes;

                        // Example: a variable named "order" fails when a custom data type "Order"
                        // exists, because both sides are lowercased.
                        if (customDataTypes != null && customDataTypes.Count > 0 && customDataTypes.Any(t => t.Name.ToLower() == this.Variable.Name.ToLower()))
                        {
                            message = "Variable name is already used as custom data type name.";
                        }
                    }
                }
            }

            return (message == null);
        }
        
        /// <summary>
        /// False for a new variable. Name and type are compared case-sensitively, so changing only
        /// the case of either returns true.
        /// </summary>
        public bool NeedsUsageChecking()
        {
            return (this.VariableOriginal != null && (this.Variable.Name != this.VariableOriginal.Name || this.Variable.DataType != this.VariableOriginal.DataType));
        }
        #endregion
    }
}
