/*
 * Backs the resource-type dialog and edits a clone of the given ResourceTypeInfo while keeping the
 * original for the duplicate check. Custom data type names come from the WebServiceInfo in
 * ObjectContext. After a type is chosen, UpdateDataServiceKeys offers that type's base-data-type
 * properties as keys. UpdateResourceType rebuilds the operations when the get-all operation no
 * longer fits the chosen type, and UpdateOperations gathers the four operations for display.
 * EditOperationCommand only raises an event while an operation is selected. Validate reports the
 * first failing rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    internal class EditResourceTypeDialogViewModel : ViewModelBase
    {
        #region Private Fields

        private List<string> _dataServiceKeys;
        private bool _isCustomDataTypeComboBoxEnabled;
        private bool _isDataServiceKeyComboBoxEnabled;
        /// <summary>
        /// Null until UpdateOperations fills it.
        /// </summary>
        private WebServiceOperationInfoCollection _operations;
        private WebServiceOperationInfo _selectedOperation;

        #endregion

        public EventHandler EditOperationCommandExecuted;
        public ICommand EditOperationCommand { get; private set; }

        public List<string> CustomDataTypes { get; private set; }
        public ResourceTypeInfo ResourceType { get; private set; }
        public ResourceTypeInfo ResourceTypeOriginal { get; private set; }
        public List<string> DataServiceKeys
        {
            get { return _dataServiceKeys; }
            set { SetProperty(value, ref _dataServiceKeys); }
        }
        public bool IsCustomDataTypeComboBoxEnabled
        {
            get { return _isCustomDataTypeComboBoxEnabled; }
            set { SetProperty(value, ref _isCustomDataTypeComboBoxEnabled); }
        }
        public bool IsDataServiceKeyComboBoxEnabled
        {
            get { return _isDataServiceKeyComboBoxEnabled; }
            set { SetProperty(value, ref _isDataServiceKeyComboBoxEnabled); }
        }
        public WebServiceOperationInfoCollection Operations
        {
            get { return _operations; }
            set { SetProperty(value, ref _operations); }
        }
        public WebServiceOperationInfo SelectedOperation
        {
            get { return _selectedOperation; }
            set { SetProperty(value, ref _selectedOperation); }
        }

        public EditResourceTypeDialogViewModel(ResourceTypeInfo resourceType)
        {
            // Edits go to the clone; ResourceTypeOriginal is the passed object, which Validate
            // skips when looking for duplicates.
            ResourceType = (ResourceTypeInfo)resourceType.Clone();
            ResourceTypeOriginal = resourceType;

            CustomDataTypes = new List<string>(ObjectContext.Get<WebServiceInfo>().CustomDataTypes.Select(t => t.Name));
            DataServiceKeys = new List<string>();

            // The key combo box stays disabled until UpdateDataServiceKeys finds at least one key.
            IsCustomDataTypeComboBoxEnabled = CustomDataTypes.Count > 0;
            IsDataServiceKeyComboBoxEnabled = false;

            EditOperationCommand = new RelayCommand(
                (p) =>
                {
                    RaiseEventHandler(EditOperationCommandExecuted);
                },
                (c) =>
                {
                    return SelectedOperation != null;
                });
        }

        public void UpdateDataServiceKeys()
        {
            // With no type chosen, the key list and its enabled flag keep their earlier values.
            if (!ResourceType.CustomDataTypeName.IsNullOrWhiteSpace())
            {
                var customDataType = ObjectContext.Get<WebServiceInfo>().CustomDataTypes.
                    FirstOrDefault(t => t.Name == ResourceType.CustomDataTypeName);
                // The list is replaced rather than refilled in place, so the property setter
                // raises a change notification for it.
                // Only properties of base data types can serve as the key.
                DataServiceKeys = new List<string>(customDataType.PropertyDescriptors.
                    Where(p => p.DataType.IsBaseDataType()).
                    Select(p => p.Name));

                // DataServiceKeyName is not reset here, so a key chosen for an earlier type stays
                // set on ResourceType.
                IsDataServiceKeyComboBoxEnabled = DataServiceKeys.Count > 0;
            }
        }

        public void UpdateResourceType()
        {
            var getAllParameters = ResourceType.GetAllOperation.Parameters;
            // The count test runs first, so the first parameter is read only when there is exactly
            // one. For a type named Customer, the operations are kept only when that parameter's
            // type is the "List of {0}" text filled with Customer. Any other count or type, as
            // after switching the data type, makes SetOperations rebuild them.
            if (getAllParameters.Count != 1 ||
                getAllParameters[0].DataType != "List of {0}".ReplaceWith(ResourceType.CustomDataTypeName))
            {
                ResourceType.SetOperations();
            }
        }

        public void UpdateOperations()
        {
            // A new collection is assigned so the setter raises a change notification; the order
            // is get-all, create, update, delete.
            Operations = new WebServiceOperationInfoCollection()
            {
                ResourceType.GetAllOperation,
                ResourceType.CreateOperation,
                ResourceType.UpdateOperation,
                ResourceType.DeleteOperation
            };
        }

        /// <summary>
        /// Rules run in order: data type, key, entity set name present, differs from type name,
        /// valid identifier, not reserved, then type not already used. Only the first failure is
        /// reported.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;

            if (ResourceType.CustomDataTypeName.IsNullOrWhiteSpace())
            {
                message = "Custom data type must be selected.";
            }
            else
            {
                if (ResourceType.DataServiceKeyName.IsNullOrWhiteSpace())
                {
                    message = "Key must be selected.";
                }
                else
                {
                    if (ResourceType.EntitySetName.IsNullOrWhiteSpace())
                    {
                        message = "Entity set name must be selected.";
                    }
                    else
                    {
                        // The == comparison is case-sensitive, so an entity set name that differs
                        // from the type name only in letter case passes this rule.
                        if (ResourceType.EntitySetName == ResourceType.CustomDataTypeName)
                        {
                            message = "Entity set name must not be the same as the custom data type name.";
                        }
                        else
                        {
                            if (!ResourceType.EntitySetName.IsValidIdentifier())
                            {
                                message = "Entity set name is not a valid identifier name.";
                            }
                            else
                            {
                                if (ResourceType.EntitySetName.IsReservedName())
                                {
                                    message = "Entity set name is a reserved name.";
                                }
                                else
                                {
                                    var webService = ObjectContext.Get<WebServiceInfo>();
                                    var resourceTypes = webService.ResourceTypes;
                                    // Names are compared after ToLower, so types differing only in
                                    // case count as the same. The entry for ResourceTypeOriginal
                                    // is excluded so an edited resource type does not match
                                    // itself.
                                    if (resourceTypes != null &&
                                        resourceTypes.Count > 0 &&
                                        resourceTypes.Any(i => i.CustomDataTypeName.ToLower() == ResourceType.CustomDataTypeName.ToLower() &&
                                            i != ResourceTypeOriginal))
                                    {
                                        message = "Custom data type is already used in another resource type.";
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return message == null;
        }
    }
}
