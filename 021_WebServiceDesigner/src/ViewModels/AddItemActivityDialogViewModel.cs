/*
 * Backs the dialog for an add-item activity and works on a clone of the given info. The
 * constructor gathers the names of the current operation's parameters and variables whose data
 * type is both user-defined and a collection. After a collection is chosen, UpdateVariables
 * resolves that collection's data type and offers the variables whose type name matches it. The
 * item-variable combo box is enabled only when such variables exist. Validate reports the first
 * missing field. GetTargetDataType resolves a name to its data type. Every method fetches the
 * operation definition from ObjectContext again and does not keep it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    internal class AddItemActivityDialogViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Options for the item-variable combo box; the list stays empty until UpdateVariables
        /// finds matches.
        /// </summary>
        private List<string> _variables;
        private bool _isCollectionsComboBoxEnabled;
        private bool _isVariablesComboBoxEnabled;

        #endregion

        public AddItemActivityInfo AddItem { get; private set; }
        public List<string> Collections { get; private set; }
        public List<string> Variables
        {
            get { return _variables; }
            set { SetProperty(value, ref _variables); }
        }
        public bool IsCollectionsComboBoxEnabled
        {
            get { return _isCollectionsComboBoxEnabled; }
            set { SetProperty(value, ref _isCollectionsComboBoxEnabled); }
        }
        public bool IsVariablesComboBoxEnabled
        {
            get { return _isVariablesComboBoxEnabled; }
            set { SetProperty(value, ref _isVariablesComboBoxEnabled); }
        }

        public AddItemActivityDialogViewModel(AddItemActivityInfo addItem)
        {
            // The dialog edits the object returned by Clone, held in AddItem, and not the argument
            // itself.
            AddItem = addItem.Clone() as AddItemActivityInfo;

            WebServiceOperationInfo definition = ObjectContext.Get<WebServiceOperationInfo>();

            Collections = new List<string>();
            // Parameters are added before variables, so a name that both define appears twice in
            // Collections.
            Collections.AddRange(definition.Parameters.
                Where(p =>
                {
                    var dataType = DataTypeHelper.GetDataType(p.DataType);
                    return dataType.IsUserDefined && dataType.IsCollection;
                }).
                Select(p => p.Name));
            Collections.AddRange(definition.Variables.
                Where(v =>
                {
                    var dataType = DataTypeHelper.GetDataType(v.DataType);
                    return dataType.IsUserDefined && dataType.IsCollection;
                }).
                Select(v => v.Name));

            Variables = new List<string>();

            // With no collections to choose from, both combo boxes start disabled.
            IsCollectionsComboBoxEnabled = Collections.Count > 0;
            IsVariablesComboBoxEnabled = false;
        }

        public void UpdateVariables()
        {
            // With no collection chosen, nothing changes: Variables and the enabled flag keep
            // their earlier values.
            if (!AddItem.Collection.IsNullOrWhiteSpace())
            {
                WebServiceOperationInfo definition = ObjectContext.Get<WebServiceOperationInfo>();
                string collection = AddItem.Collection;
                string dataType = string.Empty;
                // Variables win over parameters with the same name; if neither matches, dataType
                // stays empty and is still passed to GetDataType.
                if (definition.Variables[collection] != null)
                {
                    dataType = definition.Variables[collection].DataType;
                }
                else if (definition.Parameters[collection] != null)
                {
                    dataType = definition.Parameters[collection].DataType;
                }
                DataType collectionItemDataType = DataTypeHelper.GetDataType(dataType);

                // Only variables whose type name equals the resolved type's name are offered; a
                // new list is assigned through the setter, so a change notification is raised.
                Variables = new List<string>(definition.Variables.
                    Where(v => v.DataType == collectionItemDataType.Name).
                    Select(v => v.Name));

                // When nothing matches, the earlier item variable is cleared so Validate reports
                // it as missing; when some match, ItemVariable is left as it was, even if it is
                // not in the new list.
                IsVariablesComboBoxEnabled = Variables.Count > 0;
                if (!IsVariablesComboBoxEnabled)
                {
                    AddItem.ItemVariable = null;
                }
            }
        }

        /// <summary>
        /// Checks run in order title, collection, item variable; only the first failure sets
        /// message, and true means message stayed null.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;

            if (AddItem.Title.IsNullOrWhiteSpace())
            {
                message = "AddItem title must be defined.";
            }
            else
            {
                if (AddItem.Collection.IsNullOrWhiteSpace())
                {
                    message = "AddItem collection must be defined.";
                }
                else
                {
                    if (AddItem.ItemVariable.IsNullOrWhiteSpace())
                    {
                        message = "AddItem item variable must be defined.";
                    }
                }
            }

            return message == null;
        }

        public string GetTargetDataType(string targetName)
        {
            targetName.ThrowIfNullOrWhiteSpace("targetName");

            WebServiceOperationInfo definition = ObjectContext.Get<WebServiceOperationInfo>();
            // Same lookup order as UpdateVariables, variables before parameters; returns null when
            // neither defines the name.
            if (definition.Variables[targetName] != null)
            {
                return definition.Variables[targetName].DataType;
            }

            if (definition.Parameters[targetName] != null)
            {
                return definition.Parameters[targetName].DataType;
            }

            return null;
        }
    }
}
