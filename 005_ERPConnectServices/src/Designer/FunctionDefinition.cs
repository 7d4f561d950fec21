/*
 * Holds one remote function's design settings and turns them into C# or Visual Basic wrapper
 * source, plus an XML form that Create reads back. ToCSharp and ToVisualBasic walk the Imports,
 * Exports, Changings and Tables lists several times: to pick the returned value, to build
 * argument, assignment and event-args fragments, and to write the method, a Silverlight
 * completed-args class and the structure, table and collection classes. Type names pass through
 * DesignHelper.GetReuseClass under an "S|" or "T|" key, with one temporaryUsedObjectMap per
 * generation run and a generatedObjectMap owned by the caller. GetUsedABAPStructureNames and
 * GetUsedObjectNames list names without writing any code.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// A mutable bag of public fields with no validation of its own. Generation reads the fields as
    /// they stand at call time, so edits made between a ToCSharp call and a ToVisualBasic call
    /// change the second output.
    /// </summary>
    public class FunctionDefinition
    {
        #region Fields

        /// <summary>
        /// The remote function name. It is written verbatim into the generated function lookup
        /// call, and it also becomes the generated method name whenever MethodName is null or
        /// empty.
        /// </summary>
        public string Name;
        /// <summary>
        /// Overrides Name only for generated identifiers: the method, the Silverlight event and the
        /// CompletedEventArgs class. With Name "Z_GET" and an empty MethodName, the Silverlight
        /// output has method "Z_GETAsync", event "Z_GETCompleted" and class
        /// "Z_GETCompletedEventArgs".
        /// </summary>
        public string MethodName;
        /// <summary>
        /// Written into the generated method after ToLower, so "Public" becomes "public"; the
        /// generated classes get their modifier from DesignHelper instead. ToCSharp and
        /// ToVisualBasic call ToLower on it, so it must not be null there; Create fills in "public"
        /// when the attribute is absent.
        /// </summary>
        public string AccessModifier;
        /// <summary>
        /// Free text for the generated XML doc comment. ToXml passes it through
        /// DesignHelper.EncodeXml before writing the attribute.
        /// </summary>
        public string Description;

        /// <summary>
        /// Only stored and round-tripped: ToXml writes it and Create reads it back with a null
        /// default, and neither generator reads it.
        /// </summary>
        public string ERPFunctionXml;

        /// <summary>
        /// Order matters: the first import flagged Returned becomes the result, and Passed imports
        /// become method arguments in list order.
        /// </summary>
        public List<ImportDefinition> Imports = new List<ImportDefinition>();
        /// <summary>
        /// Passed exports become by-value arguments in list order; unpassed exports with a Value
        /// become constant assignments in the generated body.
        /// </summary>
        public List<ExportDefinition> Exports = new List<ExportDefinition>();
        /// <summary>
        /// Passed changings are written into the function before the call and, outside Silverlight,
        /// read back into ref arguments after it.
        /// </summary>
        public List<ChangingDefinition> Changings = new List<ChangingDefinition>();
        /// <summary>
        /// Tables can be passed, returned, or both. A Returned table replaces any Returned import
        /// as the method result because the table loop runs second.
        /// </summary>
        public List<FTableDefinition> Tables = new List<FTableDefinition>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves all four strings null. The parameter lists are already empty lists from their
        /// field initializers, so every loop below can run on a fresh instance.
        /// </summary>
        public FunctionDefinition()
        {
        }

        /// <summary>
        /// Stores the four values as given, with no defaulting; Create supplies the defaults when
        /// reading XML.
        /// </summary>
        public FunctionDefinition(string name, string methodName, string accessModifier, string description)
        {
            this.Name = name;
            this.MethodName = methodName;
            this.AccessModifier = accessModifier;
            this.Description = description;
        }

        #endregion Constructors


        #region Public Methods

        /// <summary>
        /// Collects the parameter Name of every STRUCTURE or ITAB import, export and changing, the
        /// names of their nested STRUCTURE or ITAB fields, and the Name of every table. It reads
        /// Name, not ABAPStructureName, and ignores the Passed and Returned flags.
        /// </summary>
        public List<string> GetUsedABAPStructureNames()
        {
            // Duplicates are checked only for names added directly in this method; names merged
            // from the recursive helper are appended as they come, so the result can hold a
            // repeated name.
            List<string> usedStructures = new List<string>();

            foreach (ImportDefinition importDefinition in this.Imports)
            {
                // Scalar parameters are skipped outright, and their StructureFields are never
                // looked at.
                if (importDefinition.DataType == "STRUCTURE" || importDefinition.DataType == "ITAB")
                {
                    if (!usedStructures.Contains(importDefinition.Name))
                        usedStructures.Add(importDefinition.Name);

                    // For example, if import "A" and export "B" both hold a nested field "ADDR" of
                    // type STRUCTURE, "ADDR" is appended twice here, once for each parameter.
                    usedStructures.AddRange(GetUsedABAPStructureNamesRecursive(importDefinition.StructureFields));
                }
            }

            foreach (ExportDefinition exportDefinition in this.Exports)
            {
                if (exportDefinition.DataType == "STRUCTURE" || exportDefinition.DataType == "ITAB")
                {
                    if (!usedStructures.Contains(exportDefinition.Name))
                        usedStructures.Add(exportDefinition.Name);

                    usedStructures.AddRange(GetUsedABAPStructureNamesRecursive(exportDefinition.StructureFields));
                }
            }

            foreach (ChangingDefinition changingDefinition in this.Changings)
            {
                if (changingDefinition.DataType == "STRUCTURE" || changingDefinition.DataType == "ITAB")
                {
                    if (!usedStructures.Contains(changingDefinition.Name))
                        usedStructures.Add(changingDefinition.Name);

                    usedStructures.AddRange(GetUsedABAPStructureNamesRecursive(changingDefinition.StructureFields));
                }
            }

            // Every table counts, whatever its DataType or flags, and its StructureFields are not
            // walked.
            foreach (FTableDefinition table in this.Tables)
            {
                if (!usedStructures.Contains(table.Name))
                    usedStructures.Add(table.Name);
            }

            return usedStructures;
        }

        /// <summary>
        /// Depth-first walk over nested fields that returns the names of STRUCTURE and ITAB fields
        /// at every level below. A null list yields an empty list, so leaf fields with no
        /// StructureFields end the recursion.
        /// </summary>
        public List<string> GetUsedABAPStructureNamesRecursive(List<StructureFieldDefinition> structureFields)
        {
            List<string> usedStructures = new List<string>();

            if (structureFields != null)
            {
                foreach (StructureFieldDefinition structureField in structureFields)
                {
                    if (structureField.DataType == "STRUCTURE" || structureField.DataType == "ITAB")
                    {
                        // The Contains check sees only names added at this level of this call, not
                        // names already collected by the caller.
                        if (!usedStructures.Contains(structureField.Name))
                            usedStructures.Add(structureField.Name);

                        usedStructures.AddRange(GetUsedABAPStructureNamesRecursive(structureField.StructureFields));
                    }
                }
            }

            return usedStructures;
        }

        /// <summary>
        /// Predicts the generated type names for this function: the method name first, then the
        /// structure, table and collection class names the parameters would produce. Names come
        /// from the StructureName, TableName and Name fields only; GetReuseClass is not consulted,
        /// so reused class names do not appear here.
        /// </summary>
        public List<string> GetUsedObjectNames()
        {
            string structureOrTableName = string.Empty;
            List<string> usedObjects = new List<string>();

            // The method name is always the first entry, even though it names a method rather than
            // a class.
            structureOrTableName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

            if (!usedObjects.Contains(structureOrTableName))
                usedObjects.Add(structureOrTableName);

            foreach (ImportDefinition importDefinition in this.Imports)
            {
                // An import counts when it is either Returned or Passed, matching the two ways
                // ToCSharp can give it a type.
                if (Convert.ToBoolean(importDefinition.Returned) || Convert.ToBoolean(importDefinition.Passed))
                {

                    if (importDefinition.DataType == "STRUCTURE")
                    {
                        // STRUCTURE example: with Name "ES_HEAD" and an empty StructureName the
                        // entry is "ES_HEADStructure"; with StructureName "Header" it is "Header"
                        // unchanged.
                        structureOrTableName = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                        if (!usedObjects.Contains(structureOrTableName))
                            usedObjects.Add(structureOrTableName);

                        usedObjects.AddRange(GetUsedObjectNamesRecursive(importDefinition.StructureFields));
                    }
                    else if (importDefinition.DataType == "ITAB")
                    {
                        // An ITAB yields three names. With Name "ET_ITEMS" and no StructureName
                        // they are "ET_ITEMSTable", "ET_ITEMSStructure" and
                        // "ET_ITEMSStructureCollection"; with StructureName "Item" they become
                        // "ItemTable", "Item" and "ItemCollection".
                        structureOrTableName = (string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name : importDefinition.StructureName) + "Table";
                        string structureName = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                        string structureCollection = structureName + "Collection";


                        if (!usedObjects.Contains(structureOrTableName))
                            usedObjects.Add(structureOrTableName);
                        if (!usedObjects.Contains(structureName))
                            usedObjects.Add(structureName);
                        if (!usedObjects.Contains(structureCollection))
                            usedObjects.Add(structureCollection);

                        // Nested names are appended without a Contains check, so the list can
                        // repeat a name already added.
                        usedObjects.AddRange(GetUsedObjectNamesRecursive(importDefinition.StructureFields));
                    }
                }
            }

            foreach (ExportDefinition exportDefinition in this.Exports)
            {
                // Only Passed exports count. An export with just a constant Value gets no class
                // and so contributes no name.
                if (Convert.ToBoolean(exportDefinition.Passed))
                {
                    if (exportDefinition.DataType == "STRUCTURE")
                    {
                        structureOrTableName = string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name + "Structure" : exportDefinition.StructureName;
                        if (!usedObjects.Contains(structureOrTableName))
                            usedObjects.Add(structureOrTableName);

                        usedObjects.AddRange(GetUsedObjectNamesRecursive(exportDefinition.StructureFields));
                    }
                    else if (exportDefinition.DataType == "ITAB")
                    {
                        structureOrTableName = (string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name : exportDefinition.StructureName) + "Table";
                        string structureName = string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name + "Structure" : exportDefinition.StructureName;
                        string structureCollection = structureName + "Collection";

                        if (!usedObjects.Contains(structureOrTableName))
                            usedObjects.Add(structureOrTableName);
                        if (!usedObjects.Contains(structureName))
                            usedObjects.Add(structureName);
                        if (!usedObjects.Contains(structureCollection))
                            usedObjects.Add(structureCollection);

                        usedObjects.AddRange(GetUsedObjectNamesRecursive(exportDefinition.StructureFields));
                    }
                }
            }

            foreach (ChangingDefinition changingDefinition in this.Changings)
            {
                // A changing STRUCTURE counts only when Passed.
                if (Convert.ToBoolean(changingDefinition.Passed) && changingDefinition.DataType == "STRUCTURE")
                {
                    structureOrTableName = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                    if (!usedObjects.Contains(structureOrTableName))
                        usedObjects.Add(structureOrTableName);

                    usedObjects.AddRange(GetUsedObjectNamesRecursive(changingDefinition.StructureFields));
                }
                else if (changingDefinition.DataType == "ITAB")
                {
                    // Same three-name scheme as an ITAB import: table, structure and structure
                    // collection.
                    structureOrTableName = (string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name : changingDefinition.StructureName) + "Table";
                    string structureName = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                    string structureCollection = structureName + "Collection";

                    if (!usedObjects.Contains(structureOrTableName))
                        usedObjects.Add(structureOrTableName);
                    if (!usedObjects.Contains(structureName))
                        usedObjects.Add(structureName);
                    if (!usedObjects.Contains(structureCollection))
                        usedObjects.Add(structureCollection);

                    usedObjects.AddRange(GetUsedObjectNamesRecursive(changingDefinition.StructureFields));
                }
            }

            foreach (FTableDefinition table in this.Tables)
            {
                // Tables use the same Returned-or-Passed test as imports.
                if (Convert.ToBoolean(table.Returned) || Convert.ToBoolean(table.Passed))
                {
                    // Unlike ITAB parameters, a table's class name comes from TableName, not
                    // StructureName. With Name "T_ITEMS", empty TableName and StructureName "Item"
                    // the three names are "T_ITEMSTable", "Item" and "ItemCollection".
                    string tableName = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    string structureName = string.IsNullOrEmpty(table.StructureName) ? table.Name + "Structure" : table.StructureName;
                    string structureCollection = structureName + "Collection";

                    if (!usedObjects.Contains(tableName))
                        usedObjects.Add(tableName);
                    if (!usedObjects.Contains(structureName))
                        usedObjects.Add(structureName);
                    if (!usedObjects.Contains(structureCollection))
                        usedObjects.Add(structureCollection);
                }
            }

            // Nested fields of tables are not walked here; only the three top-level names are
            // added.
            return usedObjects;
        }


        /// <summary>
        /// Nested counterpart of GetUsedObjectNames using the same naming rules. A null list
        /// returns an empty list.
        /// </summary>
        public List<string> GetUsedObjectNamesRecursive(List<StructureFieldDefinition> structureFields)
        {
            string structureOrTableName = string.Empty;
            List<string> usedObjects = new List<string>();

            if (structureFields != null)
            {
                foreach (StructureFieldDefinition table in structureFields)
                {
                    // A skipped field is dropped along with its whole subtree, so nothing below it
                    // is listed.
                    if (Convert.ToBoolean(table.Skip))
                        continue;

                    if (table.DataType == "STRUCTURE")
                    {
                        structureOrTableName = string.IsNullOrEmpty(table.StructureName) ? table.Name + "Structure" : table.StructureName;
                        if (!usedObjects.Contains(structureOrTableName))
                            usedObjects.Add(structureOrTableName);

                        usedObjects.AddRange(GetUsedObjectNamesRecursive(table.StructureFields));
                    }
                    else if (table.DataType == "ITAB")
                    {
                        structureOrTableName = (string.IsNullOrEmpty(table.StructureName) ? table.Name : table.StructureName) + "Table";
                        string structureName = string.IsNullOrEmpty(table.StructureName) ? table.Name + "Structure" : table.StructureName;
                        string structureCollection = structureName + "Collection";


                        if (!usedObjects.Contains(structureOrTableName))
                            usedObjects.Add(structureOrTableName);
                        if (!usedObjects.Contains(structureName))
                            usedObjects.Add(structureName);
                        if (!usedObjects.Contains(structureCollection))
                            usedObjects.Add(structureCollection);

                        usedObjects.AddRange(GetUsedObjectNamesRecursive(table.StructureFields));
                    }
                }
            }
            
            return usedObjects;
        }


        /// <summary>
        /// Returns the generated C# method text and, when createObjectsOutsideOfContextClass is
        /// false, the classes that go with it. When that flag is true, classes are appended to
        /// outsideOfContextClassCode instead; the builder is appended to and never replaced. The
        /// definitions parameter is not read in this method.
        /// </summary>
        public string ToCSharp(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
        {
            // Modifier for the generated classes only; the method signature uses
            // this.AccessModifier lowercased.
            string accessModifier = DesignHelper.GetAccessModifierForClassesCSharp(this.AccessModifier, createObjectsOutsideOfContextClass);
            // Parameter declarations in the order they are collected: imports, then exports, then
            // changings, then tables.
            List<string> arguments = new List<string>();
            // Statements that copy import values out of the function after Execute; these are
            // filled only for non-Silverlight projects.
            List<string> importAssignments = new List<string>();
            List<string> exportAssignments = new List<string>();
            List<string> changingAssignments = new List<string>();
            // For Silverlight these three lists describe the args class and must grow in step:
            // each output adds one property, one constructor parameter, one assignment and one
            // value expression.
            List<string> constructorValues = new List<string>();
            List<string> propertyAssignments = new List<string>();
            List<string> eventArgsVariables = new List<string>();
            List<string> properties = new List<string>();
            List<string> constructorArguments = new List<string>();

            // "void" serves as the no-result marker; later code compares against this exact string
            // to skip the return statement and the result property.
            string resultType = "void";
            string resultMode = string.Empty;
            string resultName = string.Empty;
            // Typed as object and cast back to ImportDefinition or FTableDefinition according to
            // resultMode.
            object resultObject = null;

            // Created fresh for each call and passed to every GetReuseClass and SetReuseClass call
            // made during this run, so its contents live only as long as this call.
            Dictionary<string, string> temporaryUsedObjectMap = new Dictionary<string, string>();


            // Only the first Returned import is used; the break ends the search even if later
            // imports are also flagged.
            foreach (ImportDefinition importDefinition in this.Imports)
            {
                if (Convert.ToBoolean(importDefinition.Returned))
                {
                    if (importDefinition.DataType == "STRUCTURE")
                    {
                        resultType = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                        // The "S|" prefix keeps a structure's key apart from the "T|" key of a
                        // table built on the same ABAP structure name, so the two get separate
                        // entries.
                        resultType = DesignHelper.GetReuseClass(resultType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(resultType, reuseClasses, "S|" + importDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else if (importDefinition.DataType == "ITAB")
                    {
                        // For an ITAB result the type is StructureName or Name plus "Table", e.g.
                        // Name "ET_LIST" gives "ET_LISTTable" before the reuse lookup.
                        resultType = (string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name : importDefinition.StructureName) + "Table";
                        resultType = DesignHelper.GetReuseClass(resultType, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(resultType, reuseClasses, "T|" + importDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else
                        resultType = DesignHelper.GetTypeNameCSharp(importDefinition.DataType);

                    resultMode = "IMPORT";
                    resultName = importDefinition.Name;
                    resultObject = importDefinition;

                    break;
                }
            }

            // This loop runs even after an import was chosen, so a Returned table overrides it:
            // with import "EV_COUNT" and table "T_DATA" both Returned, the method returns the
            // table type.
            foreach (FTableDefinition table in this.Tables)
            {
                if (Convert.ToBoolean(table.Returned))
                {
                    resultType = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    resultType = DesignHelper.GetReuseClass(resultType, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                    DesignHelper.SetReuseClass(resultType, reuseClasses, "T|" + table.ABAPStructureName, temporaryUsedObjectMap);

                    resultMode = "TABLE";
                    // Without a Variable, the name is the lowercased type, e.g. "T_DATATable"
                    // gives "t_datatable"; in the Silverlight branch this value is compared with
                    // eventArgsVariables.
                    resultName = string.IsNullOrEmpty(table.Variable) ? resultType.ToLower() : table.Variable;
                    resultObject = table;

                    break;
                }
            }


            // Non-Silverlight: each passed import becomes an out parameter, assigned after Execute
            // by importAssignments. Silverlight: it becomes a property, constructor argument and
            // e2 expression on the CompletedEventArgs class instead of a method argument.
            foreach (ImportDefinition importDefinition in this.Imports)
            {
                // Passed imports become parameters in both branches below; an import that is only
                // Returned gets no parameter here.
                if (Convert.ToBoolean(importDefinition.Passed))
                {
                    string dataType = string.Empty;
                    string variable = string.Empty;

                    if (importDefinition.DataType == "STRUCTURE")
                    {
                        // The type name resolved here must match the one resolved again in the
                        // class-generation loop, because the parameter's type and its class are
                        // named separately.
                        dataType = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "S|" + importDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else if (importDefinition.DataType == "ITAB")
                    {
                        dataType = (string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name : importDefinition.StructureName) + "Table";
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "T|" + importDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else
                        dataType = DesignHelper.GetTypeNameCSharp(importDefinition.DataType);

                    // The parameter name falls back to the RFC parameter name, e.g. Variable empty
                    // and Name "EV_TOTAL" gives parameter "EV_TOTAL".
                    variable = string.IsNullOrEmpty(importDefinition.Variable) ? importDefinition.Name : importDefinition.Variable;


                    if (projectType != ProjectType.Silverlight)
                    {
                        // For example "out ET_ITEMSTable ET_ITEMS".
                        arguments.Add(string.Format("out {0} {1}",
                            dataType,
                            variable
                        ));

                        if (importDefinition.DataType == "STRUCTURE")
                        {
                            // Structures and tables are wrapped by calling the generated class's
                            // constructor on the raw value, so each call gets a new wrapper object
                            // rather than the one the caller passed.
                            importAssignments.Add(string.Format("{0} = new {1}((ERPStructure)function.Imports[\"{2}\"].ParamValue);",
                                variable,
                                dataType,
                                importDefinition.Name
                            ));
                        }
                        else if (importDefinition.DataType == "ITAB")
                        {
                            importAssignments.Add(string.Format("{0} = new {1}((ERPTable)function.Imports[\"{2}\"].ParamValue);",
                                variable,
                                dataType,
                                importDefinition.Name
                            ));
                        }
                        else
                        {
                            // Scalars use a plain cast of ParamValue to the mapped C# type.
                            importAssignments.Add(string.Format("{0} = ({1})function.Imports[\"{2}\"].ParamValue;",
                                variable,
                                dataType,
                                importDefinition.Name
                            ));
                        }
                    }
                    else
                    {
                        // eventArgsVariables records which variables are already carried by the
                        // event args. Later this prevents the returned value from being added twice.
                        eventArgsVariables.Add(variable);

                        // An auto-property with a protected setter, so the value is set only by
                        // the args constructor.
                        properties.Add(string.Format("public {0} {1} {{ get; protected set; }}",
                            dataType,
                            variable)
                        );

                        constructorArguments.Add(string.Format("{0} {1}",
                            dataType,
                            variable)
                        );

                        propertyAssignments.Add(string.Format("this.{0} = {0};",
                            variable)
                        );

                        if (importDefinition.DataType == "STRUCTURE")
                        {
                            // Same wrapping rule as the synchronous path, but the value is read
                            // from e2, the execute callback's args.
                            constructorValues.Add(string.Format("new {0}((ERPStructure)e2.Function.Imports[\"{1}\"].ParamValue)",
                                dataType,
                                importDefinition.Name
                            ));
                        }
                        else if (importDefinition.DataType == "ITAB")
                        {
                            constructorValues.Add(string.Format("new {0}((ERPTable)e2.Function.Imports[\"{1}\"].ParamValue)",
                                dataType,
                                importDefinition.Name
                            ));
                        }
                        else
                        {
                            constructorValues.Add(string.Format("({0})e2.Function.Imports[\"{1}\"].ParamValue",
                                dataType,
                                importDefinition.Name
                            ));
                        }
                    }
                }
            }

            // Exports become ordinary by-value parameters in both project types because their
            // values only flow into the function.
            foreach (ExportDefinition exportDefinition in this.Exports)
            {
                if (Convert.ToBoolean(exportDefinition.Passed))
                {
                    string dataType = string.Empty;
                    string variable = string.Empty;

                    if (exportDefinition.DataType == "STRUCTURE")
                    {
                        dataType = string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name + "Structure" : exportDefinition.StructureName;
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else if (exportDefinition.DataType == "ITAB")
                    {
                        dataType = (string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name : exportDefinition.StructureName) + "Table";
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "T|" + exportDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else
                        dataType = DesignHelper.GetTypeNameCSharp(exportDefinition.DataType);

                    variable = string.IsNullOrEmpty(exportDefinition.Variable) ? exportDefinition.Name : exportDefinition.Variable;

                    // Added before the project-type branch, so Silverlight and non-Silverlight
                    // signatures list exports the same way.
                    arguments.Add(string.Format("{0} {1}",
                        dataType,
                        variable
                    ));

                    if (projectType != ProjectType.Silverlight)
                    {
                        if (exportDefinition.DataType == "STRUCTURE")
                        {
                            // The string carries no trailing semicolon; the join at the emit step
                            // adds one after each fragment.
                            exportAssignments.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}.Structure",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                        else if (exportDefinition.DataType == "ITAB")
                        {
                            // The wrapped ERPTable is renamed to the export's RFC name before it
                            // is assigned, so its name matches the slot it fills.
                            exportAssignments.Add(string.Format("{0}.Table.Name = \"{1}\"",
                                variable,
                                exportDefinition.Name
                            ));
                            exportAssignments.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}.Table",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                        else
                        {
                            exportAssignments.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                    }
                    else
                    {
                        if (exportDefinition.DataType == "STRUCTURE")
                        {
                            // The leading tab combines with the three tabs added by the join, so
                            // lines land four tabs deep inside the CreateFunctionAsync lambda.
                            exportAssignments.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}.Structure",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                        else if (exportDefinition.DataType == "ITAB")
                        {
                            exportAssignments.Add(string.Format("\t{0}.Table.Name = \"{1}\"",
                                variable,
                                exportDefinition.Name
                            ));
                            exportAssignments.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}.Table",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                        else
                        {
                            exportAssignments.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                    }

                }
                else if (!string.IsNullOrEmpty(exportDefinition.Value))
                {
                    // An unpassed export with a Value becomes a fixed assignment. The Value is
                    // placed between double quotes, so it is always assigned as a string literal
                    // whatever the export's DataType.
                    if (projectType != ProjectType.Silverlight)
                    {
                        exportAssignments.Add(string.Format("function.Exports[\"{0}\"].ParamValue = \"{1}\"",
                            exportDefinition.Name,
                            exportDefinition.Value
                        ));
                    }
                    else
                    {
                        exportAssignments.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = \"{1}\"",
                            exportDefinition.Name,
                            exportDefinition.Value
                        ));
                    }
                }
            }

            foreach (ChangingDefinition changingDefinition in this.Changings)
            {
                // Only Passed changings produce parameters and assignments; unflagged ones are
                // left untouched in the generated code.
                if (Convert.ToBoolean(changingDefinition.Passed))
                {
                    string dataType = string.Empty;
                    string variable = string.Empty;

                    if (changingDefinition.DataType == "STRUCTURE")
                    {
                        dataType = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else if (changingDefinition.DataType == "ITAB")
                    {
                        dataType = (string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name : changingDefinition.StructureName) + "Table";
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "T|" + changingDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else
                        dataType = DesignHelper.GetTypeNameCSharp(changingDefinition.DataType);

                    variable = string.IsNullOrEmpty(changingDefinition.Variable) ? changingDefinition.Name : changingDefinition.Variable;

                    if (projectType != ProjectType.Silverlight)
                    {
                        // Changings use ref so the value the caller supplies is sent and the value
                        // returned replaces it after Execute.
                        arguments.Add(string.Format("ref {0} {1}",
                            dataType,
                            variable
                        ));

                        if (changingDefinition.DataType == "STRUCTURE")
                        {
                            // These assignments are emitted before Execute, after the export
                            // assignments.
                            changingAssignments.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}.Structure",
                                changingDefinition.Name,
                                variable
                            ));
                        }
                        else if (changingDefinition.DataType == "ITAB")
                        {
                            changingAssignments.Add(string.Format("{0}.Table.Name = \"{1}\"",
                                variable,
                                changingDefinition.Name
                            ));
                            changingAssignments.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}.Table",
                                changingDefinition.Name,
                                variable
                            ));
                        }
                        else
                        {
                            changingAssignments.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}",
                                changingDefinition.Name,
                                variable
                            ));
                        }
                    }
                    else
                    {
                        // A Silverlight changing goes out as an input and also comes back as an
                        // args property, so it appears in both changingAssignments and the args
                        // lists.
                        eventArgsVariables.Add(variable);

                        properties.Add(string.Format("public {0} {1} {{ get; protected set; }}",
                            dataType,
                            variable)
                        );

                        constructorArguments.Add(string.Format("{0} {1}",
                            dataType,
                            variable)
                        );

                        propertyAssignments.Add(string.Format("this.{0} = {0};",
                            variable)
                        );

                        if (changingDefinition.DataType == "STRUCTURE")
                        {
                            changingAssignments.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}.Structure",
                                changingDefinition.Name,
                                variable
                            ));
                            // Values for the args constructor read the changing back from e2 after
                            // the async execute.
                            constructorValues.Add(string.Format("new {0}((ERPStructure)e2.Function.Changings[\"{1}\"].ParamValue)",
                                dataType,
                                changingDefinition.Name
                            ));
                        }
                        else if (changingDefinition.DataType == "ITAB")
                        {
                            changingAssignments.Add(string.Format("\t{0}.Table.Name = \"{1}\"",
                                variable,
                                changingDefinition.Name
                            ));
                            changingAssignments.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}.Table",
                                changingDefinition.Name,
                                variable
                            ));
                            constructorValues.Add(string.Format("new {0}((ERPTable)e2.Function.Changings[\"{1}\"].ParamValue)",
                                dataType,
                                changingDefinition.Name
                            ));
                        }
                        else
                        {
                            changingAssignments.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}",
                                changingDefinition.Name,
                                variable
                            ));
                            constructorValues.Add(string.Format("({0})e2.Function.Changings[\"{1}\"].ParamValue",
                                dataType,
                                changingDefinition.Name
                            ));
                        }
                    }
                }
            }

            foreach (FTableDefinition table in this.Tables)
            {
                // Only Passed tables become parameters; a table that is only Returned is reached
                // through the result logic instead.
                if (Convert.ToBoolean(table.Passed))
                {
                    string dataType = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    // The same lookup runs again in the body loop below; both runs must give the
                    // same name because the variable name can default to it.
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                    DesignHelper.SetReuseClass(dataType, reuseClasses, "T|" + table.ABAPStructureName, temporaryUsedObjectMap);
                    // With no Variable, the parameter is named after its type, e.g. "T_DATATable
                    // T_DATATable".
                    string variable = string.IsNullOrEmpty(table.Variable) ? dataType : table.Variable;

                    if (projectType == ProjectType.Silverlight)
                    {
                        // Silverlight passes tables by value because the async method returns
                        // before results exist; results come back through the event args.
                        arguments.Add(string.Format("{0} {1}",
                            dataType,
                            variable
                        ));
                    }
                    else
                    {
                        arguments.Add(string.Format("ref {0} {1}",
                            dataType,
                            variable
                        ));
                    }
                }
            }


            // Receives the method text and, unless classes go outside, the generated classes too;
            // its text is the return value.
            StringBuilder sbc = new StringBuilder();

            #region Create C# method

            if (projectType != ProjectType.Silverlight)
            {
                // The XML doc comment is written before the signature, so it sits directly above
                // the method.
                DesignHelper.WriteXmlCommentForCSharp(sbc, this.Description, "\t\t");

                // Produces, for example, "public ET_ITEMSTable GetItems(out EV_COUNT int, ...)"
                // formatting: modifier, result type, method name, then the joined arguments.
                sbc.AppendFormat("\t\t{0} {1} {2}({3})\r\n",
                    new object[] {this.AccessModifier.ToLower(), 
                        resultType, 
                        string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName, 
                        string.Join(", ", arguments.ToArray()) 
                    }
                ).Append("\t\t{\r\n"
                ).Append("\t\t\tEnsureClient();\r\n\r\n"
                ).AppendFormat("\t\t\tERPFunction function = GetFromMetadataCacheOrCreateFunction(\"{0}\");\r\n\r\n",
                    this.Name
                );
            }
            else
            {
                string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

                // The Completed event is declared ahead of the async method so that both name the
                // same args class.
                sbc.AppendFormat("\t\t{0} event EventHandler<{1}CompletedEventArgs> {1}Completed;\r\n\r\n",
                    this.AccessModifier.ToLower(),
                    methodName
                );

                DesignHelper.WriteXmlCommentForCSharp(sbc, this.Description, "\t\t");

                // The async method always returns void; results travel through the event.
                sbc.AppendFormat("\t\t{0} void {1}Async({2})\r\n",
                    this.AccessModifier.ToLower(),
                    methodName,
                    string.Join(", ", arguments.ToArray())
                ).Append("\t\t{\r\n"
                ).Append("\t\t\tEnsureClient();\r\n\r\n"
                ).AppendFormat("\t\t\tClient.CreateFunctionAsync(\"{0}\", (s1, e1) => {{\r\n\r\n",
                    this.Name
                ).Append("\t\t\t\tif(e1.Error != null || e1.Cancelled)\r\n"
                ).Append("\t\t\t\t{\r\n"
                ).AppendFormat("\t\t\t\t\tif({0}Completed != null)\r\n",
                    methodName
                ).AppendFormat("\t\t\t\t\t\t{0}Completed(this, new {0}CompletedEventArgs(e1));\r\n\r\n",
                    methodName

                ).Append("\t\t\t\t\treturn;\r\n"
                ).Append("\t\t\t\t}\r\n\r\n");
            }

            // Fragments are joined with a semicolon, newline and three tabs, and a final semicolon
            // is appended. Two fragments a and b give "\t\t\ta;\r\n\t\t\tb;" followed by a blank
            // line.
            if (exportAssignments.Count > 0)     // Exports (and empty static export values)
                sbc.AppendFormat("\t\t\t{0};\r\n\r\n",
                    string.Join(";\r\n\t\t\t", exportAssignments.ToArray())
                );

            // Changings are emitted after exports, so if both write the same parameter the
            // changing assignment runs last.
            if (changingAssignments.Count > 0)     // Changings
                sbc.AppendFormat("\t\t\t{0};\r\n\r\n",
                    string.Join(";\r\n\t\t\t", changingAssignments.ToArray())
                );

            // Tables
            foreach (FTableDefinition table in this.Tables)
            {
                // This body loop writes the table slots; it resolves the type name again and must
                // give the same name as the argument loop.
                if (Convert.ToBoolean(table.Passed))
                {
                    string tableName = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                    DesignHelper.SetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, temporaryUsedObjectMap);

                    string tableVariable = string.IsNullOrEmpty(table.Variable) ? tableName : table.Variable;

                    if (projectType != ProjectType.Silverlight)
                    {
                        // The table is renamed to its RFC name before being placed in the Tables
                        // slot, matching the export ITAB rule.
                        sbc.AppendFormat("\t\t\t{0}.Table.Name = \"{1}\";\r\n",
                            tableVariable,
                            table.Name
                        );

                        sbc.AppendFormat("\t\t\tfunction.Tables[\"{0}\"] = {1}.Table;\r\n\r\n",
                            table.Name,
                            tableVariable
                        );
                    }
                    else
                    {
                        // One more tab than the synchronous form because this text sits inside the
                        // CreateFunctionAsync lambda.
                        sbc.AppendFormat("\t\t\t\t{0}.Table.Name = \"{1}\";\r\n",
                            tableVariable,
                            table.Name
                        );

                        sbc.AppendFormat("\t\t\t\te1.Function.Tables[\"{0}\"] = {1}.Table;\r\n\r\n",
                            table.Name,
                            tableVariable
                        );

                        // The table variable is added to eventArgsVariables here, after the
                        // return-value section has been built. A Returned table can therefore
                        // still get its own property if its name differs.
                        eventArgsVariables.Add(tableVariable);

                        // A passed Silverlight table also becomes an args property because the
                        // async caller has no ref parameter to receive it.
                        properties.Add(string.Format("public {0} {1} {{ get; protected set; }}",
                            tableName,
                            tableVariable)
                        );

                        constructorArguments.Add(string.Format("{0} {1}",
                            tableName,
                            tableVariable)
                        );

                        propertyAssignments.Add(string.Format("this.{0} = {0};",
                            tableVariable));

                        // Reads the table from e2 and casts it to ERPTable before wrapping it for
                        // the args constructor.
                        constructorValues.Add(string.Format("new {0}((ERPTable)e2.Function.Tables[\"{1}\"])",
                            tableName,
                            table.Name
                        ));
                    }
                }
            }

            // Non-Silverlight body order: Execute, copy imports out, read changings back, rewrap
            // tables, then return the result.
            if (projectType != ProjectType.Silverlight)
            {
                sbc.Append("\t\t\tfunction.Execute();\r\n");

                // Import copies run only after Execute, because ParamValue holds the function's
                // output only once it has run.
                if (importAssignments.Count > 0)     // Imports
                    sbc.AppendFormat("\r\n\t\t\t{0};\r\n",
                        string.Join(";\r\n\t\t\t", importAssignments.ToArray())
                    );

                // Changings
                foreach (ChangingDefinition changingDefinition in this.Changings)
                {
                    // Each Passed changing is read back into its ref parameter so the caller sees
                    // the function's output.
                    if (Convert.ToBoolean(changingDefinition.Passed))
                    {
                        string dataType = string.Empty;

                        if (changingDefinition.DataType == "STRUCTURE")
                        {
                            dataType = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                            dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                            // Structures are rebuilt through ToStructure on the changing, while
                            // tables and scalars below read ParamValue.
                            sbc.AppendFormat("\r\n\t\t\t{0} = new {1}(function.Changings[\"{2}\"].ToStructure());\r\n",
                                string.IsNullOrEmpty(changingDefinition.Variable) ? changingDefinition.Name : changingDefinition.Variable,
                                dataType,
                                changingDefinition.Name
                            );
                        }
                        else if (changingDefinition.DataType == "ITAB")
                        {
                            // The type name repeats the earlier resolution so that the constructor
                            // called here matches the declared ref parameter type.
                            dataType = (string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name : changingDefinition.StructureName) + "Table";
                            dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                            sbc.AppendFormat("\r\n\t\t\t{0} = new {1}((ERPTable)function.Changings[\"{2}\"].ParamValue);\r\n",
                                string.IsNullOrEmpty(changingDefinition.Variable) ? changingDefinition.Name : changingDefinition.Variable,
                                dataType,
                                changingDefinition.Name
                            );
                        }
                        else
                        {
                            dataType = DesignHelper.GetTypeNameCSharp(changingDefinition.DataType);

                            sbc.AppendFormat("\r\n\t\t\t{0} = ({1})function.Changings[\"{2}\"].ParamValue;\r\n",
                                string.IsNullOrEmpty(changingDefinition.Variable) ? changingDefinition.Name : changingDefinition.Variable,
                                dataType,
                                changingDefinition.Name
                            );
                        }
                    }
                }

                // Tables
                foreach (FTableDefinition table in this.Tables)
                {
                    // Each passed table's ref variable is replaced by a new wrapper around the
                    // function's table after Execute.
                    if (Convert.ToBoolean(table.Passed))
                    {
                        string tableName = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                        tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, temporaryUsedObjectMap);

                        string variable = string.IsNullOrEmpty(table.Variable) ? tableName : table.Variable;

                        // For example "T_DATA = new T_DATATable(function.Tables[\"T_DATA\"]);".
                        sbc.AppendFormat("\r\n\t\t\t{0} = new {1}(function.Tables[\"{2}\"]);\r\n",
                            variable,
                            tableName,
                            table.Name
                        );
                    }
                }


                // The return statement comes last and carries no trailing newline; the closing
                // brace appended later supplies the line break.
                if (resultType != "void")
                {
                    if (resultMode == "IMPORT")
                    {
                        // The result is re-read from the function, not from an out variable, so a
                        // Returned import that is also Passed is read twice.
                        if (((ImportDefinition)resultObject).DataType == "STRUCTURE")
                            sbc.AppendFormat("\r\n\t\t\treturn new {0}((ERPStructure)function.Imports[\"{1}\"].ParamValue);",
                                resultType,
                                resultName
                            );
                        else if (((ImportDefinition)resultObject).DataType == "ITAB")
                            sbc.AppendFormat("\r\n\t\t\treturn new {0}((ERPTable)function.Imports[\"{1}\"].ParamValue);",
                                resultType,
                                resultName
                            );
                        else
                            sbc.AppendFormat("\r\n\t\t\treturn ({0})function.Imports[\"{1}\"].ParamValue;",
                                resultType,
                                resultName
                            );
                    }
                    else if (resultMode == "TABLE")
                    {
                        // A table result is wrapped from the Tables collection using the RFC name,
                        // not the variable name.
                        sbc.AppendFormat("\r\n\t\t\treturn new {0}(function.Tables[\"{1}\"]);",
                            resultType,
                            ((FTableDefinition)resultObject).Name
                        );
                    }
                }
            }
            else
            {
                string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

                // Example: an import "ET_X" that is both Passed and Returned with no Variable is
                // already in eventArgsVariables as "ET_X", so no second property is added.
                if (resultType != "void" && !eventArgsVariables.Contains(resultMode == "IMPORT" && !string.IsNullOrEmpty(((ImportDefinition)resultObject).Variable) ? ((ImportDefinition)resultObject).Variable : resultName))  // Result is not an output parameter
                {
                    string variable = string.Empty;

                    if (resultMode == "IMPORT")
                    {
                        ImportDefinition importDefinition = (ImportDefinition)resultObject;
                        // The property name for an import result follows the same Variable-or-Name
                        // rule as parameters.
                        variable = string.IsNullOrEmpty(importDefinition.Variable) ? importDefinition.Name : importDefinition.Variable;

                        if (importDefinition.DataType == "STRUCTURE")
                        {
                            constructorValues.Add(string.Format("new {0}((ERPStructure)e2.Function.Imports[\"{1}\"].ParamValue)",
                                resultType,
                                importDefinition.Name
                            ));
                        }
                        else if (importDefinition.DataType == "ITAB")
                        {
                            constructorValues.Add(string.Format("new {0}((ERPTable)e2.Function.Imports[\"{1}\"].ParamValue)",
                                resultType,
                                importDefinition.Name
                            ));
                        }
                        else
                        {
                            constructorValues.Add(string.Format("({0})e2.Function.Imports[\"{1}\"].ParamValue",
                                resultType,
                                importDefinition.Name
                            ));
                        }
                    }
                    else if (resultMode == "TABLE")
                    {
                        FTableDefinition table = (FTableDefinition)resultObject;
                        // For a table result the property name falls back to the table's RFC Name.
                        variable = string.IsNullOrEmpty(table.Variable) ? table.Name : table.Variable;

                        constructorValues.Add(string.Format("new {0}((ERPTable)e2.Function.Tables[\"{1}\"])",
                            resultType,
                            table.Name
                        ));
                    }

                    // Appended after all parameter outputs, so the result is the last constructor
                    // argument and the last constructor value, keeping both lists in the same
                    // order.
                    properties.Add(string.Format("public {0} {1} {{ get; protected set; }}",
                        resultType,
                        variable)
                    );

                    constructorArguments.Add(string.Format("{0} {1}",
                        resultType,
                        variable
                    ));

                    propertyAssignments.Add(string.Format("this.{0} = {0};",
                        variable
                    ));
                }

                // Inner ExecuteAsync callback. Errors raise Completed with only e2. On success,
                // constructorValues supplies the constructor values in the same order as
                // constructorArguments, which is what keeps the two lists aligned.
                sbc.Append("\t\t\t\te1.Function.ExecuteAsync((s2, e2) => {\r\n\r\n"
                ).Append("\t\t\t\t\tif(e2.Error != null || e2.Cancelled)\r\n"
                ).Append("\t\t\t\t\t{\r\n"
                ).AppendFormat("\t\t\t\t\t\tif({0}Completed != null)\r\n",
                    methodName
                ).AppendFormat("\t\t\t\t\t\t\t{0}Completed(this, new {0}CompletedEventArgs(e2));\r\n\r\n",
                    methodName
                ).Append("\t\t\t\t\t\treturn;\r\n"
                ).Append("\t\t\t\t\t}\r\n\r\n"
                ).AppendFormat("\t\t\t\t\tif({0}Completed != null)\r\n",
                    methodName
                ).Append("\t\t\t\t\t{\r\n"
                ).AppendFormat("\t\t\t\t\t\t{0}CompletedEventArgs args = new {0}CompletedEventArgs(e2{1}\r\n",
                    methodName,
                    constructorValues.Count > 0 ? "," : string.Empty
                ).AppendFormat("\t\t\t\t\t\t\t{0}\r\n",
                    string.Join(",\r\n\t\t\t\t\t\t\t", constructorValues.ToArray())
                ).Append("\t\t\t\t\t\t);\r\n\r\n"
                ).AppendFormat("\t\t\t\t\t\t{0}Completed(this, args);\r\n",
                    methodName
                ).Append("\t\t\t\t\t}\r\n\r\n"
                ).Append("\t\t\t\t});\r\n"
                );
            }

            // Closes the CreateFunctionAsync lambda opened in the Silverlight header; the
            // non-Silverlight body has no lambda to close.
            if (projectType == ProjectType.Silverlight)
            {
                sbc.Append("\r\n\t\t\t});\r\n");
            }

            // Closes the method body for both project types.
            sbc.Append("\r\n\t\t}\r\n");

            #endregion Create C# method


            #region Create & add CompletedEventArgs class for silverlight projects

            // The args class has three constructors: one for create failure, one for execute
            // failure, and, only when there are output values, one carrying them. With no outputs
            // the success path calls the (e2) form.
            if (projectType == ProjectType.Silverlight)
            {
                // Same destination rule as the parameter classes: outside builder when requested,
                // otherwise after the method in sbc.
                StringBuilder eventArgsClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

                // Emitted as partial and derived from BaseAsyncCompletedEventArgs, which the
                // generated project must provide.
                eventArgsClassCode.AppendFormat("\r\n\t\t{0} partial class {1}CompletedEventArgs : BaseAsyncCompletedEventArgs\r\n",
                    accessModifier,
                    methodName
                );

                eventArgsClassCode.Append("\t\t{\r\n");

                // With no outputs the properties list is empty, and this writes a single blank
                // indented line.
                eventArgsClassCode.AppendFormat("\t\t\t{0}\r\n",
                    string.Join("\r\n\t\t\t", properties.ToArray())
                );

                // Used when CreateFunctionAsync itself fails; the base receives the results, error
                // and cancelled flag.
                eventArgsClassCode.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(CreateFunctionCompletedEventArgs e)\r\n",
                    methodName
                );
                eventArgsClassCode.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
                eventArgsClassCode.Append("\t\t\t{\r\n"
                ).Append("\t\t\t}\r\n");

                // Used when ExecuteAsync fails, and also on success when there are no output
                // values.
                eventArgsClassCode.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(ExecuteFunctionCompletedEventArgs e)\r\n",
                    methodName
                );
                eventArgsClassCode.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
                eventArgsClassCode.Append("\t\t\t{\r\n"
                ).Append("\t\t\t}\r\n");

                // Emitted only when there are outputs; without this check the parameter list would
                // end with a dangling comma.
                if (constructorArguments.Count > 0)
                {
                    eventArgsClassCode.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(ExecuteFunctionCompletedEventArgs e, {1})\r\n",
                        methodName,
                        string.Join(", ", constructorArguments.ToArray())
                    );

                    eventArgsClassCode.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
                    eventArgsClassCode.Append("\t\t\t{\r\n");
                    // Assignments follow the same order as constructorArguments, one per output.
                    eventArgsClassCode.AppendFormat("\t\t\t\t{0}\r\n", string.Join("\r\n\t\t\t\t", propertyAssignments.ToArray()));

                    eventArgsClassCode.Append("\t\t\t}\r\n");
                }

                eventArgsClassCode.Append("\t\t}\r\n");
            }

            #endregion Create & add CompletedEventArgs class for silverlight projects


            #region Generate the C# structure/table class for the parameters

            // Classes for the parameters are written after the method, and for Silverlight after
            // the args class.
            StringBuilder parameterClassCode;
            string structureType;

            // The result import's classes are written first; the import loop below skips the same
            // type name so it is not written twice.
            if (resultObject != null && resultObject is ImportDefinition)
            {
                ImportDefinition resultImport = (ImportDefinition)resultObject;

                if (resultImport.DataType == "STRUCTURE")
                {
                    // CanGenerateClass decides under the same "S|" key used when naming the type.
                    if (DesignHelper.CanGenerateClass(resultType, reuseClasses, "S|" + resultImport.ABAPStructureName, generatedObjectMap))
                    {
                        parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                        WriteStructureCSharp(parameterClassCode, resultType, resultImport.StructureFields, accessModifier, resultImport.FixedLength, resultImport.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        WriteStructureAndTableRecursive(projectType, true, parameterClassCode, resultImport.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                    }
                }
                else if (resultImport.DataType == "ITAB")
                {
                    if (DesignHelper.CanGenerateClass(resultType, reuseClasses, "T|" + resultImport.ABAPStructureName, generatedObjectMap))
                    {
                        // resultType already holds the resolved table type name, so no second
                        // lookup is needed for it.
                        string tableName = resultType;

                        // The row structure type is resolved separately from the table type, under
                        // the "S|" key.
                        structureType = string.IsNullOrEmpty(resultImport.StructureName) ? resultImport.Name + "Structure" : resultImport.StructureName;
                        structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + resultImport.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        string structureCollection = structureType + "Collection";

                        parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                        // Writes the table class, the row structure class if allowed, and the row
                        // collection class, in that order.
                        WriteTableCSharp(projectType, parameterClassCode, resultImport.Name, tableName, structureType, structureCollection, resultImport.StructureFields, resultImport.FixedLength, resultImport.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        // Nested classes go after the parameter's own classes, into the same
                        // builder.
                        WriteStructureAndTableRecursive(projectType, true, parameterClassCode, resultImport.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                    }
                }
            }

            foreach (ImportDefinition importDefinition in this.Imports)
            {
                // Only Passed imports get classes here; a Returned-only import was covered by the
                // result block above.
                if (Convert.ToBoolean(importDefinition.Passed))
                {
                    if (importDefinition.DataType == "STRUCTURE")
                    {
                        structureType = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                        structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        // The resultType comparison avoids writing the result's class a second
                        // time when the same import is both Returned and Passed.
                        if (resultType != structureType && DesignHelper.CanGenerateClass(structureType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteStructureCSharp(parameterClassCode, structureType, importDefinition.StructureFields, accessModifier, importDefinition.FixedLength, importDefinition.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, true, parameterClassCode, importDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                    else if (importDefinition.DataType == "ITAB")
                    {
                        string tableName = (string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name : importDefinition.StructureName) + "Table";
                        tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (resultType != tableName && DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            structureType = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                            structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap);

                            string structureCollection = structureType + "Collection";

                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteTableCSharp(projectType, parameterClassCode, importDefinition.Name, tableName, structureType, structureCollection, importDefinition.StructureFields, importDefinition.FixedLength, importDefinition.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, true, parameterClassCode, importDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                }
            }

            // Static-value exports get no class because they are assigned as string literals.
            foreach (ExportDefinition exportDefinition in this.Exports)
            {
                if (Convert.ToBoolean(exportDefinition.Passed))
                {
                    if (exportDefinition.DataType == "STRUCTURE")
                    {
                        structureType = string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name + "Structure" : exportDefinition.StructureName;
                        structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (DesignHelper.CanGenerateClass(structureType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteStructureCSharp(parameterClassCode, structureType, exportDefinition.StructureFields, accessModifier, exportDefinition.FixedLength, exportDefinition.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, true, parameterClassCode, exportDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                    else if (exportDefinition.DataType == "ITAB")
                    {
                        string tableName = (string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name : exportDefinition.StructureName) + "Table";
                        tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + exportDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            structureType = string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name + "Structure" : exportDefinition.StructureName;
                            structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                            string structureCollection = structureType + "Collection";

                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteTableCSharp(projectType, parameterClassCode, exportDefinition.Name, tableName, structureType, structureCollection, exportDefinition.StructureFields, exportDefinition.FixedLength, exportDefinition.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, true, parameterClassCode, exportDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                }
            }

            foreach (ChangingDefinition changingDefinition in this.Changings)
            {
                if (Convert.ToBoolean(changingDefinition.Passed))
                {
                    if (changingDefinition.DataType == "STRUCTURE")
                    {
                        structureType = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                        structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (DesignHelper.CanGenerateClass(structureType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteStructureCSharp(parameterClassCode, structureType, changingDefinition.StructureFields, accessModifier, changingDefinition.FixedLength, changingDefinition.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, true, parameterClassCode, changingDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                    else if (changingDefinition.DataType == "ITAB")
                    {
                        string tableName = (string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name : changingDefinition.StructureName) + "Table";
                        tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + changingDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            structureType = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                            structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                            string structureCollection = structureType + "Collection";

                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteTableCSharp(projectType, parameterClassCode, changingDefinition.Name, tableName, structureType, structureCollection, changingDefinition.StructureFields, changingDefinition.FixedLength, changingDefinition.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, true, parameterClassCode, changingDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                }
            }

            // Tables get a class when Returned or Passed, since either way the generated code
            // names the table type.
            foreach (FTableDefinition table in this.Tables)
            {
                if (Convert.ToBoolean(table.Returned) || Convert.ToBoolean(table.Passed))
                {
                    string tableName = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    // Nested fields of table rows are passed to WriteTableCSharp as columns, but
                    // no nested classes are written for them from here.
                    if (DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap))
                    {
                        string structureName = string.IsNullOrEmpty(table.StructureName) ? table.Name + "Structure" : table.StructureName;
                        structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        string structureCollection = structureName + "Collection";

                        parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                        WriteTableCSharp(projectType, parameterClassCode, table.Name, tableName, structureName, structureCollection, table.StructureFields, table.FixedLength, table.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                    }
                }
            }

            #endregion Generate the C# structure/table class for the parameters


            // The returned text holds the method and, unless they were sent outside, the args
            // class and the parameter classes.
            return sbc.ToString();
        }

        /// <summary>
        /// Writes the classes for nested STRUCTURE and ITAB fields, depth first, in C# or VB
        /// according to csharp. Skipped fields get their classes too, as the parent's constructor
        /// builds their columns from them.
        /// CanGenerateClass gates each class so shared nested types are written only once.
        /// </summary>
        private void WriteStructureAndTableRecursive(ProjectType projectType, bool csharp, StringBuilder sbc, List<StructureFieldDefinition> structureFields, string modifier, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
        {
            string dataType;

            // structureFields must not be null here; foreach over a null list throws, and callers
            // pass the StructureFields of STRUCTURE or ITAB definitions.
            foreach (StructureFieldDefinition field in structureFields)
            {
                if (field.DataType == "STRUCTURE")
                {
                    dataType = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Structure" : field.StructureName;
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    if (DesignHelper.CanGenerateClass(dataType, reuseClasses, "S|" + field.ABAPStructureName, generatedObjectMap))
                    {
                        if (csharp)
                        {
                            WriteStructureCSharp(sbc, dataType, field.StructureFields, modifier, field.FixedLength, field.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                        else
                        {
                            WriteStructureVisualBasic(sbc, dataType, field.StructureFields, modifier, field.FixedLength, field.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }

                        WriteStructureAndTableRecursive(projectType, csharp, sbc, field.StructureFields, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                    }
                }
                else if (field.DataType == "ITAB")
                {
                    // Nested ITAB type names follow the same rule as top-level ITABs:
                    // StructureName or Name, plus "Table".
                    string tableName = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Table" : field.StructureName + "Table";
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    if (DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + field.ABAPStructureName, generatedObjectMap))
                    {
                        // The row structure name here is not passed through GetReuseClass.
                        string structureName = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Structure" : field.StructureName;
                        string structureCollection = structureName + "Collection";

                        if (csharp)
                        {
                            WriteTableCSharp(projectType, sbc, field.Name, tableName, structureName, structureCollection, field.StructureFields, field.FixedLength, field.ABAPStructureName, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                        else
                        {
                            WriteTableVisualBasic(projectType, sbc, field.Name, tableName, structureName, structureCollection, field.StructureFields, field.FixedLength, field.ABAPStructureName, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }

                        // Recursion runs only when the table class was generated, so a suppressed
                        // table also suppresses the classes beneath it.
                        WriteStructureAndTableRecursive(projectType, csharp, sbc, field.StructureFields, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one wrapper class around an ERPStructure. Non-skipped nested fields get lazily
        /// created properties, scalar fields get get/set properties that index _structure by RFC
        /// field name, the parameterless constructor builds the column layout, and a second
        /// constructor wraps an existing ERPStructure.
        /// </summary>
        private void WriteStructureCSharp(StringBuilder sbc, string structureName, List<StructureFieldDefinition> structureFields, string modifier, string fixedLength, string abapStructureName, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
        {
            string dataType;
            string propertyName;

            sbc.AppendLine();
            // Serializable is emitted for every project type here, unlike the table and collection
            // classes, which drop it for Silverlight.
            sbc.AppendLine("\t\t[Serializable]");
            sbc.AppendFormat("\t\t{0} partial class {1}\r\n",
                modifier,
                structureName
            );
            sbc.Append("\t\t{\r\n");
            // The backing ERPStructure every generated property reads from and writes to.
            sbc.Append("\t\t\tERPStructure _structure;\r\n\r\n");

            // Browsable(false) hides the raw structure from property grids while keeping it
            // public.
            sbc.Append("\t\t\t[Browsable(false)]\r\n");
            sbc.Append("\t\t\tpublic ERPStructure Structure\r\n");
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\tget { return _structure; }\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            // First pass, over property declarations: skipped fields get no property, but they
            // still get a column in the constructor pass below.
            foreach (StructureFieldDefinition field in structureFields)
            {
                if (Convert.ToBoolean(field.Skip))
                    continue;

                if (field.DataType == "STRUCTURE")
                {
                    dataType = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Structure" : field.StructureName;
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    // The property name is Property when set, otherwise the RFC name, e.g.
                    // Property "Address" over field "ADRC" gives property Address reading
                    // _structure["ADRC"].
                    propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                    // Backing field named with an underscore prefix; the constructor pass assigns
                    // it for non-skipped fields.
                    sbc.AppendFormat("\t\t\t{0} _{1};\r\n\r\n",
                        dataType,
                        propertyName
                    );

                    sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n",
                        dataType,
                        propertyName
                    );

                    sbc.Append("\t\t\t{\r\n");
                    sbc.Append("\t\t\t\tget\r\n");
                    sbc.Append("\t\t\t\t{\r\n");
                    // The getter fills the field on first read, which matters for instances built
                    // from an existing ERPStructure, where the constructor never set it.
                    sbc.AppendFormat("\t\t\t\t\tif(_{0} == null)\r\n",
                        propertyName
                    );
                    sbc.AppendFormat("\t\t\t\t\t\t_{0} = new {1}((ERPStructure)_structure[\"{2}\"]);\r\n\r\n",
                        propertyName,
                        dataType,
                        field.Name
                    );
                    sbc.AppendFormat("\t\t\t\t\treturn _{0};\r\n",
                        propertyName
                    );
                    sbc.Append("\t\t\t\t}\r\n");
                    sbc.Append("\t\t\t}\r\n\r\n");
                }
                else if (field.DataType == "ITAB")
                {
                    // Nested table type name, resolved under the "T|" key so it matches the class
                    // written for that table.
                    string tableName = (string.IsNullOrEmpty(field.StructureName) ? field.Name : field.StructureName) + "Table";
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                    sbc.AppendFormat("\t\t\t{0} _{1};\r\n\r\n",
                        tableName,
                        propertyName
                    );

                    sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n",
                        tableName,
                        propertyName
                    );

                    sbc.Append("\t\t\t{\r\n");
                    sbc.Append("\t\t\t\tget\r\n");
                    sbc.Append("\t\t\t\t{\r\n");
                    sbc.AppendFormat("\t\t\t\t\tif(_{0} == null)\r\n",
                        propertyName
                    );
                    sbc.AppendFormat("\t\t\t\t\t\t_{0} = new {1}((ERPTable)_structure[\"{2}\"]);\r\n\r\n",
                        propertyName,
                        tableName,
                        field.Name
                    );
                    sbc.AppendFormat("\t\t\t\t\treturn _{0};\r\n",
                        propertyName
                    );
                    sbc.Append("\t\t\t\t}\r\n");
                    sbc.Append("\t\t\t}\r\n\r\n");
                }
                else
                {
                    // Scalars map to a C# type through GetTypeNameCSharp, and the property reads
                    // and writes _structure directly with no cached field.
                    sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n",
                        DesignHelper.GetTypeNameCSharp(field.DataType),
                        string.IsNullOrEmpty(field.Property) ? field.Name : field.Property
                    );

                    sbc.Append("\t\t\t{\r\n");
                    // The getter casts the stored value to the mapped type, so the stored object
                    // must already be of that type.
                    sbc.AppendFormat("\t\t\t\tget {{ return ({0})_structure[\"{1}\"]; }}\r\n",
                        DesignHelper.GetTypeNameCSharp(field.DataType),
                        field.Name
                    );
                    sbc.AppendFormat("\t\t\t\tset {{ _structure[\"{0}\"] = value; }}\r\n",
                        field.Name
                    );
                    sbc.Append("\t\t\t}\r\n\r\n");
                }
            }

            // The parameterless constructor builds the column layout for a new, empty structure.
            sbc.AppendFormat("\t\t\tpublic {0}()\r\n",
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\tERPTableColumnCollection collection = new ERPTableColumnCollection();\r\n");

            // fixedLength is inserted as raw code text, so it must already be a valid C#
            // expression such as a number.
            if (!String.IsNullOrEmpty(fixedLength))
                sbc.AppendFormat("\t\t\t\tcollection.FixedLength = {0};\r\n", fixedLength);

            if (!String.IsNullOrEmpty(abapStructureName))
                sbc.AppendFormat("\t\t\t\tcollection.ABAPStructureName = \"{0}\";\r\n", abapStructureName);

            // One reusable column variable is reassigned for each field.
            sbc.Append("\t\t\t\tERPTableColumn c = null;\r\n");

            int offset;

            // Second pass, over columns: every field gets a column, including skipped ones, so the
            // layout always matches the full structure.
            foreach (StructureFieldDefinition field in structureFields)
            {
                // Offsets that do not parse or are negative fall back to 0: "12" gives 12, while
                // "abc" and "-4" both give 0.
                if (!Int32.TryParse(field.Offset, out offset) || offset < 0)
                    offset = 0;

                if (field.DataType == "STRUCTURE")
                {
                    dataType = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Structure" : field.StructureName;
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                    // A skipped field has no backing field, so it becomes a local declaration
                    // instead. For a skipped field "ADDR" of type "AddrStructure" this writes
                    // "AddrStructure _ADDR = new AddrStructure();".
                    sbc.AppendFormat("\t\t\t\t{2}_{0} = new {1}();\r\n",
                        propertyName,
                        dataType,
                        Convert.ToBoolean(field.Skip) ? dataType + " " : string.Empty
                    );

                    // RFCType is uppercased into an ERPType member name, so "char" becomes
                    // "ERPType.CHAR"; the uppercased value must name an existing member.
                    sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n",
                        field.Name,
                        field.Length,
                        field.Decimals,
                        field.RFCType.ToUpper()
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n",
                        offset.ToString()
                    );

                    // The nested column takes its layout from the nested instance created just
                    // above, so that instance has to be created before this line.
                    sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Structure.Columns;\r\n",
                        propertyName
                    );

                    sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
                }
                else if (field.DataType == "ITAB")
                {
                    string tableName = (string.IsNullOrEmpty(field.StructureName) ? field.Name : field.StructureName) + "Table";
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                    sbc.AppendFormat("\t\t\t\t{2}_{0} = new {1}();\r\n",
                        propertyName,
                        tableName,
                        Convert.ToBoolean(field.Skip) ? tableName + " " : string.Empty
                    );

                    // ITAB columns take only a name and length and always use ERPType.ITAB.
                    sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB);\r\n",
                        field.Name,
                        field.Length

                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n",
                        offset.ToString()
                    );

                    // A nested table column's layout comes from the new nested table wrapper's
                    // columns.
                    sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Table.Columns;\r\n",
                        propertyName
                    );

                    sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
                }
                else
                {
                    sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n",
                        field.Name,
                        field.Length,
                        field.Decimals,
                        field.RFCType.ToUpper()
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n",
                        offset.ToString()
                    );

                    sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
                }
            }


            sbc.AppendLine();
            // The ERPStructure is created only once all columns have been added, so the layout is
            // complete when the structure is built.
            sbc.Append("\t\t\t\t_structure = new ERPStructure(collection);\r\n\r\n");

            // Third pass: nested values can be stored only after _structure exists. Skipped fields
            // are left out because their locals are not kept.
            foreach (StructureFieldDefinition field in structureFields)
            {
                if (Convert.ToBoolean(field.Skip))
                    continue;

                propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                if (field.DataType == "STRUCTURE")
                {
                    // Stores the nested wrapper's structure in the parent, so the parent and the
                    // property then refer to the same nested data.
                    sbc.AppendFormat("\t\t\t\t_structure[\"{0}\"] = _{1}.Structure;\r\n",
                        field.Name,
                        propertyName
                    );
                }
                else if (field.DataType == "ITAB")
                {
                    sbc.AppendFormat("\t\t\t\t_structure[\"{0}\"] = _{1}.Table;\r\n",
                        field.Name,
                        propertyName
                    );
                }
            }

            sbc.Append("\t\t\t}\r\n\r\n");
            // Wraps an existing ERPStructure without building columns; nested properties fill
            // themselves lazily from it on first read.
            sbc.AppendFormat("\t\t\tpublic {0}(ERPStructure structure)\r\n",
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\t_structure = structure;\r\n");
            sbc.Append("\t\t\t}\r\n");
            sbc.Append("\t\t}\r\n");
        }


        /// <summary>
        /// Writes three classes in order: a table wrapper over ERPTable, the row structure class
        /// when CanGenerateClass allows, and a row collection that enumerates itself. The name
        /// parameter becomes the ERPTable name, tableName the class name, and structureName and
        /// structureCollection the row types.
        /// </summary>
        private void WriteTableCSharp(ProjectType projectType, StringBuilder sbc, string name, string tableName, string structureName, string structureCollection, List<StructureFieldDefinition> structureFields, string fixedLength, string abapStructureName, string modifier, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
        {
            string dataType;

            sbc.AppendLine();

            // Silverlight output leaves out Serializable and IListSource, and the matching members
            // are also left out below.
            if (projectType != ProjectType.Silverlight)
            {
                sbc.AppendLine("\t\t[Serializable]");
                sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerable<{2}>, IListSource\r\n",
                    modifier,
                    tableName,
                    structureName
                );
            }
            else
            {
                sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerable<{2}>\r\n",
                    modifier,
                    tableName,
                    structureName
                );
            }

            sbc.Append("\t\t{\r\n");
            // Backing table that RowCount, Rows, the indexer and AddRow all go through.
            sbc.Append("\t\t\tERPTable _table;\r\n\r\n");
            sbc.Append("\t\t\tpublic ERPTable Table\r\n");
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\tget { return _table; }\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.Append("\t\t\tpublic int RowCount\r\n");
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\tget { return _table.RowCount; }\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            // Rows builds a new collection wrapper on every read, so each enumeration through it
            // starts from position -1.
            sbc.AppendFormat("\t\t\tpublic {0} Rows\r\n",
                structureCollection
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.AppendFormat("\t\t\t\tget {{ return new {0}(_table.Rows); }}\r\n",
                structureCollection
            );
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.AppendFormat("\t\t\tpublic {0} this[int index]\r\n",
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            // Each indexer read builds a new row wrapper over the same underlying ERPStructure, so
            // edits made through one wrapper are visible through another.
            sbc.AppendFormat("\t\t\t\tget {{ return new {0}((ERPStructure)_table[index]); }}\r\n",
                structureName
            );
            sbc.Append("\t\t\t}\r\n\r\n");
            
            sbc.AppendFormat("\t\t\tpublic {0}()\r\n", 
                tableName
            );
            sbc.Append("\t\t\t{\r\n");

            // The table is named after the RFC parameter, e.g. "T_DATA", and not after the class.
            sbc.AppendFormat("\t\t\t\t_table = new ERPTable(\"{0}\");\r\n", 
                name
            );

            sbc.Append("\t\t\t\tERPTableColumn c = null;\r\n");

            int offset;

            // Unlike the structure writer, this loop has no Skip test: every field becomes a
            // column.
            foreach (StructureFieldDefinition field in structureFields)
            {
                if (!Int32.TryParse(field.Offset, out offset) || offset < 0)
                    offset = 0;

                if (field.DataType == "STRUCTURE")
                {
                    dataType = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Structure" : field.StructureName;
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n",
                        field.Name,
                        field.Length,
                        field.Decimals,
                        field.RFCType.ToUpper()
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n",
                        offset.ToString()
                    );

                    // A nested structure column builds a throwaway instance of the nested class
                    // just to copy its columns, so that class must exist in the output.
                    sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Structure.Columns;\r\n",
                        dataType
                    );

                    sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
                }
                else if (field.DataType == "ITAB")
                {
                    string tableNameNested = (string.IsNullOrEmpty(field.StructureName) ? field.Name : field.StructureName) + "Table";
                    tableNameNested = DesignHelper.GetReuseClass(tableNameNested, reuseClasses, "T|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB);\r\n",
                        field.Name,
                        field.Length

                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n",
                        offset.ToString()
                    );

                    sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Table.Columns;\r\n",
                        tableNameNested
                    );

                    sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
                }
                else
                {
                    sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n",
                        field.Name,
                        field.Length,
                        field.Decimals,
                        field.RFCType.ToUpper()
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n",
                        offset.ToString()
                    );

                    sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
                }
            }

            // Here FixedLength and ABAPStructureName are set after the columns are added, while
            // the structure writer sets them before.
            if (!String.IsNullOrEmpty(fixedLength))
                sbc.AppendFormat("\t\t\t\t_table.Columns.FixedLength = {0};\r\n", fixedLength);

            if (!String.IsNullOrEmpty(abapStructureName))
                sbc.AppendFormat("\t\t\t\t_table.Columns.ABAPStructureName =  \"{0}\";\r\n", abapStructureName);

            sbc.Append("\t\t\t}\r\n\r\n");

            // Wraps an existing table; no columns are built.
            sbc.AppendFormat("\t\t\tpublic {0}(ERPTable table)\r\n",
                tableName
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\t_table = table;\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            // Appends a row to the underlying table and returns a wrapper over it.
            sbc.AppendFormat("\t\t\tpublic {0} AddRow()\r\n",
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.AppendFormat("\t\t\t\treturn new {0}(_table.AddRow());\r\n",
                structureName
            );
            sbc.Append("\t\t\t}\r\n\r\n");

            // Copies an item by adding a row and copying every column of the new row by name from
            // the item's structure.
            sbc.AppendFormat("\t\t\tpublic void Add({0} item)\r\n",
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            // A null item throws ArgumentNullException before any row is added, so a failed call
            // leaves the table unchanged.
            sbc.Append("\t\t\t\tif(item == null)\r\n");
            sbc.Append("\t\t\t\t\tthrow new ArgumentNullException(\"item\");\r\n\r\n");

            sbc.AppendFormat("\t\t\t\t{0} row = AddRow();\r\n\r\n",
                structureName
            );

            // The loop walks the new row's columns, so the item must have a value under each of
            // those names.
            sbc.Append("\t\t\t\tforeach(ERPTableColumn column in row.Structure.Columns)\r\n");
            sbc.Append("\t\t\t\t\trow.Structure[column.Name] = item.Structure[column.Name];\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.Append("\t\t\tIEnumerator IEnumerable.GetEnumerator()\r\n");
            sbc.Append("\t\t\t{\r\n");
            // Both enumerators come from Rows, so each enumeration gets a new collection
            // positioned before the first row.
            sbc.Append("\t\t\t\treturn Rows.GetEnumerator();\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.AppendFormat("\t\t\tIEnumerator<{0}> IEnumerable<{0}>.GetEnumerator()\r\n",
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.AppendFormat("\t\t\t\treturn (IEnumerator<{0}>)Rows.GetEnumerator();\r\n",
                structureName
            );
            sbc.Append("\t\t\t}\r\n");

            if (projectType != ProjectType.Silverlight)
            {
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t#region IListSource Members");
                sbc.AppendLine();
                // ContainsListCollection returns true, and GetList returns a snapshot List built
                // by running the enumerator once.
                sbc.AppendLine("\t\t\tpublic bool ContainsListCollection");
                sbc.AppendLine("\t\t\t{");
                sbc.AppendLine("\t\t\t\tget { return true; }");
                sbc.AppendLine("\t\t\t}");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tpublic IList GetList()");
                sbc.AppendLine("\t\t\t{");
                sbc.AppendFormat("\t\t\t\tList<{0}> list = new List<{0}>();", structureName).AppendLine();
                sbc.AppendLine();
                // The list is copied at call time; rows added later do not appear in a list
                // already returned.
                sbc.AppendFormat("\t\t\t\tIEnumerator<{0}> e = (IEnumerator<{0}>)Rows.GetEnumerator();", structureName).AppendLine();
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t\tif (e != null)");
                sbc.AppendLine("\t\t\t\t{");
                sbc.AppendLine("\t\t\t\t\twhile(e.MoveNext())");
                sbc.AppendLine("\t\t\t\t\t\tlist.Add(e.Current);");
                sbc.AppendLine("\t\t\t\t}");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t\treturn list;");
                sbc.AppendLine("\t\t\t}");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t#endregion");
            }

            sbc.Append("\t\t}\r\n");

            // The row structure class is written only when allowed, so two tables sharing one row
            // structure can share one structure class.
            if (DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + abapStructureName, generatedObjectMap))
            {
                WriteStructureCSharp(sbc, structureName, structureFields, modifier, fixedLength, abapStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
            }


            // The collection class is written even when the structure class was suppressed.
            sbc.AppendLine();

            if (projectType != ProjectType.Silverlight)
            {
                sbc.AppendLine("\t\t[Serializable]");
                sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerator<{2}>, IEnumerable<{2}>, IListSource\r\n",
                    modifier,
                    structureCollection, 
                    structureName
                );
            }
            else
            {
                sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerator<{2}>, IEnumerable<{2}>\r\n",
                    modifier,
                    structureCollection, 
                    structureName
                );
            }

            sbc.Append("\t\t{\r\n");
            // The wrapped ERPStructureCollection; _position is its own cursor, so the collection
            // acts as its own enumerator.
            sbc.Append("\t\t\tERPStructureCollection _collection;\r\n");
            sbc.Append("\t\t\tint _position;\r\n\r\n");

            // Explicit generic Current and the public object Current both return a new wrapper for
            // the row at _position.
            sbc.AppendFormat("\t\t\t{0} IEnumerator<{0}>.Current\r\n", 
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\tget { return this[_position]; }\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.Append("\t\t\tpublic object Current\r\n");
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\tget { return this[_position]; }\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            // Each read builds a new structure wrapper around the collection item at that index.
            sbc.AppendFormat("\t\t\tpublic {0} this[int index]\r\n", 
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.AppendFormat("\t\t\t\tget {{ return new {0}(_collection[index]); }}\r\n", 
                structureName
            );
            sbc.Append("\t\t\t}\r\n\r\n");

            // Position starts at -1 so that the first MoveNext moves to row 0.
            sbc.AppendFormat("\t\t\tpublic {0} (ERPStructureCollection collection)\r\n", 
                structureCollection
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\t_collection = collection;\r\n");
            sbc.Append("\t\t\t\t_position = -1;\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.Append("\t\t\tIEnumerator IEnumerable.GetEnumerator()\r\n");
            sbc.Append("\t\t\t{\r\n");
            // Both GetEnumerator forms return the instance itself, so every enumeration of one
            // instance shares its position until Reset is called.
            sbc.Append("\t\t\t\treturn (IEnumerator)this;\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.AppendFormat("\t\t\tpublic IEnumerator<{0}> GetEnumerator()\r\n", 
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            
            sbc.AppendFormat("\t\t\t\treturn (IEnumerator<{0}>)this;\r\n", 
                structureName
            );
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.Append("\t\t\tpublic bool MoveNext()\r\n");
            sbc.Append("\t\t\t{\r\n");
            // Pre-increment then compare: with Count 2, position goes -1 to 0 (true), 1 (true),
            // then 2 (false).
            sbc.Append("\t\t\t\treturn ++_position < _collection.Count;\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            sbc.Append("\t\t\tpublic void Reset()\r\n");
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t\t_position = -1;\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            // Dispose is empty because the enumerator holds nothing that needs releasing.
            sbc.Append("\t\t\tpublic void Dispose()\r\n");
            sbc.Append("\t\t\t{\r\n");
            sbc.Append("\t\t\t}\r\n\r\n");

            // Adds an item to the underlying collection and returns a wrapper over it.
            sbc.AppendFormat("\t\t\tpublic {0} Add()\r\n", 
                structureName
            );
            sbc.Append("\t\t\t{\r\n");
            sbc.AppendFormat("\t\t\t\treturn new {0}(_collection.Add());\r\n", 
                structureName
            );
            sbc.Append("\t\t\t}\r\n");

            if (projectType != ProjectType.Silverlight)
            {
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t#region IListSource Members");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tpublic bool ContainsListCollection");
                sbc.AppendLine("\t\t\t{");
                sbc.AppendLine("\t\t\t\tget { return true; }");
                sbc.AppendLine("\t\t\t}");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tpublic IList GetList()");
                sbc.AppendLine("\t\t\t{");
                sbc.AppendFormat("\t\t\t\tList<{0}> list = new List<{0}>();", structureName).AppendLine();
                sbc.AppendLine();
                // GetList enumerates the instance itself, so it starts from the current position
                // rather than from the first row unless the position is still -1.
                sbc.AppendFormat("\t\t\t\tIEnumerator<{0}> e = GetEnumerator();", structureName).AppendLine();
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t\tif (e != null)");
                sbc.AppendLine("\t\t\t\t{");
                sbc.AppendLine("\t\t\t\t\twhile(e.MoveNext())");
                sbc.AppendLine("\t\t\t\t\t\tlist.Add(e.Current);");
                sbc.AppendLine("\t\t\t\t}");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t\treturn list;");
                sbc.AppendLine("\t\t\t}");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t#endregion");
            }

            sbc.Append("\t\t}\r\n");
        }


        /// <summary>
        /// Visual Basic counterpart of ToCSharp with the same three-stage structure. It differs in
        /// syntax: ByRef for imports, changings and non-Silverlight tables, DirectCast instead of
        /// casts, Struct instead of Structure, Client.CreateFunction instead of the metadata cache
        /// call, and Sub or Function chosen by the result type.
        /// </summary>
        public string ToVisualBasic(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
        {
            // Class modifier from the VB-specific helper; the method modifier goes through
            // GetAccessModifierVisualBasic below.
            string accessModifier = DesignHelper.GetAccessModifierForClassesVisualBasic(this.AccessModifier, createObjectsOutsideOfContextClass);
            List<string> arguments = new List<string>();
            List<string> importAssignments = new List<string>();
            List<string> exportAssignments = new List<string>();
            List<string> changingAssignments = new List<string>();
            List<string> constructorValues = new List<string>();
            List<string> propertyAssignments = new List<string>();
            List<string> eventArgsVariables = new List<string>();
            List<string> properties = new List<string>();
            List<string> constructorArguments = new List<string>();

            // "void" is kept as the no-result marker even in VB, where it selects Sub instead of
            // Function.
            string resultType = "void";
            string resultMode = string.Empty;
            string resultName = string.Empty;
            object resultObject = null;

            // Fresh per call, exactly as in ToCSharp, so C# and VB runs do not share temporary
            // reuse state.
            Dictionary<string, string> temporaryUsedObjectMap = new Dictionary<string, string>();

            // The same selection rule: the first Returned import, then overridden by the first
            // Returned table.
            foreach (ImportDefinition importDefinition in this.Imports)
            {
                if (Convert.ToBoolean(importDefinition.Returned))
                {
                    if (importDefinition.DataType == "STRUCTURE")
                    {
                        resultType = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                        resultType = DesignHelper.GetReuseClass(resultType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(resultType, reuseClasses, "S|" + importDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else if (importDefinition.DataType == "ITAB")
                    {
                        resultType = (string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name : importDefinition.StructureName) + "Table";
                        resultType = DesignHelper.GetReuseClass(resultType, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(resultType, reuseClasses, "T|" + importDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else
                        resultType = DesignHelper.GetTypeNameVisualBasic(importDefinition.DataType);

                    resultMode = "IMPORT";
                    resultName = importDefinition.Name;
                    resultObject = importDefinition;

                    break;
                }
            }

            foreach (FTableDefinition table in this.Tables)
            {
                if (Convert.ToBoolean(table.Returned))
                {
                    resultType = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    resultType = DesignHelper.GetReuseClass(resultType, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                    DesignHelper.SetReuseClass(resultType, reuseClasses, "T|" + table.ABAPStructureName, temporaryUsedObjectMap);

                    resultMode = "TABLE";
                    // Same fallback as C#: the lowercased type name when no Variable is set.
                    resultName = string.IsNullOrEmpty(table.Variable) ? resultType.ToLower() : table.Variable;
                    resultObject = table;

                    break;
                }
            }


            // The existing out-parameter note for C# applies here with ByRef, since VB has no out
            // modifier.
            foreach (ImportDefinition importDefinition in this.Imports)
            {
                if (Convert.ToBoolean(importDefinition.Passed))
                {
                    string dataType = string.Empty;
                    string variable = string.Empty;

                    if (importDefinition.DataType == "STRUCTURE")
                    {
                        dataType = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "S|" + importDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else if (importDefinition.DataType == "ITAB")
                    {
                        dataType = (string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name : importDefinition.StructureName) + "Table";
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "T|" + importDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else
                        dataType = DesignHelper.GetTypeNameVisualBasic(importDefinition.DataType);

                    variable = string.IsNullOrEmpty(importDefinition.Variable) ? importDefinition.Name : importDefinition.Variable;


                    if (projectType != ProjectType.Silverlight)
                    {
                        // VB puts the name before the type, e.g. "ByRef EV_COUNT As Integer".
                        arguments.Add(string.Format("ByRef {0} As {1}",
                            variable,
                            dataType
                        ));

                        if (importDefinition.DataType == "STRUCTURE")
                        {
                            // DirectCast requires the runtime object to be exactly of, or derived
                            // from, ERPStructure; it does not convert.
                            importAssignments.Add(string.Format("{0} = New {1}(DirectCast(func.Imports(\"{2}\").ParamValue, ERPStructure))",
                                variable,
                                dataType,
                                importDefinition.Name
                            ));
                        }
                        else if (importDefinition.DataType == "ITAB")
                        {
                            importAssignments.Add(string.Format("{0} = New {1}(DirectCast(func.Imports(\"{2}\").ParamValue, ERPTable))",
                                variable,
                                dataType,
                                importDefinition.Name
                            ));
                        }
                        else
                        {
                            // DirectCast takes the expression first and the type second, so the
                            // argument order here is the reverse of the C# cast format.
                            importAssignments.Add(string.Format("{0} = DirectCast(func.Imports(\"{1}\").ParamValue, {2})",
                                variable,
                                importDefinition.Name,
                                dataType
                            ));
                        }
                    }
                    else
                    {
                        // Recorded so the result check below can tell whether the returned import
                        // already has an args property.
                        eventArgsVariables.Add(variable);

                        // An auto-implemented property, so the args class needs no backing field.
                        properties.Add(string.Format("Public Property {0}() As {1}",
                            variable,
                            dataType)
                        );

                        // ByVal is explicit here; changing arguments below omit it, and VB treats
                        // both the same because ByVal is its default.
                        constructorArguments.Add(string.Format("ByVal {0} As {1}",
                            variable,
                            dataType)
                        );

                        propertyAssignments.Add(string.Format("Me.{0} = {0}",
                            variable)
                        );

                        if (importDefinition.DataType == "STRUCTURE")
                        {
                            constructorValues.Add(string.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPStructure))",
                                dataType,
                                importDefinition.Name
                            ));
                        }
                        else if (importDefinition.DataType == "ITAB")
                        {
                            constructorValues.Add(string.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPTable))",
                                dataType,
                                importDefinition.Name
                            ));
                        }
                        else
                        {
                            // Scalar import for the args, read from e2 after the async execute.
                            constructorValues.Add(string.Format("DirectCast(e2.Function.Imports(\"{0}\").ParamValue, {1})",
                                importDefinition.Name,
                                dataType
                            ));
                        }
                    }
                }
            }

            // Exports follow the C# rules but write into func in the synchronous form.
            foreach (ExportDefinition exportDefinition in this.Exports)
            {
                if (Convert.ToBoolean(exportDefinition.Passed))
                {
                    string dataType = string.Empty;
                    string variable = string.Empty;

                    if (exportDefinition.DataType == "STRUCTURE")
                    {
                        dataType = string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name + "Structure" : exportDefinition.StructureName;
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else if (exportDefinition.DataType == "ITAB")
                    {
                        dataType = (string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name : exportDefinition.StructureName) + "Table";
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "T|" + exportDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else
                        dataType = DesignHelper.GetTypeNameVisualBasic(exportDefinition.DataType);

                    variable = string.IsNullOrEmpty(exportDefinition.Variable) ? exportDefinition.Name : exportDefinition.Variable;

                    // Exports are always passed ByVal because values only flow into the function.
                    arguments.Add(string.Format("ByVal {0} As {1}",
                        variable,
                        dataType
                    ));

                    if (projectType != ProjectType.Silverlight)
                    {
                        if (exportDefinition.DataType == "STRUCTURE")
                        {
                            // VB wrappers expose the structure as Struct, matching the property
                            // name WriteStructureVisualBasic emits.
                            exportAssignments.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}.Struct",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                        else if (exportDefinition.DataType == "ITAB")
                        {
                            exportAssignments.Add(string.Format("{0}.Table.Name = \"{1}\"",
                                variable,
                                exportDefinition.Name
                            ));
                            exportAssignments.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}.Table",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                        else
                        {
                            exportAssignments.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                    }
                    else
                    {
                        if (exportDefinition.DataType == "STRUCTURE")
                        {
                            // Two leading tabs plus the three from the join put these lines five
                            // tabs deep, inside the Sub lambda.
                            exportAssignments.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}.Struct",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                        else if (exportDefinition.DataType == "ITAB")
                        {
                            exportAssignments.Add(string.Format("\t\t{0}.Table.Name = \"{1}\"",
                                variable,
                                exportDefinition.Name
                            ));
                            exportAssignments.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}.Table",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                        else
                        {
                            exportAssignments.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}",
                                exportDefinition.Name,
                                variable
                            ));
                        }
                    }

                }
                else if (!string.IsNullOrEmpty(exportDefinition.Value))
                {
                    // The static Value is quoted as a string literal, as in the C# generator.
                    if (projectType != ProjectType.Silverlight)
                    {
                        exportAssignments.Add(string.Format("func.Exports(\"{0}\").ParamValue = \"{1}\"",
                            exportDefinition.Name,
                            exportDefinition.Value
                        ));
                    }
                    else
                    {
                        exportAssignments.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = \"{1}\"",
                            exportDefinition.Name,
                            exportDefinition.Value
                        ));
                    }
                }
            }

            // Changings follow the C# flow: assigned before the call, read back into ByRef
            // arguments after it.
            foreach (ChangingDefinition changingDefinition in this.Changings)
            {
                if (Convert.ToBoolean(changingDefinition.Passed))
                {
                    string dataType = string.Empty;
                    string variable = string.Empty;

                    if (changingDefinition.DataType == "STRUCTURE")
                    {
                        dataType = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else if (changingDefinition.DataType == "ITAB")
                    {
                        dataType = (string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name : changingDefinition.StructureName) + "Table";
                        dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(dataType, reuseClasses, "T|" + changingDefinition.ABAPStructureName, temporaryUsedObjectMap);
                    }
                    else
                        dataType = DesignHelper.GetTypeNameVisualBasic(changingDefinition.DataType);

                    variable = string.IsNullOrEmpty(changingDefinition.Variable) ? changingDefinition.Name : changingDefinition.Variable;

                    if (projectType != ProjectType.Silverlight)
                    {
                        // ByRef so the caller's variable receives the value read back after
                        // Execute.
                        arguments.Add(string.Format("ByRef {0} As {1}",
                            variable,
                            dataType
                        ));

                        if (changingDefinition.DataType == "STRUCTURE")
                        {
                            changingAssignments.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}.Struct",
                                changingDefinition.Name,
                                variable
                            ));
                        }
                        else if (changingDefinition.DataType == "ITAB")
                        {
                            changingAssignments.Add(string.Format("{0}.Table.Name = \"{1}\"",
                                variable,
                                changingDefinition.Name
                            ));
                            changingAssignments.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}.Table",
                                changingDefinition.Name,
                                variable
                            ));
                        }
                        else
                        {
                            changingAssignments.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}",
                                changingDefinition.Name,
                                variable
                            ));
                        }
                    }
                    else
                    {
                        // Silverlight changings also feed the args class, keeping the four args
                        // lists aligned.
                        eventArgsVariables.Add(variable);

                        properties.Add(string.Format("Public Property {0} As {1}",
                            variable,
                            dataType)
                        );

                        // Without a ByVal keyword; VB defaults parameters to ByVal, so the
                        // declared parameter kind is the same.
                        constructorArguments.Add(string.Format("{0} As {1}",
                            variable,
                            dataType)
                        );

                        propertyAssignments.Add(string.Format("Me.{0} = {0}",
                            variable)
                        );

                        if (changingDefinition.DataType == "STRUCTURE")
                        {
                            // Written into e1's function before the async execute starts.
                            changingAssignments.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}.Struct",
                                changingDefinition.Name,
                                variable
                            ));
                            constructorValues.Add(string.Format("New {0}(DirectCast(e2.Function.Changings(\"{1}\").ParamValue, ERPStructure))",
                                dataType,
                                changingDefinition.Name
                            ));
                        }
                        else if (changingDefinition.DataType == "ITAB")
                        {
                            changingAssignments.Add(string.Format("\t\t{0}.Table.Name = \"{1}\"",
                                variable,
                                changingDefinition.Name
                            ));
                            changingAssignments.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}.Table",
                                changingDefinition.Name,
                                variable
                            ));
                            constructorValues.Add(string.Format("New {0}(DirectCast(e2.Function.Changings(\"{1}\").ParamValue, ERPTable))",
                                dataType,
                                changingDefinition.Name
                            ));
                        }
                        else
                        {
                            changingAssignments.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}",
                                changingDefinition.Name,
                                variable
                            ));
                            constructorValues.Add(string.Format("DirectCast(e2.Function.Changings(\"{0}\").ParamValue, {1})",
                                changingDefinition.Name,
                                dataType
                            ));
                        }
                    }
                }
            }

            // Tables become ByVal for Silverlight and ByRef otherwise, for the same reasons as in
            // C#.
            foreach (FTableDefinition table in this.Tables)
            {
                if (Convert.ToBoolean(table.Passed))
                {
                    string dataType = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                    DesignHelper.SetReuseClass(dataType, reuseClasses, "T|" + table.ABAPStructureName, temporaryUsedObjectMap);
                    string variable = string.IsNullOrEmpty(table.Variable) ? dataType : table.Variable;

                    if (projectType == ProjectType.Silverlight)
                    {
                        arguments.Add(string.Format("ByVal {0} As {1}",
                            variable,
                            dataType
                        ));
                    }
                    else
                    {
                        arguments.Add(string.Format("ByRef {0} As {1}",
                            variable,
                            dataType
                        ));
                    }
                }
            }


            // Collects the VB method text and, unless sent outside, the generated classes.
            StringBuilder sbc = new StringBuilder();

            #region Create method

            if (projectType != ProjectType.Silverlight)
            {
                // The doc comment goes directly above the Sub or Function line.
                DesignHelper.WriteXmlCommentForVisualBasic(sbc, this.Description, "\t\t");

                // A void result gives a Sub; anything else gives a Function with an As clause
                // naming resultType.
                if (resultType == "void")
                {
                    sbc.AppendFormat("\t\t{0} Sub {1}({2})\r\n\r\n",
                        DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()),
                        string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName,
                        string.Join(", ", arguments.ToArray())
                    );
                }
                else
                {
                    sbc.AppendFormat("\t\t{0} Function {1}({2}) As {3}\r\n\r\n",
                        new object[] { 
                            DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()),
                            string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName,
                            string.Join(", ", arguments.ToArray()),
                            resultType
                        }
                    );
                }

                // The synchronous VB body calls Client.CreateFunction directly, so the host class
                // must expose Client and EnsureClient.
                sbc.Append("\t\t\tEnsureClient()\r\n\r\n"
                ).AppendFormat("\t\t\tDim func As ERPFunction = Client.CreateFunction(\"{0}\")\r\n\r\n",
                    this.Name
                );
            }
            else
            {
                string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

                // The event is declared As EventHandler(Of ...CompletedEventArgs) and raised with
                // RaiseEvent below, which needs no null check in VB.
                sbc.AppendFormat("\r\n\t\t{0} Event {1}Completed As EventHandler(Of {1}CompletedEventArgs)\r\n\r\n",
                    DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()),
                    methodName
                );

                DesignHelper.WriteXmlCommentForVisualBasic(sbc, this.Description, "\t\t");

                // The Sub lambda opened here is closed by the "End Sub)" appended after the
                // execute callback.
                sbc.AppendFormat("\t\t{0} Sub {1}Async({2})\r\n\r\n",
                    DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()),
                    methodName,
                    string.Join(", ", arguments.ToArray())
                ).Append("\t\t\tEnsureClient()\r\n\r\n"
                ).AppendFormat("\t\t\tClient.CreateFunctionAsync(\"{0}\",\r\n",
                    this.Name
                ).Append("\t\t\t\tSub(s1, e1)\r\n\r\n"
                ).Append("\t\t\t\t\tIf e1.Error IsNot Nothing OrElse e1.Cancelled Then\r\n"
                ).AppendFormat("\t\t\t\t\t\tRaiseEvent {0}Completed(Me, New {0}CompletedEventArgs(e1))\r\n",
                    methodName
                ).Append("\t\t\t\t\t\tReturn\r\n"
                ).Append("\t\t\t\t\tEnd If\r\n\r\n"
                );

            }


            // VB statements need no terminator, so fragments are joined by newline and indent
            // only.
            if (exportAssignments.Count > 0)     // Exports (and empty static export values)
                sbc.AppendFormat("\t\t\t{0}\r\n\r\n",
                    string.Join("\r\n\t\t\t", exportAssignments.ToArray())
                );

            if (changingAssignments.Count > 0)     // Changings
                sbc.AppendFormat("\t\t\t{0}\r\n\r\n",
                    string.Join("\r\n\t\t\t", changingAssignments.ToArray())
                );

            // Tables
            foreach (FTableDefinition table in this.Tables)
            {
                // The body loop re-resolves each passed table's type name and must give the same
                // name as the argument loop.
                if (Convert.ToBoolean(table.Passed))
                {
                    string tableName = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                    DesignHelper.SetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, temporaryUsedObjectMap);

                    string tableVariable = string.IsNullOrEmpty(table.Variable) ? tableName : table.Variable;

                    if (projectType != ProjectType.Silverlight)
                    {
                        sbc.AppendFormat("\t\t\t{0}.Table.Name = \"{1}\"\r\n",
                            tableVariable,
                            table.Name
                        );

                        sbc.AppendFormat("\t\t\tfunc.Tables(\"{0}\") = {1}.Table\r\n\r\n",
                            table.Name,
                            tableVariable
                        );
                    }
                    else
                    {
                        // Five tabs place these lines inside the CreateFunctionAsync lambda body.
                        sbc.AppendFormat("\t\t\t\t\t{0}.Table.Name = \"{1}\"\r\n",
                            tableVariable,
                            table.Name
                        );

                        sbc.AppendFormat("\t\t\t\t\te1.Function.Tables(\"{0}\") = {1}.Table\r\n\r\n",
                            table.Name,
                            tableVariable
                        );

                        // Recorded before the result check runs, like the C# table branch.
                        eventArgsVariables.Add(tableVariable);

                        properties.Add(string.Format("Public Property {0} As {1}",
                            tableVariable,
                            tableName)
                        );

                        constructorArguments.Add(string.Format("{0} As {1}",
                            tableVariable,
                            tableName)
                        );

                        propertyAssignments.Add(string.Format("Me.{0} = {0}",
                            tableVariable));

                        // VB passes e2.Function.Tables directly to the wrapper constructor, with
                        // no cast.
                        constructorValues.Add(string.Format("New {0}(e2.Function.Tables(\"{1}\"))",
                            tableName,
                            table.Name
                        ));
                    }
                }
            }

            if (projectType != ProjectType.Silverlight)
            {
                // Order after the call matches C#: imports, changings, tables, then Return.
                sbc.Append("\t\t\tfunc.Execute()\r\n");

                if (importAssignments.Count > 0)     // Imports
                    sbc.AppendFormat("\r\n\t\t\t{0}\r\n",
                        string.Join("\r\n\t\t\t", importAssignments.ToArray())
                    );

                // Changings
                foreach (ChangingDefinition changingDefinition in this.Changings)
                {
                    if (Convert.ToBoolean(changingDefinition.Passed))
                    {
                        string dataType = string.Empty;

                        if (changingDefinition.DataType == "STRUCTURE")
                        {
                            dataType = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                            dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                            // In VB the changing structure is read from ParamValue with
                            // DirectCast.
                            sbc.AppendFormat("\r\n\t\t\t{0} = New {1}(DirectCast(func.Changings(\"{2}\").ParamValue, ERPStructure))\r\n",
                                string.IsNullOrEmpty(changingDefinition.Variable) ? changingDefinition.Name : changingDefinition.Variable,
                                dataType,
                                changingDefinition.Name
                            );
                        }
                        else if (changingDefinition.DataType == "ITAB")
                        {
                            dataType = (string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name : changingDefinition.StructureName) + "Table";
                            dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "T|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                            sbc.AppendFormat("\r\n\t\t\t{0} = New {1}(DirectCast(func.Changings(\"{2}\").ParamValue, ERPTable))\r\n",
                                string.IsNullOrEmpty(changingDefinition.Variable) ? changingDefinition.Name : changingDefinition.Variable,
                                dataType,
                                changingDefinition.Name
                            );
                        }
                        else
                        {
                            dataType = DesignHelper.GetTypeNameVisualBasic(changingDefinition.DataType);

                            sbc.AppendFormat("\r\n\t\t\t{0} = DirectCast(func.Changings(\"{1}\").ParamValue, {2})\r\n",
                                string.IsNullOrEmpty(changingDefinition.Variable) ? changingDefinition.Name : changingDefinition.Variable,
                                changingDefinition.Name,
                                dataType
                            );
                        }
                    }
                }

                // Tables
                foreach (FTableDefinition table in this.Tables)
                {
                    if (Convert.ToBoolean(table.Passed))
                    {
                        string tableName = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                        tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, temporaryUsedObjectMap);

                        string variable = string.IsNullOrEmpty(table.Variable) ? tableName : table.Variable;

                        // Replaces the ByRef table variable with a new wrapper around the executed
                        // function's table.
                        sbc.AppendFormat("\r\n\t\t\t{0} = New {1}(func.Tables(\"{2}\"))\r\n",
                            variable,
                            tableName,
                            table.Name
                        );
                    }
                }


                // Return is emitted only for a Function; a Sub result of "void" writes nothing
                // here.
                if (resultType != "void")
                {
                    if (resultMode == "IMPORT")
                    {
                        if (((ImportDefinition)resultObject).DataType == "STRUCTURE")
                            sbc.AppendFormat("\r\n\t\t\tReturn New {0}(DirectCast(func.Imports(\"{1}\").ParamValue, ERPStructure))",
                                resultType,
                                resultName
                            );
                        else if (((ImportDefinition)resultObject).DataType == "ITAB")
                            sbc.AppendFormat("\r\n\t\t\tReturn New {0}(DirectCast(func.Imports(\"{1}\").ParamValue, ERPTable))",
                                resultType,
                                resultName
                            );
                        else
                            sbc.AppendFormat("\r\n\t\t\tReturn DirectCast(func.Imports(\"{0}\").ParamValue, {1})",
                                resultName,
                                resultType
                            );
                    }
                    else if (resultMode == "TABLE")
                    {
                        // The result table is looked up by its RFC Name in func.Tables.
                        sbc.AppendFormat("\r\n\t\t\tReturn New {0}(func.Tables(\"{1}\"))",
                            resultType,
                            ((FTableDefinition)resultObject).Name
                        );
                    }
                }
            }
            else
            {
                string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

                // Same test as the C# generator: only add a result property when no parameter
                // already carries that variable.
                if (resultType != "void" && !eventArgsVariables.Contains(resultMode == "IMPORT" && !string.IsNullOrEmpty(((ImportDefinition)resultObject).Variable) ? ((ImportDefinition)resultObject).Variable : resultName))  // Result is not an output parameter
                {
                    string variable = string.Empty;

                    if (resultMode == "IMPORT")
                    {
                        ImportDefinition importDefinition = (ImportDefinition)resultObject;
                        variable = string.IsNullOrEmpty(importDefinition.Variable) ? importDefinition.Name : importDefinition.Variable;

                        if (importDefinition.DataType == "STRUCTURE")
                        {
                            constructorValues.Add(string.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPStructure))",
                                resultType,
                                importDefinition.Name
                            ));
                        }
                        else if (importDefinition.DataType == "ITAB")
                        {
                            constructorValues.Add(string.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPTable))",
                                resultType,
                                importDefinition.Name
                            ));
                        }
                        else
                        {
                            constructorValues.Add(string.Format("DirectCast(e2.Function.Imports(\"{0}\").ParamValue, {1})",
                                importDefinition.Name,
                                resultType
                            ));
                        }
                    }
                    else if (resultMode == "TABLE")
                    {
                        FTableDefinition table = (FTableDefinition)resultObject;
                        variable = string.IsNullOrEmpty(table.Variable) ? table.Name : table.Variable;

                        // The table result value for the args constructor, passed in last.
                        constructorValues.Add(string.Format("New {0}(e2.Function.Tables(\"{1}\"))",
                            resultType,
                            table.Name
                        ));
                    }

                    // The result property is added after all output properties, matching the
                    // constructor argument order.
                    properties.Add(string.Format("Public Property {0} As {1}",
                        variable,
                        resultType)
                    );

                    constructorArguments.Add(string.Format("{0} As {1}",
                        variable,
                        resultType
                    ));

                    propertyAssignments.Add(string.Format("Me.{0} = {0}",
                        variable
                    ));
                }

                // The success args are built inline with all constructorValues joined by ", ". With
                // no outputs this emits "(e2)".
                sbc.Append("\t\t\t\t\te1.Function.ExecuteAsync(\r\n"
                ).Append("\t\t\t\t\t\tSub(s2, e2)\r\n\r\n"
                ).Append("\t\t\t\t\t\t\tIf e2.Error IsNot Nothing OrElse e2.Cancelled Then\r\n"
                ).AppendFormat("\t\t\t\t\t\t\t\tRaiseEvent {0}Completed(Me, New {0}CompletedEventArgs(e2))\r\n",
                    methodName
                ).Append("\t\t\t\t\t\t\t\tReturn\r\n"
                ).Append("\t\t\t\t\t\t\tEnd If\r\n\r\n"
                ).AppendFormat("\t\t\t\t\t\t\tDim args As {0}CompletedEventArgs = New {0}CompletedEventArgs(e2{1}{2})\r\n",
                    methodName,
                    constructorValues.Count > 0 ? ", " : string.Empty,
                    string.Join(", ", constructorValues.ToArray())
                ).AppendFormat("\t\t\t\t\t\t\tRaiseEvent {0}Completed(Me, args)\r\n\r\n",
                    methodName
                ).Append("\t\t\t\t\t\tEnd Sub)\r\n"
                );
            }

            // The closing text depends on the shape: Silverlight closes the outer lambda and the
            // Sub, a void method closes a Sub, and anything else closes a Function.
            if (projectType == ProjectType.Silverlight)
            {
                sbc.Append("\r\n\t\t\t\tEnd Sub)\r\n");
                sbc.Append("\r\n\t\tEnd Sub");
            }
            else if (resultType == "void")
            {
                sbc.Append("\r\n\r\n\t\tEnd Sub\r\n");
            }
            else
            {
                sbc.Append("\r\n\r\n\t\tEnd Function\r\n");
            }

            #endregion Create method


            #region Create & add CompletedEventArgs class for silverlight projects

            // Writes the VB args class with the same three constructors and the same condition on
            // the third.
            if (projectType == ProjectType.Silverlight)
            {
                // Same destination choice as the parameter classes.
                StringBuilder eventArgsClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

                // VB declares the base class with an Inherits line inside the class rather than
                // after the name.
                eventArgsClassCode.AppendFormat("\r\n\t\tPartial {0} Class {1}CompletedEventArgs\r\n",
                    accessModifier,
                    methodName
                ).AppendFormat("\t\t\tInherits BaseAsyncCompletedEventArgs\r\n\r\n",
                    accessModifier,
                    methodName
                );

                eventArgsClassCode.AppendFormat("\t\t\t{0}\r\n",
                    string.Join("\r\n\t\t\t", properties.ToArray())
                );

                // Friend constructors match C# internal: callable within the generated assembly
                // only.
                eventArgsClassCode.Append("\r\n\t\t\tFriend Sub New(ByVal e As CreateFunctionCompletedEventArgs)\r\n");
                eventArgsClassCode.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
                eventArgsClassCode.Append("\t\t\tEnd Sub\r\n");

                eventArgsClassCode.Append("\r\n\t\t\tFriend Sub New(ByVal e As ExecuteFunctionCompletedEventArgs)\r\n");
                eventArgsClassCode.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
                eventArgsClassCode.Append("\t\t\tEnd Sub\r\n");

                // The third constructor is added only when there are output values, so the success
                // path can call the one-argument form.
                if (constructorArguments.Count > 0)
                {
                    eventArgsClassCode.AppendFormat("\r\n\t\t\tFriend Sub New(ByVal e As ExecuteFunctionCompletedEventArgs, {1})\r\n",
                        methodName,
                        string.Join(", ", constructorArguments.ToArray())
                    );

                    eventArgsClassCode.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
                    // Each assignment is "Me.X = X", in the same order as constructorArguments.
                    eventArgsClassCode.AppendFormat("\t\t\t\t{0}\r\n", string.Join("\r\n\t\t\t\t", propertyAssignments.ToArray()));

                    eventArgsClassCode.Append("\t\t\tEnd Sub\r\n");
                }

                // Closes the args class; properties come first and constructors follow.
                eventArgsClassCode.Append("\t\tEnd Class\r\n");
            }

            #endregion Create & add CompletedEventArgs class for silverlight projects


            #region Generate the VB structure/table class for the parameters

            // Parameter classes follow, using the same gating and ordering as in ToCSharp.
            StringBuilder parameterClassCode;
            string structureType;

            // As in C#, the result import's classes come first, and the import loop below skips
            // the same name.
            if (resultObject != null && resultObject is ImportDefinition)
            {
                ImportDefinition resultImport = (ImportDefinition)resultObject;

                if (resultImport.DataType == "STRUCTURE")
                {
                    if (DesignHelper.CanGenerateClass(resultType, reuseClasses, "S|" + resultImport.ABAPStructureName, generatedObjectMap))
                    {
                        parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                        WriteStructureVisualBasic(parameterClassCode, resultType, resultImport.StructureFields, accessModifier, resultImport.FixedLength, resultImport.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        WriteStructureAndTableRecursive(projectType, false, parameterClassCode, resultImport.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                    }
                }
                else if (resultImport.DataType == "ITAB")
                {
                    if (DesignHelper.CanGenerateClass(resultType, reuseClasses, "T|" + resultImport.ABAPStructureName, generatedObjectMap))
                    {
                        string tableName = resultType;

                        structureType = string.IsNullOrEmpty(resultImport.StructureName) ? resultImport.Name + "Structure" : resultImport.StructureName;
                        structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + resultImport.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        string structureCollection = structureType + "Collection";

                        parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                        WriteTableVisualBasic(projectType, parameterClassCode, resultImport.Name, tableName, structureType, structureCollection, resultImport.StructureFields, resultImport.FixedLength, resultImport.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        WriteStructureAndTableRecursive(projectType, false, parameterClassCode, resultImport.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                    }
                }
            }

            foreach (ImportDefinition importDefinition in this.Imports)
            {
                if (Convert.ToBoolean(importDefinition.Passed))
                {
                    if (importDefinition.DataType == "STRUCTURE")
                    {
                        structureType = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                        structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        // The resultType comparison prevents a second copy of the result's
                        // structure class.
                        if (resultType != structureType && DesignHelper.CanGenerateClass(structureType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteStructureVisualBasic(parameterClassCode, structureType, importDefinition.StructureFields, accessModifier, importDefinition.FixedLength, importDefinition.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, false, parameterClassCode, importDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                    else if (importDefinition.DataType == "ITAB")
                    {
                        string tableName = (string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name : importDefinition.StructureName) + "Table";
                        tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (resultType != tableName && DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            structureType = string.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
                            structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap);

                            string structureCollection = structureType + "Collection";

                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteTableVisualBasic(projectType, parameterClassCode, importDefinition.Name, tableName, structureType, structureCollection, importDefinition.StructureFields, importDefinition.FixedLength, importDefinition.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, false, parameterClassCode, importDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                }
            }

            foreach (ExportDefinition exportDefinition in this.Exports)
            {
                if (Convert.ToBoolean(exportDefinition.Passed))
                {
                    if (exportDefinition.DataType == "STRUCTURE")
                    {
                        structureType = string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name + "Structure" : exportDefinition.StructureName;
                        structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (DesignHelper.CanGenerateClass(structureType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteStructureVisualBasic(parameterClassCode, structureType, exportDefinition.StructureFields, accessModifier, exportDefinition.FixedLength, exportDefinition.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, false, parameterClassCode, exportDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                    else if (exportDefinition.DataType == "ITAB")
                    {
                        string tableName = (string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name : exportDefinition.StructureName) + "Table";
                        tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + exportDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            structureType = string.IsNullOrEmpty(exportDefinition.StructureName) ? exportDefinition.Name + "Structure" : exportDefinition.StructureName;
                            structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + exportDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                            string structureCollection = structureType + "Collection";

                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteTableVisualBasic(projectType, parameterClassCode, exportDefinition.Name, tableName, structureType, structureCollection, exportDefinition.StructureFields, exportDefinition.FixedLength, exportDefinition.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, false, parameterClassCode, exportDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                }
            }

            foreach (ChangingDefinition changingDefinition in this.Changings)
            {
                if (Convert.ToBoolean(changingDefinition.Passed))
                {
                    if (changingDefinition.DataType == "STRUCTURE")
                    {
                        structureType = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                        structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (DesignHelper.CanGenerateClass(structureType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteStructureVisualBasic(parameterClassCode, structureType, changingDefinition.StructureFields, accessModifier, changingDefinition.FixedLength, changingDefinition.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, false, parameterClassCode, changingDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                    else if (changingDefinition.DataType == "ITAB")
                    {
                        string tableName = (string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name : changingDefinition.StructureName) + "Table";
                        tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        if (DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + changingDefinition.ABAPStructureName, generatedObjectMap))
                        {
                            structureType = string.IsNullOrEmpty(changingDefinition.StructureName) ? changingDefinition.Name + "Structure" : changingDefinition.StructureName;
                            structureType = DesignHelper.GetReuseClass(structureType, reuseClasses, "S|" + changingDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                            string structureCollection = structureType + "Collection";

                            parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                            WriteTableVisualBasic(projectType, parameterClassCode, changingDefinition.Name, tableName, structureType, structureCollection, changingDefinition.StructureFields, changingDefinition.FixedLength, changingDefinition.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                            WriteStructureAndTableRecursive(projectType, false, parameterClassCode, changingDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                        }
                    }
                }
            }

            foreach (FTableDefinition table in this.Tables)
            {
                // Tables get classes when Returned or Passed.
                if (Convert.ToBoolean(table.Returned) || Convert.ToBoolean(table.Passed))
                {
                    string tableName = string.IsNullOrEmpty(table.TableName) ? table.Name + "Table" : table.TableName;
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    if (DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + table.ABAPStructureName, generatedObjectMap))
                    {
                        string structureName = string.IsNullOrEmpty(table.StructureName) ? table.Name + "Structure" : table.StructureName;
                        structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + table.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                        string structureCollection = structureName + "Collection";

                        parameterClassCode = (createObjectsOutsideOfContextClass) ? outsideOfContextClassCode : sbc;

                        WriteTableVisualBasic(projectType, parameterClassCode, table.Name, tableName, structureName, structureCollection, table.StructureFields, table.FixedLength, table.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
                    }
                }
            }

            #endregion Generate the VB structure/table class for the parameters


            // Returns the VB method text plus the classes not sent to the outside builder.
            return sbc.ToString();
        }


        /// <summary>
        /// Visual Basic counterpart of WriteStructureCSharp with the same three passes: properties
        /// for non-skipped fields, columns for all fields, then nested assignments after the
        /// ERPStructure is created.
        /// </summary>
        private void WriteStructureVisualBasic(StringBuilder sbc, string structureName, List<StructureFieldDefinition> structureFields, string modifier, string fixedLength, string abapStructureName, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
        {
            string dataType;
            string propertyName;

            sbc.AppendLine();
            // The trailing " _" continues the attribute onto the class line in VB.
            sbc.AppendLine("\t\t<Serializable> _");
            sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n\r\n",
                modifier,
                structureName
            );
            // Private backing structure; every generated property goes through it.
            sbc.Append("\t\t\tPrivate _structure As ERPStructure\r\n\r\n");

            sbc.Append("\t\t\t<Browsable(False)> _\r\n");
            // Named Struct rather than Structure, and the VB export and changing assignments refer
            // to it under that name.
            sbc.Append("\t\t\tPublic ReadOnly Property Struct() As ERPStructure\r\n");
            sbc.Append("\t\t\t\tGet\r\n");
            sbc.Append("\t\t\t\t\tReturn _structure\r\n");
            sbc.Append("\t\t\t\tEnd Get\r\n");
            sbc.Append("\t\t\tEnd Property\r\n\r\n");

            foreach (StructureFieldDefinition field in structureFields)
            {
                // Skipped fields get no property, but they still get a column in the constructor
                // pass.
                if (Convert.ToBoolean(field.Skip))
                    continue;

                if (field.DataType == "STRUCTURE")
                {
                    dataType = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Structure" : field.StructureName;
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                    sbc.AppendFormat("\t\t\tDim _{0} As {1}\r\n\r\n",
                        propertyName,
                        dataType
                    );

                    sbc.AppendFormat("\t\t\tPublic ReadOnly Property {0}() As {1}\r\n",
                        propertyName,
                        dataType
                    );

                    sbc.Append("\t\t\t\tGet\r\n");
                    // Lazy creation, so wrappers built from an existing ERPStructure create nested
                    // wrappers only when first read.
                    sbc.AppendFormat("\t\t\t\t\tIf _{0} Is Nothing Then\r\n",
                        propertyName
                    );
                    sbc.AppendFormat("\t\t\t\t\t\t_{0} = New {1}(DirectCast(_structure(\"{2}\"), ERPStructure))\r\n",
                        propertyName,
                        dataType,
                        field.Name
                    );
                    sbc.Append("\t\t\t\t\tEnd If\r\n");
                    sbc.AppendFormat("\t\t\t\t\tReturn _{0}\r\n",
                        propertyName
                    );
                    sbc.Append("\t\t\t\tEnd Get\r\n");
                    sbc.Append("\t\t\tEnd Property\r\n\r\n");
                }
                else if (field.DataType == "ITAB")
                {
                    string tableName = (string.IsNullOrEmpty(field.StructureName) ? field.Name : field.StructureName) + "Table";
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                    sbc.AppendFormat("\t\t\tDim _{0} As {1}\r\n\r\n",
                        propertyName,
                        tableName
                    );

                    sbc.AppendFormat("\t\t\tPublic ReadOnly Property {0}() As {1}\r\n",
                        propertyName,
                        tableName
                    );

                    sbc.Append("\t\t\t\tGet\r\n");
                    sbc.AppendFormat("\t\t\t\t\tIf _{0} Is Nothing Then\r\n",
                        propertyName
                    );
                    sbc.AppendFormat("\t\t\t\t\t\t_{0} = New {1}(DirectCast(_structure(\"{2}\"), ERPTable))\r\n",
                        propertyName,
                        tableName,
                        field.Name
                    );
                    sbc.Append("\t\t\t\t\tEnd If\r\n");
                    sbc.AppendFormat("\t\t\t\t\tReturn _{0}\r\n",
                        propertyName
                    );
                    sbc.Append("\t\t\t\tEnd Get\r\n");
                    sbc.Append("\t\t\tEnd Property\r\n\r\n");
                }
                else
                {
                    sbc.AppendFormat("\t\t\tPublic Property {0}() As {1}\r\n",
                        string.IsNullOrEmpty(field.Property) ? field.Name : field.Property,
                        DesignHelper.GetTypeNameVisualBasic(field.DataType)
                    );

                    sbc.Append("\t\t\t\tGet\r\n");
                    // DirectCast requires the stored value's runtime type to match the mapped VB
                    // type.
                    sbc.AppendFormat("\t\t\t\t\tReturn DirectCast(_structure(\"{0}\"), {1})\r\n",
                        field.Name,
                        DesignHelper.GetTypeNameVisualBasic(field.DataType)
                    );
                    sbc.Append("\t\t\t\tEnd Get\r\n");
                    sbc.Append("\t\t\t\tSet\r\n");
                    sbc.AppendFormat("\t\t\t\t\t_structure(\"{0}\") = value\r\n",
                        field.Name
                    );
                    sbc.Append("\t\t\t\tEnd Set\r\n");
                    sbc.Append("\t\t\tEnd Property\r\n\r\n");
                }
            }

            // Builds the full column layout for a new empty structure.
            sbc.Append("\t\t\tPublic Sub New()\r\n");
            sbc.Append("\t\t\t\tDim collection As ERPTableColumnCollection = New ERPTableColumnCollection()\r\n");

            if (!String.IsNullOrEmpty(fixedLength))
                sbc.AppendFormat("\t\t\t\tcollection.FixedLength = {0}\r\n", fixedLength);

            if (!String.IsNullOrEmpty(abapStructureName))
                sbc.AppendFormat("\t\t\t\tcollection.ABAPStructureName = \"{0}\"\r\n", abapStructureName);

            sbc.Append("\t\t\t\tDim c As ERPTableColumn = Nothing\r\n");

            int offset;

            foreach (StructureFieldDefinition field in structureFields)
            {
                // Same offset fallback as in C#: unparsable or negative offsets become 0.
                if (!Int32.TryParse(field.Offset, out offset) || offset < 0)
                    offset = 0;

                if (field.DataType == "STRUCTURE")
                {
                    dataType = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Structure" : field.StructureName;
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                    // A skipped field becomes a local variable declared with Dim, because no
                    // class-level field was written for it.
                    sbc.AppendFormat(Convert.ToBoolean(field.Skip) ? "\t\t\t\tDim _{0} As New {1}()\r\n" : "\t\t\t\t_{0} = New {1}()\r\n",
                        propertyName,
                        dataType
                    );

                    // The uppercased RFCType must name an ERPType member.
                    sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n",
                        field.Name,
                        field.Length,
                        field.Decimals,
                        field.RFCType.ToUpper()
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n",
                        offset.ToString()
                    );

                    // The nested column borrows the nested wrapper's column layout.
                    sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Struct.Columns\r\n",
                        propertyName
                    );

                    sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
                }
                else if (field.DataType == "ITAB")
                {
                    string tableName = (string.IsNullOrEmpty(field.StructureName) ? field.Name : field.StructureName) + "Table";
                    tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                    sbc.AppendFormat(Convert.ToBoolean(field.Skip) ? "\t\t\t\tDim _{0} As New {1}()\r\n" : "\t\t\t\t_{0} = New {1}()\r\n",
                        propertyName,
                        tableName
                    );

                    sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, ERPType.ITAB)\r\n",
                        field.Name,
                        field.Length
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n",
                        offset.ToString()
                    );

                    sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Table.Columns\r\n",
                        propertyName
                    );

                    sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
                }
                else
                {
                    sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n",
                        field.Name,
                        field.Length,
                        field.Decimals,
                        field.RFCType.ToUpper()
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n",
                        offset.ToString()
                    );

                    sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
                }
            }

            // The structure is created only after every column has been added.
            sbc.Append("\r\n\t\t\t\t_structure = New ERPStructure(collection)\r\n\r\n");

            // Nested values are stored into the new structure for non-skipped fields only.
            foreach (StructureFieldDefinition field in structureFields)
            {
                if (Convert.ToBoolean(field.Skip))
                    continue;

                propertyName = string.IsNullOrEmpty(field.Property) ? field.Name : field.Property;

                if (field.DataType == "STRUCTURE")
                {
                    sbc.AppendFormat("\t\t\t\t_structure(\"{0}\") = _{1}.Struct\r\n",
                        field.Name,
                        propertyName
                    );
                }
                else if (field.DataType == "ITAB")
                {
                    sbc.AppendFormat("\t\t\t\t_structure(\"{0}\") = _{1}.Table\r\n",
                        field.Name,
                        propertyName
                    );
                }
            }

            sbc.Append("\t\t\tEnd Sub\r\n\r\n");

            // Wraps an existing structure; nested properties fill themselves lazily on first read.
            sbc.Append("\t\t\tPublic Sub New(ByVal struct As ERPStructure)\r\n");
            sbc.Append("\t\t\t\t_structure = struct\r\n");
            sbc.Append("\t\t\tEnd Sub\r\n\r\n");

            sbc.Append("\t\tEnd Class\r\n");
        }


        /// <summary>
        /// The VB twin of WriteTableCSharp. Rows is cached in _rows here, and each GetEnumerator
        /// call on it returns a fresh enumerator.
        /// </summary>
        private void WriteTableVisualBasic(ProjectType projectType, StringBuilder sbc, string name, string tableName, string structureName, string structureCollection, List<StructureFieldDefinition> structureFields, string fixedLength, string abapStructureName, string modifier, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
        {
            // Holds the resolved nested structure type for each STRUCTURE column below.
            string dataType;

            sbc.AppendLine();
            
            // Non-Silverlight output adds Serializable and IListSource, as in C#.
            if (projectType != ProjectType.Silverlight)
            {
                sbc.AppendLine("\t\t<Serializable> _");
                sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n",
                    modifier,
                    tableName
                );
                sbc.AppendFormat("\t\t\tImplements IEnumerable(Of {0}), IListSource\r\n\r\n",
                    structureName
                );
            }
            else
            {
                sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n",
                    modifier,
                    tableName
                );
                sbc.AppendFormat("\t\t\tImplements IEnumerable(Of {0})\r\n\r\n",
                    structureName
                );
            }

            sbc.Append("\t\t\tDim _table As ERPTable\r\n");
            // Cache for Rows, filled on first read and reused after that.
            sbc.AppendFormat("\t\t\tDim _rows As {0}\r\n\r\n",
                structureCollection
            );

            sbc.Append("\t\t\tPublic ReadOnly Property Table() As ERPTable\r\n");
            sbc.Append("\t\t\t\tGet\r\n");
            sbc.Append("\t\t\t\t\tReturn _table\r\n");
            sbc.Append("\t\t\t\tEnd Get\r\n");
            sbc.Append("\t\t\tEnd Property\r\n\r\n");

            sbc.Append("\t\t\tPublic ReadOnly Property RowCount() As Integer\r\n");
            sbc.Append("\t\t\t\tGet\r\n");
            sbc.Append("\t\t\t\t\tReturn _table.RowCount\r\n");
            sbc.Append("\t\t\t\tEnd Get\r\n");
            sbc.Append("\t\t\tEnd Property\r\n\r\n");

            sbc.AppendFormat("\t\t\tPublic ReadOnly Property Rows() As {0}\r\n",
                structureCollection
            );
            sbc.Append("\t\t\t\tGet\r\n");
            sbc.Append("\t\t\t\t\tIf _rows Is Nothing Then\r\n");
            // The wrapper is built once over _table.Rows and then returned on later reads.
            sbc.AppendFormat("\t\t\t\t\t\t_rows = New {0}(_table.Rows)\r\n",
                structureCollection
            );
            sbc.Append("\t\t\t\t\tEnd If\r\n");
            sbc.Append("\t\t\t\t\tReturn _rows\r\n");
            sbc.Append("\t\t\t\tEnd Get\r\n");
            sbc.Append("\t\t\tEnd Property\r\n\r\n");

            // Default property, so callers can write table(i) to get a row wrapper.
            sbc.AppendFormat("\t\t\tDefault Public ReadOnly Property Item(ByVal index As Integer) As {0}\r\n",
                structureName
            );
            sbc.Append("\t\t\t\tGet\r\n");
            sbc.AppendFormat("\t\t\t\t\tReturn New {0}(DirectCast(_table(index), ERPStructure))\r\n",
                structureName
            );
            sbc.Append("\t\t\t\tEnd Get\r\n");
            sbc.Append("\t\t\tEnd Property\r\n\r\n");

            sbc.Append("\t\t\tPublic Sub New()\r\n");
            // The ERPTable takes the RFC parameter name, as in C#.
            sbc.AppendFormat("\t\t\t\t_table = New ERPTable(\"{0}\")\r\n",
                name
            );
            sbc.Append("\t\t\t\tDim c As ERPTableColumn = Nothing\r\n");

            int offset;

            // No Skip test: every field becomes a column, including skipped ones.
            foreach (StructureFieldDefinition field in structureFields)
            {
                if (!Int32.TryParse(field.Offset, out offset) || offset < 0)
                    offset = 0;

                if (field.DataType == "STRUCTURE")
                {
                    dataType = string.IsNullOrEmpty(field.StructureName) ? field.Name + "Structure" : field.StructureName;
                    dataType = DesignHelper.GetReuseClass(dataType, reuseClasses, "S|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n",
                        field.Name,
                        field.Length,
                        field.Decimals,
                        field.RFCType.ToUpper()
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n",
                        offset.ToString()
                    );

                    // Builds a throwaway nested structure just to borrow its columns.
                    sbc.AppendFormat("\t\t\t\tc.NestedColumns = New {0}().Struct.Columns\r\n",
                        dataType
                    );

                    sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");

                }
                else if (field.DataType == "ITAB")
                {
                    string tableNameNested = (string.IsNullOrEmpty(field.StructureName) ? field.Name : field.StructureName) + "Table";
                    tableNameNested = DesignHelper.GetReuseClass(tableNameNested, reuseClasses, "T|" + field.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

                    sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB)\r\n",
                        field.Name,
                        field.Length

                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n",
                        offset.ToString()
                    );

                    sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Table.Columns\r\n",
                        tableNameNested
                    );

                    sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");
                }
                else
                {
                    sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n",
                        field.Name,
                        field.Length,
                        field.Decimals,
                        field.RFCType.ToUpper()
                    );

                    sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n",
                        offset.ToString()
                    );

                    sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");
                }
            }

            // FixedLength and ABAPStructureName are set after the columns, matching the C# table
            // writer.
            if (!String.IsNullOrEmpty(fixedLength))
                sbc.AppendFormat("\t\t\t\t_table.Columns.FixedLength = {0}\r\n", fixedLength);

            if (!String.IsNullOrEmpty(abapStructureName))
                sbc.AppendFormat("\t\t\t\t_table.Columns.ABAPStructureName =  \"{0}\"\r\n", abapStructureName);

            sbc.Append("\t\t\tEnd Sub\r\n\r\n");

            // Wraps an existing ERPTable; no columns are built, and _rows stays empty until Rows
            // is read.
            sbc.Append("\t\t\tPublic Sub New(ByVal table As ERPTable)\r\n");
            sbc.Append("\t\t\t\t_table = table \r\n");
            sbc.Append("\t\t\tEnd Sub\r\n\r\n");

            // AddRow appends a row and returns a wrapper over it.
            sbc.AppendFormat("\t\t\tPublic Function AddRow() As {0}\r\n",
                structureName
            );
            sbc.AppendFormat("\t\t\t\tReturn New {0}(_table.AddRow())\r\n",
                structureName
            );
            sbc.Append("\t\t\tEnd Function\r\n\r\n");

            sbc.AppendFormat("\t\t\tPublic Sub Add(ByVal item As {0})\r\n\r\n",
                structureName
            );
            // A null item throws before any row is added.
            sbc.Append("\t\t\t\tIf item Is Nothing Then\r\n");
            sbc.Append("\t\t\t\t\tThrow New ArgumentNullException(\"item\")\r\n");
            sbc.Append("\t\t\t\tEnd If\r\n\r\n");

            sbc.AppendFormat("\t\t\t\tDim row As {0} = AddRow()\r\n\r\n",
                structureName
            );

            // Copies each column of the new row by name from the item's Struct.
            sbc.Append("\t\t\t\tFor Each column As ERPTableColumn In row.Struct.Columns\r\n");
            sbc.Append("\t\t\t\t\trow.Struct(column.Name) = item.Struct(column.Name)\r\n");
            sbc.Append("\t\t\t\tNext\r\n\r\n");


            sbc.Append("\t\t\tEnd Sub\r\n\r\n");

            sbc.AppendFormat("\t\t\tFunction GetEnumerator() As IEnumerator(Of {0}) Implements IEnumerable(Of {0}).GetEnumerator\r\n",
                structureName
            );
            sbc.Append("\t\t\t\tReturn Rows.GetEnumerator()\r\n");
            sbc.Append("\t\t\tEnd Function\r\n\r\n");

            sbc.Append("\t\t\tFunction GetEnumerator2() As IEnumerator Implements IEnumerable.GetEnumerator\r\n");
            sbc.Append("\t\t\t\tReturn Rows.GetEnumerator()\r\n");
            sbc.Append("\t\t\tEnd Function\r\n");

            // IListSource members follow the C# form; GetList collects every row once into a new
            // List.
            if (projectType != ProjectType.Silverlight)
            {
                sbc.AppendLine();
                // VB region directives are written at column zero.
                sbc.AppendLine("#Region \"IListSource Members\"");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tPublic ReadOnly Property ContainsListCollection() As Boolean Implements IListSource.ContainsListCollection");
                sbc.AppendLine("\t\t\t\tGet");
                sbc.AppendLine("\t\t\t\t\tReturn True");
                sbc.AppendLine("\t\t\t\tEnd Get");
                sbc.AppendLine("\t\t\tEnd Property");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tPublic Function GetList() As IList Implements IListSource.GetList");
                sbc.AppendLine();
                sbc.AppendFormat("\t\t\t\tDim list As List(Of {0}) = New List(Of {0})()", structureName).AppendLine();
                sbc.AppendFormat("\t\t\t\tDim e As IEnumerator(Of {0}) = DirectCast(Rows.GetEnumerator(), IEnumerator(Of {0}))", structureName).AppendLine();
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t\tIf e IsNot Nothing Then");
                sbc.AppendLine("\t\t\t\t\tWhile e.MoveNext()");
                sbc.AppendLine("\t\t\t\t\t\tlist.Add(e.Current)");
                sbc.AppendLine("\t\t\t\t\tEnd While");
                sbc.AppendLine("\t\t\t\tEnd If");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t\tReturn list");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tEnd Function");
                sbc.AppendLine();
                sbc.AppendLine("#End Region");
                sbc.AppendLine();
            }

            sbc.Append("\t\tEnd Class\r\n");

            // The row structure class is gated exactly as in the C# table writer.
            if (DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + abapStructureName, generatedObjectMap))
            {
                WriteStructureVisualBasic(sbc, structureName, structureFields, modifier, fixedLength, abapStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
            }


            // The collection class follows, written whether or not the structure class was.
            sbc.AppendLine();

            if (projectType != ProjectType.Silverlight)
            {
                sbc.AppendLine("\t\t<Serializable> _");
                sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n",
                    modifier,
                    structureCollection
                );
                sbc.AppendFormat("\t\t\tImplements IEnumerator(Of {0}), IEnumerable(Of {0}), IListSource\r\n\r\n",
                    structureName
                );
            }
            else
            {
                sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n",
                    modifier,
                    structureCollection
                );
                sbc.AppendFormat("\t\t\tImplements IEnumerator(Of {0}), IEnumerable(Of {0})\r\n\r\n",
                    structureName
                );
            }

            // The wrapped collection and the cursor used by MoveNext, Current and Reset.
            sbc.Append("\t\t\tDim _collection As ERPStructureCollection\r\n");
            sbc.Append("\t\t\tDim _position As Integer\r\n\r\n");

            // Current returns a new wrapper for the row at _position through the default Item
            // property.
            sbc.AppendFormat("\t\t\tPublic ReadOnly Property Current() As {0} Implements IEnumerator(Of {0}).Current\r\n",
                structureName
            );
            sbc.Append("\t\t\t\tGet\r\n");
            sbc.Append("\t\t\t\t\tReturn Me(_position)\r\n");
            sbc.Append("\t\t\t\tEnd Get\r\n");
            sbc.Append("\t\t\tEnd Property\r\n\r\n");

            sbc.Append("\t\t\tPublic ReadOnly Property Current2() As Object Implements IEnumerator.Current\r\n");
            sbc.Append("\t\t\t\tGet\r\n");
            sbc.Append("\t\t\t\t\tThrow New NotSupportedException()\r\n");
            sbc.Append("\t\t\t\tEnd Get\r\n");
            sbc.Append("\t\t\tEnd Property\r\n\r\n");

            // Each read wraps the collection item at that index in a new structure object.
            sbc.AppendFormat("\t\t\tDefault Public ReadOnly Property Item(ByVal index As Integer) As {0}\r\n",
                structureName
            );
            sbc.Append("\t\t\t\tGet\r\n");
            sbc.AppendFormat("\t\t\t\t\tReturn New {0}(_collection(index))\r\n",
                structureName
            );
            sbc.Append("\t\t\t\tEnd Get\r\n");
            sbc.Append("\t\t\tEnd Property\r\n\r\n");

            sbc.Append("\t\t\tPublic Sub New (ByVal collection As ERPStructureCollection)\r\n");
            sbc.Append("\t\t\t\t_collection = collection\r\n");
            // Starting at -1 makes the first MoveNext land on row 0.
            sbc.Append("\t\t\t\t_position = -1\r\n");
            sbc.Append("\t\t\tEnd Sub\r\n\r\n");

            sbc.AppendFormat("\t\t\tPublic Function GetEnumerator() As IEnumerator(Of {0}) Implements IEnumerable(Of {0}).GetEnumerator\r\n",
                structureName
            );
            // Returns a new collection object over the same underlying data, so each enumeration
            // has its own cursor starting at -1.
            sbc.AppendFormat("\t\t\t\tReturn New {0}(_collection)\r\n",
                structureCollection
            );
            sbc.Append("\t\t\tEnd Function\r\n\r\n");

            sbc.Append("\t\t\tPublic Function GetEnumerator2() As IEnumerator Implements IEnumerable.GetEnumerator\r\n");
            sbc.Append("\t\t\t\t\tThrow New NotSupportedException()\r\n");
            sbc.Append("\t\t\tEnd Function\r\n\r\n");

            sbc.Append("\t\t\tPublic Function MoveNext() As Boolean Implements IEnumerator.MoveNext\r\n");
            // Increment then compare: with Count 3, positions 0, 1 and 2 return True and position
            // 3 returns False.
            sbc.Append("\t\t\t\t_position += 1\r\n");
            sbc.Append("\t\t\t\tReturn _position < _collection.Count\r\n");
            sbc.Append("\t\t\tEnd Function\r\n\r\n");

            // Reset rewinds the cursor to before the first row.
            sbc.Append("\t\t\tPublic Sub Reset() Implements IEnumerator.Reset\r\n");
            sbc.Append("\t\t\t\t_position = -1\r\n");
            sbc.Append("\t\t\tEnd Sub\r\n\r\n");

            sbc.Append("\t\t\tPublic Sub Dispose() Implements IDisposable.Dispose\r\n");
            sbc.Append("\t\t\tEnd Sub\r\n\r\n");

            // Adds an item to the underlying collection and wraps it.
            sbc.AppendFormat("\t\t\tPublic Function Add() As {0}\r\n",
                structureName
            );
            sbc.AppendFormat("\t\t\t\tReturn New {0}(_collection.Add())\r\n",
                structureName
            );
            sbc.Append("\t\t\tEnd Function\r\n\r\n");

            if (projectType != ProjectType.Silverlight)
            {
                sbc.AppendLine();
                sbc.AppendLine("#Region \"IListSource Members\"");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tPublic ReadOnly Property ContainsListCollection() As Boolean Implements IListSource.ContainsListCollection");
                sbc.AppendLine("\t\t\t\tGet");
                sbc.AppendLine("\t\t\t\t\tReturn True");
                sbc.AppendLine("\t\t\t\tEnd Get");
                sbc.AppendLine("\t\t\tEnd Property");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tPublic Function GetList() As IList Implements IListSource.GetList");
                sbc.AppendLine();
                sbc.AppendFormat("\t\t\t\tDim list As List(Of {0}) = New List(Of {0})()", structureName).AppendLine();
                // GetList calls GetEnumerator, which builds a new collection, so the list covers
                // every row regardless of this instance's own position.
                sbc.AppendFormat("\t\t\t\tDim e As IEnumerator(Of {0}) = GetEnumerator()", structureName).AppendLine();
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t\tIf e IsNot Nothing Then");
                sbc.AppendLine("\t\t\t\t\tWhile e.MoveNext()");
                sbc.AppendLine("\t\t\t\t\t\tlist.Add(e.Current)");
                sbc.AppendLine("\t\t\t\t\tEnd While");
                sbc.AppendLine("\t\t\t\tEnd If");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\t\tReturn list");
                sbc.AppendLine();
                sbc.AppendLine("\t\t\tEnd Function");
                sbc.AppendLine();
                sbc.AppendLine("#End Region");
                sbc.AppendLine();
            }

            sbc.Append("\t\tEnd Class\r\n");
        }

        #endregion Public Methods

        #region Public Serialization Methods

        /// <summary>
        /// Writes one function element with its five attributes and four child lists. The four
        /// wrapper elements are always written, even when a list is empty, and each item writes
        /// itself through its own ToXml.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("function");

            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("methodName", this.MethodName);
            writer.WriteAttributeString("accessModifier", this.AccessModifier);
            // Only the description is passed through EncodeXml before being written.
            writer.WriteAttributeString("description", DesignHelper.EncodeXml(this.Description));
            writer.WriteAttributeString("erpFunctionXml", this.ERPFunctionXml);

            // Each child list gets a wrapper element named in the plural; Create looks for the
            // singular item names inside these wrappers.
            writer.WriteStartElement("imports");
            foreach (ImportDefinition importDefinition in this.Imports)
            {
                importDefinition.ToXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("exports");
            foreach (ExportDefinition exportDefinition in this.Exports)
            {
                exportDefinition.ToXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("changings");
            foreach (ChangingDefinition changingDefinition in this.Changings)
            {
                changingDefinition.ToXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("tables");
            foreach (FTableDefinition table in this.Tables)
            {
                table.ToXml(writer);
            }
            writer.WriteEndElement();

            // Closes the function element opened at the start.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the function as indented XML text. No XML declaration is written because
        /// WriteStartDocument is not called.
        /// </summary>
        public string ToXml()
        {
            StringWriter stringWriter = new StringWriter();

            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            // Indented output only changes whitespace; Create reads either form.
            writer.Formatting = Formatting.Indented;
            ToXml(writer);

            // The text is read from the StringWriter after ToXml has written the whole element.
            return stringWriter.ToString();
        }

        /// <summary>
        /// Rebuilds a definition from text produced by ToXml. Any root element name is accepted
        /// because only DocumentElement is read; malformed XML makes LoadXml throw.
        /// </summary>
        public static FunctionDefinition Create(string xml)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xml);

            XmlNode functionNode = xmlDocument.DocumentElement;

            // Defaults apply when an attribute is absent: accessModifier becomes "public" and
            // description becomes empty, while name and methodName use the helper's overload
            // without a default.
            FunctionDefinition functionDefinition = new FunctionDefinition(
                DesignHelper.GetXmlAttributeValue(functionNode, "name"),
                DesignHelper.GetXmlAttributeValue(functionNode, "methodName"),
                DesignHelper.GetXmlAttributeValue(functionNode, "accessModifier", "public"),
                DesignHelper.GetXmlAttributeValue(functionNode, "description", string.Empty)
            );

            // ERPFunctionXml stays null when the attribute is missing.
            functionDefinition.ERPFunctionXml = DesignHelper.GetXmlAttributeValue(functionNode, "erpFunctionXml", (string)null);

            // Relative paths under the root; a missing wrapper element simply yields no items, so
            // that list stays empty.
            foreach (XmlNode node in functionNode.SelectNodes("imports/import"))
            {
                functionDefinition.Imports.Add(ImportDefinition.Create(node));
            }

            foreach (XmlNode node in functionNode.SelectNodes("exports/export"))
            {
                functionDefinition.Exports.Add(ExportDefinition.Create(node));
            }

            foreach (XmlNode node in functionNode.SelectNodes("changings/changing"))
            {
                functionDefinition.Changings.Add(ChangingDefinition.Create(node));
            }

            // Each list is rebuilt in document order, which keeps the Returned-first and argument
            // ordering rules of the generators.
            foreach (XmlNode node in functionNode.SelectNodes("tables/table"))
            {
                functionDefinition.Tables.Add(FTableDefinition.Create(node));
            }

            // The returned definition holds the four lists filled from the XML, ready for ToCSharp
            // or ToVisualBasic.
            return functionDefinition;
        }

        #endregion Public Serialization Methods
    }
}
