/*
 * Backs the assignment dialog by editing a clone of an assignment activity, leaving the passed-in
 * activity as it was. The constructor reads the current operation from Core.ObjectContext for
 * parameter and variable names, picks a whole-instance or per-property mode, and builds the
 * editable property list for the chosen target. A change of Target on the clone rebuilds that list
 * through a PropertyChanged subscription. Validate checks the edited state, and UpdateAssignment
 * writes the per-property edits back into the clone's TargetProperties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    internal class AssignmentActivityDialogViewModel : ViewModelBase
    {
        #region Private fields
        /// <summary>
        /// Backing field for AssignmentType; UpdateTargetProperties may reset it from Property to
        /// Instance when the target offers no properties.
        /// </summary>
        private AssignmentTypes _assignmentType;
        private AssignmentTargetPropertyInfoCollection _targetProperties;
        /// <summary>
        /// True only when the current target yields at least one property to assign; set near the
        /// end of UpdateTargetProperties.
        /// </summary>
        private bool _targetPropertyAssignmentEnabled;
        #endregion Private fields

        #region Properties

        /// <summary>
        /// Gets the Assignment.
        /// </summary>
        public AssignmentActivityInfo Assignment { get; private set; }
        /// <summary>
        /// Gets the Parameters.
        /// </summary>
        public List<string> Parameters { get; private set; }
        /// <summary>
        /// Gets the Variables.
        /// </summary>
        public List<string> Variables { get; private set; }
        /// <summary>
        /// Gets or sets the AssignmentType.
        /// </summary>
        public AssignmentTypes AssignmentType
        {
            get { return _assignmentType; }
            set
            {
                SetProperty(value, ref _assignmentType, "AssignmentType");
            }
        }
        /// <summary>
        /// Gets the TargetProperties.
        /// </summary>
        public AssignmentTargetPropertyInfoCollection TargetProperties
        {
            get { return _targetProperties; }
            set
            {
                SetProperty(value, ref _targetProperties, "TargetProperties");
            }
        }
        /// <summary>
        /// Gets TargetPropertyAssignmentEnabled as Boolean.
        /// </summary>
        public bool TargetPropertyAssignmentEnabled
        {
            get { return _targetPropertyAssignmentEnabled; }
            set
            {
                SetProperty(value, ref _targetPropertyAssignmentEnabled, "TargetPropertyAssignmentEnabled");
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignmentActivityDialogViewModel"/> class.
        /// </summary>
        /// <param name="assignment">The AssignmentActivityInfo that represents assignment.</param>
        public AssignmentActivityDialogViewModel(AssignmentActivityInfo assignment)
        {
            // All edits happen on this clone, and the change handler is attached to the clone
            // rather than to the passed-in activity.
            Assignment = assignment.Clone() as AssignmentActivityInfo;
            Assignment.PropertyChanged += OnAssignmentPropertyChanged;

            // Parameter and variable names are copied into plain string lists once, so later
            // renames in the operation do not show here.
            var operation = Core.ObjectContext.Get<WebServiceOperationInfo>();
            Parameters = new List<string>();
            Parameters.AddRange(operation.Parameters.Select(p => p.Name));
            Variables = new List<string>();
            Variables.AddRange(operation.Variables.Select(v => v.Name));

            // The mode is chosen before the property list is built because UpdateTargetProperties
            // may downgrade Property to Instance; for example, saved property expressions on a
            // target whose type is a collection still end up in Instance mode.
            AssignmentType = Assignment.TargetProperties != null && Assignment.TargetProperties.Count > 0 ? AssignmentTypes.Property : AssignmentTypes.Instance;
            UpdateTargetProperties();

            // Copies saved expressions onto the freshly built items by name; a saved property that
            // the target type no longer has gives null from the indexer and is skipped.
            foreach (var targetProperty in Assignment.TargetProperties)
            {
                var item = TargetProperties[targetProperty.Name];
                if (item != null)
                    item.Expression = targetProperty.Expression;
            }
        }

        #endregion Constructor

        /// <summary>
        /// Validates a value of the instance.
        /// </summary>
        /// <param name="message">The message to return to the caller.</param>
        public bool Validate(out string message)
        {
            // Checks run in order and the first failure sets the message; a null message at the
            // end means the state is valid.
            message = null;

            if (Assignment.Title.IsNullOrWhiteSpace())
            {
                message = "Activity title must be defined.";
            }
            else if (Assignment.Target.IsNullOrWhiteSpace())
            {
                message = "Target, a parameter or variable, must be defined.";
            }
            else if (AssignmentType == AssignmentTypes.Instance)
            {
                if (Assignment.Expression.IsNullOrWhiteSpace())
                {
                    message = "Assignment expression must be defined.";
                }
                else
                {
                    string validationMessage = string.Empty;
                    string expressionValue = Assignment.Expression;
                    string targetName = Assignment.Target;
                    // Null when the target matches no variable or parameter; it is passed to the
                    // expression check as it is.
                    string targetDataType = GetTargetDataType(targetName);

                    if (!ExpressionHelper.Validate(targetName, expressionValue, targetDataType, MappingItemHelper.GetItemCollectionForParametersAndVariables(), out validationMessage))
                        message = "There is at least one error within the defined expression value:\n\n{0}".ReplaceWith(validationMessage);
                }
            }
            else if (AssignmentType == AssignmentTypes.Property)
            {
                if (TargetProperties.Count == 0)
                {
                    message = "No target properties for instance object defined.";
                }
                else
                {
                    // Only properties with a non-blank expression are checked and blank ones count
                    // as unassigned; for example, three properties with one filled in yield a
                    // single ExpressionItem.
                    var expressionItems = new List<ExpressionItem>();
                    foreach(var targetProperty in TargetProperties)
                    {
                        if (!targetProperty.Expression.IsNullOrWhiteSpace())
                            expressionItems.Add(new ExpressionItem() { Name = targetProperty.Name, Text = targetProperty.Expression, TypeName = targetProperty.DataType });
                    }

                    if (expressionItems.Count == 0)
                    {
                        message = "At least one target property expression must be defined.";
                    }
                    else
                    {
                        string validationMessage = string.Empty;

                        if (!ExpressionHelper.Validate(expressionItems, MappingItemHelper.GetItemCollectionForParametersAndVariables(), out validationMessage))
                            message = "There is at least one error within the defined expression values:\n\n{0}".ReplaceWith(validationMessage);
                    }
                }
            }

            return message == null;
        }
        /// <summary>
        /// Gets the target data type.
        /// </summary>
        /// <param name="targetName">Name of the target.</param>
        public string GetTargetDataType(string targetName)
        {
            targetName.ThrowIfNullOrWhiteSpace("targetName");
            var operation = Core.ObjectContext.Get<WebServiceOperationInfo>();
            // Variables are searched before parameters, so a name used by both resolves to the
            // variable's data type; null is returned when neither has it.
            if (operation.Variables[targetName] != null)
                return operation.Variables[targetName].DataType;
            if (operation.Parameters[targetName] != null)
                return operation.Parameters[targetName].DataType;
            return null;
        }

        private void OnAssignmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any Target change rebuilds the property list from scratch, so expressions typed for
            // the previous target are discarded.
            if (e.PropertyName == "Target")
                UpdateTargetProperties();
        }
        /// <summary>
        /// Writes the chosen mode back into the clone: TargetProperties is always emptied, and only
        /// in Property mode is the whole-instance Expression cleared and the list refilled. In
        /// Instance mode the Expression is kept and no target properties remain.
        /// </summary>
        public void UpdateAssignment()
        {
            Assignment.TargetProperties.Clear();

            if (AssignmentType == AssignmentTypes.Property)
            {
                Assignment.Expression = string.Empty;

                foreach (var targetProperty in TargetProperties)
                {
                    // Blank entries are left out, matching the entries that Validate ignores.
                    if (!targetProperty.Expression.IsNullOrWhiteSpace())
                        Assignment.TargetProperties.Add(targetProperty);
                }
            }
        }
        /// <summary>
        /// Rebuilds the editable property list for the current target and keeps AssignmentType
        /// consistent with it; a blank target leaves the list empty.
        /// </summary>
        private void UpdateTargetProperties()
        {
            var targetProperties = new AssignmentTargetPropertyInfoCollection();

            if (!Assignment.Target.IsNullOrWhiteSpace())
            {
                var operation = Core.ObjectContext.Get<WebServiceOperationInfo>();
                var dataType = string.Empty;

                var targetName = Assignment.Target;
                if (operation.Variables[targetName] != null)
                    dataType = operation.Variables[targetName].DataType;
                else if (operation.Parameters[targetName] != null)
                    dataType = operation.Parameters[targetName].DataType;

                var type = DataTypeHelper.GetDataType(dataType);
                // Only a user-defined, non-collection type has properties to assign one by one.
                // For example, a variable of a custom type with properties Id and Total yields two
                // entries with no expressions.
                if (type.IsUserDefined && !type.IsCollection)
                {
                    // The type definition is looked up by name in the CustomDataTypes of the web
                    // service held in Core.ObjectContext.
                    var customDataType = Core.ObjectContext.Get<WebServiceInfo>().CustomDataTypes[type.Name];
                    foreach (var property in customDataType.PropertyDescriptors)
                    {
                        targetProperties.Add(new AssignmentTargetPropertyInfo() { Name = property.Name, DataType = property.DataType });
                    }
                }
            }

            // The new collection replaces the old one through the setter.
            TargetProperties = targetProperties;
            TargetPropertyAssignmentEnabled = targetProperties.Count > 0;

            // Property mode cannot stay selected with nothing to assign, so it falls back to
            // Instance.
            if (!TargetPropertyAssignmentEnabled && AssignmentType == AssignmentTypes.Property)
                AssignmentType = AssignmentTypes.Instance;
        }
    }
}
