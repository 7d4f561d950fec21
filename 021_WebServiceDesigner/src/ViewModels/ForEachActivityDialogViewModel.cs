using System.Collections.Generic;
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for a ForEach activity dialog.
    /// </summary>
    internal class ForEachActivityDialogViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Filled by UpdateVariables with the variables whose data type matches the selected
        /// collection's type; starts empty until a collection is chosen.
        /// </summary>
        private List<string> _variables;
        private bool _isCollectionsComboBoxEnabled;
        private bool _isVariablesComboBoxEnabled;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the current ForEach properties.
        /// </summary>
        public ForEachActivityInfo ForEach { get; private set; }

        /// <summary>
        /// Gets all available collections.
        /// </summary>
        public List<string> Collections { get; private set; }

        /// <summary>
        /// Gets or sets all available variables.
        /// </summary>
        public List<string> Variables
        {
            get { return _variables; }
            set { SetProperty(value, ref _variables, "Variables"); }
        }

        /// <summary>
        /// Gets a value that indicates whether the comboBox to select the desired collection is enabled.
        /// </summary>
        public bool IsCollectionsComboBoxEnabled
        {
            get { return _isCollectionsComboBoxEnabled; }
            set { SetProperty(value, ref _isCollectionsComboBoxEnabled, "IsCollectionsComboBoxEnabled"); }
        }

        /// <summary>
        /// Gets a value that indicates whether the comboBox to select the desired item variables is enabled.
        /// </summary>
        public bool IsVariablesComboBoxEnabled
        {
            get { return _isVariablesComboBoxEnabled; }
            set { SetProperty(value, ref _isVariablesComboBoxEnabled, "IsVariablesComboBoxEnabled"); }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ForEachActivityDialogViewModel"/> class with the specified ForEach properties.
        /// </summary>
        /// <param name="forEach">The ForEach properties.</param>
        public ForEachActivityDialogViewModel(ForEachActivityInfo forEach)
        {
            // Copy properties
            ForEach = forEach.Clone() as ForEachActivityInfo;

            // Get the current web service operation info
            WebServiceOperationInfo operation = Core.ObjectContext.Get<WebServiceOperationInfo>();

            // Set available collections
            Collections = new List<string>();
            // Only user-defined collection types qualify as loop sources, so parameters and
            // variables of simple or single-structure types are left out of the list.
            Collections.AddRange(operation.Parameters.Where(p =>
                {
                    DataType dataType = DataTypeHelper.GetDataType(p.DataType);
                    return dataType.IsUserDefined && dataType.IsCollection;
                }).Select(p => p.Name));
            // Parameters are added before variables; a name present in both appears twice, and the
            // variable is the one UpdateVariables resolves it to.
            Collections.AddRange(operation.Variables.Where(v =>
                {
                    DataType dataType = DataTypeHelper.GetDataType(v.DataType);
                    return dataType.IsUserDefined && dataType.IsCollection;
                }).Select(v => v.Name));

            // Set initial properties
            Variables = new List<string>();
            // With no collection-typed parameter or variable there is nothing to loop over, so the
            // selector stays disabled.
            IsCollectionsComboBoxEnabled = Collections.Count > 0;
            // The item variable selector only becomes usable after UpdateVariables has run for a
            // selected collection.
            IsVariablesComboBoxEnabled = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fills variables.
        /// </summary>
        public void UpdateVariables()
        {
            // Check if we're able to fill variables
            if (!ForEach.Collection.IsNullOrWhiteSpace())
            {
                // Get the current web service operation info
                WebServiceOperationInfo operation = Core.ObjectContext.Get<WebServiceOperationInfo>();

                // Get the selected collection data type
                string collection = ForEach.Collection;
                // Stays empty when the name matches neither a variable nor a parameter, and that
                // empty name is then passed to GetDataType.
                string dataType = string.Empty;
                // Variables are checked before parameters, so a variable shadows a parameter with
                // the same name.
                if (operation.Variables[collection] != null)
                    dataType = operation.Variables[collection].DataType;
                else if (operation.Parameters[collection] != null)
                    dataType = operation.Parameters[collection].DataType;

                // Get the corresponding data type
                DataType collectionDataType = DataTypeHelper.GetDataType(dataType);

                // Set variables
                // A new list instance is assigned through the Variables setter, so a change
                // notification is raised for it here.
                Variables = new List<string>(operation.Variables.Where(v => v.DataType == collectionDataType.Name).Select(v => v.Name));

                // Update if the variables combobox is enabled
                IsVariablesComboBoxEnabled = Variables.Count > 0;

                // Clear item variable if variable is disabled
                if (!IsVariablesComboBoxEnabled)
                    ForEach.ItemVariable = null;
            }
        }

        /// <summary>
        /// Validates the form.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>True</c> if the form is valid, otherwise <c>False</c>.
        /// </returns>
        public bool Validate(out string message)
        {
            message = null;
            // Checks run in order and stop at the first failure, so only one message is reported
            // even when several fields are empty.
            if (ForEach.Title.IsNullOrWhiteSpace())
                message = "ForEach title must be defined.";
            else if (ForEach.Collection.IsNullOrWhiteSpace())
                message = "ForEach collection must be defined.";
            else if (ForEach.ItemVariable.IsNullOrWhiteSpace())
                message = "ForEach item variable must be defined.";

            return message == null;
        }

        /// <summary>
        /// Gets the data type of the targeted service implementation parameter or variable.
        /// </summary>
        /// <param name="targetName">The target name.</param>
        /// <returns>
        /// The data type of the targeted service implementation parameter or variable.
        /// </returns>
        public string GetTargetDataType(string targetName)
        {
            // Throws for null, empty or whitespace names instead of returning null.
            targetName.ThrowIfNullOrWhiteSpace("targetName");

            // Get the current web service operation info
            WebServiceOperationInfo operation = Core.ObjectContext.Get<WebServiceOperationInfo>();

            // Retun the name of the targeted service implementation parameter or variable
            if (operation.Variables[targetName] != null)
                return operation.Variables[targetName].DataType;

            // Reached only when no variable of that name exists, matching the variable-first order
            // used in UpdateVariables.
            if (operation.Parameters[targetName] != null)
                return operation.Parameters[targetName].DataType;

            // Null means the name is neither a variable nor a parameter of the current operation.
            return null;
        }

        #endregion
    }
}
