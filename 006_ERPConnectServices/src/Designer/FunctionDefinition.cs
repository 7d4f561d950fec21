/*
 * Holds the metadata of one ABAP function module (its name, wrapper method name, access modifier,
 * description, raw metadata XML and its import, export, changing and table parameter lists) and
 * turns it into wrapper source code or XML. ToCSharp and ToVisualBasic first choose the return
 * value, then build parameter and assignment fragments for each parameter kind, write the method,
 * and finally emit wrapper classes for the structures and tables the method uses. The method is
 * either synchronous or, for Silverlight, an Async method with a completed event and a
 * CompletedEventArgs class. The class writers and WriteStructureAndTableRecursive share the
 * caller's generatedObjectMap and a per-call temporaryUsedObjectMap through DesignHelper's
 * GetReuseClass, SetReuseClass and CanGenerateClass. The GetUsed methods list ABAP names and
 * generated type names by the same naming rules, and ToXml and Create write and read the XML form.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Xml;

#endregion

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Definition of an ABAP function.
	/// </summary>
	public class FunctionDefinition
	{
		/// <summary>
		/// Name of the ABAP function.
		/// </summary>
		public string Name;

		/// <summary>
		/// Name of the method (for wrapper class).
		/// </summary>
		public string MethodName;

		/// <summary>
		/// Access modifier for the method (for wrapper class).
		/// </summary>
		public string AccessModifier;

		/// <summary>
		/// Description of the method (for wrapper class).
		/// </summary>
		public string Description;

		/// <summary>
		/// Metadata XML of the ABAP function.
		/// </summary>
		public string ERPFunctionXml;

		/// <summary>
		/// Collection of function module imports.
		/// </summary>
		public List<ImportDefinition> Imports = new List<ImportDefinition>();

		/// <summary>
		/// Collection of function module exports.
		/// </summary>
		public List<ExportDefinition> Exports = new List<ExportDefinition>();

		/// <summary>
		/// Collection of function module changings.
		/// </summary>
		public List<ChangingDefinition> Changings = new List<ChangingDefinition>();

		/// <summary>
		/// Collection of function module tables.
		/// </summary>
		public List<FTableDefinition> Tables = new List<FTableDefinition>();



		/// <summary>
		/// Constructor.
		/// </summary>
		public FunctionDefinition()
		{
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">Name of the ABAP function.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="accessModifier">Access modifier of the method.</param>
		/// <param name="description">Description of the method.</param>
		public FunctionDefinition(string name, string methodName, string accessModifier, string description)
		{
			// Stores the values as given and checks nothing. Name is the ABAP function name that
			// the generated code passes when it creates the function. Wherever MethodName is null
			// or empty, the generators use Name as the method name. AccessModifier is later
			// lower-cased by the generators, so it must not be null by the time ToCSharp or
			// ToVisualBasic runs; Create supplies "public" when the attribute is absent.
			this.Name = name;
			this.MethodName = methodName;
			this.AccessModifier = accessModifier;
			this.Description = description;
		}



		/// <summary>
		/// Gets the ABAP structure names that are used.
		/// </summary>
		/// <returns>A list of ABAP structure names.</returns>
		public List<string> GetUsedABAPStructureNames()
		{
			string name = string.Empty;
			// Collects the Name values of parameters and fields whose DataType is STRUCTURE or
			// ITAB, not their ABAP structure names. Top-level names are checked with Contains
			// before they are added, but nested names arrive through AddRange without that check,
			// so the list can hold repeats. For example, import A and export B that each contain a
			// STRUCTURE field X give A, X, B, X.
			List<string> names = new List<string>();


			foreach(ImportDefinition id in this.Imports)
			{
				// Only STRUCTURE and ITAB imports count. For each of them the nested field list is
				// also walked, one level per recursive call.
				if(id.DataType == "STRUCTURE" || id.DataType == "ITAB")
				{
					if(!names.Contains(id.Name))
						names.Add(id.Name);

					names.AddRange(this.GetUsedABAPStructureNamesRecursive(id.StructureFields));
				}
			}

			// Exports follow the same rule as imports: only STRUCTURE and ITAB entries, plus their
			// nested fields.
			foreach(ExportDefinition ed in this.Exports)
			{
				if(ed.DataType == "STRUCTURE" || ed.DataType == "ITAB")
				{
					if(!names.Contains(ed.Name))
						names.Add(ed.Name);

					names.AddRange(this.GetUsedABAPStructureNamesRecursive(ed.StructureFields));
				}
			}

			// Changings follow the same rule as imports and exports. The Passed flag plays no part
			// in this listing.
			foreach(ChangingDefinition cd in this.Changings)
			{
				if(cd.DataType == "STRUCTURE" || cd.DataType == "ITAB")
				{
					if(!names.Contains(cd.Name))
						names.Add(cd.Name);

					names.AddRange(this.GetUsedABAPStructureNamesRecursive(cd.StructureFields));
				}
			}

			// Every table parameter is listed, with no DataType or flag check, and its structure
			// fields are not walked.
			foreach(FTableDefinition td in this.Tables)
			{
				if(!names.Contains(td.Name))
					names.Add(td.Name);
			}

			return names;
		}


		/// <summary>
		/// Gets the ABAP structure names that are used.
		/// </summary>
		/// <param name="structureFields">Structure fields.</param>
		/// <returns>A list of ABAP structure names.</returns>
		public List<string> GetUsedABAPStructureNamesRecursive(List<StructureFieldDefinition> structureFields)
		{
			// A null field list gives an empty result, so callers can pass the StructureFields of
			// any parameter without checking it first. Each STRUCTURE or ITAB field adds its own
			// name and then the names below it, so the depth is limited only by how deeply the
			// definitions nest. Unlike GetUsedObjectNamesRecursive, fields marked Skip are still
			// listed here.
			List<string> names = new List<string>();

			if(structureFields != null)
			{
				foreach(StructureFieldDefinition sfd in structureFields)
				{
					if(sfd.DataType == "STRUCTURE" || sfd.DataType == "ITAB")
					{
						if (!names.Contains(sfd.Name))
							names.Add(sfd.Name);

						names.AddRange(this.GetUsedABAPStructureNamesRecursive(sfd.StructureFields));
					}
				}
			}

			return names;
		}


		/// <summary>
		/// Gets all object names that are used.
		/// </summary>
		/// <returns>A list of object names.</returns>
		public List<string> GetUsedObjectNames()
		{
			string name = string.Empty;
			// Yields the names of the method and of the types the generators produce, using their
			// default naming rules. No GetReuseClass substitution is applied, so a reused class
			// name never appears here. The method name comes first and is taken from MethodName
			// or, when that is empty, from Name.
			List<string> names = new List<string>();


			name = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

			if (!names.Contains(name))
				names.Add(name);


			foreach(ImportDefinition id in this.Imports)
			{
				// An import is included when it is returned or passed, which are the two ways
				// ToCSharp can expose it: as the return value or as a parameter.
				if(Convert.ToBoolean(id.Returned) || Convert.ToBoolean(id.Passed))
				{
					if(id.DataType == "STRUCTURE")
					{
						// The structure type name is StructureName if set, otherwise Name plus
						// "Structure". For example, an import named ADDRESS with no StructureName
						// gives ADDRESSStructure.
						name = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;

						if (!names.Contains(name))
							names.Add(name);

						names.AddRange(this.GetUsedObjectNamesRecursive(id.StructureFields));
					}
					else if(id.DataType == "ITAB")
					{
						// An ITAB yields three names: table, row structure and row collection.
						// With Name ITEMS and no StructureName they are ITEMSTable, ITEMSStructure
						// and ITEMSStructureCollection; with StructureName Item they are
						// ItemTable, Item and ItemCollection.
						name = (string.IsNullOrEmpty(id.StructureName) ? id.Name : id.StructureName) + "Table";

						string structureName = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
						string structureCollection = structureName + "Collection";

						if(!names.Contains(name))
							names.Add(name);

						if(!names.Contains(structureName))
							names.Add(structureName);

						if(!names.Contains(structureCollection))
							names.Add(structureCollection);

						names.AddRange(this.GetUsedObjectNamesRecursive(id.StructureFields));
					}
				}
			}


			foreach(ExportDefinition ed in this.Exports)
			{
				// An export only needs a wrapper type when it is passed as a method parameter. An
				// export filled from a constant Value is written as a literal and needs no type.
				if(Convert.ToBoolean(ed.Passed))
				{
					if(ed.DataType == "STRUCTURE")
					{
						name = string.IsNullOrEmpty(ed.StructureName) ? ed.Name + "Structure" : ed.StructureName;

						if (!names.Contains(name))
							names.Add(name);

						names.AddRange(this.GetUsedObjectNamesRecursive(ed.StructureFields));
					}
					else if(ed.DataType == "ITAB")
					{
						name = (string.IsNullOrEmpty(ed.StructureName) ? ed.Name : ed.StructureName) + "Table";

						string structureName = string.IsNullOrEmpty(ed.StructureName) ? ed.Name + "Structure" : ed.StructureName;
						string structureCollection = structureName + "Collection";

						if(!names.Contains(name))
							names.Add(name);

						if(!names.Contains(structureName))
							names.Add(structureName);
	
						if(!names.Contains(structureCollection))
							names.Add(structureCollection);
						
						names.AddRange(this.GetUsedObjectNamesRecursive(ed.StructureFields));
					}
				}
			}


			// Changings use the same three naming rules as imports and exports: structure, table,
			// and collection.
			foreach(ChangingDefinition cd in this.Changings)
			{
				if(Convert.ToBoolean(cd.Passed) && cd.DataType == "STRUCTURE")
				{
					name = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;

					if (!names.Contains(name))
						names.Add(name);

					names.AddRange(this.GetUsedObjectNamesRecursive(cd.StructureFields));
				}
				else if(cd.DataType == "ITAB")
				{
					name = (string.IsNullOrEmpty(cd.StructureName) ? cd.Name : cd.StructureName) + "Table";

					string structureName = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
					string structureCollection = structureName + "Collection";

					if(!names.Contains(name))
						names.Add(name);

					if(!names.Contains(structureName))
						names.Add(structureName);

					if(!names.Contains(structureCollection))
						names.Add(structureCollection);
					
					names.AddRange(this.GetUsedObjectNamesRecursive(cd.StructureFields));
				}
			}


			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Returned) || Convert.ToBoolean(td.Passed))
				{
					// Table parameters take their table type from TableName rather than from
					// StructureName. With Name LINES and neither name set, the three names are
					// LINESTable, LINESStructure and LINESStructureCollection.
					string tableName	= string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					string structureName = string.IsNullOrEmpty(td.StructureName) ? td.Name + "Structure" : td.StructureName;
					string structureCollection = structureName + "Collection";

					if(!names.Contains(tableName))
						names.Add(tableName);

					if(!names.Contains(structureName))
						names.Add(structureName);

					if(!names.Contains(structureCollection))
						names.Add(structureCollection);
				}
			}

			// The list holds each top-level name once, but names added from nested fields through
			// AddRange are not checked for repeats.
			return names;
		}


		/// <summary>
		/// Gets all object names that are used for a specific structure field collection.
		/// </summary>
		/// <param name="structureFields">Structure fields.</param>
		/// <returns>A list of object names.</returns>
		public List<string> GetUsedObjectNamesRecursive(List<StructureFieldDefinition> structureFields)
		{
			// Returns an empty list for a null field list, so scalar parameters need no special
			// case.
			List<string> names = new List<string>();

			if(structureFields != null)
			{
				string name = string.Empty;

				foreach(StructureFieldDefinition sfd in structureFields)
				{
					// A field marked Skip is left out together with everything nested under it.
					// This matches the writers: the recursive writer emits no class for a skipped
					// field, and the structure writers emit no property for one.
					if(Convert.ToBoolean(sfd.Skip))
						continue;

					if(sfd.DataType == "STRUCTURE")
					{
						name = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;

						if (!names.Contains(name))
							names.Add(name);

						names.AddRange(this.GetUsedObjectNamesRecursive(sfd.StructureFields));
					}
					else if(sfd.DataType == "ITAB")
					{
						// Applies the same three-name ITAB rule as at the top level, at any depth.
						name = (string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name : sfd.StructureName) + "Table";

						string structureName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
						string structureCollection = structureName + "Collection";

						if(!names.Contains(name))
							names.Add(name);

						if(!names.Contains(structureName))
							names.Add(structureName);

						if(!names.Contains(structureCollection))
							names.Add(structureCollection);
						
						names.AddRange(this.GetUsedObjectNamesRecursive(sfd.StructureFields));
					}
				}
			}
			
			// Nested results are appended as they come, so a name used at several depths can
			// appear more than once.
			return names;
		}


		/// <summary>
		/// Writes code fragment for a C# function.
		/// </summary>
		/// <param name="projectType">Type of the project (i.e. WindowsForms or Silverlight).</param>
		/// <param name="reuseClasses">Indicates if existing classes should be reused.</param>
		/// <param name="definitions">Reference to definitions file.</param>
		/// <param name="generatedObjectMap">Names for all reflected RFC structures and tables.</param>
		/// <param name="createObjectsOutsideOfContextClass">Indicates if objects should be created outside of the context class.</param>
		/// <param name="outsideOfContextClassCode">Code for C# if objects are created outside the context class.</param>
		/// <returns>A code fragment with the C# function.</returns>
		public string ToCSharp(ProjectType projectType, 
			bool reuseClasses,
			Definitions definitions,
			Dictionary<string, string> generatedObjectMap,
			bool createObjectsOutsideOfContextClass,
			ref System.Text.StringBuilder outsideOfContextClassCode)
		{
			// classModifier is the access modifier used for every generated class. DesignHelper
			// derives it from the method's AccessModifier and from whether classes are written
			// outside the context class.
			string classModifier = DesignHelper.GetAccessModifierForClassesCSharp(this.AccessModifier, createObjectsOutsideOfContextClass);

			// "void" doubles as the no-return-value marker. Later steps compare against it to
			// decide whether to write a return statement, in Visual Basic whether to write a Sub
			// or a Function, and for Silverlight whether an extra value goes into the event args.
			string returnType = "void";

			string outputObjectType = string.Empty;
			string outputObjectVariable = string.Empty;

			// outputObject holds the ImportDefinition or FTableDefinition that supplies the return
			// value. outputObjectType, either "IMPORT" or "TABLE", tells later steps which cast
			// and which collection to read from.
			object outputObject = null;

			// This map exists only for this call. It is passed to every GetReuseClass,
			// SetReuseClass and class-writer call below, so all of them work against the same
			// per-call map while generatedObjectMap is shared with the caller.
			Dictionary<string, string> temporaryUsedObjectMap = new Dictionary<string, string>();






			// Only the first import flagged Returned is used, because the break ends the search.
			// Structure and table types go through GetReuseClass with a key made of "S|" or "T|"
			// plus the ABAP structure name. SetReuseClass is then called with that same key and
			// the chosen name.
			foreach(ImportDefinition id in this.Imports)
			{
				if(Convert.ToBoolean(id.Returned))
				{
					if(id.DataType == "STRUCTURE")
					{
						// For example, an import RESULT with no StructureName starts as
						// RESULTStructure before any reuse substitution.
						returnType = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
						returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(returnType, reuseClasses, "S|" + id.ABAPStructureName, temporaryUsedObjectMap);
					}
					else if(id.DataType == "ITAB")
					{
						// An ITAB return type takes the table name, not the row structure name,
						// e.g. RESULTTable.
						returnType = (string.IsNullOrEmpty(id.StructureName) ? id.Name : id.StructureName) + "Table";
						returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(returnType, reuseClasses, "T|" + id.ABAPStructureName, temporaryUsedObjectMap);
					}
					else
						returnType = DesignHelper.GetTypeNameCSharp(id.DataType);

					outputObjectType = "IMPORT";
					// The import's ABAP Name is kept because the generated return statement
					// indexes function.Imports by the parameter name, not by any Variable.
					outputObjectVariable = id.Name;
					outputObject = id;

					break;
				}
			}

			// This loop runs after the import search, so a returned table overrides a returned
			// import. With import RESULT and table LINES both flagged Returned, the method returns
			// LINESTable, and outputObject becomes the table definition.
			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Returned))
				{
					returnType = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					DesignHelper.SetReuseClass(returnType, reuseClasses, "T|" + td.ABAPStructureName, temporaryUsedObjectMap);

					outputObjectType = "TABLE";
					// Without a Variable, the name is the lower-cased return type, so LINESTable
					// gives linestable. This name is only used to avoid adding the same
					// Silverlight value twice.
					outputObjectVariable = string.IsNullOrEmpty(td.Variable) ? returnType.ToLower() : td.Variable;
					outputObject = td;

					break;
				}
			}




			// These lists gather text fragments per parameter kind and are joined later.
			// Parameters are appended in the order imports, exports, changings, tables, and that
			// is the order of the generated signature. The silverlight lists describe the
			// CompletedEventArgs class; parameters and return values must be appended in step,
			// because the n-th return-value expression is passed to the n-th constructor
			// parameter.
			List<string> parameters = new List<string>();
			List<string> imports = new List<string>();
			List<string> exports = new List<string>();
			List<string> changings = new List<string>();
			List<string> silverlightAsyncCallbackObjects = new List<string>();
			List<string> silverlightAsyncCallbackObjectProperties = new List<string>();
			List<string> silverlightAsyncCallbackObjectParameters = new List<string>();
			List<string> silverlightAsyncCallbackObjectPropertyAssignments = new List<string>();
			List<string> silverlightCompletedEventArgsReturnValues = new List<string>();

			foreach(ImportDefinition id in this.Imports)
			{
				// In the synchronous method, passed imports become out parameters that are filled
				// from function.Imports after Execute. For Silverlight, the value is carried
				// instead as a property of the CompletedEventArgs class raised when the
				// asynchronous call finishes.
				if(Convert.ToBoolean(id.Passed))
				{
					string type;

					if(id.DataType == "STRUCTURE")
					{
						// Uses the same naming and reuse steps as for the return type, so an
						// import that is both returned and passed gets the same type name both
						// times.
						type = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
						type = DesignHelper.GetReuseClass(type, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "S|" + id.ABAPStructureName, temporaryUsedObjectMap);
					}
					else if(id.DataType == "ITAB")
					{
						type = (string.IsNullOrEmpty(id.StructureName) ? id.Name : id.StructureName) + "Table";
						type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "T|" + id.ABAPStructureName, temporaryUsedObjectMap);
					}
					else
						type = DesignHelper.GetTypeNameCSharp(id.DataType);

					// Variable, when set, names the generated parameter; otherwise the ABAP Name
					// is used. The lookup key stays id.Name in every case.
					string variable = string.IsNullOrEmpty(id.Variable) ? id.Name : id.Variable;


					if(projectType != ProjectType.Silverlight)
					{
						parameters.Add(string.Format("out {0} {1}", type, variable));

						// Structures and tables are wrapped by constructing the generated class
						// around the ERPStructure or ERPTable taken from ParamValue. Scalars are
						// cast directly to the mapped C# type.
						if(id.DataType == "STRUCTURE")
							imports.Add(string.Format("{0} = new {1}((ERPStructure)function.Imports[\"{2}\"].ParamValue);", variable, type, id.Name));
						else if(id.DataType == "ITAB")
							imports.Add(string.Format("{0} = new {1}((ERPTable)function.Imports[\"{2}\"].ParamValue);", variable, type, id.Name));
						else
							imports.Add(string.Format("{0} = ({1})function.Imports[\"{2}\"].ParamValue;", variable, type, id.Name));
					}
					else
					{
						silverlightAsyncCallbackObjects.Add(variable);

						// The braces are doubled because string.Format treats a single brace as a
						// placeholder. The output reads public T x { get; protected set; }.
						silverlightAsyncCallbackObjectProperties.Add(string.Format("public {0} {1} {{ get; protected set; }}", type, variable));
						silverlightAsyncCallbackObjectParameters.Add(string.Format("{0} {1}", type, variable));
						silverlightAsyncCallbackObjectPropertyAssignments.Add(string.Format("this.{0} = {0};", variable));

						if(id.DataType == "STRUCTURE")
							silverlightCompletedEventArgsReturnValues.Add(string.Format("new {0}((ERPStructure)e2.Function.Imports[\"{1}\"].ParamValue)", type, id.Name));
						else if(id.DataType == "ITAB")
							silverlightCompletedEventArgsReturnValues.Add(string.Format("new {0}((ERPTable)e2.Function.Imports[\"{1}\"].ParamValue)", type, id.Name));
						else
							silverlightCompletedEventArgsReturnValues.Add(string.Format("({0})e2.Function.Imports[\"{1}\"].ParamValue", type, id.Name));
					}
				}
			}

			foreach(ExportDefinition ed in this.Exports)
			{
				// Passed exports are method parameters in both modes, because their values must be
				// in place before the function runs.
				if(Convert.ToBoolean(ed.Passed))
				{
					string type;

					if(ed.DataType == "STRUCTURE")
					{
						// Uses the same naming and reuse steps as imports, so the same ABAP
						// structure maps to the same class name across parameter kinds.
						type = string.IsNullOrEmpty(ed.StructureName) ? ed.Name + "Structure" : ed.StructureName;
						type = DesignHelper.GetReuseClass(type, reuseClasses, "S|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "S|" + ed.ABAPStructureName, temporaryUsedObjectMap);
					}
					else if(ed.DataType == "ITAB")
					{
						type = (string.IsNullOrEmpty(ed.StructureName) ? ed.Name : ed.StructureName) + "Table";
						type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "T|" + ed.ABAPStructureName, temporaryUsedObjectMap);
					}
					else
						type = DesignHelper.GetTypeNameCSharp(ed.DataType);

					// Variable, when set, names the parameter; the ABAP Name is still the key into
					// function.Exports.
					string variable = string.IsNullOrEmpty(ed.Variable) ? ed.Name : ed.Variable;

					parameters.Add(string.Format("{0} {1}", type, variable));

					if(projectType != ProjectType.Silverlight)
					{
						// The fragments carry no trailing semicolon; the join at the write step
						// adds them. For an ITAB, the wrapped table's Name is first set to the
						// export name, so the table carries the ABAP parameter name when it is
						// assigned.
						if(ed.DataType == "STRUCTURE")
							exports.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}.Structure", ed.Name, variable));
						else if(ed.DataType == "ITAB")
						{
							exports.Add(string.Format("{0}.Table.Name = \"{1}\"", variable, ed.Name));
							exports.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}.Table", ed.Name, variable));
						}
						else
							exports.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}", ed.Name, variable));
					}
					else
					{
						// For Silverlight, these lines go inside the CreateFunctionAsync callback.
						// Each fragment therefore starts with an extra tab and targets
						// e1.Function, the function that callback received.
						if(ed.DataType == "STRUCTURE")
							exports.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}.Structure", ed.Name, variable));
						else if(ed.DataType == "ITAB")
						{
							exports.Add(string.Format("\t{0}.Table.Name = \"{1}\"", variable, ed.Name));
							exports.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}.Table", ed.Name, variable));
						}
						else
							exports.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}", ed.Name, variable));
					}
				}
				else if(!string.IsNullOrEmpty(ed.Value))
				{
					if(projectType != ProjectType.Silverlight)
						exports.Add(string.Format("function.Exports[\"{0}\"].ParamValue = \"{1}\"", ed.Name, ed.Value));
					else
						exports.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = \"{1}\"", ed.Name, ed.Value));
				}
			}

			foreach(ChangingDefinition cd in this.Changings)
			{
				// In the synchronous method, passed changings are ref parameters: each is written
				// into function.Changings before Execute and read back after it. For Silverlight,
				// the changed value comes back through a CompletedEventArgs property instead of
				// through the parameter.
				if(Convert.ToBoolean(cd.Passed))
				{
					string type;

					if(cd.DataType == "STRUCTURE")
					{
						// Uses the same naming and reuse steps as imports and exports.
						type = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
						type = DesignHelper.GetReuseClass(type, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "S|" + cd.ABAPStructureName, temporaryUsedObjectMap);
					}
					else if(cd.DataType == "ITAB")
					{
						type = (string.IsNullOrEmpty(cd.StructureName) ? cd.Name : cd.StructureName) + "Table";
						type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "T|" + cd.ABAPStructureName, temporaryUsedObjectMap);
					}
					else
						type = DesignHelper.GetTypeNameCSharp(cd.DataType);

					string variable = string.IsNullOrEmpty(cd.Variable) ? cd.Name : cd.Variable;


					if(projectType != ProjectType.Silverlight)
					{
						// A ref parameter lets the caller see the value that is read back after
						// Execute.
						parameters.Add(string.Format("ref {0} {1}", type, variable));

						if(cd.DataType == "STRUCTURE")
							changings.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}.Structure", cd.Name, variable));
						else if(cd.DataType == "ITAB")
						{
							changings.Add(string.Format("{0}.Table.Name = \"{1}\"", variable, cd.Name));
							changings.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}.Table", cd.Name, variable));
						}
						else
							changings.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}", cd.Name, variable));
					}
					else
					{
						silverlightAsyncCallbackObjects.Add(variable);

						silverlightAsyncCallbackObjectProperties.Add(string.Format("public {0} {1} {{ get; protected set; }}", type, variable));
						silverlightAsyncCallbackObjectParameters.Add(string.Format("{0} {1}", type, variable));
						silverlightAsyncCallbackObjectPropertyAssignments.Add(string.Format("this.{0} = {0};", variable));

						if(cd.DataType == "STRUCTURE")
						{
							// The outgoing assignment goes into the changings list, and the
							// expression that reads the result back from e2 goes into the
							// return-value list, in the same position as its property.
							changings.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}.Structure", cd.Name, variable));
							silverlightCompletedEventArgsReturnValues.Add(string.Format("new {0}((ERPStructure)e2.Function.Changings[\"{1}\"].ParamValue)", type, cd.Name));
						}
						else if(cd.DataType == "ITAB")
						{
							changings.Add(string.Format("\t{0}.Table.Name = \"{1}\"", variable, cd.Name));
							changings.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}.Table", cd.Name, variable));
							silverlightCompletedEventArgsReturnValues.Add(string.Format("new {0}((ERPTable)e2.Function.Changings[\"{1}\"].ParamValue)", type, cd.Name));
						}
						else
						{
							changings.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}", cd.Name, variable));
							silverlightCompletedEventArgsReturnValues.Add(string.Format("({0})e2.Function.Changings[\"{1}\"].ParamValue", type, cd.Name));
						}
					}
				}
			}

			// Passed tables are ref parameters in the synchronous method and plain parameters for
			// Silverlight, where the result tables come back through the CompletedEventArgs
			// instead.
			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Passed))
				{
					string type = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					DesignHelper.SetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, temporaryUsedObjectMap);

					// Without a Variable, the parameter is named after its type, e.g. LINESTable
					// LINESTable, which C# accepts.
					string variable = string.IsNullOrEmpty(td.Variable) ? type : td.Variable;

					if(projectType == ProjectType.Silverlight)
						parameters.Add(string.Format("{0} {1}", type, variable));
					else
						parameters.Add(string.Format("ref {0} {1}", type, variable));
				}
			}



			// sbc collects the method text and, unless createObjectsOutsideOfContextClass is set,
			// the generated classes after it. It is the string this method returns.
			System.Text.StringBuilder sbc = new System.Text.StringBuilder();


			//method
			if(projectType != ProjectType.Silverlight)
			{
				// Synchronous form: the XML doc comment, the signature, EnsureClient, and a
				// function object from GetFromMetadataCacheOrCreateFunction called with the ABAP
				// name. AccessModifier is lower-cased, so a stored value of Public becomes public.
				DesignHelper.WriteXmlCommentForCSharp(sbc, this.Description, "\t\t");

				// MethodName falls back to Name, so an empty MethodName gives a method named after
				// the ABAP function.
				sbc.AppendFormat("\t\t{0} {1} {2}({3})\r\n", this.AccessModifier.ToLower(), returnType, 
					string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName, string.Join(", ", parameters.ToArray())).
				Append("\t\t{\r\n").
				Append("\t\t\tEnsureClient();\r\n\r\n").
				AppendFormat("\t\t\tERPFunction function = GetFromMetadataCacheOrCreateFunction(\"{0}\");\r\n\r\n", this.Name);
			}
			else
			{
				// Silverlight form: an event named after the method plus Completed, and a void
				// method with the Async suffix. The function is created asynchronously. The
				// callback lambda opened here stays open until the closing "});" is written near
				// the end. On error or cancellation, it raises the event with only e1 and returns.
				string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

				sbc.AppendFormat("\t\t{0} event EventHandler<{1}CompletedEventArgs> {1}Completed;\r\n\r\n", this.AccessModifier.ToLower(), methodName);

				DesignHelper.WriteXmlCommentForCSharp(sbc, this.Description, "\t\t");

				sbc.AppendFormat("\t\t{0} void {1}Async({2})\r\n", this.AccessModifier.ToLower(), methodName, string.Join(", ", parameters.ToArray())).
					Append("\t\t{\r\n").
					Append("\t\t\tEnsureClient();\r\n\r\n").
					AppendFormat("\t\t\tClient.CreateFunctionAsync(\"{0}\", (s1, e1) => {{\r\n\r\n", this.Name).
					Append("\t\t\t\tif(e1.Error != null || e1.Cancelled)\r\n").
					Append("\t\t\t\t{\r\n").
					AppendFormat("\t\t\t\t\tif({0}Completed != null)\r\n", methodName).
					AppendFormat("\t\t\t\t\t\t{0}Completed(this, new {0}CompletedEventArgs(e1));\r\n\r\n", methodName).
					Append("\t\t\t\t\treturn;\r\n").
					Append("\t\t\t\t}\r\n\r\n");
			}



			// The join puts a semicolon and a new indented line between fragments, and the format
			// adds the final semicolon. For example, fragments A and B give A; on one line and B;
			// on the next. Exports come before changings and tables, and all of them come before
			// execution.
			if(exports.Count > 0)
				sbc.AppendFormat("\t\t\t{0};\r\n\r\n", string.Join(";\r\n\t\t\t", exports.ToArray()));

			if(changings.Count > 0)
				sbc.AppendFormat("\t\t\t{0};\r\n\r\n", string.Join(";\r\n\t\t\t", changings.ToArray()));



			// Table parameters are attached to the function before it runs. The type and variable
			// names are derived again exactly as at the parameter step, so the names here match
			// the generated parameters.
			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Passed))
				{
					string type = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					DesignHelper.SetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, temporaryUsedObjectMap);

					string variable = string.IsNullOrEmpty(td.Variable) ? type : td.Variable;

					// Silverlight lines sit one tab deeper, inside the CreateFunctionAsync
					// callback. Each passed table is also carried out through the
					// CompletedEventArgs, rebuilt from e2.Function.Tables.
					if(projectType != ProjectType.Silverlight)
					{
						sbc.AppendFormat("\t\t\t{0}.Table.Name = \"{1}\";\r\n", variable, td.Name);
						sbc.AppendFormat("\t\t\tfunction.Tables[\"{0}\"] = {1}.Table;\r\n\r\n", td.Name, variable);
					}
					else
					{
						sbc.AppendFormat("\t\t\t\t{0}.Table.Name = \"{1}\";\r\n", variable, td.Name);
						sbc.AppendFormat("\t\t\t\te1.Function.Tables[\"{0}\"] = {1}.Table;\r\n\r\n", td.Name, variable);

						silverlightAsyncCallbackObjects.Add(variable);

						silverlightAsyncCallbackObjectProperties.Add(string.Format("public {0} {1} {{ get; protected set; }}", type, variable));
						silverlightAsyncCallbackObjectParameters.Add(string.Format("{0} {1}", type, variable));
						silverlightAsyncCallbackObjectPropertyAssignments.Add(string.Format("this.{0} = {0};", variable));

						silverlightCompletedEventArgsReturnValues.Add(string.Format("new {0}((ERPTable)e2.Function.Tables[\"{1}\"])", type, td.Name));
					}
				}
			}


			if(projectType != ProjectType.Silverlight)
			{
				// After setup, the synchronous order is: Execute, read the imports, read back the
				// changings, read back the tables, then return. All reads come after Execute
				// because they take the values the call produced.
				sbc.Append("\t\t\tfunction.Execute();\r\n");

				if(imports.Count > 0)
					sbc.AppendFormat("\r\n\t\t\t{0};\r\n", string.Join(";\r\n\t\t\t", imports.ToArray()));



				// A local holds each changing's type name, so returnType keeps the method's
				// return type.
				foreach(ChangingDefinition cd in this.Changings)
				{
					if(Convert.ToBoolean(cd.Passed))
					{
						if(cd.DataType == "STRUCTURE")
						{
							string changingType = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
							changingType = DesignHelper.GetReuseClass(changingType, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

							// Structure changings are rebuilt from ToStructure() on the changing
							// parameter, whereas ITAB and scalar changings are read from
							// ParamValue.
							sbc.AppendFormat("\r\n\t\t\t{0} = new {1}(function.Changings[\"{2}\"].ToStructure());\r\n", string.IsNullOrEmpty(cd.Variable) ? cd.Name : cd.Variable, changingType, cd.Name);
						}
						else if(cd.DataType == "ITAB")
						{
							string changingType = (string.IsNullOrEmpty(cd.StructureName) ? cd.Name : cd.StructureName) + "Table";
							changingType = DesignHelper.GetReuseClass(changingType, reuseClasses, "T|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

							// The table wrapper is rebuilt around the ERPTable found in the
							// changing after the call.
							sbc.AppendFormat("\r\n\t\t\t{0} = new {1}((ERPTable)function.Changings[\"{2}\"].ParamValue);\r\n", string.IsNullOrEmpty(cd.Variable) ? cd.Name : cd.Variable, changingType, cd.Name);
						}
						else
							sbc.AppendFormat("\r\n\t\t\t{0} = ({1})function.Changings[\"{2}\"].ParamValue;\r\n", string.IsNullOrEmpty(cd.Variable) ? cd.Name : cd.Variable, DesignHelper.GetTypeNameCSharp(cd.DataType), cd.Name);
					}
				}



				// Each passed table variable, a ref parameter, is replaced by a new wrapper around
				// the function's table after the call, so the caller sees the returned rows.
				foreach(FTableDefinition td in this.Tables)
				{
					if(Convert.ToBoolean(td.Passed))
					{
						string type = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
						type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, temporaryUsedObjectMap);

						string variable = string.IsNullOrEmpty(td.Variable) ? type : td.Variable;

						sbc.AppendFormat("\r\n\t\t\t{0} = new {1}(function.Tables[\"{2}\"]);\r\n", variable, type, td.Name);
					}
				}

				// The return statement uses outputObjectVariable, which for an import is the ABAP
				// parameter name and so matches the key in function.Imports. For a table, the key
				// is the table definition's Name.
				if(returnType != "void")
				{
					switch(outputObjectType)
					{
						case "IMPORT":
							if(((ImportDefinition)outputObject).DataType == "STRUCTURE")
								sbc.AppendFormat("\r\n\t\t\treturn new {0}((ERPStructure)function.Imports[\"{1}\"].ParamValue);", returnType, outputObjectVariable);
							else if(((ImportDefinition)outputObject).DataType == "ITAB")
								sbc.AppendFormat("\r\n\t\t\treturn new {0}((ERPTable)function.Imports[\"{1}\"].ParamValue);", returnType, outputObjectVariable);
							else
								sbc.AppendFormat("\r\n\t\t\treturn ({0})function.Imports[\"{1}\"].ParamValue;", returnType, outputObjectVariable);

							break;

						case "TABLE":
							sbc.AppendFormat("\r\n\t\t\treturn new {0}(function.Tables[\"{1}\"]);", returnType, ((FTableDefinition)outputObject).Name);

							break;
					}
				}
			}
			else
			{
				// For Silverlight, the return value becomes one more CompletedEventArgs value
				// unless it is already carried there. An import that is both Returned and Passed
				// was added under its Variable, or its Name, at the import step, so the check
				// looks up that same name.
				if(returnType != "void" && !silverlightAsyncCallbackObjects.Contains(outputObjectType == "IMPORT" && !string.IsNullOrEmpty(((ImportDefinition)outputObject).Variable) ? ((ImportDefinition)outputObject).Variable : outputObjectVariable))
				{
					string name = string.Empty;

					switch(outputObjectType)
					{
						case "IMPORT":
							// The property name prefers Variable and falls back to the ABAP Name.
							if(!string.IsNullOrEmpty(((ImportDefinition)outputObject).Variable))
								name = ((ImportDefinition)outputObject).Variable;
							else
								name = ((ImportDefinition)outputObject).Name;

							if(((ImportDefinition)outputObject).DataType == "STRUCTURE")
								silverlightCompletedEventArgsReturnValues.Add(string.Format("new {0}((ERPStructure)e2.Function.Imports[\"{1}\"].ParamValue)", returnType, ((ImportDefinition)outputObject).Name));
							else if(((ImportDefinition)outputObject).DataType == "ITAB")
								silverlightCompletedEventArgsReturnValues.Add(string.Format("new {0}((ERPTable)e2.Function.Imports[\"{1}\"].ParamValue)", returnType, ((ImportDefinition)outputObject).Name));
							else
								silverlightCompletedEventArgsReturnValues.Add(string.Format("({0})e2.Function.Imports[\"{1}\"].ParamValue", returnType, ((ImportDefinition)outputObject).Name));

							break;

						case "TABLE":
							// For a table, the property name falls back to Name, while
							// outputObjectVariable falls back to the lower-cased type name, so the
							// two can differ.
							if(!string.IsNullOrEmpty(((FTableDefinition)outputObject).Variable))
								name = ((FTableDefinition)outputObject).Variable;
							else
								name = ((FTableDefinition)outputObject).Name;

							silverlightCompletedEventArgsReturnValues.Add(string.Format("new {0}((ERPTable)e2.Function.Tables[\"{1}\"])", returnType, ((FTableDefinition)outputObject).Name));
							break;
					}

					// outputObjectVariable is recorded so the same value is not listed twice.
					if(!silverlightAsyncCallbackObjects.Contains(outputObjectVariable))
					{
						silverlightAsyncCallbackObjects.Add(outputObjectVariable);

						silverlightAsyncCallbackObjectProperties.Add(string.Format("public {0} {1} {{ get; protected set; }}", returnType, name));
						silverlightAsyncCallbackObjectParameters.Add(string.Format("{0} {1}", returnType, name));
						silverlightAsyncCallbackObjectPropertyAssignments.Add(string.Format("this.{0} = {0};", name));
					}
				}

				string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

				// The execute callback mirrors the create callback. On error or cancellation, the
				// event gets a CompletedEventArgs built from e1. Otherwise args is built from e2
				// plus one expression per collected return value, in the order gathered above. The
				// comma after e2 is written only when at least one value exists; with values V1
				// and V2, the call reads new XCompletedEventArgs(e2, V1, V2) spread across lines.
				sbc.Append("\t\t\t\te1.Function.ExecuteAsync((s2, e2) => {\r\n\r\n").
					Append("\t\t\t\t\tif(e2.Error != null || e2.Cancelled)\r\n").
					Append("\t\t\t\t\t{\r\n").
					AppendFormat("\t\t\t\t\t\tif({0}Completed != null)\r\n", methodName).
					AppendFormat("\t\t\t\t\t\t\t{0}Completed(this, new {0}CompletedEventArgs(e1));\r\n\r\n", methodName).
					Append("\t\t\t\t\t\treturn;\r\n").
					Append("\t\t\t\t\t}\r\n\r\n").
					AppendFormat("\t\t\t\t\tif({0}Completed != null)\r\n", methodName).
					Append("\t\t\t\t\t{\r\n").
					AppendFormat("\t\t\t\t\t\t{0}CompletedEventArgs args = new {0}CompletedEventArgs(e2{1}\r\n", methodName, silverlightCompletedEventArgsReturnValues.Count > 0 ? "," : string.Empty).
					AppendFormat("\t\t\t\t\t\t\t{0}\r\n", string.Join(",\r\n\t\t\t\t\t\t\t", silverlightCompletedEventArgsReturnValues.ToArray())).
					Append("\t\t\t\t\t\t);\r\n\r\n").
					AppendFormat("\t\t\t\t\t\t{0}Completed(this, args);\r\n", methodName).
					Append("\t\t\t\t\t}\r\n\r\n").
					Append("\t\t\t\t});\r\n");
			}



			// Closes the CreateFunctionAsync lambda that was opened with the method header.
			if(projectType == ProjectType.Silverlight)
				sbc.Append("\r\n\t\t\t});\r\n");

			sbc.Append("\r\n\t\t}\r\n");



			if(projectType == ProjectType.Silverlight)
			{
				// The CompletedEventArgs class goes to outsideOfContextClassCode when that flag is
				// set; otherwise it follows the method in sbc.
				System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

				string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

				// The class is partial and derives from BaseAsyncCompletedEventArgs. Its two fixed
				// constructors accept the create and the execute event arguments, which are the
				// forms used on the error paths.
				sb.AppendFormat("\r\n\t\t{0} partial class {1}CompletedEventArgs : BaseAsyncCompletedEventArgs\r\n", classModifier, methodName);
				sb.Append("\t\t{\r\n");
				sb.AppendFormat("\t\t\t{0}\r\n", string.Join("\r\n\t\t\t", silverlightAsyncCallbackObjectProperties.ToArray()));
				sb.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(CreateFunctionCompletedEventArgs e)\r\n", methodName);
				sb.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
				sb.Append("\t\t\t{\r\n");
				sb.Append("\t\t\t}\r\n");
				sb.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(ExecuteFunctionCompletedEventArgs e)\r\n", methodName);
				sb.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
				sb.Append("\t\t\t{\r\n");
				sb.Append("\t\t\t}\r\n");

				// The third constructor takes the carried values in the same order as the
				// return-value list. It is written only when at least one value exists, and it is
				// the one the success path calls.
				if(silverlightAsyncCallbackObjectParameters.Count > 0)
				{
					sb.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(ExecuteFunctionCompletedEventArgs e, {1})\r\n", methodName, string.Join(", ", silverlightAsyncCallbackObjectParameters.ToArray()));
					sb.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
					sb.Append("\t\t\t{\r\n");
					sb.AppendFormat("\t\t\t\t{0}\r\n", string.Join("\r\n\t\t\t\t", silverlightAsyncCallbackObjectPropertyAssignments.ToArray()));
					sb.Append("\t\t\t}\r\n");
				}

				sb.Append("\t\t}\r\n");
			}




			// Wrapper classes for a returned import are written first. A returned table is covered
			// by the table loop at the end, which includes Returned tables.
			if(outputObject != null && outputObject is ImportDefinition)
			{
				if(outputObject is ImportDefinition)
				{
					ImportDefinition id = (ImportDefinition)outputObject;

					if(id.DataType == "STRUCTURE")
					{
						if(DesignHelper.CanGenerateClass(returnType, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap))
						{
							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteStructureCSharp(sb, returnType, id.StructureFields, classModifier, id.FixedLength, id.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, true, sb, id.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
					else if(id.DataType == "ITAB")
					{
						if(DesignHelper.CanGenerateClass(returnType, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap))
						{
							// For a returned ITAB, returnType is already the table class name. The
							// row structure name goes through GetReuseClass with the "S|" key, and
							// the collection name is that structure name plus Collection.
							string tableName = returnType;
							string structureName = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							string structureCollection = structureName + "Collection";

							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteTableCSharp(projectType, sb, id.Name, tableName, structureName, structureCollection, id.StructureFields, id.FixedLength, id.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, true, sb, id.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
				}
			}




			foreach(ImportDefinition id in this.Imports)
			{
				if(Convert.ToBoolean(id.Passed))
				{
					if(id.DataType == "STRUCTURE")
					{
						string structureName = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						// A type equal to returnType is skipped because the return step above has
						// already written it, which keeps the class from being emitted twice.
						if(returnType != structureName)
						{
							// DesignHelper.CanGenerateClass decides whether this class is written,
							// based on the reuse setting, the key and the shared
							// generatedObjectMap. When the class is written, the structures and
							// tables nested in its fields follow through
							// WriteStructureAndTableRecursive.
							if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap))
							{
								System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

								WriteStructureCSharp(sb, structureName, id.StructureFields, classModifier, id.FixedLength, id.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, true, sb, id.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}
					else if(id.DataType == "ITAB")
					{
						string tableName = (string.IsNullOrEmpty(id.StructureName) ? id.Name : id.StructureName) + "Table";
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(returnType != tableName)
						{
							if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap))
							{
								string structureName = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap);
								string structureCollection = structureName + "Collection";

								System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

								WriteTableCSharp(projectType, sb, id.Name, tableName, structureName, structureCollection, id.StructureFields, id.FixedLength, id.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, true, sb, id.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}
				}
			}



			// Passed exports get classes the same way as imports, but with no returnType
			// comparison.
			foreach(ExportDefinition ed in this.Exports)
			{
				if(Convert.ToBoolean(ed.Passed))
				{
					if(ed.DataType == "STRUCTURE")
					{
						string structureName = string.IsNullOrEmpty(ed.StructureName) ? ed.Name + "Structure" : ed.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + ed.ABAPStructureName, generatedObjectMap))
						{
							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteStructureCSharp(sb, structureName, ed.StructureFields, classModifier, ed.FixedLength, ed.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, true, sb, ed.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
					else if(ed.DataType == "ITAB")
					{
						string tableName = (string.IsNullOrEmpty(ed.StructureName) ? ed.Name : ed.StructureName) + "Table";
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + ed.ABAPStructureName, generatedObjectMap))
						{
							string structureName = string.IsNullOrEmpty(ed.StructureName) ? ed.Name + "Structure" : ed.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							string structureCollection = structureName + "Collection";

							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteTableCSharp(projectType, sb, ed.Name, tableName, structureName, structureCollection, ed.StructureFields, ed.FixedLength, ed.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, true, sb, ed.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
				}
			}


			// Passed changings get their classes by the same steps.
			foreach(ChangingDefinition cd in this.Changings)
			{
				if(Convert.ToBoolean(cd.Passed))
				{
					if(cd.DataType == "STRUCTURE")
					{
						string structureName = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap))
						{
							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteStructureCSharp(sb, structureName, cd.StructureFields, classModifier, cd.FixedLength, cd.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, true, sb, cd.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
					else if(cd.DataType == "ITAB")
					{
						string tableName = (string.IsNullOrEmpty(cd.StructureName) ? cd.Name : cd.StructureName) + "Table";
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + cd.ABAPStructureName, generatedObjectMap))
						{
							string structureName = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							string structureCollection = structureName + "Collection";

							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteTableCSharp(projectType, sb, cd.Name, tableName, structureName, structureCollection, cd.StructureFields, cd.FixedLength, cd.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, true, sb, cd.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
				}
			}



			// Tables count when they are returned or passed. WriteTableCSharp writes the table
			// class, its row structure when allowed, and its collection.
			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Returned) || Convert.ToBoolean(td.Passed))
				{
					string tableName = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap))
					{
						string structureName = string.IsNullOrEmpty(td.StructureName) ? td.Name + "Structure" : td.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						string structureCollection = structureName + "Collection";

						System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

						WriteTableCSharp(projectType, sb, td.Name, tableName, structureName, structureCollection, td.StructureFields, td.FixedLength, td.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
					}
				}
			}




			// The caller receives only sbc. Text routed to outsideOfContextClassCode stays in that
			// builder for the caller to place.
			return sbc.ToString();
		}


		/// <summary>
		/// Writes code fragment for a C# structure and all used nested structures and tables.
		/// </summary>
		/// <param name="projectType">Type of the project (i.e. WindowsForms or Silverlight).</param>
		/// <param name="csharp">Generate C# code or VisualBasic code.</param>
		/// <param name="sbc">Code fragment of the structure.</param>
		/// <param name="structureFields">Fields of the structure.</param>
		/// <param name="modifier">Access modifier for the structure.</param>
		/// <param name="reuseClasses">Indicates if existing classes should be reused.</param>
		/// <param name="generatedObjectMap">Names for all reflected RFC structures and tables.</param>
		/// <param name="temporaryUsedObjectMap">Temporary object map for specific action.</param>
		private void WriteStructureAndTableRecursive(ProjectType projectType,
			bool csharp,
			System.Text.StringBuilder sbc, 
			List<StructureFieldDefinition> structureFields, 
			string modifier,
			bool reuseClasses,
			Dictionary<string, string> generatedObjectMap,
			Dictionary<string, string> temporaryUsedObjectMap)
		{
			// Walks one level of fields and recurses into each nested STRUCTURE or ITAB whose
			// class it writes, so a class is emitted before the classes nested inside it. Skipped
			// fields and everything below them are ignored, and a field whose class is not
			// generated is not descended into. The csharp flag selects the C# or Visual Basic
			// writer, and both recursion paths pass it on unchanged.
			foreach(StructureFieldDefinition sfd in structureFields)
			{
				if(Convert.ToBoolean(sfd.Skip))
					continue;

				if(sfd.DataType == "STRUCTURE")
				{
					string structureName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
					structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + sfd.ABAPStructureName, generatedObjectMap))
					{
						if(csharp)
							this.WriteStructureCSharp(sbc, structureName, sfd.StructureFields, modifier, sfd.FixedLength, sfd.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						else
							this.WriteStructureVisualBasic(sbc, structureName, sfd.StructureFields, modifier, sfd.FixedLength, sfd.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);

						this.WriteStructureAndTableRecursive(projectType, csharp, sbc, sfd.StructureFields, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
					}
				}
				else if(sfd.DataType == "ITAB")
				{
					// Gives the same result as the ITAB rule used elsewhere: StructureName plus
					// Table, or Name plus Table.
					string tableName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Table" : sfd.StructureName + "Table";
					tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + sfd.ABAPStructureName, generatedObjectMap))
					{
						string structureName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
						// The collection name is the element structure name plus Collection, e.g.
						// ItemCollection.
						string structureCollection = structureName + "Collection";

						if(csharp)
							this.WriteTableCSharp(projectType, sbc, sfd.Name, tableName, structureName, structureCollection, sfd.StructureFields, sfd.FixedLength, sfd.ABAPStructureName, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						else
							this.WriteTableVisualBasic(projectType, sbc, sfd.Name, tableName, structureName, structureCollection, sfd.StructureFields, sfd.FixedLength, sfd.ABAPStructureName, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);

						this.WriteStructureAndTableRecursive(projectType, csharp, sbc, sfd.StructureFields, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
					}
				}
			}
		}


		/// <summary>
		/// Writes code fragment for a C# structure.
		/// </summary>
		/// <param name="sbc">Code fragment of the structure.</param>
		/// <param name="structureName">Name of the structure.</param>
		/// <param name="structureFields">Fields of the structure.</param>
		/// <param name="modifier">Access modifier for the structure.</param>
		/// <param name="fixedLength">Fixed length columns or not.</param>
		/// <param name="abapStructureName">Name of the ABAP structure.</param>
		/// <param name="reuseClasses">Indicates if existing classes should be reused.</param>
		/// <param name="generatedObjectMap">Names for all reflected RFC structures and tables.</param>
		/// <param name="temporaryUsedObjectMap">Temporary object map for specific action.</param>
		private void WriteStructureCSharp(System.Text.StringBuilder sbc, 
			string structureName, 
			List<StructureFieldDefinition> structureFields, 
			string modifier,
			string fixedLength,
			string abapStructureName,
			bool reuseClasses,
			Dictionary<string, string> generatedObjectMap,
			Dictionary<string, string> temporaryUsedObjectMap)
		{
			// Emits a serializable partial class that wraps one ERPStructure. Scalar fields become
			// get/set properties that index _structure by the ABAP field name, and nested
			// STRUCTURE and ITAB fields become lazily created wrapper properties. The default
			// constructor builds the column layout and a new ERPStructure. A second constructor
			// wraps an existing ERPStructure, which is how returned values are exposed.
			sbc.AppendLine();
			sbc.AppendLine("\t\t[Serializable]");
			sbc.AppendFormat("\t\t{0} partial class {1}\r\n", modifier, structureName);
			sbc.Append("\t\t{\r\n");
			sbc.Append("\t\t\tERPStructure _structure;\r\n\r\n");

			// The raw ERPStructure is hidden from designers through Browsable(false) and is the
			// value the generated method code reads as .Structure.
			sbc.Append("\t\t\t[Browsable(false)]\r\n");
			sbc.Append("\t\t\tpublic ERPStructure Structure\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return _structure; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");



			// First pass: the properties. Property, when set, renames the property while the
			// indexer still uses the ABAP Name; field NAME1 with Property FirstName gives
			// FirstName reading _structure["NAME1"].
			foreach(StructureFieldDefinition sfd in structureFields)
			{
				if(Convert.ToBoolean(sfd.Skip))
					continue;

				if(sfd.DataType == "STRUCTURE")
				{
					string structTypeName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
					structTypeName = DesignHelper.GetReuseClass(structTypeName, reuseClasses, "S|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					sbc.AppendFormat("\t\t\t{0} _{1};\r\n\r\n", structTypeName, propertyName);
					sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n", structTypeName, propertyName);
					sbc.Append("\t\t\t{\r\n");
					sbc.Append("\t\t\t\tget\r\n");
					sbc.Append("\t\t\t\t{\r\n");
					// The nested wrapper is created on first read from the value already inside
					// _structure. After the default constructor runs, the field is already set, so
					// this branch only builds wrappers for instances made from an existing
					// ERPStructure.
					sbc.AppendFormat("\t\t\t\t\tif(_{0} == null)\r\n", propertyName);
					sbc.AppendFormat("\t\t\t\t\t\t_{0} = new {1}((ERPStructure)_structure[\"{2}\"]);\r\n\r\n", propertyName, structTypeName, sfd.Name);
					sbc.AppendFormat("\t\t\t\t\treturn _{0};\r\n", propertyName);
					sbc.Append("\t\t\t\t}\r\n");
					sbc.Append("\t\t\t}\r\n\r\n");
				}
				else if(sfd.DataType == "ITAB")
				{
					string tableTypeName = (string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name : sfd.StructureName) + "Table";
					tableTypeName = DesignHelper.GetReuseClass(tableTypeName, reuseClasses, "T|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					sbc.AppendFormat("\t\t\t{0} _{1};\r\n\r\n", tableTypeName, propertyName);
					sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n", tableTypeName, propertyName);
					sbc.Append("\t\t\t{\r\n");
					sbc.Append("\t\t\t\tget\r\n");
					sbc.Append("\t\t\t\t{\r\n");
					sbc.AppendFormat("\t\t\t\t\tif(_{0} == null)\r\n", propertyName);
					sbc.AppendFormat("\t\t\t\t\t\t_{0} = new {1}((ERPTable)_structure[\"{2}\"]);\r\n\r\n", propertyName, tableTypeName, sfd.Name);
					sbc.AppendFormat("\t\t\t\t\treturn _{0};\r\n", propertyName);
					sbc.Append("\t\t\t\t}\r\n");
					sbc.Append("\t\t\t}\r\n\r\n");
				}
				else
				{
					// Scalar getters cast to the C# type that DesignHelper maps from DataType, and
					// the setter stores the value unconverted.
					sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n", DesignHelper.GetTypeNameCSharp(sfd.DataType), string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property);
					sbc.Append("\t\t\t{\r\n");
					sbc.AppendFormat("\t\t\t\tget {{ return ({0})_structure[\"{1}\"]; }}\r\n", DesignHelper.GetTypeNameCSharp(sfd.DataType), sfd.Name);
					sbc.AppendFormat("\t\t\t\tset {{ _structure[\"{0}\"] = value; }}\r\n", sfd.Name);
					sbc.Append("\t\t\t}\r\n\r\n");
				}
			}




			// Second pass: the default constructor. It walks every field, skipped ones included,
			// so the column layout lists every field of the structure, including those that have
			// no property.
			sbc.AppendFormat("\t\t\tpublic {0}()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tERPTableColumnCollection collection = new ERPTableColumnCollection();\r\n");

			// fixedLength and abapStructureName are emitted only when set. fixedLength is inserted
			// verbatim, so it must already be a valid C# expression.
			if(!string.IsNullOrEmpty(fixedLength))
				sbc.AppendFormat("\t\t\t\tcollection.FixedLength = {0};\r\n", fixedLength);

			if(!string.IsNullOrEmpty(abapStructureName))
				sbc.AppendFormat("\t\t\t\tcollection.ABAPStructureName = \"{0}\";\r\n", abapStructureName);

			// One column variable is reused for every field; each column is fully configured and
			// added before the next one is created.
			sbc.Append("\t\t\t\tERPTableColumn c = null;\r\n");



			int offset;

			foreach(StructureFieldDefinition sfd in structureFields)
			{
				// An Offset that is missing, not a number, or negative becomes 0. For example,
				// "16" stays 16, while "" or "-4" give 0.
				if(!Int32.TryParse(sfd.Offset, out offset) || offset < 0)
					offset = 0;

				if(sfd.DataType == "STRUCTURE")
				{
					string structTypeName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
					structTypeName = DesignHelper.GetReuseClass(structTypeName, reuseClasses, "S|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					// A skipped field has no backing field, because the first pass emitted none.
					// The type-name prefix therefore turns this line into a local declaration,
					// e.g. AddrStructure _addr = new AddrStructure(); without the prefix, the same
					// line assigns the existing field. Either way, the nested object exists before
					// its columns are read two lines later.
					sbc.AppendFormat("\t\t\t\t{2}_{0} = new {1}();\r\n", propertyName, structTypeName, Convert.ToBoolean(sfd.Skip) ? structTypeName + " " : string.Empty);
					// Length and Decimals are inserted as text, and RFCType is upper-cased to name
					// the ERPType member, so they must be valid literals and an existing member
					// name.
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n", sfd.Name, sfd.Length, sfd.Decimals, sfd.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Structure.Columns;\r\n", propertyName);
					sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
				}
				else if(sfd.DataType == "ITAB")
				{
					string tableTypeName = (string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name : sfd.StructureName) + "Table";
					tableTypeName = DesignHelper.GetReuseClass(tableTypeName, reuseClasses, "T|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					sbc.AppendFormat("\t\t\t\t{2}_{0} = new {1}();\r\n", propertyName, tableTypeName, Convert.ToBoolean(sfd.Skip) ? tableTypeName + " " : string.Empty);
					// ITAB columns carry no decimals and always use ERPType.ITAB. Their nested
					// layout comes from the inner table's columns.
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB);\r\n", sfd.Name, sfd.Length);
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Table.Columns;\r\n", propertyName);
					sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
				}
				else
				{
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n", sfd.Name, sfd.Length, sfd.Decimals, sfd.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
				}
			}
	
			sbc.AppendLine();
			// _structure is created only after every column is in the collection. The nested
			// wrappers built above are then stored into it by field name, for non-skipped fields
			// only, so each nested field of _structure is set from the wrapper that the property
			// returns.
			sbc.Append("\t\t\t\t_structure = new ERPStructure(collection);\r\n\r\n");

			foreach(StructureFieldDefinition sfd in structureFields)
			{
				if(Convert.ToBoolean(sfd.Skip))
					continue;

				string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

				if(sfd.DataType == "STRUCTURE")
					sbc.AppendFormat("\t\t\t\t_structure[\"{0}\"] = _{1}.Structure;\r\n", sfd.Name, propertyName);
				else if(sfd.DataType == "ITAB")
					sbc.AppendFormat("\t\t\t\t_structure[\"{0}\"] = _{1}.Table;\r\n", sfd.Name, propertyName);
			}

			sbc.Append("\t\t\t}\r\n\r\n");




			// Wraps an existing structure without touching its columns. The nested wrappers are
			// then built lazily by the getters.
			sbc.AppendFormat("\t\t\tpublic {0}(ERPStructure structure)\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\t_structure = structure;\r\n");
			sbc.Append("\t\t\t}\r\n");

			sbc.Append("\t\t}\r\n");
		}

		/// <summary>
		/// Writes code fragment for a C# table.
		/// </summary>
		/// <param name="projectType">Type of the project (i.e. WindowsForms or Silverlight).</param>
		/// <param name="sbc">Code fragment of the table.</param>
		/// <param name="name">Name of the RFC table.</param>
		/// <param name="tableName">Type name of the table.</param>
		/// <param name="structureName">Type name of the coresponding structure.</param>
		/// <param name="structureCollection">Type name of the coresponding collection.</param>
		/// <param name="structureFields">Fields of the structure.</param>
		/// <param name="fixedLength">Fixed length columns or not.</param>
		/// <param name="abapStructureName">Name of the ABAP structure.</param>
		/// <param name="modifier">Access modifier for the table.</param>
		/// <param name="reuseClasses">Indicates if existing classes should be reused.</param>
		/// <param name="generatedObjectMap">Names for all reflected RFC structures and tables.</param>
		/// <param name="temporaryUsedObjectMap">Temporary object map for specific action.</param>
		private void WriteTableCSharp(ProjectType projectType, 
			System.Text.StringBuilder sbc, 
			string name, 
			string tableName, 
			string structureName,
			string structureCollection,
			List<StructureFieldDefinition> structureFields, 
			string fixedLength,
			string abapStructureName,
			string modifier,
			bool reuseClasses,
			Dictionary<string, string> generatedObjectMap,
			Dictionary<string, string> temporaryUsedObjectMap)
		{
			// Writes three classes in order: the table wrapper, the row structure (when
			// CanGenerateClass allows it), and the row collection, which is also its own
			// enumerator. Non-Silverlight output adds Serializable and IListSource so the table
			// can be used for data binding.
			sbc.AppendLine();
			
			
			if(projectType != ProjectType.Silverlight)
			{
				sbc.AppendLine("\t\t[Serializable]");
				sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerable<{2}>, IListSource\r\n", modifier, tableName, structureName);
			}
			else
				sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerable<{2}>\r\n", modifier, tableName, structureName);

			sbc.Append("\t\t{\r\n");
			// _table is the only state of the table wrapper. RowCount, Rows and the indexer all
			// read through it.
			sbc.Append("\t\t\tERPTable _table;\r\n\r\n");

			sbc.Append("\t\t\tpublic ERPTable Table\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return _table; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.Append("\t\t\tpublic int RowCount\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return _table.RowCount; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic {0} Rows\r\n", structureCollection);
			sbc.Append("\t\t\t{\r\n");
			// Rows creates a new collection wrapper on every read, so each enumeration that goes
			// through the table starts at position -1.
			sbc.AppendFormat("\t\t\t\tget {{ return new {0}(_table.Rows); }}\r\n", structureCollection);
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic {0} this[int index]\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			// Indexing wraps the row in a new structure object on each read, so two reads of the
			// same index give two wrapper instances over the same row.
			sbc.AppendFormat("\t\t\t\tget {{ return new {0}((ERPStructure)_table[index]); }}\r\n", structureName);
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic {0}()\r\n", tableName);
			sbc.Append("\t\t\t{\r\n");
			// The ERPTable is named after the RFC name passed in. One column is then added per
			// field, skipped fields included, with the same offset rule as the structure writer.
			sbc.AppendFormat("\t\t\t\t_table = new ERPTable(\"{0}\");\r\n", name);
			sbc.Append("\t\t\t\tERPTableColumn c = null;\r\n");

			int offset;

			foreach(StructureFieldDefinition sfd in structureFields)
			{
				if(!Int32.TryParse(sfd.Offset, out offset) || offset < 0)
					offset = 0;

				if(sfd.DataType == "STRUCTURE")
				{
					string structTypeName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
					structTypeName = DesignHelper.GetReuseClass(structTypeName, reuseClasses, "S|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n", sfd.Name, sfd.Length, sfd.Decimals, sfd.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					// A temporary instance of the nested type supplies its column layout, so the
					// nested class must also exist in the output or among the reused classes.
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Structure.Columns;\r\n", structTypeName);
					sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
				}
				else if(sfd.DataType == "ITAB")
				{
					string tableTypeName = (string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name : sfd.StructureName) + "Table";
					tableTypeName = DesignHelper.GetReuseClass(tableTypeName, reuseClasses, "T|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB);\r\n", sfd.Name, sfd.Length);
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Table.Columns;\r\n", tableTypeName);
					sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
				}
				else
				{
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n", sfd.Name, sfd.Length, sfd.Decimals, sfd.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
				}
			}

			// FixedLength and ABAPStructureName are set on the table's columns after all columns
			// are added, whereas the structure writer sets them on the collection before adding
			// any.
			if(!string.IsNullOrEmpty(fixedLength))
				sbc.AppendFormat("\t\t\t\t_table.Columns.FixedLength = {0};\r\n", fixedLength);

			if(!string.IsNullOrEmpty(abapStructureName))
				sbc.AppendFormat("\t\t\t\t_table.Columns.ABAPStructureName =  \"{0}\";\r\n", abapStructureName);

			sbc.Append("\t\t\t}\r\n\r\n");

			// Wraps an existing ERPTable, as the generated method code does with results read from
			// the function.
			sbc.AppendFormat("\t\t\tpublic {0}(ERPTable table)\r\n", tableName);
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\t_table = table;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// AddRow appends a row to the underlying table and returns it wrapped.
			sbc.AppendFormat("\t\t\tpublic {0} AddRow()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.AppendFormat("\t\t\t\treturn new {0}(_table.AddRow());\r\n", structureName);
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic void Add({0} item)\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			// Add copies the values column by column from item into a new row appended by AddRow,
			// so item's own structure is not inserted. A null item throws ArgumentNullException.
			sbc.Append("\t\t\t\tif(item == null)\r\n");
			sbc.Append("\t\t\t\t\tthrow new ArgumentNullException(\"item\");\r\n\r\n");
			sbc.AppendFormat("\t\t\t\t{0} row = AddRow();\r\n\r\n", structureName);
			sbc.Append("\t\t\t\tforeach(ERPTableColumn column in row.Structure.Columns)\r\n");
			sbc.Append("\t\t\t\t\trow.Structure[column.Name] = item.Structure[column.Name];\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// Both enumerators come from Rows and therefore from a fresh collection wrapper.
			sbc.Append("\t\t\tIEnumerator IEnumerable.GetEnumerator()\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\treturn Rows.GetEnumerator();\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tIEnumerator<{0}> IEnumerable<{0}>.GetEnumerator()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.AppendFormat("\t\t\t\treturn (IEnumerator<{0}>)Rows.GetEnumerator();\r\n", structureName);
			sbc.Append("\t\t\t}\r\n");

			// Data binding through IListSource: ContainsListCollection returns true, and GetList
			// copies the rows into a List so the binder receives an IList.
			if(projectType != ProjectType.Silverlight)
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

			// The row structure class is placed between the table and collection classes and is
			// written only when CanGenerateClass allows it.
			if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + abapStructureName, generatedObjectMap))
				WriteStructureCSharp(sbc, structureName, structureFields, modifier, fixedLength, abapStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);

			sbc.AppendLine();

			if(projectType != ProjectType.Silverlight)
			{
				sbc.AppendLine("\t\t[Serializable]");
				sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerator<{2}>, IEnumerable<{2}>, IListSource\r\n", modifier, structureCollection, structureName);
			}
			else
				sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerator<{2}>, IEnumerable<{2}>\r\n", modifier, structureCollection, structureName);

			sbc.Append("\t\t{\r\n");
			// The collection keeps a cursor, _position, that starts at -1. MoveNext increments
			// first and then compares with Count, so with two rows it returns true at 0 and 1 and
			// false at 2.
			sbc.Append("\t\t\tERPStructureCollection _collection;\r\n");
			sbc.Append("\t\t\tint _position;\r\n\r\n");

			sbc.AppendFormat("\t\t\t{0} IEnumerator<{0}>.Current\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return this[_position]; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.Append("\t\t\tpublic object Current\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return this[_position]; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// Each indexed read wraps the ERPStructure at that position in a new structure object.
			sbc.AppendFormat("\t\t\tpublic {0} this[int index]\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.AppendFormat("\t\t\t\tget {{ return new {0}(_collection[index]); }}\r\n", structureName);
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic {0} (ERPStructureCollection collection)\r\n", structureCollection);
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\t_collection = collection;\r\n");
			sbc.Append("\t\t\t\t_position = -1;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.Append("\t\t\tIEnumerator IEnumerable.GetEnumerator()\r\n");
			sbc.Append("\t\t\t{\r\n");
			// GetEnumerator returns the collection itself rather than a new enumerator.
			// Enumerating the same collection instance twice therefore needs Reset between passes;
			// the table's Rows avoids this by creating a new instance on each read.
			sbc.Append("\t\t\t\treturn (IEnumerator)this;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic IEnumerator<{0}> GetEnumerator()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.AppendFormat("\t\t\t\treturn (IEnumerator<{0}>)this;\r\n", structureName);
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.Append("\t\t\tpublic bool MoveNext()\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\treturn ++_position < _collection.Count;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// Reset puts the cursor back before the first row.
			sbc.Append("\t\t\tpublic void Reset()\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\t_position = -1;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// Dispose has nothing to release.
			sbc.Append("\t\t\tpublic void Dispose()\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// Add appends a row to the underlying ERPStructureCollection and returns it wrapped.
			sbc.AppendFormat("\t\t\tpublic {0} Add()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.AppendFormat("\t\t\t\treturn new {0}(_collection.Add());\r\n", structureName);
			sbc.Append("\t\t\t}\r\n");

			if(projectType != ProjectType.Silverlight)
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
				// GetList enumerates the collection itself, so it starts from wherever the cursor
				// currently is.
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
		/// Writes code fragment for a VisualBasic function.
		/// </summary>
		/// <param name="projectType">Type of the project (i.e. WindowsForms or Silverlight).</param>
		/// <param name="reuseClasses">Indicates if existing classes should be reused.</param>
		/// <param name="definitions">Reference to definitions file.</param>
		/// <param name="generatedObjectMap">Names for all reflected RFC structures and tables.</param>
		/// <param name="createObjectsOutsideOfContextClass">Indicates if objects should be created outside of the context class.</param>
		/// <param name="outsideOfContextClassCode">Code for VisualBasic if objects are created outside the context class.</param>
		/// <returns>A code fragment with the VisualBasic function.</returns>
		public string ToVisualBasic(ProjectType projectType, 
			bool reuseClasses,
			Definitions definitions,
			Dictionary<string, string> generatedObjectMap,
			bool createObjectsOutsideOfContextClass,
			ref System.Text.StringBuilder outsideOfContextClassCode)
		{
			// Visual Basic counterpart of ToCSharp, with the same order of steps and the same
			// naming. The differences are in syntax: imports are ByRef because VB has no out
			// keyword, the method is a Sub while returnType stays "void" and a Function otherwise,
			// the function comes from Client.CreateFunction, statements have no terminator, and
			// structure wrappers expose Struct instead of Structure.
			string classModifier = DesignHelper.GetAccessModifierForClassesVisualBasic(this.AccessModifier, createObjectsOutsideOfContextClass);

			// "void" remains the internal no-return marker. It is never written to the output and
			// only selects between Sub and Function.
			string returnType = "void";

			string outputObjectType = string.Empty;
			string outputObjectVariable = string.Empty;

			object outputObject = null;

			Dictionary<string, string> temporaryUsedObjectMap = new Dictionary<string, string>();






			// Same rule as in ToCSharp: the first Returned import is taken, and a Returned table
			// found afterwards overrides it.
			foreach(ImportDefinition id in this.Imports)
			{
				if(Convert.ToBoolean(id.Returned))
				{
					if(id.DataType == "STRUCTURE")
					{
						returnType = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
						returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(returnType, reuseClasses, "S|" + id.ABAPStructureName, temporaryUsedObjectMap);
					}
					else if(id.DataType == "ITAB")
					{
						returnType = (string.IsNullOrEmpty(id.StructureName) ? id.Name : id.StructureName) + "Table";
						returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(returnType, reuseClasses, "T|" + id.ABAPStructureName, temporaryUsedObjectMap);
					}
					else
						returnType = DesignHelper.GetTypeNameVisualBasic(id.DataType);

					outputObjectType = "IMPORT";
					outputObjectVariable = id.Name;
					outputObject = id;

					break;
				}
			}

			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Returned))
				{
					returnType = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					DesignHelper.SetReuseClass(returnType, reuseClasses, "T|" + td.ABAPStructureName, temporaryUsedObjectMap);

					outputObjectType = "TABLE";
					// Without a Variable, the table's value name is the lower-cased type name,
					// e.g. linestable.
					outputObjectVariable = string.IsNullOrEmpty(td.Variable) ? returnType.ToLower() : td.Variable;
					outputObject = td;

					break;
				}
			}




			List<string> parameters = new List<string>();
			List<string> imports = new List<string>();
			List<string> exports = new List<string>();
			List<string> changings = new List<string>();
			List<string> silverlightAsyncCallbackObjects = new List<string>();
			List<string> silverlightAsyncCallbackObjectProperties = new List<string>();
			List<string> silverlightAsyncCallbackObjectParameters = new List<string>();
			List<string> silverlightAsyncCallbackObjectPropertyAssignments = new List<string>();
			List<string> silverlightCompletedEventArgsReturnValues = new List<string>();

			// Outside Silverlight, imports are ByRef parameters assigned after Execute; for
			// Silverlight, they become CompletedEventArgs properties.
			foreach(ImportDefinition id in this.Imports)
			{
				if(Convert.ToBoolean(id.Passed))
				{
					string type;

					if(id.DataType == "STRUCTURE")
					{
						type = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
						type = DesignHelper.GetReuseClass(type, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "S|" + id.ABAPStructureName, temporaryUsedObjectMap);
					}
					else if(id.DataType == "ITAB")
					{
						type = (string.IsNullOrEmpty(id.StructureName) ? id.Name : id.StructureName) + "Table";
						type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "T|" + id.ABAPStructureName, temporaryUsedObjectMap);
					}
					else
						type = DesignHelper.GetTypeNameVisualBasic(id.DataType);

					string variable = string.IsNullOrEmpty(id.Variable) ? id.Name : id.Variable;


					if(projectType != ProjectType.Silverlight)
					{
						parameters.Add(string.Format("ByRef {0} As {1}", variable, type));

						if(id.DataType == "STRUCTURE")
							imports.Add(string.Format("{0} = New {1}(DirectCast(func.Imports(\"{2}\").ParamValue, ERPStructure))", variable, type, id.Name));
						else if(id.DataType == "ITAB")
							imports.Add(string.Format("{0} = New {1}(DirectCast(func.Imports(\"{2}\").ParamValue, ERPTable))", variable, type, id.Name));
						else
							imports.Add(string.Format("{0} = DirectCast(func.Imports(\"{1}\").ParamValue, {2})", variable, id.Name, type));
					}
					else
					{
						silverlightAsyncCallbackObjects.Add(variable);

						// Import properties and parameters are written with ByVal and property
						// parentheses, while changings and tables below use the shorter forms;
						// either way, one property, one parameter and one assignment are added per
						// value.
						silverlightAsyncCallbackObjectProperties.Add(string.Format("Public Property {0}() As {1}", variable, type));
						silverlightAsyncCallbackObjectParameters.Add(string.Format("ByVal {0} As {1}", variable, type));
						silverlightAsyncCallbackObjectPropertyAssignments.Add(string.Format("Me.{0} = {0}", variable));

						if(id.DataType == "STRUCTURE")
							silverlightCompletedEventArgsReturnValues.Add(string.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPStructure))", type, id.Name));
						else if(id.DataType == "ITAB")
							silverlightCompletedEventArgsReturnValues.Add(string.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPTable))", type, id.Name));
						else
							silverlightCompletedEventArgsReturnValues.Add(string.Format("DirectCast(e2.Function.Imports(\"{0}\").ParamValue, {1})", id.Name, type));
					}
				}
			}

			foreach(ExportDefinition ed in this.Exports)
			{
				if(Convert.ToBoolean(ed.Passed))
				{
					string type;

					if(ed.DataType == "STRUCTURE")
					{
						type = string.IsNullOrEmpty(ed.StructureName) ? ed.Name + "Structure" : ed.StructureName;
						type = DesignHelper.GetReuseClass(type, reuseClasses, "S|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "S|" + ed.ABAPStructureName, temporaryUsedObjectMap);
					}
					else if(ed.DataType == "ITAB")
					{
						type = (string.IsNullOrEmpty(ed.StructureName) ? ed.Name : ed.StructureName) + "Table";
						type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "T|" + ed.ABAPStructureName, temporaryUsedObjectMap);
					}
					else
						type = DesignHelper.GetTypeNameVisualBasic(ed.DataType);

					string variable = string.IsNullOrEmpty(ed.Variable) ? ed.Name : ed.Variable;

					// Exports are ByVal parameters in both modes.
					parameters.Add(string.Format("ByVal {0} As {1}", variable, type));

					if(projectType != ProjectType.Silverlight)
					{
						if(ed.DataType == "STRUCTURE")
							exports.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}.Struct", ed.Name, variable));
						else if(ed.DataType == "ITAB")
						{
							exports.Add(string.Format("{0}.Table.Name = \"{1}\"", variable, ed.Name));
							exports.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}.Table", ed.Name, variable));
						}
						else
							exports.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}", ed.Name, variable));
					}
					else
					{
						if(ed.DataType == "STRUCTURE")
							exports.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}.Struct", ed.Name, variable));
						else if(ed.DataType == "ITAB")
						{
							exports.Add(string.Format("\t\t{0}.Table.Name = \"{1}\"", variable, ed.Name));
							exports.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}.Table", ed.Name, variable));
						}
						else
							exports.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}", ed.Name, variable));
					}
				}
				else if(!string.IsNullOrEmpty(ed.Value))
				{
					// Constant Values are written quoted, as in ToCSharp, and so are assigned as
					// strings.
					if(projectType != ProjectType.Silverlight)
						exports.Add(string.Format("func.Exports(\"{0}\").ParamValue = \"{1}\"", ed.Name, ed.Value));
					else
						exports.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = \"{1}\"", ed.Name, ed.Value));
				}
			}

			foreach(ChangingDefinition cd in this.Changings)
			{
				if(Convert.ToBoolean(cd.Passed))
				{
					string type;

					if(cd.DataType == "STRUCTURE")
					{
						type = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
						type = DesignHelper.GetReuseClass(type, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "S|" + cd.ABAPStructureName, temporaryUsedObjectMap);
					}
					else if(cd.DataType == "ITAB")
					{
						type = (string.IsNullOrEmpty(cd.StructureName) ? cd.Name : cd.StructureName) + "Table";
						type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "T|" + cd.ABAPStructureName, temporaryUsedObjectMap);
					}
					else
						type = DesignHelper.GetTypeNameVisualBasic(cd.DataType);

					string variable = string.IsNullOrEmpty(cd.Variable) ? cd.Name : cd.Variable;


					if(projectType != ProjectType.Silverlight)
					{
						// ByRef lets the value read back after Execute reach the caller.
						parameters.Add(string.Format("ByRef {0} As {1}", variable, type));

						if(cd.DataType == "STRUCTURE")
							changings.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}.Struct", cd.Name, variable));
						else if(cd.DataType == "ITAB")
						{
							changings.Add(string.Format("{0}.Table.Name = \"{1}\"", variable, cd.Name));
							changings.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}.Table", cd.Name, variable));
						}
						else
							changings.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}", cd.Name, variable));
					}
					else
					{
						silverlightAsyncCallbackObjects.Add(variable);

						silverlightAsyncCallbackObjectProperties.Add(string.Format("Public Property {0} As {1}", variable, type));
						silverlightAsyncCallbackObjectParameters.Add(string.Format("{0} As {1}", variable, type));
						silverlightAsyncCallbackObjectPropertyAssignments.Add(string.Format("Me.{0} = {0}", variable));

						if(cd.DataType == "STRUCTURE")
						{
							changings.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}.Struct", cd.Name, variable));
							silverlightCompletedEventArgsReturnValues.Add(string.Format("New {0}(DirectCast(e2.Function.Changings(\"{1}\").ParamValue, ERPStructure))", type, cd.Name));
						}
						else if(cd.DataType == "ITAB")
						{
							changings.Add(string.Format("\t\t{0}.Table.Name = \"{1}\"", variable, cd.Name));
							changings.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}.Table", cd.Name, variable));
							silverlightCompletedEventArgsReturnValues.Add(string.Format("New {0}(DirectCast(e2.Function.Changings(\"{1}\").ParamValue, ERPTable))", type, cd.Name));
						}
						else
						{
							changings.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}", cd.Name, variable));
							silverlightCompletedEventArgsReturnValues.Add(string.Format("DirectCast(e2.Function.Changings(\"{0}\").ParamValue, {1})", cd.Name, type));
						}
					}
				}
			}

			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Passed))
				{
					string type = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					DesignHelper.SetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, temporaryUsedObjectMap);

					string variable = string.IsNullOrEmpty(td.Variable) ? type : td.Variable;

					// Outside Silverlight, tables are ByRef so the rebuilt wrapper after Execute
					// reaches the caller; for Silverlight, they are ByVal.
					if(projectType == ProjectType.Silverlight)
						parameters.Add(string.Format("ByVal {0} As {1}", variable, type));
					else
						parameters.Add(string.Format("ByRef {0} As {1}", variable, type));
				}
			}



			System.Text.StringBuilder sbc = new System.Text.StringBuilder();


			//method
			if(projectType != ProjectType.Silverlight)
			{
				DesignHelper.WriteXmlCommentForVisualBasic(sbc, this.Description, "\t\t");

				// The signature is followed by a blank line. Sub or Function is chosen by the
				// "void" marker, and the VB access keyword comes from
				// DesignHelper.GetAccessModifierVisualBasic.
				if(returnType == "void")
					sbc.AppendFormat("\t\t{0} Sub {1}({2})\r\n\r\n", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()), string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName, string.Join(", ", parameters.ToArray()));
				else
					sbc.AppendFormat("\t\t{0} Function {1}({2}) As {3}\r\n\r\n", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()), string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName, string.Join(", ", parameters.ToArray()), returnType);

				// The function is created directly with Client.CreateFunction, whereas the C#
				// output goes through GetFromMetadataCacheOrCreateFunction.
				sbc.Append("\t\t\tEnsureClient()\r\n\r\n").
					AppendFormat("\t\t\tDim func As ERPFunction = Client.CreateFunction(\"{0}\")\r\n\r\n", this.Name);
			}
			else
			{
				string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

				// The Silverlight event is declared before the method. The Sub(s1, e1) lambda
				// opened below stays open until the End Sub) written near the end.
				sbc.AppendFormat("\r\n\t\t{0} Event {1}Completed As EventHandler(Of {1}CompletedEventArgs)\r\n\r\n", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()), methodName);

				DesignHelper.WriteXmlCommentForVisualBasic(sbc, this.Description, "\t\t");

				sbc.AppendFormat("\t\t{0} Sub {1}Async({2})\r\n\r\n", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()), methodName, string.Join(", ", parameters.ToArray())).
					Append("\t\t\tEnsureClient()\r\n\r\n").
					AppendFormat("\t\t\tClient.CreateFunctionAsync(\"{0}\",\r\n", this.Name).
					Append("\t\t\t\tSub(s1, e1)\r\n\r\n").
					Append("\t\t\t\t\tIf e1.Error IsNot Nothing OrElse e1.Cancelled Then\r\n").
					AppendFormat("\t\t\t\t\t\tRaiseEvent {0}Completed(Me, New {0}CompletedEventArgs(e1))\r\n", methodName).
					Append("\t\t\t\t\t\tReturn\r\n").
					Append("\t\t\t\t\tEnd If\r\n\r\n");
			}



			// VB statements need no terminator, so the fragments are joined only with a newline
			// and indentation.
			if(exports.Count > 0)
				sbc.AppendFormat("\t\t\t{0}\r\n\r\n", string.Join("\r\n\t\t\t", exports.ToArray()));

			if(changings.Count > 0)
				sbc.AppendFormat("\t\t\t{0}\r\n\r\n", string.Join("\r\n\t\t\t", changings.ToArray()));



			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Passed))
				{
					string type = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					DesignHelper.SetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, temporaryUsedObjectMap);

					string variable = string.IsNullOrEmpty(td.Variable) ? type : td.Variable;

					if(projectType != ProjectType.Silverlight)
					{
						sbc.AppendFormat("\t\t\t{0}.Table.Name = \"{1}\"\r\n", variable, td.Name);
						sbc.AppendFormat("\t\t\tfunc.Tables(\"{0}\") = {1}.Table\r\n\r\n", td.Name, variable);
					}
					else
					{
						// Five tabs place these lines inside the create callback. Each passed
						// table is also carried out through the CompletedEventArgs.
						sbc.AppendFormat("\t\t\t\t\t{0}.Table.Name = \"{1}\"\r\n", variable, td.Name);
						sbc.AppendFormat("\t\t\t\t\te1.Function.Tables(\"{0}\") = {1}.Table\r\n\r\n", td.Name, variable);
						silverlightAsyncCallbackObjects.Add(variable);

						silverlightAsyncCallbackObjectProperties.Add(string.Format("Public Property {0} As {1}", variable, type));
						silverlightAsyncCallbackObjectParameters.Add(string.Format("{0} As {1}", variable, type));
						silverlightAsyncCallbackObjectPropertyAssignments.Add(string.Format("Me.{0} = {0}", variable));

						silverlightCompletedEventArgsReturnValues.Add(string.Format("New {0}(e2.Function.Tables(\"{1}\"))", type, td.Name));
					}
				}
			}


			if(projectType != ProjectType.Silverlight)
			{
				sbc.Append("\t\t\tfunc.Execute()\r\n");

				if(imports.Count > 0)
					sbc.AppendFormat("\r\n\t\t\t{0}\r\n", string.Join("\r\n\t\t\t", imports.ToArray()));



				// Changing values are read back after Execute. Structures are read by DirectCast
				// of ParamValue to ERPStructure, whereas the C# output calls ToStructure().
				foreach(ChangingDefinition cd in this.Changings)
				{
					if(Convert.ToBoolean(cd.Passed))
					{
						if(cd.DataType == "STRUCTURE")
						{
							string changingType = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
							changingType = DesignHelper.GetReuseClass(changingType, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

							sbc.AppendFormat("\r\n\t\t\t{0} = New {1}(DirectCast(func.Changings(\"{2}\").ParamValue, ERPStructure))\r\n", string.IsNullOrEmpty(cd.Variable) ? cd.Name : cd.Variable, changingType, cd.Name);
						}
						else if(cd.DataType == "ITAB")
						{
							string changingType = (string.IsNullOrEmpty(cd.StructureName) ? cd.Name : cd.StructureName) + "Table";
							changingType = DesignHelper.GetReuseClass(changingType, reuseClasses, "T|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

							sbc.AppendFormat("\r\n\t\t\t{0} = New {1}(DirectCast(func.Changings(\"{2}\").ParamValue, ERPTable))\r\n", string.IsNullOrEmpty(cd.Variable) ? cd.Name : cd.Variable, changingType, cd.Name);
						}
						else
							sbc.AppendFormat("\r\n\t\t\t{0} = DirectCast(func.Changings(\"{1}\").ParamValue, {2})\r\n", string.IsNullOrEmpty(cd.Variable) ? cd.Name : cd.Variable, cd.Name, DesignHelper.GetTypeNameVisualBasic(cd.DataType));
					}
				}



				// Each passed table variable is replaced by a wrapper around the function's table
				// after the call.
				foreach(FTableDefinition td in this.Tables)
				{
					if(Convert.ToBoolean(td.Passed))
					{
						string type = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
						type = DesignHelper.GetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						DesignHelper.SetReuseClass(type, reuseClasses, "T|" + td.ABAPStructureName, temporaryUsedObjectMap);

						string variable = string.IsNullOrEmpty(td.Variable) ? type : td.Variable;

						sbc.AppendFormat("\r\n\t\t\t{0} = New {1}(func.Tables(\"{2}\"))\r\n", variable, type, td.Name);
					}
				}



				// The return uses the same keys as ToCSharp: the ABAP import name, or the table
				// definition's Name.
				if(returnType != "void")
				{
					switch(outputObjectType)
					{
						case "IMPORT":
							if(((ImportDefinition)outputObject).DataType == "STRUCTURE")
								sbc.AppendFormat("\r\n\t\t\tReturn New {0}(DirectCast(func.Imports(\"{1}\").ParamValue, ERPStructure))", returnType, outputObjectVariable);
							else if(((ImportDefinition)outputObject).DataType == "ITAB")
								sbc.AppendFormat("\r\n\t\t\tReturn New {0}(DirectCast(func.Imports(\"{1}\").ParamValue, ERPTable))", returnType, outputObjectVariable);
							else
								sbc.AppendFormat("\r\n\t\t\tReturn DirectCast(func.Imports(\"{0}\").ParamValue, {1})", outputObjectVariable, returnType);

							break;

						case "TABLE":
							sbc.AppendFormat("\r\n\t\t\tReturn New {0}(func.Tables(\"{1}\"))", returnType, ((FTableDefinition)outputObject).Name);

							break;
					}
				}
			}
			else
			{
				// As in ToCSharp, the return value is added to the event args only when it is not
				// already carried under the same name.
				if(returnType != "void" && !silverlightAsyncCallbackObjects.Contains(outputObjectType == "IMPORT" && !string.IsNullOrEmpty(((ImportDefinition)outputObject).Variable) ? ((ImportDefinition)outputObject).Variable : outputObjectVariable))
				{
					string name = string.Empty;

					switch(outputObjectType)
					{
						case "IMPORT":
							if(!string.IsNullOrEmpty(((ImportDefinition)outputObject).Variable))
								name = ((ImportDefinition)outputObject).Variable;
							else
								name = ((ImportDefinition)outputObject).Name;

							if(((ImportDefinition)outputObject).DataType == "STRUCTURE")
								silverlightCompletedEventArgsReturnValues.Add(string.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPStructure))", returnType, ((ImportDefinition)outputObject).Name));
							else if(((ImportDefinition)outputObject).DataType == "ITAB")
								silverlightCompletedEventArgsReturnValues.Add(string.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPTable))", returnType, ((ImportDefinition)outputObject).Name));
							else
								silverlightCompletedEventArgsReturnValues.Add(string.Format("DirectCast(e2.Function.Imports(\"{0}\").ParamValue, {1})", ((ImportDefinition)outputObject).Name, returnType));

							break;

						case "TABLE":
							if(!string.IsNullOrEmpty(((FTableDefinition)outputObject).Variable))
								name = ((FTableDefinition)outputObject).Variable;
							else
								name = ((FTableDefinition)outputObject).Name;

							silverlightCompletedEventArgsReturnValues.Add(string.Format("New {0}(e2.Function.Tables(\"{1}\"))", returnType, ((FTableDefinition)outputObject).Name));

							break;
					}

					if(!silverlightAsyncCallbackObjects.Contains(outputObjectVariable))
					{
						silverlightAsyncCallbackObjects.Add(outputObjectVariable);

						silverlightAsyncCallbackObjectProperties.Add(string.Format("Public Property {0} As {1}", name, returnType));
						silverlightAsyncCallbackObjectParameters.Add(string.Format("{0} As {1}", name, returnType));
						silverlightAsyncCallbackObjectPropertyAssignments.Add(string.Format("Me.{0} = {0}", name));
					}
				}

				string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

				// RaiseEvent needs no null check in VB. The args constructor call is written on
				// one line with the values comma-joined, e.g. New XCompletedEventArgs(e2, V1, V2).
				sbc.Append("\t\t\t\t\te1.Function.ExecuteAsync(\r\n").
					Append("\t\t\t\t\t\tSub(s2, e2)\r\n\r\n").
					Append("\t\t\t\t\t\t\tIf e2.Error IsNot Nothing OrElse e2.Cancelled Then\r\n").
					AppendFormat("\t\t\t\t\t\t\t\tRaiseEvent {0}Completed(Me, New {0}CompletedEventArgs(e1))\r\n", methodName).
					Append("\t\t\t\t\t\t\t\tReturn\r\n").
					Append("\t\t\t\t\t\t\tEnd If\r\n\r\n").
					AppendFormat("\t\t\t\t\t\t\tDim args As {0}CompletedEventArgs = New {0}CompletedEventArgs(e2{1})\r\n", methodName, silverlightCompletedEventArgsReturnValues.Count > 0 ? ", " + string.Join(", ", silverlightCompletedEventArgsReturnValues.ToArray()) : string.Empty).
					AppendFormat("\t\t\t\t\t\t\tRaiseEvent {0}Completed(Me, args)\r\n\r\n", methodName).
					Append("\t\t\t\t\t\tEnd Sub)\r\n");
			}



			// For Silverlight, this closes the CreateFunctionAsync lambda and the Async Sub.
			// Otherwise, End Sub or End Function must match the keyword chosen at the signature,
			// and both are chosen by the same "void" test.
			if(projectType == ProjectType.Silverlight)
			{
				sbc.Append("\r\n\t\t\t\tEnd Sub)\r\n");
				sbc.Append("\r\n\t\tEnd Sub");
			}
			else
			{
				if(returnType == "void")
					sbc.Append("\r\n\r\n\t\tEnd Sub\r\n");
				else
					sbc.Append("\r\n\r\n\t\tEnd Function\r\n");
			}



			if(projectType == ProjectType.Silverlight)
			{
				// The CompletedEventArgs class follows the same placement rule as in ToCSharp: it
				// goes outside the context class when the flag is set, and into sbc otherwise.
				System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

				string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

				// The class has the same constructors as the C# output: one from the create args,
				// one from the execute args, and one carrying the values, written only when values
				// exist.
				sb.AppendFormat("\r\n\t\tPartial {0} Class {1}CompletedEventArgs\r\n", classModifier, methodName).
					AppendFormat("\t\t\tInherits BaseAsyncCompletedEventArgs\r\n\r\n", classModifier, methodName);
				sb.AppendFormat("\t\t\t{0}\r\n", string.Join("\r\n\t\t\t", silverlightAsyncCallbackObjectProperties.ToArray()));
				sb.Append("\r\n\t\t\tFriend Sub New(ByVal e As CreateFunctionCompletedEventArgs)\r\n");
				sb.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
				sb.Append("\t\t\tEnd Sub\r\n");
				sb.Append("\r\n\t\t\tFriend Sub New(ByVal e As ExecuteFunctionCompletedEventArgs)\r\n");
				sb.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
				sb.Append("\t\t\tEnd Sub\r\n");

				if(silverlightAsyncCallbackObjectParameters.Count > 0)
				{
					sb.AppendFormat("\r\n\t\t\tFriend Sub New(ByVal e As ExecuteFunctionCompletedEventArgs, {1})\r\n", methodName, string.Join(", ", silverlightAsyncCallbackObjectParameters.ToArray()));
					sb.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
					sb.AppendFormat("\t\t\t\t{0}\r\n", string.Join("\r\n\t\t\t\t", silverlightAsyncCallbackObjectPropertyAssignments.ToArray()));
					sb.Append("\t\t\tEnd Sub\r\n");
				}

				sb.Append("\t\tEnd Class\r\n");
			}



			// Class emission follows the same order and CanGenerateClass gates as in ToCSharp. It
			// calls the VB writers and passes false to the recursive writer so nested classes are
			// also written in VB.
			if(outputObject != null && outputObject is ImportDefinition)
			{
				ImportDefinition id = (ImportDefinition)outputObject;

				if(id.DataType == "STRUCTURE")
				{
					if(DesignHelper.CanGenerateClass(returnType, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap))
					{
						System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

						WriteStructureVisualBasic(sb, returnType, id.StructureFields, classModifier, id.FixedLength, id.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						this.WriteStructureAndTableRecursive(projectType, false, sb, id.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
					}
				}
				else if(id.DataType == "ITAB")
				{
					if(DesignHelper.CanGenerateClass(returnType, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap))
					{
						string tableName = returnType;
						string structureName = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
						string structureCollection = structureName + "Collection";

						System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

						WriteTableVisualBasic(projectType, sb, id.Name, tableName, structureName, structureCollection, id.StructureFields, id.FixedLength, id.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						this.WriteStructureAndTableRecursive(projectType, false, sb, id.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
					}
				}
			}




			foreach(ImportDefinition id in this.Imports)
			{
				if(Convert.ToBoolean(id.Passed))
				{
					if(id.DataType == "STRUCTURE")
					{
						string structureName = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						// A type equal to returnType was already written by the return step and is
						// skipped here.
						if(returnType != structureName)
						{
							if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap))
							{
								System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

								WriteStructureVisualBasic(sb, structureName, id.StructureFields, classModifier, id.FixedLength, id.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, false, sb, id.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}
					else if(id.DataType == "ITAB")
					{
						string tableName = (string.IsNullOrEmpty(id.StructureName) ? id.Name : id.StructureName) + "Table";
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(returnType != tableName)
						{
							if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + id.ABAPStructureName, generatedObjectMap))
							{
								string structureName = string.IsNullOrEmpty(id.StructureName) ? id.Name + "Structure" : id.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + id.ABAPStructureName, generatedObjectMap);
								string structureCollection = structureName + "Collection";

								System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

								WriteTableVisualBasic(projectType, sb, id.Name, tableName, structureName, structureCollection, id.StructureFields, id.FixedLength, id.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, false, sb, id.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}
				}
			}



			// Passed exports get classes with no returnType comparison.
			foreach(ExportDefinition ed in this.Exports)
			{
				if(Convert.ToBoolean(ed.Passed))
				{
					if(ed.DataType == "STRUCTURE")
					{
						string structureName = string.IsNullOrEmpty(ed.StructureName) ? ed.Name + "Structure" : ed.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + ed.ABAPStructureName, generatedObjectMap))
						{
							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteStructureVisualBasic(sb, structureName, ed.StructureFields, classModifier, ed.FixedLength, ed.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, false, sb, ed.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
					else if(ed.DataType == "ITAB")
					{
						string tableName = (string.IsNullOrEmpty(ed.StructureName) ? ed.Name : ed.StructureName) + "Table";
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + ed.ABAPStructureName, generatedObjectMap))
						{
							string structureName = string.IsNullOrEmpty(ed.StructureName) ? ed.Name + "Structure" : ed.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + ed.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							string structureCollection = structureName + "Collection";

							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteTableVisualBasic(projectType, sb, ed.Name, tableName, structureName, structureCollection, ed.StructureFields, ed.FixedLength, ed.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, false, sb, ed.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
				}
			}


			// Passed changings get their classes by the same steps.
			foreach(ChangingDefinition cd in this.Changings)
			{
				if(Convert.ToBoolean(cd.Passed))
				{
					if(cd.DataType == "STRUCTURE")
					{
						string structureName = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap))
						{
							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteStructureVisualBasic(sb, structureName, cd.StructureFields, classModifier, cd.FixedLength, cd.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, false, sb, cd.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
					else if(cd.DataType == "ITAB")
					{
						string tableName = (string.IsNullOrEmpty(cd.StructureName) ? cd.Name : cd.StructureName) + "Table";
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + cd.ABAPStructureName, generatedObjectMap))
						{
							string structureName = string.IsNullOrEmpty(cd.StructureName) ? cd.Name + "Structure" : cd.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + cd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							string structureCollection = structureName + "Collection";

							System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

							WriteTableVisualBasic(projectType, sb, cd.Name, tableName, structureName, structureCollection, cd.StructureFields, cd.FixedLength, cd.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, false, sb, cd.StructureFields, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
				}
			}



			// Tables count when they are returned or passed; WriteTableVisualBasic writes the
			// table, its row structure when allowed, and its collection.
			foreach(FTableDefinition td in this.Tables)
			{
				if(Convert.ToBoolean(td.Returned) || Convert.ToBoolean(td.Passed))
				{
					string tableName = string.IsNullOrEmpty(td.TableName) ? td.Name + "Table" : td.TableName;
					tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + td.ABAPStructureName, generatedObjectMap))
					{
						string structureName = string.IsNullOrEmpty(td.StructureName) ? td.Name + "Structure" : td.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + td.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						string structureCollection = structureName + "Collection";

						System.Text.StringBuilder sb = (createObjectsOutsideOfContextClass ? outsideOfContextClassCode : sbc);

						WriteTableVisualBasic(projectType, sb, td.Name, tableName, structureName, structureCollection, td.StructureFields, td.FixedLength, td.ABAPStructureName, classModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
					}
				}
			}




			// Only sbc is returned; code routed to outsideOfContextClassCode stays in that
			// builder.
			return sbc.ToString();
		}


		/// <summary>
		/// Writes code fragment for a VisualBasic structure.
		/// </summary>
		/// <param name="sbc">Code fragment of the structure.</param>
		/// <param name="structureName">Name of the structure.</param>
		/// <param name="structureFields">Fields of the structure.</param>
		/// <param name="modifier">Access modifier for the structure.</param>
		/// <param name="fixedLength">Fixed length columns or not.</param>
		/// <param name="abapStructureName">Name of the ABAP structure.</param>
		/// <param name="reuseClasses">Indicates if existing classes should be reused.</param>
		/// <param name="generatedObjectMap">Names for all reflected RFC structures and tables.</param>
		/// <param name="temporaryUsedObjectMap">Temporary object map for specific action.</param>
		private void WriteStructureVisualBasic(System.Text.StringBuilder sbc, 
			string structureName, 
			List<StructureFieldDefinition> structureFields, 
			string modifier,
			string fixedLength,
			string abapStructureName,
			bool reuseClasses,
			Dictionary<string, string> generatedObjectMap,
			Dictionary<string, string> temporaryUsedObjectMap)
		{
			// VB counterpart of WriteStructureCSharp, with the same two passes over the fields.
			// The wrapped structure is exposed as Struct, so generated VB code elsewhere refers to
			// .Struct where the C# output uses .Structure.
			sbc.AppendLine();
			sbc.AppendLine("\t\t<Serializable> _");
			sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n\r\n", modifier, structureName);
			sbc.Append("\t\t\tPrivate _structure As ERPStructure\r\n\r\n");

			sbc.Append("\t\t\t<Browsable(False)> _\r\n");
			sbc.Append("\t\t\tPublic ReadOnly Property Struct() As ERPStructure\r\n");
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.Append("\t\t\t\t\tReturn _structure\r\n");
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");



			foreach(StructureFieldDefinition sfd in structureFields)
			{
				if(Convert.ToBoolean(sfd.Skip))
					continue;

				if(sfd.DataType == "STRUCTURE")
				{
					string structTypeName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
					structTypeName = DesignHelper.GetReuseClass(structTypeName, reuseClasses, "S|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					// A nested field gets a backing Dim field and a read-only property that builds
					// the wrapper on first read from the value inside _structure.
					sbc.AppendFormat("\t\t\tDim _{0} As {1}\r\n\r\n", propertyName, structTypeName);
					sbc.AppendFormat("\t\t\tPublic ReadOnly Property {0}() As {1}\r\n", propertyName, structTypeName);
					sbc.Append("\t\t\t\tGet\r\n");
					sbc.AppendFormat("\t\t\t\t\tIf _{0} Is Nothing Then\r\n", propertyName);
					sbc.AppendFormat("\t\t\t\t\t\t_{0} = New {1}(DirectCast(_structure(\"{2}\"), ERPStructure))\r\n", propertyName, structTypeName, sfd.Name);
					sbc.Append("\t\t\t\t\tEnd If\r\n");
					sbc.AppendFormat("\t\t\t\t\tReturn _{0}\r\n", propertyName);
					sbc.Append("\t\t\t\tEnd Get\r\n");
					sbc.Append("\t\t\tEnd Property\r\n\r\n");
				}
				else if(sfd.DataType == "ITAB")
				{
					string tableTypeName = (string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name : sfd.StructureName) + "Table";
					tableTypeName = DesignHelper.GetReuseClass(tableTypeName, reuseClasses, "T|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					sbc.AppendFormat("\t\t\tDim _{0} As {1}\r\n\r\n", propertyName, tableTypeName);
					sbc.AppendFormat("\t\t\tPublic ReadOnly Property {0}() As {1}\r\n", propertyName, tableTypeName);
					sbc.Append("\t\t\t\tGet\r\n");
					sbc.AppendFormat("\t\t\t\t\tIf _{0} Is Nothing Then\r\n", propertyName);
					sbc.AppendFormat("\t\t\t\t\t\t_{0} = New {1}(DirectCast(_structure(\"{2}\"), ERPTable))\r\n", propertyName, tableTypeName, sfd.Name);
					sbc.Append("\t\t\t\t\tEnd If\r\n");
					sbc.AppendFormat("\t\t\t\t\tReturn _{0}\r\n", propertyName);
					sbc.Append("\t\t\t\tEnd Get\r\n");
					sbc.Append("\t\t\tEnd Property\r\n\r\n");
				}
				else
				{
					// Scalar properties index _structure by the ABAP Name and read through
					// DirectCast to the mapped VB type.
					sbc.AppendFormat("\t\t\tPublic Property {0}() As {1}\r\n", string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property, DesignHelper.GetTypeNameVisualBasic(sfd.DataType));
					sbc.Append("\t\t\t\tGet\r\n");
					sbc.AppendFormat("\t\t\t\t\tReturn DirectCast(_structure(\"{0}\"), {1})\r\n", sfd.Name, DesignHelper.GetTypeNameVisualBasic(sfd.DataType));
					sbc.Append("\t\t\t\tEnd Get\r\n");
					sbc.Append("\t\t\t\tSet\r\n");
					sbc.AppendFormat("\t\t\t\t\t_structure(\"{0}\") = value\r\n", sfd.Name);
					sbc.Append("\t\t\t\tEnd Set\r\n");
					sbc.Append("\t\t\tEnd Property\r\n\r\n");
				}
			}




			sbc.Append("\t\t\tPublic Sub New()\r\n");
			sbc.Append("\t\t\t\tDim collection As ERPTableColumnCollection = New ERPTableColumnCollection()\r\n");

			// fixedLength is inserted verbatim, so it must already be a valid VB expression.
			if(!string.IsNullOrEmpty(fixedLength))
				sbc.AppendFormat("\t\t\t\tcollection.FixedLength = {0}\r\n", fixedLength);

			if(!string.IsNullOrEmpty(abapStructureName))
				sbc.AppendFormat("\t\t\t\tcollection.ABAPStructureName = \"{0}\"\r\n", abapStructureName);

			sbc.Append("\t\t\t\tDim c As ERPTableColumn = Nothing\r\n");



			int offset;

			foreach(StructureFieldDefinition sfd in structureFields)
			{
				// The offset rule is the same as in the C# writers: missing, non-numeric or
				// negative values become 0.
				if(!Int32.TryParse(sfd.Offset, out offset) || offset < 0)
					offset = 0;

				if(sfd.DataType == "STRUCTURE")
				{
					string structTypeName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
					structTypeName = DesignHelper.GetReuseClass(structTypeName, reuseClasses, "S|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					// As in the C# writer, a skipped field has no backing field, so Dim ... As New
					// declares a local only to supply the nested column layout. Otherwise, the
					// existing field is assigned.
					sbc.AppendFormat(Convert.ToBoolean(sfd.Skip) ? "\t\t\t\tDim _{0} As New {1}()\r\n" : "\t\t\t\t_{0} = New {1}()\r\n", propertyName, structTypeName);
					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n", sfd.Name, sfd.Length, sfd.Decimals, sfd.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Struct.Columns\r\n", propertyName);
					sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
				}
				else if(sfd.DataType == "ITAB")
				{
					string tableTypeName = (string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name : sfd.StructureName) + "Table";
					tableTypeName = DesignHelper.GetReuseClass(tableTypeName, reuseClasses, "T|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					sbc.AppendFormat(Convert.ToBoolean(sfd.Skip) ? "\t\t\t\tDim _{0} As New {1}()\r\n" : "\t\t\t\t_{0} = New {1}()\r\n", propertyName, tableTypeName);
					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, ERPType.ITAB)\r\n", sfd.Name, sfd.Length);
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Table.Columns\r\n", propertyName);
					sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
				}
				else
				{
					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n", sfd.Name, sfd.Length, sfd.Decimals, sfd.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
				}
			}

			// _structure is built after all columns exist. The nested wrappers are then stored
			// into it for non-skipped fields.
			sbc.Append("\r\n\t\t\t\t_structure = New ERPStructure(collection)\r\n\r\n");

			foreach(StructureFieldDefinition sfd in structureFields)
			{
				if(Convert.ToBoolean(sfd.Skip))
					continue;

				string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

				if(sfd.DataType == "STRUCTURE")
					sbc.AppendFormat("\t\t\t\t_structure(\"{0}\") = _{1}.Struct\r\n", sfd.Name, propertyName);
				else if(sfd.DataType == "ITAB")
					sbc.AppendFormat("\t\t\t\t_structure(\"{0}\") = _{1}.Table\r\n", sfd.Name, propertyName);
			}

			sbc.Append("\t\t\tEnd Sub\r\n\r\n");




			// Wraps an existing structure without touching its columns; nested wrappers are built
			// lazily by the getters.
			sbc.Append("\t\t\tPublic Sub New(ByVal struct As ERPStructure)\r\n");
			sbc.Append("\t\t\t\t_structure = struct\r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			sbc.Append("\t\tEnd Class\r\n");
		}

		/// <summary>
		/// Writes code fragment for a VisualBasic table.
		/// </summary>
		/// <param name="projectType">Type of the project (i.e. WindowsForms or Silverlight).</param>
		/// <param name="sbc">Code fragment of the table.</param>
		/// <param name="name">Name of the RFC table.</param>
		/// <param name="tableName">Type name of the table.</param>
		/// <param name="structureName">Type name of the coresponding structure.</param>
		/// <param name="structureCollection">Type name of the coresponding collection.</param>
		/// <param name="structureFields">Fields of the structure.</param>
		/// <param name="fixedLength">Fixed length columns or not.</param>
		/// <param name="abapStructureName">Name of the ABAP structure.</param>
		/// <param name="modifier">Access modifier for the table.</param>
		/// <param name="reuseClasses">Indicates if existing classes should be reused.</param>
		/// <param name="generatedObjectMap">Names for all reflected RFC structures and tables.</param>
		/// <param name="temporaryUsedObjectMap">Temporary object map for specific action.</param>
		private void WriteTableVisualBasic(ProjectType projectType, 
			System.Text.StringBuilder sbc, 
			string name, 
			string tableName, 
			string structureName,
			string structureCollection,
			List<StructureFieldDefinition> structureFields, 
			string fixedLength,
			string abapStructureName,
			string modifier,
			bool reuseClasses,
			Dictionary<string, string> generatedObjectMap,
			Dictionary<string, string> temporaryUsedObjectMap)
		{
			// Writes the same three classes as WriteTableCSharp. Unlike the C# table, Rows is
			// cached in _rows, so every enumeration shares one collection. Its GetEnumerator
			// resets the cursor to -1 before returning itself, which lets repeated For Each loops
			// start from the first row.
			sbc.AppendLine();
			
			
			if(projectType != ProjectType.Silverlight)
			{
				sbc.AppendLine("\t\t<Serializable> _");
				sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n", modifier, tableName);
				sbc.AppendFormat("\t\t\tImplements IEnumerable(Of {0}), IListSource\r\n\r\n", structureName);
			}
			else
			{
				sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n", modifier, tableName);
				sbc.AppendFormat("\t\t\tImplements IEnumerable(Of {0})\r\n\r\n", structureName);
			}

			sbc.Append("\t\t\tDim _table As ERPTable\r\n");
			sbc.AppendFormat("\t\t\tDim _rows As {0}\r\n\r\n", structureCollection);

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

			sbc.AppendFormat("\t\t\tPublic ReadOnly Property Rows() As {0}\r\n", structureCollection);
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.Append("\t\t\t\t\tIf _rows Is Nothing Then\r\n");
			sbc.AppendFormat("\t\t\t\t\t\t_rows = New {0}(_table.Rows)\r\n", structureCollection);
			sbc.Append("\t\t\t\t\tEnd If\r\n");
			sbc.Append("\t\t\t\t\tReturn _rows\r\n");
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");

			sbc.AppendFormat("\t\t\tDefault Public ReadOnly Property Item(ByVal index As Integer) As {0}\r\n", structureName);
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.AppendFormat("\t\t\t\t\tReturn New {0}(DirectCast(_table(index), ERPStructure))\r\n", structureName);
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");

			sbc.Append("\t\t\tPublic Sub New()\r\n");
			// The ERPTable is named after the RFC name. Columns are added for every field, with
			// offsets defaulting to 0 as in the other writers.
			sbc.AppendFormat("\t\t\t\t_table = New ERPTable(\"{0}\")\r\n", name);
			sbc.Append("\t\t\t\tDim c As ERPTableColumn = Nothing\r\n");

			int offset;

			foreach(StructureFieldDefinition sfd in structureFields)
			{
				if(!Int32.TryParse(sfd.Offset, out offset) || offset < 0)
					offset = 0;

				if(sfd.DataType == "STRUCTURE")
				{
					string structTypeName = string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name + "Structure" : sfd.StructureName;
					structTypeName = DesignHelper.GetReuseClass(structTypeName, reuseClasses, "S|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string propertyName = string.IsNullOrEmpty(sfd.Property) ? sfd.Name : sfd.Property;

					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n", sfd.Name, sfd.Length, sfd.Decimals, sfd.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					// A temporary instance of the nested type supplies its column layout, so that
					// class must also be present.
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = New {0}().Struct.Columns\r\n", structTypeName);
					sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");
				}
				else if(sfd.DataType == "ITAB")
				{
					string tableTypeName = (string.IsNullOrEmpty(sfd.StructureName) ? sfd.Name : sfd.StructureName) + "Table";
					tableTypeName = DesignHelper.GetReuseClass(tableTypeName, reuseClasses, "T|" + sfd.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB)\r\n", sfd.Name, sfd.Length);
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Table.Columns\r\n", tableTypeName);
					sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");
				}
				else
				{
					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n", sfd.Name, sfd.Length, sfd.Decimals, sfd.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");
				}
			}

			if(!string.IsNullOrEmpty(fixedLength))
				sbc.AppendFormat("\t\t\t\t_table.Columns.FixedLength = {0}\r\n", fixedLength);

			if(!string.IsNullOrEmpty(abapStructureName))
				sbc.AppendFormat("\t\t\t\t_table.Columns.ABAPStructureName =  \"{0}\"\r\n", abapStructureName);

			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			sbc.Append("\t\t\tPublic Sub New(ByVal table As ERPTable)\r\n");
			sbc.Append("\t\t\t\t_table = table \r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			sbc.AppendFormat("\t\t\tPublic Function AddRow() As {0}\r\n", structureName);
			sbc.AppendFormat("\t\t\t\tReturn New {0}(_table.AddRow())\r\n", structureName);
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			// Add copies each column value from item into a new row from AddRow. A Nothing item
			// throws ArgumentNullException.
			sbc.AppendFormat("\t\t\tPublic Sub Add(ByVal item As {0})\r\n\r\n", structureName);
			sbc.Append("\t\t\t\tIf item Is Nothing Then\r\n");
			sbc.Append("\t\t\t\t\tThrow New ArgumentNullException(\"item\")\r\n");
			sbc.Append("\t\t\t\tEnd If\r\n\r\n");
			sbc.AppendFormat("\t\t\t\tDim row As {0} = AddRow()\r\n\r\n", structureName);
			sbc.Append("\t\t\t\tFor Each column As ERPTableColumn In row.Struct.Columns\r\n");
			sbc.Append("\t\t\t\t\trow.Struct(column.Name) = item.Struct(column.Name)\r\n");
			sbc.Append("\t\t\t\tNext\r\n\r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			// Both enumerators come from the cached Rows collection, whose GetEnumerator resets
			// the cursor first.
			sbc.AppendFormat("\t\t\tFunction GetEnumerator() As IEnumerator(Of {0}) Implements IEnumerable(Of {0}).GetEnumerator\r\n", structureName);
			sbc.Append("\t\t\t\tReturn Rows.GetEnumerator()\r\n");
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			sbc.Append("\t\t\tFunction GetEnumerator2() As IEnumerator Implements IEnumerable.GetEnumerator\r\n");
			sbc.Append("\t\t\t\tReturn Rows.GetEnumerator()\r\n");
			sbc.Append("\t\t\tEnd Function\r\n");

			if(projectType != ProjectType.Silverlight)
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

			if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + abapStructureName, generatedObjectMap))
				WriteStructureVisualBasic(sbc, structureName, structureFields, modifier, fixedLength, abapStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);

			sbc.AppendLine();

			if(projectType != ProjectType.Silverlight)
			{
				sbc.AppendLine("\t\t<Serializable> _");
				sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n", modifier, structureCollection);
				sbc.AppendFormat("\t\t\tImplements IEnumerator(Of {0}), IEnumerable(Of {0}), IListSource\r\n\r\n", structureName);
			}
			else
			{
				sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n", modifier, structureCollection);
				sbc.AppendFormat("\t\t\tImplements IEnumerator(Of {0}), IEnumerable(Of {0})\r\n\r\n", structureName);
			}

			sbc.Append("\t\t\tDim _collection As ERPStructureCollection\r\n");
			sbc.Append("\t\t\tDim _position As Integer\r\n\r\n");

			// Current reads the row at the cursor through the default Item property, wrapping it
			// anew on each read.
			sbc.AppendFormat("\t\t\tPublic ReadOnly Property Current() As {0} Implements IEnumerator(Of {0}).Current\r\n", structureName);
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.Append("\t\t\t\t\tReturn Me(_position)\r\n");
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");

			sbc.Append("\t\t\tPublic ReadOnly Property Current2() As Object Implements IEnumerator.Current\r\n");
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.Append("\t\t\t\t\tThrow New NotSupportedException()\r\n");
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");

			sbc.AppendFormat("\t\t\tDefault Public ReadOnly Property Item(ByVal index As Integer) As {0}\r\n", structureName);
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.AppendFormat("\t\t\t\t\tReturn New {0}(_collection(index))\r\n", structureName);
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");

			sbc.Append("\t\t\tPublic Sub New (ByVal collection As ERPStructureCollection)\r\n");
			sbc.Append("\t\t\t\t_collection = collection\r\n");
			sbc.Append("\t\t\t\t_position = -1\r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			sbc.AppendFormat("\t\t\tPublic Function GetEnumerator() As IEnumerator(Of {0}) Implements IEnumerable(Of {0}).GetEnumerator\r\n", structureName);
			sbc.Append("\t\t\t\t_position = -1\r\n");
			sbc.Append("\t\t\t\tReturn Me\r\n");
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			sbc.Append("\t\t\tPublic Function GetEnumerator2() As IEnumerator Implements IEnumerable.GetEnumerator\r\n");
			sbc.Append("\t\t\t\t\tThrow New NotSupportedException()\r\n");
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			// MoveNext increments and then compares, so with Count 3 it returns true for 0, 1 and
			// 2 and false at 3.
			sbc.Append("\t\t\tPublic Function MoveNext() As Boolean Implements IEnumerator.MoveNext\r\n");
			sbc.Append("\t\t\t\t_position += 1\r\n");
			sbc.Append("\t\t\t\tReturn _position < _collection.Count\r\n");
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			sbc.Append("\t\t\tPublic Sub Reset() Implements IEnumerator.Reset\r\n");
			sbc.Append("\t\t\t\t_position = -1\r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			sbc.Append("\t\t\tPublic Sub Dispose() Implements IDisposable.Dispose\r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			sbc.AppendFormat("\t\t\tPublic Function Add() As {0}\r\n", structureName);
			sbc.AppendFormat("\t\t\t\tReturn New {0}(_collection.Add())\r\n", structureName);
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			if(projectType != ProjectType.Silverlight)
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




		/// <summary>
		/// Converts the function definition to it's XML representation.
		/// </summary>
		/// <param name="writer">XmlTextWriter.</param>
		public void ToXml(XmlTextWriter writer)
		{
			// Writes one function element with five attributes and four child groups in a fixed
			// order: imports, exports, changings, tables. Each parameter definition writes its own
			// element. Create reads the same element names back, so a name changed on one side
			// breaks the round trip. Only Description also passes through DesignHelper.EncodeXml,
			// in addition to the writer's own attribute escaping.
			writer.WriteStartElement("function");
			writer.WriteAttributeString("name", this.Name);
			writer.WriteAttributeString("methodName", this.MethodName);
			writer.WriteAttributeString("accessModifier", this.AccessModifier);
			writer.WriteAttributeString("description", DesignHelper.EncodeXml(this.Description));
			writer.WriteAttributeString("erpFunctionXml", this.ERPFunctionXml);



			// Each group element is written even when its list is empty, giving for example an
			// empty imports element.
			writer.WriteStartElement("imports");

			foreach(ImportDefinition id in this.Imports)
				id.ToXml(writer);

			writer.WriteEndElement();



			writer.WriteStartElement("exports");

			foreach(ExportDefinition ed in this.Exports)
				ed.ToXml(writer);

			writer.WriteEndElement();



			writer.WriteStartElement("changings");

			foreach(ChangingDefinition cd in this.Changings)
				cd.ToXml(writer);

			writer.WriteEndElement();



			writer.WriteStartElement("tables");

			foreach(FTableDefinition td in this.Tables)
				td.ToXml(writer);

			writer.WriteEndElement();



			// Closes the function element opened at the start; the caller keeps control of the
			// writer.
			writer.WriteEndElement();
		}


		/// <summary>
		/// Converts the function definition to it's XML representation.
		/// </summary>
		/// <returns>XML representation of type definition.</returns>
		public string ToXml()
		{
			// Returns the indented XML text of this definition. No XML declaration is written,
			// because WriteStartDocument is never called.
			System.IO.StringWriter sw = new System.IO.StringWriter();
			XmlTextWriter xw = new XmlTextWriter(sw);

			xw.Formatting = Formatting.Indented;
			
			this.ToXml(xw);

			return sw.ToString();
		}


		/// <summary>
		/// Creates a new FunctionDefinition from contents of an XML node.
		/// </summary>
		/// <param name="xml">XML.</param>
		/// <returns>New FunctionDefinition.</returns>
		public static FunctionDefinition Create(string xml)
		{
			// Parses a string holding one function element, as produced by ToXml. Setting
			// XmlResolver to null stops LoadXml from resolving external resources the text refers
			// to. Malformed XML makes LoadXml throw XmlException.
			XmlDocument xd = new XmlDocument();
			xd.XmlResolver = null;
			xd.LoadXml(xml);
			XmlNode xn = xd.DocumentElement;



			// Missing attributes get defaults: accessModifier becomes public, description becomes
			// empty, and erpFunctionXml becomes null. name and methodName use whatever the
			// two-argument GetXmlAttributeValue returns when the attribute is absent.
			FunctionDefinition f = new FunctionDefinition(DesignHelper.GetXmlAttributeValue(xn, "name"), 
				DesignHelper.GetXmlAttributeValue(xn, "methodName"),
				DesignHelper.GetXmlAttributeValue(xn, "accessModifier", "public"),
				DesignHelper.GetXmlAttributeValue(xn, "description", string.Empty));

			f.ERPFunctionXml = DesignHelper.GetXmlAttributeValue(xn, "erpFunctionXml", null);




			// Children are read by relative paths, so a missing group yields an empty list, and
			// each list keeps document order, which is the order the generators later use for
			// parameters.
			foreach(XmlNode xn2 in xn.SelectNodes("imports/import"))
				f.Imports.Add(ImportDefinition.Create(xn2));

			foreach(XmlNode xn2 in xn.SelectNodes("exports/export"))
				f.Exports.Add(ExportDefinition.Create(xn2));

			foreach(XmlNode xn2 in xn.SelectNodes("changings/changing"))
				f.Changings.Add(ChangingDefinition.Create(xn2));

			foreach(XmlNode xn2 in xn.SelectNodes("tables/table"))
				f.Tables.Add(FTableDefinition.Create(xn2));




			return f;
		}
	}
}
