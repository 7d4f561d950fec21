using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    using Resources = WebServiceDesigner.Resources.StringTable;

    /// <summary>
    /// Mapping dialog view model.
    /// </summary>
    internal class MappingDialogViewModel : ViewModelBase
    {
        #region Data members

        MappingItemCollection _targets;
        MappingItemCollection _sources;

        MappingItem _selectedTarget;
        MappingItem _selectedSource;

        bool _mappingExpressionBoxEnabled;

        #endregion

        #region Properties

        public MappingObjectTypes ObjectType { get; private set; }

        public MappingInfo Mapping { get; private set; }
        public MappingInfo MappingOriginal { get; private set; }

        public MappingItemCollection Targets
        {
            get { return _targets; }
            set { SetProperty(value, ref _targets); }
        }

        public MappingItem SelectedTarget
        {
            get { return _selectedTarget; }
            set { SetProperty(value, ref _selectedTarget); }
        }

        public MappingItemCollection Sources
        {
            get { return _sources; }
            set { SetProperty(value, ref _sources); }
        }

        public MappingItem SelectedSource
        {
            get { return _selectedSource; }
            set { SetProperty(value, ref _selectedSource); }
        }

        public bool MappingExpressionBoxEnabled
        {
            get { return _mappingExpressionBoxEnabled; }
            set { SetProperty(value, ref _mappingExpressionBoxEnabled); }
        }

        #endregion

        public MappingDialogViewModel(bool add, MappingObjectTypes objectType, MappingInfo mapping)
        {
            ObjectType = objectType;
            // The dialog edits a clone so that cancelling leaves the caller's mapping untouched.
            // The original is kept for reference comparison in Validate.
            Mapping = mapping.Clone() as MappingInfo;
            MappingOriginal = mapping;

            UpdateTargets();

            // update selected target
            if (add == false)
            {
                // initialize selected target
                _selectedTarget = (from t in Targets
                                  where t.Name == Mapping.Name
                                  select t).FirstOrDefault();

                // initialize selected source
                _selectedSource = (from s in UpdateSources(_selectedTarget)
                                  where s.Value == Mapping.Value
                                  select s).FirstOrDefault();
            }    

            // initialize component
            UpdateMappingExpressionBox();

            // add event handler to indicate when user has indicated a change
            PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
            // Hooks the working copy, not the caller's object. This runs after the selection
            // fields were assigned directly, so initialisation does not trigger Update and clear
            // the loaded value, rows and setters.
            Mapping.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
        }

        #region Public methods

        /// <summary>
        /// Validate mapping.
        /// </summary>
        /// <param name="message">Message to be returned in case validation is not successful.</param>
        /// <returns>True if mapping is valid; false otherwise.</returns>
        public bool Validate(out string message)
        {
            message = null;

            #region Validate mapping

            if (SelectedTarget == null)
            {
                message = "Target must be selected to define a mapping.";
            }
            else if (SelectedSource != null && !DataTypeHelper.CanMapTo(SelectedTarget.DataType, SelectedSource.DataType))
            {
                message = "Target and source data types must be mappable.";
            }
            else
            {
                // ensure mapping does not overlap with existing mapping
                MappingInfoCollection mappings = null;
                if (ObjectType == MappingObjectTypes.Table)
                    mappings = ObjectContext.Get<TableActivityInfo>().Mappings;
                else
                    mappings = ObjectContext.Get<FunctionActivityInfo>().Mappings;

                if (mappings != null && mappings.Count > 0 && 
                    mappings.Any(m => m.Name.ToLower() == SelectedTarget.Name.ToLower() && m != MappingOriginal))
                {
                    message = "Mapping for '{0}' has already been defined.".ReplaceWith(SelectedTarget.Name);
                }
            }

            #endregion

            #region Validate components

            if (message == null)
            {
                // SelectedTarget is non-null here, because a null target always sets a message in
                // the block above.
                bool baseType = DataTypeHelper.IsBaseDataType(SelectedTarget.DataType);

                // if base data type then expression must be present
                if (baseType == true && Mapping.Value.IsNullOrWhiteSpace())
                {
                    message = "Mapping expression must be defined for target with base data type.";
                }
                // if data type is structure then fix value or structure must be defined
                else if (baseType == false && Mapping.Direction == MappingDirections.Input &&
                         (Mapping.Setters == null || Mapping.Setters.Count == 0) &&
                         (Mapping.Rows == null || Mapping.Rows.Count == 0))
                {
                    message = "Mapping fix values must be defined for target.";
                }
                // if component shown validate mapping expression
                else if (MappingExpressionBoxEnabled == true)
                {
                    // Either a typed expression or a selected source satisfies the box. When a
                    // source is selected its value is in Mapping.Value, so the expression check
                    // below also covers it.
                    if (Mapping.Value.IsNullOrWhiteSpace() && SelectedSource == null)
                    {
                        message = "Mapping expression must be defined if no source is selected.";
                    }
                    else
                    {
                        IEnumerable<MappingItem> items = null;
                        if (ObjectType == MappingObjectTypes.Table)
                            items = MappingItemHelper.GetItemCollectionForParametersAndVariablesAndTableParameters(ObjectContext.Get<TableActivityInfo>());
                        else
                            items = MappingItemHelper.GetItemCollectionForParametersAndVariablesAndFunctionParameters(ObjectContext.Get<FunctionActivityInfo>());

                        // validate expression
                        string expressionMessage = string.Empty;
                        // The expression is checked against the operation parameters, the
                        // variables and the activity's parameters, which are the names it may
                        // reference.
                        if (!ExpressionHelper.Validate(SelectedTarget.Name, Mapping.Value, SelectedTarget.DataType, items, out expressionMessage))
                        {
                            message = expressionMessage;
                        }
                    }
                }
                // if component not shown then structure fields must be defined for output
                else if (!baseType && Mapping.Direction == MappingDirections.Output)
                {
                    if (Mapping.Setters == null || Mapping.Setters.Count == 0)
                    {
                        message = "Mapping structure fields must be defined for target.";
                    }
                }
            }

            #endregion

            return message == null;
        }

        /// <summary>
        /// Update mapping.
        /// </summary>
        public void UpdateMapping()
        {
            // deactivate for event handler because there can be changes mdae after this method call
            Mapping.PropertyChanged -= OnPropertyChanged;

            // clear value if set to fix value
            if (Mapping.Value == Resources.FixValueText || Mapping.Value.IsNullOrWhiteSpace())
                Mapping.Value = null;
        }

        /// <summary>
        /// Replace mapping.
        /// </summary>
        /// <param name="mapping">Mapping.</param>
        public void ReplaceMapping(MappingInfo mapping)
        {
            // The assignments fire PropertyChanged unless UpdateMapping ran first. Rows and
            // Setters are assigned as references, not copied.
            Mapping.Name = mapping.Name;
            Mapping.DataType = mapping.DataType;
            Mapping.Value = mapping.Value;
            Mapping.Rows = mapping.Rows;
            Mapping.Setters = mapping.Setters;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Handle updates.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTarget")
            {
                // Changing the target resets value, rows and setters, because entries chosen for
                // the previous target may not fit the new target's type.
                Update(null);

                // update sources and mapping expression
                UpdateSources();
                UpdateMappingExpressionBox();
            }
            else if (e.PropertyName == "SelectedSource")
            {
                // Picking a source also clears rows and setters, since a source replaces any fixed
                // values. Setting Value raises "Value" again, but that branch only re-selects the
                // same source.
                // A source cleared because the typed expression no longer matches keeps that expression.
                if (SelectedSource != null || (Sources != null && Sources.Any(s => s.Value == Mapping.Value)))
                    Update(SelectedSource != null ? SelectedSource.Value : null);

                // update mapping expression box
                UpdateMappingExpressionBox();
            }
            else if (e.PropertyName == "Value")
            {
                // Fix-value text is a placeholder rather than an expression, so it must not be
                // matched against sources. Without this check, the selected source would be
                // cleared whenever fixed values exist.
                if (Mapping.Value != null && Mapping.Value != Resources.FixValueText)
                {
                    // update source
                    SelectedSource = (from s in Sources
                                     where s.Value == Mapping.Value
                                     select s).FirstOrDefault();
                }
                else
                {
                    // update mapping expression box
                    UpdateMappingExpressionBox();
                }
            }
            else if (e.PropertyName == "Rows" || e.PropertyName == "Setters")
            {
                // if value is fix value and no rows and setters defined then clear
                if (Mapping.Value == Resources.FixValueText && Mapping.Rows.Count == 0 && Mapping.Setters.Count == 0)
                {
                    Mapping.Value = null;
                }
                else
                {
                    // update mapping expression box
                    UpdateMappingExpressionBox();
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Update mapping.
        /// </summary>
        /// <param name="value">Mapping value.</param>
        private void Update(string value)
        {
            // SelectedTarget must be non-null. The only caller is the PropertyChanged handler
            // after a target or source change, so a cleared target would throw here.
            Mapping.Name = SelectedTarget.Name;
            Mapping.DataType = SelectedTarget.DataType;
            Mapping.Value = value;
            Mapping.Rows.Clear();
            Mapping.Setters.Clear();
        }

        /// <summary>
        /// Update targets.
        /// </summary>
        /// <returns>Targets.</returns>
        private MappingItemCollection UpdateTargets()
        {
            var operation = ObjectContext.Get<WebServiceOperationInfo>();

            MappingItemCollection targets = new MappingItemCollection();

            // if output then targets are function output parameters and variables
            if (Mapping.Direction == MappingDirections.Output) 
            {
                foreach (MappingItem target in MappingItemHelper.GetItemCollectionForParametersOutput())
                {
                    targets.Add(target);
                }

                foreach (MappingItem target in MappingItemHelper.GetItemCollectionForVariables())
                {
                    targets.Add(target);
                }
            }
            // otherwise targets are exports, changings and tables for the activity
            else
            {
                if (ObjectType == MappingObjectTypes.Function)
                {
                    var activityInfo = ObjectContext.Get<FunctionActivityInfo>();

                    foreach (MappingItem target in MappingItemHelper.GetItemCollectionForFunctionExports(activityInfo.Exports))
                    {
                        targets.Add(target);
                    }

                    foreach (MappingItem target in MappingItemHelper.GetItemCollectionForFunctionChangings(activityInfo.Changings))
                    {
                        targets.Add(target);
                    }

                    foreach (MappingItem target in MappingItemHelper.GetItemCollectionForFunctionTables(activityInfo.Tables))
                    {
                        targets.Add(target);
                    }
                }
            }
            
            // This assigns the bindable property as well as returning it. For table activities
            // with input direction the list stays empty.
            return Targets = targets;
        }

        /// <summary>
        /// Update sources.
        /// </summary>
        /// <returns>Sources.</returns>
        private MappingItemCollection UpdateSources()
        {
            return UpdateSources(SelectedTarget);
        }

        /// <summary>
        /// Update sources.
        /// </summary>
        /// <param name="target">Selected target.</param>
        /// <returns>Sources.</returns>
        private MappingItemCollection UpdateSources(MappingItem target)
        {                        
            if (target == null)
            {
                // With no target there is nothing to match types against. The empty list is
                // returned without being assigned to Sources.
                return new MappingItemCollection();
            }

            var operation = ObjectContext.Get<WebServiceOperationInfo>();

            MappingItemCollection sources = new MappingItemCollection();

            // This reads SelectedTarget rather than the target parameter. In the constructor the
            // selected-target field is already assigned before this call, so both refer to the
            // same item.
            string targetDataType = SelectedTarget.DataType;

            // if input then sources are operation input parameters and variables
            if (Mapping.Direction == MappingDirections.Input)
            {
                // Only Input and InputOutput operation parameters can feed an input mapping, and
                // every source must pass CanMapTo for the target type. This keeps the list limited
                // to type-compatible entries.
                foreach (MappingItem source in MappingItemHelper.GetItemCollectionForParameters(operation.Parameters.Where(p => (p.Direction == ParameterDirections.Input || p.Direction == ParameterDirections.InputOutput) &&
                                                                                                                                     DataTypeHelper.CanMapTo(targetDataType, p.DataType))))
                {
                    sources.Add(source);
                }

                foreach (MappingItem source in MappingItemHelper.GetItemCollectionForVariables(operation.Variables.Where(v => DataTypeHelper.CanMapTo(targetDataType, v.DataType))))
                {
                    sources.Add(source);
                }
            }
            // otherwise sources are imports, changings and tables for the activity
            else
            {
                if (ObjectType == MappingObjectTypes.Function)
                {
                    var activityInfo = ObjectContext.Get<FunctionActivityInfo>();

                    foreach (MappingItem source in MappingItemHelper.GetItemCollectionForFunctionImports(activityInfo.Imports.Where(p => DataTypeHelper.CanMapTo(targetDataType, p.DataType))))
                    {
                        sources.Add(source);
                    }

                    foreach (MappingItem source in MappingItemHelper.GetItemCollectionForFunctionChangings(activityInfo.Changings.Where(p => DataTypeHelper.CanMapTo(targetDataType, p.DataType))))
                    {
                        sources.Add(source);
                    }

                    foreach (MappingItem source in MappingItemHelper.GetItemCollectionForFunctionTables(activityInfo.Tables.Where(p => DataTypeHelper.CanMapTo(targetDataType, p.DataType))))
                    {
                        sources.Add(source);
                    }
                }
                else if (ObjectType == MappingObjectTypes.Table)
                {
                    var activityInfo = ObjectContext.Get<TableActivityInfo>();

                    // Table activities offer their sources only as one table-typed group. If the
                    // target cannot take "Table", the list stays empty.
                    if (DataTypeHelper.CanMapTo(targetDataType, "Table"))
                    {
                        foreach (MappingItem source in MappingItemHelper.GetItemCollectionForTable(activityInfo))
                        {
                            sources.Add(source);
                        }
                    }
                }
            }

            return Sources = sources;
        }

        /// <summary>
        /// Update mapping expression box.
        /// </summary>
        private void UpdateMappingExpressionBox()
        {
            // Guards against a cleared target. IsBaseDataType needs the target's data type.
            if (SelectedTarget == null)
                return;

            if (Mapping.Direction == MappingDirections.Input)
            {
                // show component if data type of target is base data type
                MappingExpressionBoxEnabled = DataTypeHelper.IsBaseDataType(SelectedTarget.DataType);

                // if value not present but there are rows or setters defined then set FixValue
                if (Mapping.Value.IsNullOrWhiteSpace() && (Mapping.Rows.Count > 0 || Mapping.Setters.Count > 0))
                {
                    Mapping.Value = Resources.FixValueText;
                }
            }
            else
            {
                // show component if data type of target is base data type or no source is selected
                MappingExpressionBoxEnabled = DataTypeHelper.IsBaseDataType(SelectedTarget.DataType) || SelectedSource == null;
            }
        }

        #endregion
    }
}
