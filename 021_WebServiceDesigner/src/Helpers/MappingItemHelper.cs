using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebServiceDesigner.Helpers
{
    /// <summary>
    /// Helper class to assist working with the <c>MappingItem</c> and <c>MappingItemCollection</c> classes.
    /// </summary>
    class MappingItemHelper
    {
        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the <see cref="WebServiceOperationInfo.Parameters">WebServiceOperationInfo.Parameters</see> collection.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParameters()
        {
            // The parameterless overloads read the current operation from ObjectContext, so one
            // must be registered before they are called.
            return GetItemCollectionForParameters(ObjectContext.Get<WebServiceOperationInfo>().Parameters);
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the <see cref="WebServiceOperationInfo.Parameters">WebServiceOperationInfo.Parameters</see> collection with direction <see cref="ParameterDirections.Input">ParameterDirections.Input</see> or <see cref="ParameterDirections.InputOutput">ParameterDirections.InputOutput</see>.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParametersInput()
        {
            return GetItemCollectionForParameters(ObjectContext.Get<WebServiceOperationInfo>().Parameters.Where(i => i.Direction == ParameterDirections.Input || i.Direction == ParameterDirections.InputOutput));
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the <see cref="WebServiceOperationInfo.Parameters">WebServiceOperationInfo.Parameters</see> collection with direction <see cref="ParameterDirections.InputOutput">ParameterDirections.InputOutput</see>, <see cref="ParameterDirections.Output">ParameterDirections.Output</see> or <see cref="ParameterDirections.Return">ParameterDirections.Return</see>.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParametersOutput()
        {
            return GetItemCollectionForParameters(ObjectContext.Get<WebServiceOperationInfo>().Parameters.Where(i => i.Direction == ParameterDirections.InputOutput || i.Direction == ParameterDirections.Output || i.Direction == ParameterDirections.Return));
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of  <see cref="ParameterInfo">ParameterInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParameters(IEnumerable<ParameterInfo> parameters)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            foreach (ParameterInfo param in parameters)
            {
                // The doubled braces in the format string produce literal braces, so a parameter
                // named "Id" yields the value "${Parameter:Id}".
                itemCollection.Add(new MappingItem() { Name = param.Name, DataType = param.DataType, Type = "Parameter", TypeDisplayName = "Parameter ({0})".ReplaceWith(param.Direction), Value = "${{Parameter:{0}}}".ReplaceWith(param.Name) });
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the <see cref="WebServiceOperationInfo.Variables">WebServiceOperationInfo.Variables</see> collection.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForVariables()
        {
            return GetItemCollectionForVariables(ObjectContext.Get<WebServiceOperationInfo>().Variables);
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of <see cref="VariableInfo">VariableInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForVariables(IEnumerable<VariableInfo> variables)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            foreach (VariableInfo variable in variables)
            {
                // Variables get no TypeDisplayName, unlike parameters, so any display that relies
                // on it must cope with an unset value.
                itemCollection.Add(new MappingItem() { Name = variable.Name, DataType = variable.DataType, Type = "Variable", Value = "${{Variable:{0}}}".ReplaceWith(variable.Name) });
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of <see cref="ParameterInfo">ParameterInfo</see> or <see cref="VariableInfo">VariableInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParametersAndVariables()
        {
            // Union removes duplicates by the equality MappingItem defines, so a variable equal to
            // a parameter appears only once; the order stays parameters first, then variables.
            return new MappingItemCollection(GetItemCollectionForParameters().Union(GetItemCollectionForVariables()));
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of <see cref="ParameterInfo">ParameterInfo</see> or <see cref="VariableInfo">VariableInfo</see> objects with direction <see cref="ParameterDirections.Input">ParameterDirections.Input</see> or <see cref="ParameterDirections.InputOutput">ParameterDirections.InputOutput</see>.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParametersAndVariablesInput()
        {
            WebServiceOperationInfo operationInfo = ObjectContext.Get<WebServiceOperationInfo>();

            MappingItemCollection itemCollection = new MappingItemCollection();
            // Only Input and InputOutput parameters are listed here, but every variable is added,
            // because variables can be read on either side.
            foreach (ParameterInfo param in operationInfo.Parameters.Where(i => i.Direction == ParameterDirections.Input || i.Direction == ParameterDirections.InputOutput))
            {
                itemCollection.Add(new MappingItem() { Name = param.Name, DataType = param.DataType, Type = "Parameter", TypeDisplayName = "Parameter ({0})".ReplaceWith(param.Direction), Value = "${{Parameter:{0}}}".ReplaceWith(param.Name) });
            }

            foreach (VariableInfo variable in operationInfo.Variables)
            {
                itemCollection.Add(new MappingItem() { Name = variable.Name, DataType = variable.DataType, Type = "Variable", Value = "${{Variable:{0}}}".ReplaceWith(variable.Name) });
            }

            return itemCollection;
        }


        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of <see cref="ParameterInfo">ParameterInfo</see> or <see cref="VariableInfo">VariableInfo</see> objects with direction <see cref="ParameterDirections.InputOutput">ParameterDirections.InputOutput</see>, <see cref="ParameterDirections.Output">ParameterDirections.Output</see> or <see cref="ParameterDirections.Return">ParameterDirections.Return</see>.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParametersAndVariablesOutput()
        {
            WebServiceOperationInfo operationInfo = ObjectContext.Get<WebServiceOperationInfo>();

            MappingItemCollection itemCollection = new MappingItemCollection();
            // InputOutput appears in both the input and output lists, while Return is listed only
            // here.
            foreach (ParameterInfo param in operationInfo.Parameters.Where(i => i.Direction == ParameterDirections.InputOutput || i.Direction == ParameterDirections.Output || i.Direction == ParameterDirections.Return))
            {
                itemCollection.Add(new MappingItem() { Name = param.Name, DataType = param.DataType, Type = "Parameter", TypeDisplayName = "Parameter ({0})".ReplaceWith(param.Direction), Value = "${{Parameter:{0}}}".ReplaceWith(param.Name) });
            }

            foreach (VariableInfo variable in operationInfo.Variables)
            {
                itemCollection.Add(new MappingItem() { Name = variable.Name, DataType = variable.DataType, Type = "Variable", Value = "${{Variable:{0}}}".ReplaceWith(variable.Name) });
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItem</c> object, which contains mapping information about the given exported <see cref="FunctionExportInfo">FunctionExportInfo</see> object.
        /// </summary>
        public static MappingItem GetItemForFunctionExport(FunctionExportInfo i)
        {
            // Function items put the section and the name in one token separated by a comma, so
            // "MATNR" becomes "${Function:Export,MATNR}", not a colon path.
            return new MappingItem() { Name = i.Name, DataType = i.DataType, Type = "Function:Export", TypeDisplayName = "Function (Exports)", Value = "${{Function:Export,{0}}}".ReplaceWith(i.Name) };
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of exported <see cref="FunctionExportInfo">FunctionExportInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForFunctionExports(IEnumerable<FunctionExportInfo> exports)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            foreach (var i in exports)
            {
                itemCollection.Add(GetItemForFunctionExport(i));
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItem</c> object, which contains mapping information about the given imported <see cref="FunctionImportInfo">FunctionImportInfo</see> object.
        /// </summary>
        public static MappingItem GetItemForFunctionImport(FunctionImportInfo i)
        {
            return new MappingItem() { Name = i.Name, DataType = i.DataType, Type = "Function:Import", TypeDisplayName = "Function (Imports)", Value = "${{Function:Import,{0}}}".ReplaceWith(i.Name) };
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of imported <see cref="FunctionImportInfo">FunctionImportInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForFunctionImports(IEnumerable<FunctionImportInfo> imports)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            foreach (var i in imports)
            {
                itemCollection.Add(GetItemForFunctionImport(i));
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItem</c> object, which contains mapping information about the given changing <see cref="FunctionChangingInfo">FunctionChangingInfo</see> object.
        /// </summary>
        public static MappingItem GetItemForFunctionChanging(FunctionChangingInfo i)
        {
            return new MappingItem() { Name = i.Name, DataType = i.DataType, Type = "Function:Changing", TypeDisplayName = "Function (Changings)", Value = "${{Function:Changing,{0}}}".ReplaceWith(i.Name) };
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of changing <see cref="FunctionChangingInfo">FunctionChangingInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForFunctionChangings(IEnumerable<FunctionChangingInfo> changings)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            foreach (var i in changings)
            {
                itemCollection.Add(GetItemForFunctionChanging(i));
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItem</c> object, which contains mapping information about the given table <see cref="FunctionTableInfo">FunctionTableInfo</see> object.
        /// </summary>
        public static MappingItem GetItemForFunctionTable(FunctionTableInfo i)
        {
            return new MappingItem() { Name = i.Name, DataType = i.DataType, Type = "Function:Table", TypeDisplayName = "Function (Tables)", Value = "${{Function:Table,{0}}}".ReplaceWith(i.Name) };
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of table <see cref="FunctionTableInfo">FunctionTableInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForFunctionTables(IEnumerable<FunctionTableInfo> tables)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            foreach (var i in tables)
            {
                itemCollection.Add(GetItemForFunctionTable(i));
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of <see cref="FieldInfo">FieldInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForFields(IEnumerable<FieldInfo> fields, bool includeMetadata = true)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            foreach (var field in fields)
            {
                itemCollection.Add(new MappingItem() { Name = field.Name, DataType = field.DataType, Type = "Field", TypeDisplayName = "Field", Value = "${{Field:{0}}}".ReplaceWith(field.Name) });

                if (includeMetadata)
                {
                    // Structures and tables get no ".Length" entry; every other type gets one,
                    // typed Int32, whatever the field's own type is.
                    if (field.DataType != "Structure" && field.DataType != "Table")
                        itemCollection.Add(new MappingItem() { Name = field.Name + ".Length", DataType = "Int32", Type = "Field", TypeDisplayName = "Field", Value = "${{Field:{0}.Length}}".ReplaceWith(field.Name) });

                    // A numeric field gets both ".Length" and ".Decimals", so one numeric field
                    // yields three items in total.
                    if (DataTypeHelper.IsNumericDataType(field.DataType))
                        itemCollection.Add(new MappingItem() { Name = field.Name + ".Decimals", DataType = "Int32", Type = "Field", TypeDisplayName = "Field", Value = "${{Field:{0}.Decimals}}".ReplaceWith(field.Name) });
                }
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of <see cref="PropertyDescriptorInfo">PropertyDescriptorInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForPropertyDescriptors(IEnumerable<PropertyDescriptorInfo> propertyDescriptors)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            foreach (var propertyDescriptor in propertyDescriptors)
            {
                itemCollection.Add(new MappingItem() { Name = propertyDescriptor.Name, DataType = propertyDescriptor.DataType, Type = "Property", TypeDisplayName = "Property", Value = "${{Property:{0}}}".ReplaceWith(propertyDescriptor.Name) });
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given <see cref="Core.DataType">DataType</see> object.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForPropertyDescriptors(Core.DataType dataType)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            if (dataType != null)
            {
                // A base type produces a single "Item" entry with the value "{Item}", which has no
                // leading "$", unlike every other value built here.
                if (DataTypeHelper.IsBaseDataType(dataType.Name))
                {
                    itemCollection.Add(new MappingItem() { Name = "Item", DataType = dataType.Name, Value = "{Item}" });
                }
                else
                {
                    var webServiceInfo = ObjectContext.Get<WebServiceInfo>();
                    // The indexer lookup expects the custom type to exist in
                    // WebServiceInfo.CustomDataTypes under this name; what happens when it is
                    // missing depends on that collection.
                    var customDataType = webServiceInfo.CustomDataTypes[dataType.Name];

                    foreach (var propertyDescriptor in customDataType.PropertyDescriptors)
                    {
                        itemCollection.Add(new MappingItem() { Name = propertyDescriptor.Name, DataType = propertyDescriptor.DataType, Type = "Property", TypeDisplayName = "Property", Value = "${{Property:{0}}}".ReplaceWith(propertyDescriptor.Name) });
                    }
                }
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given <see cref="TableActivityInfo">TableActivityInfo</see>.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForTable(TableActivityInfo table)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            // The table argument is never read; every table activity exposes the same single
            // RESULT item.
            itemCollection.Add(new MappingItem() { Name = "RESULT", DataType = "Table", Type = "Table", TypeDisplayName = "Table", Value = "${Table:RESULT}" });

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given <see cref="FunctionActivityInfo">FunctionActivityInfo</see>.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForFunction(FunctionActivityInfo function)
        {
            MappingItemCollection itemCollection = new MappingItemCollection();

            foreach (FunctionExportInfo export in function.Exports)
            {
                // Exports, imports and changings get the same ".Length" and ".Decimals" rules as
                // fields, but table parameters get neither.
                itemCollection.Add(new MappingItem() { Name = export.Name, DataType = export.DataType, Type = "Function:Export", TypeDisplayName = "Function (Exports)", Value = "${{Function:Export,{0}}}".ReplaceWith(export.Name) });

                if (export.DataType != "Structure" && export.DataType != "Table")
                    itemCollection.Add(new MappingItem() { Name = export.Name + ".Length", DataType = "Int32", Type = "Function:Export", TypeDisplayName = "Function (Exports)", Value = "${{Function:Export,{0}.Length}}".ReplaceWith(export.Name) });

                if (DataTypeHelper.IsNumericDataType(export.DataType))
                    itemCollection.Add(new MappingItem() { Name = export.Name + ".Decimals", DataType = "Int32", Type = "Function:Export", TypeDisplayName = "Function (Exports)", Value = "${{Function:Export,{0}.Decimals}}".ReplaceWith(export.Name) });
            }

            foreach (FunctionImportInfo import in function.Imports)
            {
                itemCollection.Add(new MappingItem() { Name = import.Name, DataType = import.DataType, Type = "Function:Import", TypeDisplayName = "Function (Imports)", Value = "${{Function:Import,{0}}}".ReplaceWith(import.Name) });

                if (import.DataType != "Structure" && import.DataType != "Table")
                    itemCollection.Add(new MappingItem() { Name = import.Name + ".Length", DataType = "Int32", Type = "Function:Import", TypeDisplayName = "Function (Imports)", Value = "${{Function:Import,{0}.Length}}".ReplaceWith(import.Name) });

                if (DataTypeHelper.IsNumericDataType(import.DataType))
                    itemCollection.Add(new MappingItem() { Name = import.Name + ".Decimals", DataType = "Int32", Type = "Function:Import", TypeDisplayName = "Function (Imports)", Value = "${{Function:Import,{0}.Decimals}}".ReplaceWith(import.Name) });
            }

            foreach (FunctionChangingInfo changing in function.Changings)
            {
                itemCollection.Add(new MappingItem() { Name = changing.Name, DataType = changing.DataType, Type = "Function:Changing", TypeDisplayName = "Function (Changings)", Value = "${{Function:Changing,{0}}}".ReplaceWith(changing.Name) });

                if (changing.DataType != "Structure" && changing.DataType != "Table")
                    itemCollection.Add(new MappingItem() { Name = changing.Name + ".Length", DataType = "Int32", Type = "Function:Changing", TypeDisplayName = "Function (Changings)", Value = "${{Function:Changing,{0}.Length}}".ReplaceWith(changing.Name) });

                if (DataTypeHelper.IsNumericDataType(changing.DataType))
                    itemCollection.Add(new MappingItem() { Name = changing.Name + ".Decimals", DataType = "Int32", Type = "Function:Changing", TypeDisplayName = "Function (Changings)", Value = "${{Function:Changing,{0}.Decimals}}".ReplaceWith(changing.Name) });
            }

            foreach (FunctionTableInfo table in function.Tables)
            {
                itemCollection.Add(new MappingItem() { Name = table.Name, DataType = table.DataType, Type = "Function:Table", TypeDisplayName = "Function (Tables)", Value = "${{Function:Table,{0}}}".ReplaceWith(table.Name) });
            }

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the <c>Loop</c> context.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForLoop()
        {
            MappingItemCollection itemCollection = new MappingItemCollection();
            // Index is typed String here, not Int32.
            itemCollection.Add(new MappingItem() { Name = "Index", DataType = "String", Type = "Loop:Index", TypeDisplayName = "Loop", Value = "${Loop:Index}" });
            itemCollection.Add(new MappingItem() { Name = "IsEvenIndex", DataType = "Boolean", Type = "Loop:IsEvenIndex", TypeDisplayName = "Loop", Value = "${Loop:IsEvenIndex}" });

            return itemCollection;
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of <see cref="ParameterInfo">ParameterInfo</see>, <see cref="VariableInfo">VariableInfo</see> or <see cref="FunctionImportInfo">FunctionImportInfo</see>, <see cref="FunctionExportInfo">FunctionExportInfo</see>, <see cref="FunctionChangingInfo">FunctionChangingInfo</see>, <see cref="FunctionTableInfo">FunctionTableInfo</see> objects.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParametersAndVariablesAndFunctionParameters(FunctionActivityInfo function)
        {
            // Parameters come first, then variables, then function items; Union drops duplicates
            // across all three lists.
            return new MappingItemCollection(GetItemCollectionForParameters().Union(GetItemCollectionForVariables()).Union(GetItemCollectionForFunction(function)));
        }

        /// <summary>
        /// Returns a <c>MappingItemCollection</c> object, which contains mapping information about the given list of <see cref="ParameterInfo">ParameterInfo</see>, <see cref="VariableInfo">VariableInfo</see> or the given <see cref="TableActivityInfo">TableActivityInfo</see> object.
        /// </summary>
        public static MappingItemCollection GetItemCollectionForParametersAndVariablesAndTableParameters(TableActivityInfo table)
        {
            return new MappingItemCollection(GetItemCollectionForParameters().Union(GetItemCollectionForVariables()).Union(GetItemCollectionForTable(table)));
        }

        /// <summary>
        /// Returns the correct parameter collection (<see cref="FunctionExportInfo">FunctionExportInfo</see>, <see cref="FunctionImportInfo">FunctionImportInfo</see>,  <see cref="FunctionChangingInfo">FunctionChangingInfo</see>, <see cref="FunctionTableInfo">FunctionTableInfo</see>) which belongs to the given item (<paramref name="item" />) based on its type.
        /// </summary>
        public static FieldInfoCollection GetFieldsForFunction(MappingItem item, FunctionActivityInfo function)
        {
            if (item == null || function == null)
                return null;

            // Type must contain a colon, such as "Function:Export"; a type like "Parameter" has no
            // second part and makes the [1] index throw.
            string paramType = item.Type.Split(":".ToCharArray())[1];
            FieldInfoCollection fields = null;
            if (paramType == "Export")
                fields = function.Exports[item.Name].Fields;
            else if (paramType == "Import")
                fields = function.Imports[item.Name].Fields;
            else if (paramType == "Changing")
                fields = function.Changings[item.Name].Fields;
            else if (paramType == "Table")
                fields = function.Tables[item.Name].Fields;

            // Any other second part leaves fields null, which is the same result as a null item or
            // function.
            return fields;
        }
    }
}
