/*
 * Edits one property of a custom data type on a clone and offers only built-in data types.
 * Validate checks the name first, including uniqueness against the descriptor collection in
 * ObjectContext and a comparison with the custom data type held there. The type and default value
 * are checked only once the name passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebServiceDesigner.ViewModels
{
    internal class EditPropertyDescriptorDialogViewModel : Core.ViewModelBase
    {
        #region Properties

        public List<Core.DataType> DataTypes { get; private set; }

        public DataModels.PropertyDescriptorInfo PropertyDescriptor { get; private set; }

        public DataModels.PropertyDescriptorInfo PropertyDescriptorOriginal { get; private set; }

        #endregion

        #region Constructors

        public EditPropertyDescriptorDialogViewModel(DataModels.PropertyDescriptorInfo propertyDescriptor)
        {
            // Built-in types only, so a property cannot be typed with a user-defined type from
            // this list.
            this.DataTypes = Core.DataType.BuiltIn;
            // There is no null fallback here, so the caller must pass an existing descriptor.
            this.PropertyDescriptor = (DataModels.PropertyDescriptorInfo)propertyDescriptor.Clone();
            this.PropertyDescriptorOriginal = propertyDescriptor;
        }
        #endregion

        #region Methods

        public bool Validate(out string message)
        {
            message = null;

            if (this.PropertyDescriptor.Name.IsNullOrWhiteSpace())
            {
                message = "Property name must be defined.";
            }
            else if (!Helpers.ConvertHelper.IsValidIdentifier(this.PropertyDescriptor.Name))
            {
                message = "Property name is not a valid identifier name.";
            }
            else if (Helpers.ConvertHelper.IsReservedName(this.PropertyDescriptor.Name))
            {
                message = "Property name is a reserved name.";
            }
            else
            {
                // check name in use
                DataModels.PropertyDescriptorInfoCollection propertyDescriptors = Core.ObjectContext.Get<DataModels.PropertyDescriptorInfoCollection>();

                // Case-insensitive match that skips the original by reference, so an unchanged
                // name is not a conflict.
                if (propertyDescriptors != null && propertyDescriptors.Count > 0 && propertyDescriptors.Any(i => i.Name.ToLower() == this.PropertyDescriptor.Name.ToLower() && i != this.PropertyDescriptorOriginal))
                {
                    message = "Property name is already defined.";
                }
                else
                {
                    DataModels.CustomDataTypeInfo customDataType = Core.ObjectContext.Get<DataModels.CustomDataTypeInfo>();

                    // Exact, case-sensitive comparison, and ObjectContext must hold a
                    // CustomDataTypeInfo. Example: in type "Order", property "order" passes this
                    // rule.
                    if (this.PropertyDescriptor.Name == customDataType.Name)
                    {
                        message = "Property name cannot be equal to custom data type name.";
                    }
                }
            }
            
            if (message == null)
            {
                // The type string is only checked for being non-blank, with no lookup; a blank
                // type or a default that CanConvertTo rejects fails.
                if (this.PropertyDescriptor.DataType.IsNullOrWhiteSpace())
                {
                    message = "Property type must be defined.";
                }
                else if (this.PropertyDescriptor.HasDefaultValue && !Helpers.DataTypeHelper.CanConvertTo(this.PropertyDescriptor.DefaultValue, this.PropertyDescriptor.DataType))
                {
                    message = "Property default value is not valid for defined type.";
                }
            }

            return (message == null);
        }
        #endregion
    }
}
