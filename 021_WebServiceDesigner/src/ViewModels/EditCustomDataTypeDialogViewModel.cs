/*
 * Edits one custom data type on a clone while keeping a reference to the instance passed in, so
 * the duplicate-name check can skip the entry being edited. Four commands raise EventHandler
 * fields for new, edit, delete and import of property descriptors. Edit and delete need a selected
 * descriptor. Validate checks the name against a fixed sequence of rules, using the package and
 * the type collection found in ObjectContext, and finally requires at least one property.
 */
using System;
using System.Linq;
using System.Windows.Input;

namespace WebServiceDesigner.ViewModels
{
    internal class EditCustomDataTypeDialogViewModel : Core.ViewModelBase
    {
        #region Fields

        public EventHandler NewPropertyDescriptorCommandExecuted;

        public EventHandler EditPropertyDescriptorCommandExecuted;

        public EventHandler DeletePropertyDescriptorCommandExecuted;

        public EventHandler ImportPropertyDescriptorCommandExecuted;

        #endregion

        #region Properties

        public ICommand NewPropertyDescriptorCommand { get; private set; }

        public ICommand EditPropertyDescriptorCommand { get; private set; }

        public ICommand DeletePropertyDescriptorCommand { get; private set; }

        public ICommand ImportPropertyDescriptorCommand { get; private set; }


        public DataModels.CustomDataTypeInfo CustomDataType { get; private set; }
        
        /// <summary>
        /// Kept only as a reference for comparison; the duplicate check excludes it by object
        /// identity, so renaming a type to its own name is not a conflict.
        /// </summary>
        public DataModels.CustomDataTypeInfo CustomDataTypeOriginal { get; private set; }

        /// <summary>
        /// Bound selection that enables the edit and delete commands.
        /// </summary>
        public DataModels.PropertyDescriptorInfo SelectedPropertyDescriptor { get; set; }

        #endregion

        #region Constructors

        public EditCustomDataTypeDialogViewModel(DataModels.CustomDataTypeInfo customDataType)
        {
            // The clone receives all edits; a null argument throws here.
            this.CustomDataType = (DataModels.CustomDataTypeInfo)customDataType.Clone();
            this.CustomDataTypeOriginal = customDataType;
            
            // init commands
            this.NewPropertyDescriptorCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.NewPropertyDescriptorCommandExecuted);
            });

            this.EditPropertyDescriptorCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.EditPropertyDescriptorCommandExecuted);
            },
            (c) =>
            {
                return (this.SelectedPropertyDescriptor != null);
            });
            
            this.DeletePropertyDescriptorCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.DeletePropertyDescriptorCommandExecuted);
            },
            (c) =>
            {
                return (this.SelectedPropertyDescriptor != null);
            });
            
            // No can-execute delegate is passed, unlike edit and delete.
            this.ImportPropertyDescriptorCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.ImportPropertyDescriptorCommandExecuted);
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// The name rules form an else-if chain, so only the first failing rule sets the message.
        /// The property count check runs only when every name rule passed.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;

            // get all object for validation
            DataModels.PackageInfo package = Core.ObjectContext.Get<DataModels.PackageInfo>(false);
            // A name equal to this namespace segment is rejected below.
            string packageNamespace = Helpers.SourceCodeHelper.GetLastNamespacePart();

            // check custom data type name
            if (this.CustomDataType.Name.IsNullOrWhiteSpace())
            {
                message = "Custom data type name must be defined.";
            }
            else if (package != null && this.CustomDataType.Name == package.Name)
            {
                // The package may be null here, in which case this rule is skipped.
                message = "Custom data type name cannot be the same as the package name.";
            }
            else if (this.CustomDataType.Name == packageNamespace)
            {
                message = "Custom data type name is not a valid name (internally used).";
            }
            else if (!Helpers.ConvertHelper.IsValidIdentifier(this.CustomDataType.Name))
            {
                message = "Custom data type name is not a valid identifier name.";
            }
            else if (Helpers.ConvertHelper.IsReservedName(this.CustomDataType.Name))
            {
                message = "Custom data type name is a reserved name.";
            }
            else
            {
                DataModels.CustomDataTypeInfoCollection customDataTypes = Core.ObjectContext.Get<DataModels.CustomDataTypeInfoCollection>();

                // The comparison is case-insensitive through ToLower. Example: editing "Order"
                // while another object named "order" exists fails; the original instance itself is
                // skipped.
                if (customDataTypes != null && customDataTypes.Count > 0 && customDataTypes.Any(i => i.Name.ToLower() == this.CustomDataType.Name.ToLower() && i != this.CustomDataTypeOriginal))
                {
                    message = "Custom data type name is already defined.";
                }
            }
            
            // at least one property must be available
            if (message == null && CustomDataType.PropertyDescriptors.Count == 0)
            {
                // Counts properties on the clone, so descriptors added or removed in the dialog
                // count.
                message = "At least one property must be defined.";
            }

            return (message == null);
        }
        #endregion
    }
}
