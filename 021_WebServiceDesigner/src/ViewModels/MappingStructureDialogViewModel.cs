/*
 * Turns a target mapping item into a list of editable setter bindings, each offering the source
 * items whose type can map to it, and copies filled-in values back into the mapping. The
 * constructor and AutoMap both build the list through CreateSetterBasedOnTarget, which asks
 * CreateSetterBinding for one binding per assignable slot of the target. Clear and AutoMap change
 * only the bindings, and Validate only reads them; the function or table activity found in
 * ObjectContext decides which items expressions may refer to. Edits reach Mapping.Setters only
 * when UpdateMapping copies the non-blank values back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// View model to interact with the MappingStructureDialog.
    /// </summary>
    class MappingStructureDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for Setters; AutoMap and the constructor replace the whole collection
        /// through the Setters property rather than assigning this field.
        /// </summary>
        MappingBindingInfoCollection _setters;

        /// <summary>
        /// Returns or sets the target of this item.
        /// </summary>
        public MappingItem Target { get; private set; }

        /// <summary>
        /// Returns or sets the source of this item.
        /// </summary>
        public MappingItem Source { get; private set; }

        /// <summary>
        /// Returns or sets a <see cref="MappingInfo"/> that describes the structure of the <see cref="MappingStructureDialogViewModel.Source"/> property.
        /// </summary>
        public MappingInfo Mapping { get; private set; }

        /// <summary>
        /// Returns or sets the setters that should be shown in the view for this item.
        /// </summary>
        public MappingBindingInfoCollection Setters
        {
            get { return _setters; }
            set { SetProperty(value, ref _setters, "Setters"); }
        }

        /// <summary>
        /// Creates a new instance of this type.
        /// </summary>
        /// <param name="target">The target of this item.</param>
        /// <param name="source">The source of this item.</param>
        /// <param name="mapping">The mapping of this item.</param>
        public MappingStructureDialogViewModel(MappingItem target, MappingItem source, MappingInfo mapping)
        {
            this.Target = target;
            this.Source = source;
            this.Mapping = mapping;
            // A mapping with no stored setters gets an empty collection, so every slot of the
            // target is still listed, just without a value.
            this.CreateSetterBasedOnTarget((mapping.Setters == null) ? new MappingSetterInfoCollection() : mapping.Setters);
        }

        /// <summary>
        /// Validates this mapping.
        /// </summary>
        /// <param name="message">The error message, if not valid.</param>
        /// <returns>true if the mapping is valid.</returns>
        public bool Validate(out string message)
        {
            message = null;

            DataType targetDataType = DataTypeHelper.GetDataType(this.Target.DataType);
            DataType sourceDataType = DataTypeHelper.GetDataType(this.Source.DataType);

            // Passing false lets these lookups yield null when no such activity is in the context,
            // which the null checks below rely on.
            FunctionActivityInfo function = ObjectContext.Get<FunctionActivityInfo>(false);
            TableActivityInfo table = ObjectContext.Get<TableActivityInfo>(false);
            MappingItemCollection fieldItemCollection = null;
            MappingItemCollection propertyItemCollection = null;
            // For input mappings, fields come from the target function item and properties from
            // the source's data type; output mappings swap the two roles.
            if (this.Mapping.Direction == MappingDirections.Input)
            {
                if (function != null)
                {
                    fieldItemCollection = MappingItemHelper.GetItemCollectionForFields(MappingItemHelper.GetFieldsForFunction(this.Target, function), true);
                }
                propertyItemCollection = MappingItemHelper.GetItemCollectionForPropertyDescriptors(sourceDataType);
            }
            else
            {
                if (function != null)
                {
                    fieldItemCollection = MappingItemHelper.GetItemCollectionForFields(MappingItemHelper.GetFieldsForFunction(this.Source, function), true);
                }
                propertyItemCollection = MappingItemHelper.GetItemCollectionForPropertyDescriptors(targetDataType);
            }
            // A table activity replaces any function fields gathered above with the table's own
            // fields.
            if (table != null)
            {
                fieldItemCollection = MappingItemHelper.GetItemCollectionForFields(table.Fields, true);
            }

            List<ExpressionItem> expressions = new List<ExpressionItem>();

            IEnumerable<MappingItem> availableExpressions = null;
            if (function != null)
            {
                availableExpressions = MappingItemHelper.GetItemCollectionForParametersAndVariablesAndFunctionParameters(function)
                    .Union(fieldItemCollection).Union(propertyItemCollection);
            }
            else
            {
                availableExpressions = MappingItemHelper.GetItemCollectionForParametersAndVariablesAndTableParameters(table)
                    .Union(fieldItemCollection).Union(propertyItemCollection);
            }
            // A collection target, or a target whose type name is "Table" but resolves to no data
            // type, may also use the loop items in its expressions.
            if ((targetDataType != null && targetDataType.IsCollection) || (targetDataType == null && Target.DataType == "Table"))
            {
                availableExpressions = availableExpressions.Union(MappingItemHelper.GetItemCollectionForLoop());
            }
            
            // Only non-blank setter values become expressions; name and type travel with the text
            // so the validator can check the result type.
            foreach (MappingBindingInfo setter in this.Setters)
            {
                if (!setter.Value.IsNullOrWhiteSpace())
                {
                    expressions.Add(new ExpressionItem() { Name = setter.Name, Text = setter.Value, TypeName = setter.DataType });
                }
            }

            string error = string.Empty;
            // With no expressions the validator is not called, so an empty mapping is always
            // valid.
            if (expressions.Count > 0 && !ExpressionHelper.Validate(expressions, availableExpressions, out error))
            {
                message = "There is at least one error within the defined expression values:\n\n{0}".ReplaceWith(error);
            }

            // True exactly when no error message was produced.
            return message == null;
        }

        /// <summary>
        /// Attempts to automatically map this mapping.
        /// </summary>
        /// <returns>The number of setters that were mapped automatically.</returns>
        public int AutoMap()
        {
            // Built from scratch and then handed to CreateSetterBasedOnTarget, so the bindings are
            // rebuilt rather than edited in place.
            MappingSetterInfoCollection setters = new MappingSetterInfoCollection();
            TableActivityInfo table = ObjectContext.Get<TableActivityInfo>(false);
            FunctionActivityInfo function = ObjectContext.Get<FunctionActivityInfo>(false);
            int mapCount = 0;
            MappingItemCollection sources = new MappingItemCollection();

            // A table activity takes precedence over a function; with neither, sources stays
            // empty.
            if (table != null)
            {
                sources = MappingItemHelper.GetItemCollectionForFields(table.Fields, false);
            }
            else if (function != null)
            {
                // Input mappings match against the properties of the source's data type; output
                // mappings match against the fields of the source function item.
                if (this.Mapping.Direction == MappingDirections.Input)
                {
                    sources = MappingItemHelper.GetItemCollectionForPropertyDescriptors(DataTypeHelper.GetDataType(Source.DataType));
                }
                else
                {
                    sources = MappingItemHelper.GetItemCollectionForFields(MappingItemHelper.GetFieldsForFunction(Source, function), false);
                }
            }

            foreach (MappingBindingInfo setter in this.Setters)
            {
                // Values the user already entered are kept as they are and are not counted as
                // auto-mapped.
                if (!setter.Value.IsNullOrWhiteSpace())
                {
                    setters.Add(new MappingSetterInfo() { Name = setter.Name, DataType = setter.DataType, Value = setter.Value });
                    continue;
                }

                // A setter is auto-mapped only when a source has exactly the same name and a type
                // that can map to the setter's type; the first such source wins. If neither a
                // table nor a function is in the context, sources stays empty and nothing is
                // mapped.
                MappingItem source = sources.FirstOrDefault(i => i.Name == setter.Name && DataTypeHelper.CanMapTo(i.DataType, setter.DataType));
                // Blank setters with no match are left out here; CreateSetterBasedOnTarget still
                // lists them through GetOrCreate, without a value.
                if (source != null)
                {
                    mapCount++;
                    setters.Add(new MappingSetterInfo() { Name = setter.Name, DataType = setter.DataType, Value = source.Value });
                    continue;
                }
            }
            // Replaces Setters with fresh bindings; Mapping itself is unchanged until
            // UpdateMapping runs.
            this.CreateSetterBasedOnTarget(setters);
            // Counts only newly filled setters: with three setters where one already had a value
            // and one found a matching source, the result is 1.
            return mapCount;
        }

        /// <summary>
        /// Clears this mapping.
        /// </summary>
        public void Clear()
        {
            // Changes only the bindings shown in the view; the stored mapping keeps its values
            // until UpdateMapping.
            foreach(MappingBindingInfo setter in this.Setters.Where(s => !s.Value.IsNullOrWhiteSpace()))
            {
                setter.Value = null;
            }
        }

        /// <summary>
        /// Updates this mapping.
        /// </summary>
        public void UpdateMapping()
        {
            // Clearing before re-adding drops setters that were blanked in the view, so the
            // mapping ends up holding only the non-blank values.
            this.Mapping.Setters.Clear();
            foreach (MappingBindingInfo setter in this.Setters)
            {
                if (!setter.Value.IsNullOrWhiteSpace())
                {
                    this.Mapping.Setters.Add(new MappingSetterInfo() { Name = setter.Name, DataType = setter.DataType, Value = setter.Value });
                }
            }
        }

        /// <summary>
        /// Derives the assignable slots from the target, reusing a stored name, type and value for
        /// each slot through GetOrCreate; target types other than those tested below give an empty
        /// list.
        /// </summary>
        void CreateSetterBasedOnTarget(MappingSetterInfoCollection currentSetters)
        {
            MappingItem target = this.Target;
            MappingBindingInfoCollection availableSetters = new MappingBindingInfoCollection();
            //Determine the data type of the target object.
            if (target.Type == "Parameter" || target.Type == "Variable")
            {
                DataType targetDataType = DataTypeHelper.GetDataType(target.DataType);
                if (!targetDataType.IsUserDefined)
                {
                    availableSetters.Add(CreateSetterBinding(currentSetters.GetOrCreate("Item", targetDataType.Name)));
                }
                else
                {
                    foreach (PropertyDescriptorInfo descriptor in ObjectContext.Get<WebServiceInfo>().CustomDataTypes.Where(t => t.Name == targetDataType.Name).FirstOrDefault().PropertyDescriptors)
                    {
                        availableSetters.Add(CreateSetterBinding(currentSetters.GetOrCreate(descriptor.Name, descriptor.DataType)));
                    }
                }
            }
            else if (target.Type.StartsWith("Function:"))
            {
                foreach (FieldInfo field in MappingItemHelper.GetFieldsForFunction(target, ObjectContext.Get<FunctionActivityInfo>()))
                {
                    availableSetters.Add(CreateSetterBinding(currentSetters.GetOrCreate(field.Name, field.DataType)));
                }
            }

            // Assigned as a whole so the view receives the new collection in one step.
            this.Setters = availableSetters;
        }

        /// <summary>
        /// Wraps one setter in a binding and fills its list of source items whose type can map to
        /// the setter's type.
        /// </summary>
        MappingBindingInfo CreateSetterBinding(MappingSetterInfo setter)
        {
            MappingItem source = this.Source;
            MappingItemCollection sources = new MappingItemCollection();

            MappingBindingInfo bindingItem = new MappingBindingInfo();
            // The expression box is enabled only for setters of a base data type; setters of other
            // types can only be filled from the combo box.
            bool sourceMappingExpressionBoxEnabled = DataTypeHelper.IsBaseDataType(setter.DataType);
            bindingItem.Name = setter.Name;
            bindingItem.DataType = setter.DataType;
            bindingItem.Value = setter.Value;
            // The list is attached before it is filled and is then filled in place, so the binding
            // sees every item added below.
            bindingItem.Sources = sources;
            bindingItem.SourceMappingExpressionBoxEnabled = sourceMappingExpressionBoxEnabled;

            if (source != null)
            {
                // A base-typed parameter or variable offers only itself as "Item", while a
                // user-defined one offers each compatible property through a property reference
                // built from its name.
                if (source.Type == "Parameter" || source.Type == "Variable")
                {
                    DataType sourceDataType = DataTypeHelper.GetDataType(source.DataType);
                    if (!sourceDataType.IsUserDefined)
                    {
                        //Source is type based.
                        if (DataTypeHelper.CanMapTo(bindingItem.DataType, sourceDataType.Name))
                        {
                            sources.Add(new MappingItem() { Name = "Item", DataType = sourceDataType.Name, Value = "{Item}" });
                        }
                    }
                    else
                    {
                        //Source is user defined.
                        foreach (PropertyDescriptorInfo property in ObjectContext.Get<WebServiceInfo>().CustomDataTypes.Where(t => t.Name == sourceDataType.Name).FirstOrDefault().PropertyDescriptors)
                        {
                            if (DataTypeHelper.CanMapTo(bindingItem.DataType, property.DataType))
                            {
                                sources.Add(new MappingItem() { Name = property.Name, DataType = property.DataType, Value = "${{Property:{0}}}".ReplaceWith(property.Name) });
                            }
                        }
                    }
                }
                else if (source.Type.StartsWith("Function:"))
                {
                    //Function.
                    FunctionActivityInfo function = ObjectContext.Get<FunctionActivityInfo>();

                    // The part after "Function:" picks which function collection to search, and
                    // the source name selects the entry whose fields are offered.
                    string[] sourceParts = source.Type.Split(":".ToCharArray());
                    string functionItemType = sourceParts[1];
                    FieldInfoCollection sourceFields = null;
                    if (functionItemType == "Export")
                    {
                        sourceFields = function.Exports[source.Name].Fields;
                    }
                    else if (functionItemType == "Import")
                    {
                        sourceFields = function.Imports[source.Name].Fields;
                    }
                    else if (functionItemType == "Changing")
                    {
                        sourceFields = function.Changings[source.Name].Fields;
                    }
                    else if (functionItemType == "Table")
                    {
                        sourceFields = function.Tables[source.Name].Fields;
                    }

                    // Only fields whose type can map to the setter's type are turned into source
                    // items.
                    foreach (MappingItem item in MappingItemHelper.GetItemCollectionForFields(sourceFields.Where(i => DataTypeHelper.CanMapTo(bindingItem.DataType, i.DataType)), false))
                    {
                        sources.Add(item);
                    }
                }
                else if (source.Type == "Table")
                {
                    //Table.
                    TableActivityInfo table = ObjectContext.Get<TableActivityInfo>();
                    // Table sources offer the compatible fields of the table activity in the
                    // context.
                    foreach (MappingItem item in MappingItemHelper.GetItemCollectionForFields(table.Fields.Where(i => DataTypeHelper.CanMapTo(bindingItem.DataType, i.DataType)), false))
                    {
                        sources.Add(item);
                    }
                }
                // A leading blank entry lets the user choose no source, and the combo box is
                // enabled only when at least one compatible source exists.
                if (sources.Count > 0)
                {
                    sources.Insert(0, new MappingItem() { Name = string.Empty });
                    bindingItem.SourcesComboBoxEnabled = true;
                }
            }

            return bindingItem;
        }
    }
}
