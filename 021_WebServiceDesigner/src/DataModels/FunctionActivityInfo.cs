/*
 * Models a designer activity that calls a remote function. It holds the function name, four
 * parameter groups and the mappings between those parameters and the operation's parameters and
 * variables, and it round-trips all of this through XML. Change tracking combines the activity's
 * own flag with each collection's flag, and SetUnchanged resets them together. GenerateSourceCodes
 * emits client code in a fixed order: create the function, declare locals for the parameters that
 * input expressions read, write the inputs, call Execute, declare locals for the parameters that
 * output expressions read, then write the outputs. Pieces of code are built in separate SourceCode
 * buffers and spliced together with MergeSourceCodeParts, so declarations come before their uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using WebServiceDesigner.Activities;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.DataModels
{
    /// <summary>
    /// Designer activity that executes a named function. The parameter collections describe the
    /// function's signature, and Mappings say what flows in before the call and what flows out
    /// after it.
    /// </summary>
    [ActivityVisualElement("FunctionActivity")]
    [DebuggerDisplay("Name = {Name}")]
    internal class FunctionActivityInfo : ActivityInfo
    {
        #region Private Fields

        /// <summary>
        /// Backing fields; each is written only through SetProperty in its matching property
        /// setter.
        /// </summary>
        private string _name;
        private FunctionExportInfoCollection _exports;
        private FunctionImportInfoCollection _imports;
        private FunctionChangingInfoCollection _changings;
        private FunctionTableInfoCollection _tables;
        private MappingInfoCollection _mappings;

        #endregion

        #region Public Properties

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name); }
        }

        public FunctionExportInfoCollection Exports
        {
            get { return _exports; }
            set { SetProperty(value, ref _exports, true); }
        }

        public FunctionImportInfoCollection Imports
        {
            get { return _imports; }
            set { SetProperty(value, ref _imports, true); }
        }

        public FunctionChangingInfoCollection Changings
        {
            get { return _changings; }
            set { SetProperty(value, ref _changings, true); }
        }

        public FunctionTableInfoCollection Tables
        {
            get { return _tables; }
            set { SetProperty(value, ref _tables, true); }
        }

        public MappingInfoCollection Mappings
        {
            get { return _mappings; }
            set { SetProperty(value, ref _mappings, true); }
        }

        /// <summary>
        /// True when at least one mapping exists, and false for both a null and an empty
        /// collection.
        /// </summary>
        public bool HasMappings
        {
            get { return Mappings != null && Mappings.Count > 0; }
        }

        public override bool HasChanges
        {
            get
            {
                // The activity's own flag wins. Only when it is clear are the child collections
                // asked, in order, stopping at the first that reports a change; a null collection
                // counts as unchanged.
                if (base.HasChanges == false)
                {
                    if (Exports != null && Exports.HasChanges) return true;
                    if (Imports != null && Imports.HasChanges) return true;
                    if (Changings != null && Changings.HasChanges) return true;
                    if (Tables != null && Tables.HasChanges) return true;
                    if (Mappings != null && Mappings.HasChanges) return true;

                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        #endregion

        #region Constructors

        public FunctionActivityInfo()
            : base("Function", "EXECUTE FUNCTION")
        {
            // Every collection starts empty rather than null. SetUnchanged, CloneInternal, the XML
            // loader and GenerateSourceCodes rely on this, because they call into the collections
            // without null checks.
            Exports = new FunctionExportInfoCollection();
            Imports = new FunctionImportInfoCollection();
            Changings = new FunctionChangingInfoCollection();
            Tables = new FunctionTableInfoCollection();

            Mappings = new MappingInfoCollection();

            // The assignments above went through SetProperty, so resetting here makes a new
            // activity start out with no pending changes.
            SetUnchanged();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clears the change state of all five collections and of the activity itself. Each
        /// collection is dereferenced directly, so none may be null when this runs.
        /// </summary>
        public override void SetUnchanged()
        {
            Exports.SetUnchanged();
            Imports.SetUnchanged();
            Changings.SetUnchanged();
            Tables.SetUnchanged();
            Mappings.SetUnchanged();
            HasChangesInternal = false;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The target must be a FunctionActivityInfo; any other type makes the as-cast null and the
        /// first assignment throw. Each collection on the target is replaced by the result of this
        /// activity's Clone call, so the target's constructor-made collections are dropped.
        /// </summary>
        protected override void CloneInternal(ActivityInfo activity)
        {
            (activity as FunctionActivityInfo).Name = Name;
            (activity as FunctionActivityInfo).Exports = Exports.Clone() as FunctionExportInfoCollection;
            (activity as FunctionActivityInfo).Imports = Imports.Clone() as FunctionImportInfoCollection;
            (activity as FunctionActivityInfo).Changings = Changings.Clone() as FunctionChangingInfoCollection;
            (activity as FunctionActivityInfo).Tables = Tables.Clone() as FunctionTableInfoCollection;
            (activity as FunctionActivityInfo).Mappings = Mappings.Clone() as MappingInfoCollection;
        }

        protected override void ValidateInternal(ValidationInfoCollection messages)
        {
            // The enclosing operation is read from ObjectContext only to name it in the error
            // text, so it must be available there before validation runs.
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();

            if (Name.IsNullOrWhiteSpace()) messages.AddError("Function name must be defined for operation '{0}'.", operation.Name);

            // Each collection appends its own messages, so validation gathers every problem
            // instead of stopping at the first one.
            if (Exports != null) Exports.Validate(messages);
            if (Imports != null) Imports.Validate(messages);
            if (Changings != null) Changings.Validate(messages);
            if (Tables != null) Tables.Validate(messages);
            if (Mappings != null) Mappings.Validate(messages);
        }

        protected override void ToXmlInternal(XmlTextWriter writer)
        {
            writer.WriteStartElement("Function");
            writer.WriteAttributeString("Name", Name);

            // Null or empty collections are left out entirely, so an activity with no parameters
            // serializes as a bare Function element carrying only its Name attribute.
            if (Exports != null && Exports.Count > 0) Exports.ToXml(writer);
            if (Imports != null && Imports.Count > 0) Imports.ToXml(writer);
            if (Changings != null && Changings.Count > 0) Changings.ToXml(writer);
            if (Tables != null && Tables.Count > 0) Tables.ToXml(writer);
            if (Mappings != null && Mappings.Count > 0) Mappings.ToXml(writer);

            writer.WriteEndElement();
        }

        protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
        {
            FunctionActivityInfo functionActivity = activity as FunctionActivityInfo;
            // Expects a Function child under node. If it is absent, functionNode is null and the
            // attribute read below throws.
            XmlNode functionNode = node.SelectSingleNode("Function");

            functionActivity.Name = XmlHelper.GetXmlAttributeValue(functionNode, "Name");

            // Each group is read through a relative path such as Exports/Export, and a missing
            // group yields no items. Parsed items are appended without clearing, so loading into
            // an activity that already holds items adds to them.
            foreach (XmlNode exportNode in functionNode.SelectNodes("Exports/Export"))
            {
                FunctionExportInfo export = FunctionExportInfo.CreateFromXml(exportNode);
                functionActivity.Exports.Add(export);
            }

            foreach (XmlNode importNode in functionNode.SelectNodes("Imports/Import"))
            {
                FunctionImportInfo import = FunctionImportInfo.CreateFromXml(importNode);
                functionActivity.Imports.Add(import);
            }

            foreach (XmlNode changingNode in functionNode.SelectNodes("Changings/Changing"))
            {
                FunctionChangingInfo changing = FunctionChangingInfo.CreateFromXml(changingNode);
                functionActivity.Changings.Add(changing);
            }

            foreach (XmlNode tableNode in functionNode.SelectNodes("Tables/Table"))
            {
                FunctionTableInfo table = FunctionTableInfo.CreateFromXml(tableNode);
                functionActivity.Tables.Add(table);
            }

            foreach (XmlNode mappingNode in functionNode.SelectNodes("Mappings/Mapping"))
            {
                MappingInfo mapping = MappingInfo.CreateFromXml(mappingNode);
                functionActivity.Mappings.Add(mapping);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reports whether the expression object identified by value is referenced anywhere in the
        /// mappings: as the target of an output mapping, or inside a mapping value, a mapping
        /// setter or a row setter.
        /// </summary>
        public override bool IsExpressionObjectUsed(string value)
        {
            // value is resolved against operation parameters and variables to get the name that
            // output mappings store, because output targets are matched by name rather than by
            // expression text.
            MappingItem mappingItem = MappingItemHelper.GetItemCollectionForParametersAndVariables().GetByValue(value);
            string name = mappingItem == null ? string.Empty : mappingItem.Name;

            foreach (MappingInfo mapping in Mappings)
            {
                // An output mapping writes into the variable named by mapping.Name, so it counts
                // as a use even though no expression mentions that variable.
                if (mapping.Direction == MappingDirections.Output && mapping.Name == name) return true;
                if (!mapping.Value.IsNullOrWhiteSpace() && ExpressionHelper.IsExpressionObjectUsed(mapping.Value, value)) return true;

                if (mapping.Setters != null && mapping.Setters.Count > 0)
                {
                    foreach (MappingSetterInfo setter in mapping.Setters)
                    {
                        if (!setter.Value.IsNullOrWhiteSpace() && ExpressionHelper.IsExpressionObjectUsed(setter.Value, value)) return true;
                    }
                }

                // Row setters are scanned too, which covers table mappings filled row by row.
                if (mapping.Rows != null && mapping.Rows.Count > 0)
                {
                    foreach (MappingRowInfo row in mapping.Rows)
                    {
                        foreach (MappingSetterInfo setter in row.Setters)
                        {
                            if (!setter.Value.IsNullOrWhiteSpace() && ExpressionHelper.IsExpressionObjectUsed(setter.Value, value)) return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scans only the setters attached directly to each mapping. Mapping values and row setters
        /// are not examined here, unlike in IsExpressionObjectUsed.
        /// </summary>
        public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
        {
            foreach (MappingInfo mapping in Mappings)
            {
                if (mapping.Setters != null && mapping.Setters.Count > 0)
                {
                    foreach (MappingSetterInfo setter in mapping.Setters)
                    {
                        if (!setter.Value.IsNullOrWhiteSpace() && ExpressionHelper.IsExpressionObjectUsed(setter.Value, value)) return true;
                    }
                }
            }

            return false;
        }

        public override void GenerateSourceCodes(SourceCode sourceCode)
        {
            // Puts this activity into ObjectContext before any of the helpers below run.
            ObjectContext.Set(this);

            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();

            // The unique name is both the generated variable for the function object and the
            // prefix of every local derived from it. With a name F, a parameter local is F_
            // followed by the parameter's identifier.
            string name = ObjectContext.Get<UniqueNameCollection>().GetUniqueName("func");

            sourceCode.AppendLineWithIndent("var {0} = client.CreateFunction(\"{1}\");", name, Name);
            sourceCode.AppendLine();

            // Records index variables already declared by output loops, so a second loop over the
            // same function table reassigns them instead of declaring them again.
            List<string> names = new List<string>();
            // Holds operation parameters, variables and this function's parameters; it resolves
            // mapping names and the references inside expressions.
            MappingItemCollection mappingItems = MappingItemHelper.GetItemCollectionForParametersAndVariablesAndFunctionParameters(this);
            // Collects the function-parameter items that input code reads. GenerateAssignments
            // later declares a local for each of them, ahead of the input code.
            MappingItemCollection mappingItemsUsed = new MappingItemCollection();
            List<MappingInfo> inputMappings = Mappings.Input.ToList();
            // Shared by both GenerateAssignments calls to record the locals already declared. The
            // pass after Execute therefore reassigns a parameter that was read before the call
            // instead of redeclaring it.
            MappingItemCollection contextExpressionObjectsUsed = new MappingItemCollection();
            // Input code goes into a separate buffer because the declarations it needs are only
            // known once every mapping has been parsed.
            SourceCode assignments = sourceCode.CreateEmptyCopy();

            #region Assignments Input

            if (inputMappings.Count > 0)
            {
                foreach (MappingInfo mapping in inputMappings)
                {
                    // The mapping target is looked up by name. Adding it to mappingItemsUsed gives
                    // the function parameter a declared local ahead of the assignments.
                    MappingItem mappingItem = mappingItems[mapping.Name];
                    DataType dataType = DataTypeHelper.GetDataType(mapping.DataType);

                    mappingItemsUsed.AddIfNameNotExists(mappingItem);

                    // Scalar input: the value expression is translated to C# and stored in the
                    // parameter local. That local is then written to ParamValue in whichever
                    // collection (Exports, Imports, Changings or Tables) defines the name; a null
                    // value is parsed as an empty string.
                    if (DataTypeHelper.IsBaseDataType(mapping.DataType))
                    {
                        string value = ExpressionHelper.ParseValue(mapping.Value ?? string.Empty, mappingItems, mappingItemsUsed, name);
                        // With function variable F and an import X, this emits F_X = <expr>;
                        // followed by F.Imports["X"].ParamValue = F_X;.
                        string nameAsParameter = "{0}_{1}".ReplaceWith(name, mapping.NameAsIdentifier);
                        assignments.AppendLineWithIndent("{0} = {1};", nameAsParameter, value);
                        assignments.AppendLineWithIndent("{0}.{1}[\"{2}\"].ParamValue = {3};", name, GetParameterType(mapping), mapping.Name, nameAsParameter);
                    }
                    else if (mapping.Value.IsNullOrWhiteSpace())
                    {
                        // Structure or table input with no source value is filled field by field
                        // from setters. Setter expressions may reference the parameter's own
                        // fields, so those fields join the expression context; properties stay
                        // empty because there is no source object.
                        string nameAsObject = "{0}_{1}".ReplaceWith(name, mappingItem.NameAsIdentifier);
                        FieldInfoCollection fields = GetFields(mappingItem);
                        PropertyDescriptorInfoCollection properties = new PropertyDescriptorInfoCollection();
                        MappingItemCollection mappingItemsContext = GetContextExpressionObjects(mappingItems, fields, properties, false);
                        MappingItemCollection mappingItemsContextUsed = new MappingItemCollection();

                        // Field locals that setters read go into fieldsCreated and the setter
                        // assignments into fieldsAssigned. Merging them in that order puts each
                        // local before the lines that use it.
                        if (mapping.DataType == "Structure")
                        {
                            SourceCode fieldsCreated = assignments.CreateEmptyCopy();
                            SourceCode fieldsAssigned = assignments.CreateEmptyCopy();

                            foreach (MappingSetterInfo setter in mapping.Setters)
                            {
                                string setterValue = ExpressionHelper.ParseValue(setter.Value, mappingItemsContext, mappingItemsContextUsed, name, nameAsObject);
                                fieldsAssigned.AppendLineWithIndent("{0}[\"{1}\"] = {2};", nameAsObject, setter.Name, setterValue);
                            }

                            // itemName and sourceName are both the structure local, so context
                            // fields take their column metadata and their values from the
                            // structure itself.
                            GenerateContextFields(mappingItemsContext, mappingItemsContextUsed, mappingItemsUsed, fieldsCreated, nameAsObject, nameAsObject);
                            MergeSourceCodeParts(assignments, fieldsCreated, fieldsAssigned);
                        }
                        else if (mapping.DataType == "Table")
                        {
                            // Each row gets its own local numbered from 1, such as F_X_Row1 and
                            // then F_X_Row2, because rowIndex is pre-incremented.
                            int rowIndex = 0;
                            foreach (MappingRowInfo row in mapping.Rows)
                            {
                                string nameAsRow = "{0}_Row{1}".ReplaceWith(nameAsObject, ++rowIndex);
                                SourceCode fieldsCreated = assignments.CreateEmptyCopy();
                                SourceCode fieldsAssigned = assignments.CreateEmptyCopy();

                                assignments.AppendLine();
                                assignments.AppendLineWithIndent("var {0} = {1}.AddRow();", nameAsRow, nameAsObject);

                                foreach (MappingSetterInfo setter in row.Setters)
                                {
                                    string rowValue = ExpressionHelper.ParseValue(setter.Value, mappingItemsContext, mappingItemsContextUsed, name, nameAsRow);
                                    fieldsAssigned.AppendLineWithIndent("{0}[\"{1}\"] = {2};", nameAsRow, setter.Name, rowValue);
                                }

                                GenerateContextFields(mappingItemsContext, mappingItemsContextUsed, mappingItemsUsed, fieldsCreated, nameAsRow, nameAsRow);
                                MergeSourceCodeParts(assignments, fieldsCreated, fieldsAssigned);

                                // Context field locals are prefixed with the row name, so the used
                                // set is reset for each row to make every row declare its own
                                // locals.
                                mappingItemsContextUsed.Clear();
                            }
                        }
                    }
                    else if (mapping.DataType == "Structure")
                    {
                        // Structure input copied from a variable of a custom data type. Setters
                        // may reference both the parameter's fields and the source type's
                        // properties.
                        string nameAsObject = "{0}_{1}".ReplaceWith(name, mappingItem.NameAsIdentifier);
                        // mapping.Value must resolve to a mapping item here. A value that matches
                        // none leaves valueMappingItem null, and the next line throws.
                        MappingItem valueMappingItem = mappingItems.GetByValue(mapping.Value);
                        string valueName = valueMappingItem.NameAsIdentifier;

                        FieldInfoCollection fields = GetFields(mappingItem);
                        PropertyDescriptorInfoCollection properties = GetProperties(DataTypeHelper.GetDataType(valueMappingItem.DataType));
                        MappingItemCollection mappingItemsContext = GetContextExpressionObjects(mappingItems, fields, properties, false);
                        MappingItemCollection mappingItemsContextUsed = new MappingItemCollection();

                        SourceCode fieldsCreated = assignments.CreateEmptyCopy();
                        SourceCode fieldsAssigned = assignments.CreateEmptyCopy();

                        // Only the setter assignments are placed under the null check on the
                        // source variable. The context field locals go into fieldsCreated, so
                        // after merging they appear before that check.
                        using (fieldsAssigned.AppendLineWithIndent("if({0} != null)", valueName).AppendBracketOpen())
                        {
                            foreach (MappingSetterInfo setter in mapping.Setters)
                            {
                                string setterValue = ExpressionHelper.ParseValue(setter.Value, mappingItemsContext, mappingItemsContextUsed, name, nameAsObject, valueName);
                                fieldsAssigned.AppendLineWithIndent("{0}[\"{1}\"] = {2};", nameAsObject, setter.Name, setterValue);
                            }

                            GenerateContextFields(mappingItemsContext, mappingItemsContextUsed, mappingItemsUsed, fieldsCreated, nameAsObject, nameAsObject);
                        }

                        MergeSourceCodeParts(assignments, fieldsCreated, fieldsAssigned);
                    }
                    else if (mapping.DataType == "Table")
                    {
                        // Table input filled from a collection variable: the generated code loops
                        // over the collection and adds one row per element.
                        string nameAsObject = "{0}_{1}".ReplaceWith(name, mappingItem.NameAsIdentifier);
                        MappingItem valueMappingItem = mappingItems.GetByValue(mapping.Value);
                        string valueName = valueMappingItem.NameAsIdentifier;
                        string namePrefix = "{0}_{1}".ReplaceWith(name, valueName);
                        string nameAsItem = "{0}_Item".ReplaceWith(namePrefix);

                        FieldInfoCollection fields = GetFields(mappingItem);
                        PropertyDescriptorInfoCollection properties = GetProperties(DataTypeHelper.GetDataType(valueMappingItem.DataType));
                        // Passing true makes the loop items available to setter expressions in
                        // addition to fields and properties.
                        MappingItemCollection mappingItemsContext = GetContextExpressionObjects(mappingItems, fields, properties, true);
                        MappingItemCollection mappingItemsContextUsed = new MappingItemCollection();

                        assignments.AppendLine();
                        using (assignments.AppendLineWithIndent("if({0} != null)", valueName).AppendBracketOpen())
                        {
                            // The index and even-index locals are prefixed with F_ plus the source
                            // identifier, so loops over different sources do not clash.
                            string loopIndexVariableName = "{0}_Index".ReplaceWith(namePrefix);
                            string loopIsEvenIndexVariableName = "{0}_IsEvenIndex".ReplaceWith(namePrefix);

                            assignments.AppendLineWithIndent("var {0} = 0;", loopIndexVariableName);
                            assignments.AppendLineWithIndent("var {0} = true;", loopIsEvenIndexVariableName);

                            assignments.AppendLine();

                            using (assignments.AppendLineWithIndent("foreach(var {0} in {1})", nameAsItem, valueName).AppendBracketOpen())
                            {
                                // Each iteration declares a local with the fixed name row; in this
                                // branch the setters and context field reads all target it.
                                assignments.AppendLineWithIndent("var row = {0}.AddRow();", nameAsObject);
                                assignments.AppendLine();

                                SourceCode fieldsCreated = assignments.CreateEmptyCopy();
                                SourceCode fieldsAssigned = assignments.CreateEmptyCopy();

                                foreach (MappingSetterInfo setter in mapping.Setters)
                                {
                                    string setterValue = ExpressionHelper.ParseValue(setter.Value, mappingItemsContext, mappingItemsContextUsed, name, nameAsObject, nameAsItem, namePrefix);
                                    fieldsAssigned.AppendLineWithIndent("row[\"{0}\"] = {1};", setter.Name, setterValue);
                                }

                                // itemName is the table local, so Length and Decimals metadata
                                // come from its Columns, while field values are read from the
                                // current row.
                                GenerateContextFields(mappingItemsContext, mappingItemsContextUsed, mappingItemsUsed, fieldsCreated, nameAsObject, "row");
                                MergeSourceCodeParts(assignments, fieldsCreated, fieldsAssigned);

                                assignments.AppendLine();
                                // After each element the index advances and the even flag is
                                // recomputed. The first element sees index 0 with even true, and
                                // the second sees index 1 with even false.
                                assignments.AppendLineWithIndent("{0}++;", loopIndexVariableName);
                                assignments.AppendLineWithIndent("{0} = (({1} % 2) == 0);", loopIsEvenIndexVariableName, loopIndexVariableName);
                            }
                        }
                    }
                }
            }

            #endregion

            #region Assignments Output

            // Output mappings are built in their own buffer, placed after Execute, with their own
            // used-items set. Only parameters read after the call are declared there.
            List<MappingInfo> outputMappings = Mappings.Output.ToList();
            MappingItemCollection outputMappingItemsUsed = new MappingItemCollection();
            SourceCode assignmentsOut = sourceCode.CreateEmptyCopy();

            if (outputMappings.Count > 0)
            {
                foreach (MappingInfo mapping in outputMappings)
                {
                    assignmentsOut.AppendLine();

                    DataType dataType = DataTypeHelper.GetDataType(mapping.DataType);

                    // Scalars, and custom-type targets without setters, become a direct assignment
                    // of the translated expression to the target variable.
                    if (DataTypeHelper.IsBaseDataType(mapping.DataType) || (dataType.IsUserDefined && mapping.Setters.Count == 0))
                    {
                        string value = ExpressionHelper.ParseValue(mapping.Value ?? string.Empty, mappingItems, outputMappingItemsUsed, name);
                        assignmentsOut.AppendLineWithIndent("{0} = {1};", mapping.NameAsIdentifier, value);
                    }
                    else
                    {
                        // Otherwise the source must be a function parameter. When mapping.Value
                        // resolves to nothing, or to an item of another kind, no code is emitted
                        // for this mapping.
                        MappingItem valueMappingItem = mappingItems.GetByValue(mapping.Value);

                        if (valueMappingItem != null && valueMappingItem.Type.StartsWith("Function:"))
                        {
                            outputMappingItemsUsed.AddIfNameNotExists(valueMappingItem);

                            // Collection target: a new list is created and filled with one element
                            // per row of the function table local.
                            if (dataType.IsCollection)
                            {
                                assignmentsOut.AppendLineWithIndent("{0} = new {1}();", mapping.NameAsIdentifier, dataType.CSharpTypeName);
                                assignmentsOut.AppendLine();

                                string nameAsList = "{0}_{1}".ReplaceWith(name, valueMappingItem.NameAsIdentifier);
                                // The element local uses the type name for custom element types,
                                // and otherwise Item_OfType_ plus the type name with spaces turned
                                // into underscores.
                                string nameOfItem = "{0}_{1}".ReplaceWith(nameAsList, dataType.IsUserDefined ? dataType.Name : "Item_OfType_" + dataType.Name.Replace(" ", "_"));
                                string indexName = "{0}_Index".ReplaceWith(nameAsList);
                                string isEvenIndexName = "{0}_IsEvenIndex".ReplaceWith(nameAsList);

                                // Two output mappings that read the same table produce the same
                                // index name. The first declares it with var, and later ones only
                                // reset it to 0; the even flag follows the same rule.
                                if (names.Contains(indexName))
                                {
                                    assignmentsOut.AppendLineWithIndent("{0} = 0;", indexName);
                                }
                                else
                                {
                                    assignmentsOut.AppendLineWithIndent("var {0} = 0;", indexName);
                                    names.Add(indexName);
                                }

                                if (names.Contains(isEvenIndexName))
                                {
                                    assignmentsOut.AppendLineWithIndent("{0} = true;", isEvenIndexName);
                                }
                                else
                                {
                                    assignmentsOut.AppendLineWithIndent("var {0} = true;", isEvenIndexName);
                                    names.Add(isEvenIndexName);
                                }

                                assignmentsOut.AppendLine();

                                using (assignmentsOut.AppendLineWithIndent("foreach(ERPStructure row in {0}.Rows)", nameAsList).AppendBracketOpen())
                                {
                                    // A custom element type gets a new instance whose properties
                                    // are set by the setters. Any other element type gets a local
                                    // initialised to that type's default value.
                                    if (dataType.IsUserDefined)
                                    {
                                        assignmentsOut.AppendLineWithIndent("var {0} = new {1}();", nameOfItem, dataType.Name);
                                        assignmentsOut.AppendLine();
                                    }
                                    else
                                    {
                                        DataType dataTypeOfItem = DataTypeHelper.GetDataType(dataType.Name);
                                        assignmentsOut.AppendLineWithIndent("{0} {1} = {2};", dataTypeOfItem.CSharpTypeName, nameOfItem, dataTypeOfItem.CSharpDefaultValue);
                                        assignmentsOut.AppendLine();
                                    }

                                    FieldInfoCollection fields = GetFields(valueMappingItem);
                                    PropertyDescriptorInfoCollection properties = GetProperties(dataType);
                                    MappingItemCollection mappingItemsContext = GetContextExpressionObjects(mappingItems, fields, properties, dataType.IsCollection);
                                    MappingItemCollection mappingItemsContextUsed = new MappingItemCollection();

                                    SourceCode fieldsCreated = assignmentsOut.CreateEmptyCopy();
                                    SourceCode fieldsAssigned = assignmentsOut.CreateEmptyCopy();

                                    foreach (MappingSetterInfo setter in mapping.Setters)
                                    {
                                        string setterValue = ExpressionHelper.ParseValue(setter.Value, mappingItemsContext, mappingItemsContextUsed, name, nameAsList, nameOfItem, nameAsList);

                                        if (dataType.IsUserDefined)
                                        {
                                            fieldsAssigned.AppendLineWithIndent("{0}.{1} = {2};", nameOfItem, setter.Name, setterValue);
                                        }
                                        else
                                        {
                                            // For non-custom elements, each setter assigns the
                                            // whole element, so with several setters only the last
                                            // assignment takes effect.
                                            fieldsAssigned.AppendLineWithIndent("{0} = {1};", nameOfItem, setterValue);
                                        }
                                    }

                                    // Function-parameter items referenced in setters are added to
                                    // outputMappingItemsUsed, so the second GenerateAssignments
                                    // pass declares them.
                                    GenerateContextFields(mappingItemsContext, mappingItemsContextUsed, outputMappingItemsUsed, fieldsCreated, nameAsList, "row");
                                    MergeSourceCodeParts(assignmentsOut, fieldsCreated, fieldsAssigned);

                                    assignmentsOut.AppendLineWithIndent("{0}.Add({1});", mapping.NameAsIdentifier, nameOfItem);
                                    assignmentsOut.AppendLine();

                                    // These lines build names from nameAsList directly, giving the
                                    // same names as indexName and isEvenIndexName above.
                                    assignmentsOut.AppendLineWithIndent("{0}_Index++;", nameAsList);
                                    assignmentsOut.AppendLineWithIndent("{0}_IsEvenIndex = (({0}_Index % 2) == 0);", nameAsList);
                                }
                            }
                            else
                            {
                                // Non-collection custom target: a new instance is assigned to the
                                // target variable, and its properties are set from the setters.
                                string nameAsObject = "{0}_{1}".ReplaceWith(name, valueMappingItem.NameAsIdentifier);
                                string tableName = mapping.NameAsIdentifier;

                                assignmentsOut.AppendLineWithIndent("{0} = new {1}();", tableName, dataType.CSharpTypeName);
                                assignmentsOut.AppendLine();

                                FieldInfoCollection fields = GetFields(valueMappingItem);
                                PropertyDescriptorInfoCollection properties = GetProperties(dataType);
                                MappingItemCollection mappingItemsContext = GetContextExpressionObjects(mappingItems, fields, properties, dataType.IsCollection);
                                MappingItemCollection mappingItemsContextUsed = new MappingItemCollection();

                                SourceCode fieldsCreated = assignmentsOut.CreateEmptyCopy();
                                SourceCode fieldsAssigned = assignmentsOut.CreateEmptyCopy();

                                foreach (MappingSetterInfo setter in mapping.Setters)
                                {
                                    string setterValue = ExpressionHelper.ParseValue(setter.Value, mappingItemsContext, mappingItemsContextUsed, name, nameAsObject, tableName);
                                    fieldsAssigned.AppendLineWithIndent("{0}.{1} = {2};", tableName, setter.Name, setterValue);
                                }

                                GenerateContextFields(mappingItemsContext, mappingItemsContextUsed, outputMappingItemsUsed, fieldsCreated, nameAsObject, nameAsObject);
                                MergeSourceCodeParts(assignmentsOut, fieldsCreated, fieldsAssigned);
                            }
                        }
                    }
                }
            }

            #endregion

            // Declares locals for the parameters the input code reads, then appends that input
            // code, so each local exists before it is used.
            GenerateAssignments(sourceCode, name, mappingItems, contextExpressionObjectsUsed, mappingItemsUsed);
            MergeSourceCodeParts(sourceCode, assignments);

            // Execute sits between the input and output parts, so outputs read parameter values
            // only after the call.
            sourceCode.AppendLineWithIndent("{0}.Execute();", name).AppendLine();

            // Shares contextExpressionObjectsUsed with the first pass. A parameter already
            // declared before Execute is reassigned here, which picks up its value after the call.
            GenerateAssignments(sourceCode, name, mappingItems, contextExpressionObjectsUsed, outputMappingItemsUsed);
            MergeSourceCodeParts(sourceCode, assignmentsOut);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Emits one line per used function-parameter item, copying its current value from the
        /// function object into a local named functionName_identifier. Items whose type does not
        /// start with Function: are skipped.
        /// </summary>
        private void GenerateAssignments(SourceCode sourceCode, string functionName, MappingItemCollection items, MappingItemCollection itemsCreated, MappingItemCollection itemsUsed)
        {
            foreach (MappingItem mappingItem in itemsUsed)
            {
                if (mappingItem.Type.StartsWith("Function:"))
                {
                    PackageInfo package = ObjectContext.Get<PackageInfo>();

                    string createData = string.Empty;
                    string nameAsObject = "{0}_{1}".ReplaceWith(functionName, mappingItem.NameAsIdentifier);

                    // itemsCreated tracks what has been declared. The first time an item appears
                    // it gets var and is recorded; later calls emit a plain reassignment.
                    if (itemsCreated[mappingItem.Name] == null)
                    {
                        createData = "var ";
                        itemsCreated.Add(mappingItem);
                    }

                    // Items whose type ends in :Table are read from Tables and cast to ERPTable.
                    if (mappingItem.Type.EndsWith(":Table"))
                    {
                        sourceCode.AppendLineWithIndent("{0}{1} = (ERPTable){2}.Tables[\"{3}\"];", createData, nameAsObject, functionName, mappingItem.Name);
                    }
                    else
                    {
                        // The collection name is the second segment of the type plus s:
                        // Function:Import gives Imports, and Function:Changing gives Changings.
                        string collectionName = mappingItem.Type.Split(":".ToCharArray())[1] + "s";

                        if (mappingItem.DataType == "Structure")
                        {
                            sourceCode.AppendLineWithIndent("{0}{1} = {2}.{3}[\"{4}\"].ToStructure();", createData, nameAsObject, functionName, collectionName, mappingItem.Name);
                        }
                        else if (mappingItem.DataType == "Table")
                        {
                            sourceCode.AppendLineWithIndent("{0}{1} = {2}.{3}[\"{4}\"].ToTable();", createData, nameAsObject, functionName, collectionName, mappingItem.Name);
                        }
                        else
                        {
                            DataType dataType = DataTypeHelper.GetDataType(mappingItem.DataType);

                            // Pseudo-items ending in .Length or .Decimals read metadata of the
                            // underlying field rather than its value; the suffix is stripped to
                            // get the field name.
                            if (mappingItem.Name.EndsWith(".Length"))
                            {
                                string fieldName = mappingItem.Name.Replace(".Length", string.Empty);
                                MappingItem fieldItem = items[fieldName];
                                // In a Unicode package a String field's length is divided by two,
                                // so a reported Length of 20 becomes 10. Other types are left as
                                // they are.
                                string lengthDivision = package.UnicodeSystem && fieldItem.DataType == "String" ? " / 2" : string.Empty;

                                sourceCode.AppendLineWithIndent("{0}{1} = {2}.{3}[\"{4}\"].Length{5};", createData, nameAsObject, functionName, collectionName, fieldName, lengthDivision);
                            }
                            else if (mappingItem.Name.EndsWith(".Decimals"))
                            {
                                string fieldName = mappingItem.Name.Replace(".Decimals", string.Empty);
                                sourceCode.AppendLineWithIndent("{0}{1} = {2}.{3}[\"{4}\"].Decimals;", createData, nameAsObject, functionName, collectionName, fieldName);
                            }
                            else
                            {
                                sourceCode.AppendLineWithIndent("{0}{1} = ({2}){3}.{4}[\"{5}\"].ParamValue;", createData, nameAsObject, dataType.CSharpTypeName, functionName, collectionName, mappingItem.Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name of the collection that holds a parameter with the mapping's name, or an
        /// empty string when none does. If a name appears in several collections, the earlier one
        /// in the checks below wins.
        /// </summary>
        private string GetParameterType(MappingInfo mapping)
        {
            string parameterType = string.Empty;

            // The lambda sets parameterType before each comparison, and Any stops at the first
            // match. For an import X, the Exports pass leaves Exports in the variable but returns
            // false; the Imports pass then matches and Imports is returned.
            if (Exports.Any(i => { parameterType = "Exports"; return i.Name == mapping.Name; })) return parameterType;
            if (Imports.Any(i => { parameterType = "Imports"; return i.Name == mapping.Name; })) return parameterType;
            if (Changings.Any(i => { parameterType = "Changings"; return i.Name == mapping.Name; })) return parameterType;
            if (Tables.Any(i => { parameterType = "Tables"; return i.Name == mapping.Name; })) return parameterType;

            return string.Empty;
        }

        /// <summary>
        /// Maps a function-parameter item to its declared fields by looking its name up in the
        /// collection that its type names. Any other item type throws InvalidOperationException.
        /// </summary>
        private FieldInfoCollection GetFields(MappingItem item)
        {
            switch (item.Type)
            {
                case "Function:Export": return Exports[item.Name].Fields;
                case "Function:Import": return Imports[item.Name].Fields;
                case "Function:Changing": return Changings[item.Name].Fields;
                case "Function:Table": return Tables[item.Name].Fields;
                default: throw new InvalidOperationException("Item type '{0}' is not valid.".ReplaceWith(item.Type));
            }
        }

        /// <summary>
        /// Custom data types supply their property descriptors from the WebServiceInfo held in
        /// ObjectContext, while built-in types supply none.
        /// </summary>
        private PropertyDescriptorInfoCollection GetProperties(DataType dataType)
        {
            if (dataType.IsUserDefined)
            {
                return ObjectContext.Get<WebServiceInfo>().CustomDataTypes[dataType.Name].PropertyDescriptors;
            }

            return new PropertyDescriptorInfoCollection();
        }

        /// <summary>
        /// Builds the expression context for setters: the main items plus the parameter's fields
        /// and the type's properties. The loop items are added as well when the code runs inside a
        /// generated foreach.
        /// </summary>
        private MappingItemCollection GetContextExpressionObjects(MappingItemCollection mainExpressionObjects, IEnumerable<FieldInfo> fields, IEnumerable<PropertyDescriptorInfo> properties, bool addLoopVariables)
        {
            if (addLoopVariables)
            {
                return new MappingItemCollection(mainExpressionObjects
                    .Union(MappingItemHelper.GetItemCollectionForFields(fields, true))
                    .Union(MappingItemHelper.GetItemCollectionForPropertyDescriptors(properties)
                    .Union(MappingItemHelper.GetItemCollectionForLoop())));
            }

            return new MappingItemCollection(mainExpressionObjects
                .Union(MappingItemHelper.GetItemCollectionForFields(fields, true))
                .Union(MappingItemHelper.GetItemCollectionForPropertyDescriptors(properties)));
        }

        /// <summary>
        /// Turns the context items that setter expressions actually referenced into local
        /// declarations in sourceCode. itemName prefixes the locals and supplies column metadata,
        /// and sourceName is the object the values are read from. Function-parameter items are
        /// handed to itemsUsed for GenerateAssignments instead; other item types produce nothing.
        /// </summary>
        private void GenerateContextFields(MappingItemCollection contextExpressionObjects, MappingItemCollection contextExpressionObjectsUsed, MappingItemCollection itemsUsed, SourceCode sourceCode, string itemName, string sourceName)
        {
            PackageInfo package = ObjectContext.Get<PackageInfo>();

            foreach (MappingItem mappingItem in contextExpressionObjectsUsed)
            {
                if (mappingItem.Type == "Field")
                {
                    string nameAsParameter = "{0}_{1}".ReplaceWith(itemName, mappingItem.NameAsIdentifier);

                    if (mappingItem.Name.EndsWith(".Length"))
                    {
                        string fieldName = mappingItem.Name.Replace(".Length", string.Empty);
                        MappingItem fieldItem = contextExpressionObjects[fieldName];
                        // fieldItem is looked up in the context collection, and a String field in
                        // a Unicode package has its length halved, as in GenerateAssignments.
                        string lengthDivision = package.UnicodeSystem && fieldItem.DataType == "String" ? " / 2" : string.Empty;

                        sourceCode.AppendLineWithIndent("var {0} = {1}.Columns[\"{2}\"].Length{3};", nameAsParameter, itemName, fieldName, lengthDivision);
                    }
                    else if (mappingItem.Name.EndsWith(".Decimals"))
                    {
                        string fieldName = mappingItem.Name.Replace(".Decimals", string.Empty);
                        sourceCode.AppendLineWithIndent("var {0} = {1}.Columns[\"{2}\"].Decimals;", nameAsParameter, itemName, fieldName);
                    }
                    else
                    {
                        DataType dataType = DataTypeHelper.GetDataType(mappingItem.DataType);
                        // Plain field values are read by name from sourceName and cast to the
                        // field's C# type.
                        sourceCode.AppendLineWithIndent("var {0} = ({1}){2}[\"{3}\"];", nameAsParameter, dataType.CSharpTypeName, sourceName, mappingItem.Name);
                    }
                }
                else if (mappingItem.Type.StartsWith("Function:"))
                {
                    itemsUsed.AddIfNameNotExists(mappingItem);
                }
            }
        }

        /// <summary>
        /// Appends one or two parts to sourceCode and normalises the spacing around them. Trailing
        /// blank lines of the target and leading blank lines of each part are trimmed, then a
        /// single AppendLine separates the pieces. Callers rely on the argument order to place
        /// fieldsCreated ahead of fieldsAssigned.
        /// </summary>
        private void MergeSourceCodeParts(SourceCode sourceCode, SourceCode sourceCodePart1, SourceCode sourceCodePart2 = null)
        {
            sourceCode.RemoveEmptyLinesAtEnd();
            sourceCode.AppendLine();

            sourceCode.AppendLine(sourceCodePart1.RemoveEmptyLinesAtStart().ToString());
            sourceCode.RemoveEmptyLinesAtEnd();
            sourceCode.AppendLine();

            if (sourceCodePart2 != null)
            {
                sourceCode.AppendLine(sourceCodePart2.RemoveEmptyLinesAtStart().ToString());
                sourceCode.RemoveEmptyLinesAtEnd();
                sourceCode.AppendLine();
            }
        }

        #endregion
    }
}
