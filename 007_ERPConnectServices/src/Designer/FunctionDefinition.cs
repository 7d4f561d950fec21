/*
 * Holds the designer's definition of one remote function, with its import, export, changing and
 * table parameters, and turns it into client source code. ToCSharp and ToVisualBasic first build
 * one wrapper method. For Silverlight that becomes an Async method, a Completed event and an
 * event-args class. They then write the structure, table and collection classes the parameters
 * need, consulting DesignHelper for reusable class names and for whether each class may be
 * written. GetUsedABAPStructureNames and GetUsedObjectNames list the names this function involves.
 * ToXml and Create write and read the definition as a function element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// All state lives in public fields that the designer edits directly. The generators and ToXml
	/// read these fields but never assign them, so one instance can be rendered to C#, Visual Basic
	/// and XML in any order. Each parameter list is walked several times per generator call, and
	/// the walks rely on the lists keeping the same order between them.
	/// </summary>
	public class FunctionDefinition
	{
		/// <summary>
		/// ABAP name of the remote function. It is emitted as the string passed to
		/// GetFromMetadataCacheOrCreateFunction, Client.CreateFunction or
		/// Client.CreateFunctionAsync. It also stands in for the method name wherever MethodName is
		/// empty.
		/// </summary>
		public string Name;
		/// <summary>
		/// Name of the generated method. In Silverlight output it is also the stem of the Async
		/// method, the Completed event and the CompletedEventArgs class: MethodName GetOrders
		/// yields GetOrdersAsync, GetOrdersCompleted and GetOrdersCompletedEventArgs. When it is
		/// empty, Name takes its place everywhere.
		/// </summary>
		public string MethodName;
		/// <summary>
		/// Written lowercased into C# method signatures and mapped through
		/// DesignHelper.GetAccessModifierVisualBasic for Visual Basic. Helper classes use a
		/// separate modifier that DesignHelper derives from this value and the
		/// outside-of-context-class flag. Create defaults it to public when the attribute is
		/// absent.
		/// </summary>
		public string AccessModifier;
		/// <summary>
		/// Text of the XML documentation comment written above the generated method. ToXml passes
		/// it through DesignHelper.EncodeXml before storing it in the description attribute.
		/// </summary>
		public string Description;
		/// <summary>
		/// Kept as an opaque string. ToXml writes it as the erpFunctionXml attribute and Create
		/// reads it back, leaving it null when the attribute is missing. No generator in this class
		/// reads it.
		/// </summary>
		public string ERPFunctionXml;
		/// <summary>
		/// Values read back from the function after it runs. A Passed import is surfaced to the
		/// caller, through an out parameter or an event-args property. The first import flagged
		/// Returned becomes the method's return value, unless a table flagged Returned takes its
		/// place.
		/// </summary>
		public List<ImportDefinition> Imports = new List<ImportDefinition>();
		/// <summary>
		/// Values sent to the function before it runs. Passed exports become caller parameters. The
		/// others are sent only when they carry a fixed Value, which is emitted as a quoted string
		/// literal.
		/// </summary>
		public List<ExportDefinition> Exports = new List<ExportDefinition>();
		/// <summary>
		/// Values sent to the function and read back afterwards. In the synchronous wrapper they
		/// are ref or ByRef parameters. In Silverlight output they are both Async-method arguments
		/// and properties on the event args.
		/// </summary>
		public List<ChangingDefinition> Changings = new List<ChangingDefinition>();
		/// <summary>
		/// Table parameters. Unlike the other kinds they have their own TableName override next to
		/// StructureName. A Passed table is sent before execution and rewrapped after it; a
		/// Returned one can become the return value.
		/// </summary>
		public List<FTableDefinition> Tables = new List<FTableDefinition>();

		/// <summary>
		/// Leaves every string field null and the four lists empty, for callers that fill the
		/// fields one at a time.
		/// </summary>
		public FunctionDefinition()
		{
		}

		/// <summary>
		/// Create calls this constructor with the attribute values it reads from XML; the parameter
		/// lists are filled afterwards.
		/// </summary>
		public FunctionDefinition(string name, string methodName, string accessModifier, string description)
		{
			this.Name = name;
			this.MethodName = methodName;
			this.AccessModifier = accessModifier;
			this.Description = description;
		}

		/// <summary>
		/// Collects the Name of every import, export and changing parameter whose DataType is
		/// STRUCTURE or ITAB, plus the names of structure-typed fields nested in them at any depth,
		/// then the Name of every table parameter. It ignores the Passed, Returned and Skip flags
		/// and records ABAP parameter names rather than class names. For example, an import ADDR of
		/// type STRUCTURE that holds a STRUCTURE field STREET yields ADDR, STREET. Table parameters
		/// are listed whether or not they have nested fields.
		/// </summary>
		public List<string> GetUsedABAPStructureNames()
		{
			List<string> l = new List<string>();

			// Imports
			foreach(ImportDefinition i in this.Imports)
				if(i.DataType == "STRUCTURE" || i.DataType == "ITAB")
				{
					// This Contains check only guards names this method adds directly. The names
					// returned by the recursive call are appended as they come back.
					if(!l.Contains(i.Name))
						l.Add(i.Name);

					// Nested names come right after their parent, so the list follows a
					// depth-first order of the parameter tree.
					l.AddRange(GetUsedABAPStructureNamesRecursive(i.StructureFields));
				}

			// Exports
			foreach(ExportDefinition e in this.Exports)
				if(e.DataType == "STRUCTURE" || e.DataType == "ITAB")
				{

					if(!l.Contains(e.Name))
						l.Add(e.Name);

					l.AddRange(GetUsedABAPStructureNamesRecursive(e.StructureFields));
				}

			// Changings
			foreach(ChangingDefinition c in this.Changings)
				if(c.DataType == "STRUCTURE" || c.DataType == "ITAB")
				{
					if(!l.Contains(c.Name))
						l.Add(c.Name);

					l.AddRange(GetUsedABAPStructureNamesRecursive(c.StructureFields));
				}

			// Tables
			foreach(FTableDefinition t in this.Tables)
				if(!l.Contains(t.Name))
					l.Add(t.Name);

			return l;
		}

		/// <summary>
		/// Walks a field list depth first. It returns the Name of each STRUCTURE or ITAB field,
		/// each followed by the names found inside that field's own StructureFields. Scalar fields
		/// contribute nothing.
		/// </summary>
		public List<string> GetUsedABAPStructureNamesRecursive(List<StructureFieldDefinition> structureFields)
		{
			List<string> l = new List<string>();

			// A null field list yields an empty list, and that is what ends the recursion at leaf
			// fields whose StructureFields were never filled.
			if(structureFields != null)
				foreach(StructureFieldDefinition f in structureFields)
					if(f.DataType == "STRUCTURE" || f.DataType == "ITAB")
					{
						if(!l.Contains(f.Name))
							l.Add(f.Name);

						l.AddRange(GetUsedABAPStructureNamesRecursive(f.StructureFields));
					}

			return l;
		}

		/// <summary>
		/// Predicts the class names the generators would emit for this function. It starts with the
		/// message container name (MethodName, else Name), then adds names for each selected
		/// parameter. A structure parameter adds its structure class; a table-like parameter adds
		/// its Table class, its structure class and that structure's Collection class. It uses the
		/// default names only, without DesignHelper's reuse lookup.
		/// </summary>
		public List<string> GetUsedObjectNames()
		{
			// Reused for each single-name result below. The ITAB and table branches declare their
			// extra names locally.
			String name = String.Empty;
			List<string> l = new List<string>();

			// message container
			name = String.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

			// The list is still empty at this point, so the message container name always comes
			// first in the result.
			if(!l.Contains(name))
				l.Add(name);

			// Imports
			foreach(ImportDefinition i in this.Imports)
				if(Convert.ToBoolean(i.Returned) || Convert.ToBoolean(i.Passed))
				{
					// Imports count when either Passed or Returned, because a returned import also
					// needs its class as the method's return type. Other data types add nothing.
					if(i.DataType == "STRUCTURE")
					{
						// A STRUCTURE import uses StructureName as the class name when set.
						// Otherwise it appends Structure to the ABAP name, so an import ADDR
						// becomes ADDRStructure.
						name = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;

						if(!l.Contains(name))
							l.Add(name);

						l.AddRange(GetUsedObjectNamesRecursive(i.StructureFields));
					}
					else if(i.DataType == "ITAB")
					{
						// The Table class is named from StructureName when set, else from the ABAP
						// name. For example, ITAB import ITEMS without StructureName gives
						// ITEMSTable, and with StructureName Item it gives ItemTable.
						name = ( String.IsNullOrEmpty(i.StructureName) ? i.Name : i.StructureName ) + "Table";
						// Continuing the example, the row class is ITEMSStructure or Item, and the
						// collection class below is ITEMSStructureCollection or ItemCollection.
						string structureName = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
						string structureCollection = structureName + "Collection";

						if(!l.Contains(name))
							l.Add(name);

						if(!l.Contains(structureName))
							l.Add(structureName);

						if(!l.Contains(structureCollection))
							l.Add(structureCollection);

						l.AddRange(GetUsedObjectNamesRecursive(i.StructureFields));
					}
				}

			// Exports
			foreach(ExportDefinition e in this.Exports)
				if(Convert.ToBoolean(e.Passed))
				{
					// Exports are considered only when Passed. An export that is only sent as a
					// fixed Value needs no generated class.
					if(e.DataType == "STRUCTURE")
					{
						name = String.IsNullOrEmpty(e.StructureName) ? e.Name + "Structure" : e.StructureName;

						if(!l.Contains(name))
							l.Add(name);

						l.AddRange(GetUsedObjectNamesRecursive(e.StructureFields));
					}
					else if(e.DataType == "ITAB")
					{
						name = ( String.IsNullOrEmpty(e.StructureName) ? e.Name : e.StructureName ) + "Table";
						string structureName = String.IsNullOrEmpty(e.StructureName) ? e.Name + "Structure" : e.StructureName;
						string structureCollection = structureName + "Collection";

						if(!l.Contains(name))
							l.Add(name);

						if(!l.Contains(structureName))
							l.Add(structureName);

						if(!l.Contains(structureCollection))
							l.Add(structureCollection);

						l.AddRange(GetUsedObjectNamesRecursive(e.StructureFields));
					}
				}

			// Changings
			foreach(ChangingDefinition c in this.Changings)
				if(Convert.ToBoolean(c.Passed) && c.DataType == "STRUCTURE")
				{
					name = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;

					if(!l.Contains(name))
						l.Add(name);

					l.AddRange(GetUsedObjectNamesRecursive(c.StructureFields));
				}
				else if(c.DataType == "ITAB")
				{
					name = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
					string structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
					string structureCollection = structureName + "Collection";

					if(!l.Contains(name))
						l.Add(name);

					if(!l.Contains(structureName))
						l.Add(structureName);

					if(!l.Contains(structureCollection))
						l.Add(structureCollection);

					l.AddRange(GetUsedObjectNamesRecursive(c.StructureFields));
				}

			// Tables
			foreach(FTableDefinition t in this.Tables)
				if(Convert.ToBoolean(t.Returned) || Convert.ToBoolean(t.Passed))
				{
					// Table parameters name their table class from TableName and their row class
					// from StructureName, each independently. With both empty, a table ITEMS
					// yields ITEMSTable, ITEMSStructure and ITEMSStructureCollection.
					string tableName = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
					string structureName = String.IsNullOrEmpty(t.StructureName) ? t.Name + "Structure" : t.StructureName;
					string structureCollection = structureName + "Collection";

					if(!l.Contains(tableName))
						l.Add(tableName);

					if(!l.Contains(structureName))
						l.Add(structureName);

					if(!l.Contains(structureCollection))
						l.Add(structureCollection);
				}

			// Duplicates are filtered per name at each step, but names from the recursive helper
			// are appended without that filter.
			return l;
		}

		/// <summary>
		/// Applies the parameter naming rules to nested fields. Fields marked Skip are left out
		/// together with everything beneath them, the same subtrees WriteStructureAndTableRecursive
		/// passes over when writing classes.
		/// </summary>
		public List<string> GetUsedObjectNamesRecursive(List<StructureFieldDefinition> structureFields)
		{
			List<string> l = new List<string>();

			// A null list returns the empty list. This is the normal end of recursion for scalar
			// or childless fields.
			if(structureFields != null)
				foreach(StructureFieldDefinition c in structureFields)
					if(!Convert.ToBoolean(c.Skip))
						if(c.DataType == "STRUCTURE")
						{
							string name = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;

							if(!l.Contains(name))
								l.Add(name);

							l.AddRange(GetUsedObjectNamesRecursive(c.StructureFields));
						}
						else if(c.DataType == "ITAB")
						{
							string name = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
							string structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
							string structureCollection = structureName + "Collection";

							if(!l.Contains(name))
								l.Add(name);

							if(!l.Contains(structureName))
								l.Add(structureName);

							if(!l.Contains(structureCollection))
								l.Add(structureCollection);

							l.AddRange(GetUsedObjectNamesRecursive(c.StructureFields));
						}

			return l;
		}

		/// <summary>
		/// Generates the C# for one function in three phases. First it picks the return type; then
		/// it walks the parameter lists once to fill string fragments for the signature, the pre-
		/// and post-call statements and, for Silverlight, the event-args class. Finally it writes
		/// the method and the helper classes. The method text is returned, and helper classes are
		/// added to it or to outsideOfContextClassCode when createObjectsOutsideOfContextClass is
		/// set. generatedObjectMap comes from the caller, while temporaryUsedObjectMap is created
		/// fresh on each call.
		/// </summary>
		public string ToCSharp(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
		{
			// Modifier for the helper classes only. The method signature is written with
			// this.AccessModifier lowercased instead.
			String accessModifier = DesignHelper.GetAccessModifierForClassesCSharp(this.AccessModifier, createObjectsOutsideOfContextClass);

                // Defaults for a function with nothing Returned. The method stays void and
                // resultMode stays empty, and the checks against void later skip every
                // return-emitting branch.
                String returnType = "void";
                String resultMode = String.Empty;
                // For an import this holds its ABAP name, used to index function.Imports. For a
                // table it holds a variable name used in the Silverlight duplicate check.
                String resultValue = String.Empty;
                // Keeps the chosen definition so later code can read its DataType, Name and
                // Variable after casting it back.
                Object resultObject = null;

                // Collects the names this call registers through SetReuseClass. It is handed to
                // every later GetReuseClass call in this method, and its scope is this single
                // call.
                Dictionary<string, string> temporaryUsedObjectMap = new Dictionary<string, string>();

                // Searches imports for the return value. The first import flagged Returned is
                // used, and the break stops the search there. STRUCTURE and ITAB imports get class
                // names by the same defaults as GetUsedObjectNames; other types are mapped by
                // DesignHelper.GetTypeNameCSharp.
                foreach(ImportDefinition i in this.Imports)
                    if(Convert.ToBoolean(i.Returned))
                    {
                        if(i.DataType == "STRUCTURE")
                        {
                            returnType = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
                            // The default name goes to GetReuseClass with a key of S| plus the
                            // ABAP structure name, and the name that comes back is then registered
                            // with SetReuseClass. Table types repeat this with a T| key, so
                            // structure and table names for one ABAP structure are looked up
                            // separately.
                            returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(returnType, reuseClasses, "S|" + i.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else if(i.DataType == "ITAB")
                        {
                            returnType = ( String.IsNullOrEmpty(i.StructureName) ? i.Name : i.StructureName ) + "Table";
                            returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "T|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(returnType, reuseClasses, "T|" + i.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else
                            returnType = DesignHelper.GetTypeNameCSharp(i.DataType);

                        // IMPORT mode selects which return statement is emitted after execution.
                        // The import's ABAP name is what indexes function.Imports.
                        resultMode = "IMPORT";
                        resultValue = i.Name;
                        resultObject = i;

                        break;
                    }

                // This loop runs after the import loop, so the first table flagged Returned
                // replaces any returned import as the return type and result. Only one returned
                // value can exist per method.
                foreach(FTableDefinition t in this.Tables)
                    if(Convert.ToBoolean(t.Returned))
                    {
                        returnType = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
                        returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(returnType, reuseClasses, "T|" + t.ABAPStructureName, temporaryUsedObjectMap);

                        resultMode = "TABLE";
                        // Without a Variable, the result name is the lower-cased class name; for
                        // example, ITEMSTable gives itemstable.
                        resultValue = String.IsNullOrEmpty(t.Variable) ? returnType.ToLower() : t.Variable;
                        resultObject = t;

                        break;
                    }

                // Fragments gathered in parameter order and joined later: paramList becomes the
                // signature, setValues and changingValues the statements run before execution, and
                // returnList the out assignments after it. The five lists from structures onward
                // describe the Silverlight event-args class and its construction. Every add to
                // them sits in a Silverlight branch, so they stay empty in synchronous output.
                List<string> paramList = new List<string>();
                List<string> returnList = new List<string>();
                List<string> setValues = new List<string>();
                List<string> changingValues = new List<string>();
                List<string> structures = new List<string>();
                List<string> structureProperties = new List<string>();
                List<string> constructorParameters = new List<string>();
                List<string> resultValues = new List<string>();
                List<string> constructorParameterAssignments = new List<string>();

                // Passed imports become outputs: out parameters in synchronous code, event-args
                // members in Silverlight code.
                foreach(ImportDefinition i in this.Imports)
                    if(Convert.ToBoolean(i.Passed))
                    {
                        string typeParam;

                        if(i.DataType == "STRUCTURE")
                        {
                            typeParam = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "S|" + i.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else if(i.DataType == "ITAB")
                        {
                            typeParam = ( String.IsNullOrEmpty(i.StructureName) ? i.Name : i.StructureName ) + "Table";
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "T|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "T|" + i.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else
                            typeParam = DesignHelper.GetTypeNameCSharp(i.DataType);

                        // The caller-facing name is Variable when set, else the ABAP Name. The
                        // ABAP Name is still what indexes function.Imports in the generated code.
                        string param = String.IsNullOrEmpty(i.Variable) ? i.Name : i.Variable;

                        // In synchronous output a passed import is an out parameter, assigned
                        // after Execute. For STRUCTURE import ADDR the assignment is ADDR = new
                        // ADDRStructure((ERPStructure)function.Imports["ADDR"].ParamValue);
                        // scalars are cast straight from ParamValue.
                        if(projectType != ProjectType.Silverlight)
                        {
                            paramList.Add(String.Format("out {0} {1}", typeParam, param));

                            if(i.DataType == "STRUCTURE")
                                returnList.Add(String.Format("{0} = new {1}((ERPStructure)function.Imports[\"{2}\"].ParamValue);", param, typeParam, i.Name));
                            else if(i.DataType == "ITAB")
                                returnList.Add(String.Format("{0} = new {1}((ERPTable)function.Imports[\"{2}\"].ParamValue);", param, typeParam, i.Name));
                            else
                                returnList.Add(String.Format("{0} = ({1})function.Imports[\"{2}\"].ParamValue;", param, typeParam, i.Name));
                        }
                        else
                        {
                            // In Silverlight output a passed import is not a method parameter at
                            // all. It becomes a property with a protected setter, a constructor
                            // parameter with its assignment, and a resultValues expression read
                            // from e2.Function once the asynchronous execution completes. The name
                            // also goes into structures for the duplicate check on the returned
                            // value.
                            structures.Add(param);

                            structureProperties.Add(String.Format("public {0} {1} {{ get; protected set; }}", typeParam, param));

                            constructorParameters.Add(String.Format("{0} {1}", typeParam, param));

                            constructorParameterAssignments.Add(String.Format("this.{0} = {0};", param));

                            // The four Silverlight lists are appended together, once per value.
                            // This keeps each resultValues expression at the same position as its
                            // parameter in the generated constructor's parameter list.
                            if(i.DataType == "STRUCTURE")
                                resultValues.Add(String.Format("new {0}((ERPStructure)e2.Function.Imports[\"{1}\"].ParamValue)", typeParam, i.Name));
                            else if(i.DataType == "ITAB")
                                resultValues.Add(String.Format("new {0}((ERPTable)e2.Function.Imports[\"{1}\"].ParamValue)", typeParam, i.Name));
                            else
                                resultValues.Add(String.Format("({0})e2.Function.Imports[\"{1}\"].ParamValue", typeParam, i.Name));
                        }
                    }

                // Exports
                foreach(ExportDefinition e in this.Exports)
                    if(Convert.ToBoolean(e.Passed))
                    {
                        // Each passed export becomes a by-value parameter in both project types,
                        // so paramList gets it before the project-type branch.
                        string typeParam;

                        if(e.DataType == "STRUCTURE")
                        {
                            typeParam = String.IsNullOrEmpty(e.StructureName) ? e.Name + "Structure" : e.StructureName;
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "S|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "S|" + e.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else if (e.DataType == "ITAB")
                        {
                            typeParam = ( String.IsNullOrEmpty(e.StructureName) ? e.Name : e.StructureName ) + "Table";
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "T|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "T|" + e.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else
                            typeParam = DesignHelper.GetTypeNameCSharp(e.DataType);

                        string param = String.IsNullOrEmpty(e.Variable) ? e.Name : e.Variable;

                        // Export parameters carry no out or ref modifier, since the values only
                        // travel into the function.
                        paramList.Add(String.Format("{0} {1}", typeParam, param));

                        if(projectType != ProjectType.Silverlight)
                        {
                            // A structure argument is sent through its wrapper's Structure
                            // property. A table wrapper first has its ERPTable renamed to the ABAP
                            // parameter name and is then sent through Table. Entries carry no
                            // semicolon; the join at emission time adds one.
                            if(e.DataType == "STRUCTURE")
                                setValues.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}.Structure", e.Name, param));
                            else if(e.DataType == "ITAB")
                            {
                                setValues.Add(string.Format("{0}.Table.Name = \"{1}\"", param, e.Name));
                                setValues.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}.Table", e.Name, param));
                            }
                            else
                                setValues.Add(string.Format("function.Exports[\"{0}\"].ParamValue = {1}", e.Name, param));
                        }
                        else
                            if(e.DataType == "STRUCTURE")
                                setValues.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}.Structure", e.Name, param));
                            else if(e.DataType == "ITAB")
                            {
                                // The leading tab on Silverlight fragments adds one indent level,
                                // because these statements end up inside the CreateFunctionAsync
                                // lambda.
                                setValues.Add(string.Format("\t{0}.Table.Name = \"{1}\"", param, e.Name));
                                setValues.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}.Table", e.Name, param));
                            }
                            else
                                setValues.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = {1}", e.Name, param));
                    }
                    else if(!String.IsNullOrEmpty(e.Value))
                    {
                        // An export that is not Passed but has a Value is assigned that text as a
                        // quoted string literal. For example, export FLAG with Value X gives
                        // function.Exports["FLAG"].ParamValue = "X", and the text is inserted
                        // without escaping.
                        if(projectType != ProjectType.Silverlight)
                            setValues.Add(string.Format("function.Exports[\"{0}\"].ParamValue = \"{1}\"", e.Name, e.Value));
                        else
                            setValues.Add(string.Format("\te1.Function.Exports[\"{0}\"].ParamValue = \"{1}\"", e.Name, e.Value));
                    }

                // Changings
                foreach(ChangingDefinition c in this.Changings)
                    if(Convert.ToBoolean(c.Passed))
                    {

                        // Changings mirror imports for types and names but travel both ways, so
                        // they feed both the before-call and the after-call code.
                        string typeParam;

                        if(c.DataType == "STRUCTURE")
                        {
                            typeParam = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "S|" + c.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else if(c.DataType == "ITAB")
                        {
                            typeParam = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "T|" + c.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else
                            typeParam = DesignHelper.GetTypeNameCSharp(c.DataType);

                        string param = String.IsNullOrEmpty(c.Variable) ? c.Name : c.Variable;

                        if(projectType != ProjectType.Silverlight)
                        {
                            // Synchronous changings are ref parameters. changingValues sends them
                            // before Execute, and a separate loop further down reassigns them from
                            // function.Changings afterwards.
                            paramList.Add(String.Format("ref {0} {1}", typeParam, param));

                            if(c.DataType == "STRUCTURE")
                                changingValues.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}.Structure", c.Name, param));
                            else if(c.DataType == "ITAB")
                            {
                                changingValues.Add(string.Format("{0}.Table.Name = \"{1}\"", param, c.Name));
                                changingValues.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}.Table", c.Name, param));
                            }
                            else
                                changingValues.Add(string.Format("function.Changings[\"{0}\"].ParamValue = {1}", c.Name, param));
                        }
                        else
                        {
                            // In Silverlight output a passed changing is an Async-method argument
                            // and, via the same four lists as imports, an event-args property
                            // filled from e2.Function.Changings.
                            structures.Add(param);

                            structureProperties.Add(String.Format("public {0} {1} {{ get; protected set; }}", typeParam, param));

                            constructorParameters.Add(String.Format("{0} {1}", typeParam, param));

                            constructorParameterAssignments.Add(String.Format("this.{0} = {0};", param));

                            if(c.DataType == "STRUCTURE")
                            {
                                changingValues.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}.Structure", c.Name, param));
                                resultValues.Add(String.Format("new {0}((ERPStructure)e2.Function.Changings[\"{1}\"].ParamValue)", typeParam, c.Name));
                            }
                            else if(c.DataType == "ITAB")
                            {
                                changingValues.Add(string.Format("\t{0}.Table.Name = \"{1}\"", param, c.Name));
                                changingValues.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}.Table", c.Name, param));
                                resultValues.Add(String.Format("new {0}((ERPTable)e2.Function.Changings[\"{1}\"].ParamValue)", typeParam, c.Name));
                            }
                            else
                            {
                                changingValues.Add(string.Format("\te1.Function.Changings[\"{0}\"].ParamValue = {1}", c.Name, param));
                                resultValues.Add(String.Format("({0})e2.Function.Changings[\"{1}\"].ParamValue", typeParam, c.Name));
                            }
                        }
                    }

                // Tables
                foreach(FTableDefinition t in this.Tables)
                    if(Convert.ToBoolean(t.Passed))
                    {
                        // Table parameters use TableName, else Name plus Table, as the class, and
                        // register it under a T| key like the other table types.
                        string typeParam = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
                        typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(typeParam, reuseClasses, "T|" + t.ABAPStructureName, temporaryUsedObjectMap);
                        // Without a Variable the parameter is named after its class, as in ref
                        // ITEMSTable ITEMSTable. The code that writes the method body derives the
                        // same name again.
                        string param = String.IsNullOrEmpty(t.Variable) ? typeParam : t.Variable;

                        // Synchronous tables are ref, so the caller's variable is replaced by the
                        // rewrapped table after Execute. Silverlight passes them by value and
                        // reports the results through the event args.
                        if(projectType == ProjectType.Silverlight)
                            paramList.Add(String.Format("{0} {1}", typeParam, param));
                        else
                            paramList.Add(String.Format("ref {0} {1}", typeParam, param));
                    }

                // Holds the generated method and, unless classes go to the outside builder, the
                // helper classes appended after it.
                StringBuilder codeBuilder = new StringBuilder();

                if(projectType != ProjectType.Silverlight)
                {
					// Writes the XML doc comment first, then the signature using the return type
					// chosen above. The generated body calls EnsureClient before looking up the
					// function, in both branches.
					DesignHelper.WriteXmlCommentForCSharp(codeBuilder, this.Description, "\t\t");

					// The Name, not the method name, is the key passed to
					// GetFromMetadataCacheOrCreateFunction.
					codeBuilder.AppendFormat("\t\t{0} {1} {2}({3})\r\n", this.AccessModifier.ToLower(), returnType,
						String.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName, String.Join(", ", paramList.ToArray()))
						.Append("\t\t{\r\n")
						.Append("\t\t\tEnsureClient();\r\n\r\n")
						.AppendFormat("\t\t\tERPFunction function = GetFromMetadataCacheOrCreateFunction(\"{0}\");\r\n\r\n", this.Name);
                }
                else
                {
                    // In the Silverlight branch, the event, the Async method and the Completed
                    // handler calls below are all named after messageContainer.
                    String messageContainer = String.IsNullOrEmpty(this.MethodName)? this.Name : this.MethodName;
                    // Event handler

					codeBuilder.AppendFormat("\t\t{0} event EventHandler<{1}CompletedEventArgs> {1}Completed;\r\n\r\n"
						, this.AccessModifier.ToLower(), messageContainer);

					// The event declaration is written ahead of the doc comment, so the comment
					// documents the Async method rather than the event.
					DesignHelper.WriteXmlCommentForCSharp(codeBuilder, this.Description, "\t\t");

					// The generated Async method calls CreateFunctionAsync and does the rest of
					// its work inside the callback. On an error or cancellation it raises
					// Completed with args built from e1 and returns before any value is set. The
					// lambda and method stay open here and are closed near the end of this method.
					codeBuilder.AppendFormat("\t\t{0} void {1}Async({2})\r\n", this.AccessModifier.ToLower(), messageContainer, String.Join(", ", paramList.ToArray()))
						.Append("\t\t{\r\n")
						.Append("\t\t\tEnsureClient();\r\n\r\n")
						.AppendFormat("\t\t\tClient.CreateFunctionAsync(\"{0}\", (s1, e1) => {{\r\n\r\n", this.Name)
						.Append("\t\t\t\tif(e1.Error != null || e1.Cancelled)\r\n")
						.Append("\t\t\t\t{\r\n")
						.AppendFormat("\t\t\t\t\tif({0}Completed != null)\r\n", messageContainer)
						.AppendFormat("\t\t\t\t\t\t{0}Completed(this, new {0}CompletedEventArgs(e1));\r\n\r\n", messageContainer)
						.Append("\t\t\t\t\treturn;\r\n")
						.Append("\t\t\t\t}\r\n\r\n");
                }

				// Joining with a semicolon and line break, and closing with a semicolon, ends
				// every fragment with a semicolon. Two entries A and B become A; and B; on
				// separate lines, followed by a blank line.
				if(setValues.Count > 0)
					codeBuilder.AppendFormat("\t\t\t{0};\r\n\r\n", String.Join(";\r\n\t\t\t", setValues.ToArray()));

				// Changing assignments follow the export assignments, and both come before the
				// tables are attached.
				if(changingValues.Count > 0)
					codeBuilder.AppendFormat("\t\t\t{0};\r\n\r\n", String.Join(";\r\n\t\t\t", changingValues.ToArray()));

				// Passed tables are attached after exports and changings. Their class and variable
				// names are derived again exactly as they were for the signature, so the variable
				// named here matches the parameter.
				foreach(FTableDefinition t in this.Tables)
					if(Convert.ToBoolean(t.Passed))
					{
						string tableName = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
						DesignHelper.SetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, temporaryUsedObjectMap);
						String varName = String.IsNullOrEmpty(t.Variable) ? tableName : t.Variable;

                        // Before being attached, each table is renamed to its ABAP parameter name
                        // and then stored under that name in the function's Tables.
                        if(projectType != ProjectType.Silverlight)
                        {
    						codeBuilder.AppendFormat("\t\t\t{0}.Table.Name = \"{1}\";\r\n", varName, t.Name);
    						codeBuilder.AppendFormat("\t\t\tfunction.Tables[\"{0}\"] = {1}.Table;\r\n\r\n", t.Name, varName);
                        }
                        else
                        {
    						codeBuilder.AppendFormat("\t\t\t\t{0}.Table.Name = \"{1}\";\r\n", varName, t.Name);
    						codeBuilder.AppendFormat("\t\t\t\te1.Function.Tables[\"{0}\"] = {1}.Table;\r\n\r\n", t.Name, varName);

                            // In Silverlight output a passed table is also returned through the
                            // event args. It gets the same four list entries as imports and
                            // changings, named by its variable.
                            structures.Add(varName);

                            structureProperties.Add(String.Format("public {0} {1} {{ get; protected set; }}", tableName, varName));

                            constructorParameters.Add(String.Format("{0} {1}", tableName, varName));

                            constructorParameterAssignments.Add(String.Format("this.{0} = {0};", varName));

                            // Silverlight table results index e2.Function.Tables directly, with no
                            // cast through ParamValue.
                            resultValues.Add(String.Format("new {0}((ERPTable)e2.Function.Tables[\"{1}\"])", tableName, t.Name));
                        }
					}

                // The synchronous tail executes the function, then copies results back in a fixed
                // order: out imports, ref changings, ref tables, and finally the return statement.
                if(projectType != ProjectType.Silverlight)
                {
					// Execute runs only after every export, changing and table has been set.
					// Everything after it reads results.
					codeBuilder.Append("\t\t\tfunction.Execute();\r\n");

					if(returnList.Count > 0)
						codeBuilder.AppendFormat("\r\n\t\t\t{0};\r\n", String.Join(";\r\n\t\t\t", returnList.ToArray()));

					// The after-call reassignment of changings. It recomputes the class names,
					// because the typeParam values from the first pass were not kept.
					foreach(ChangingDefinition c in this.Changings)
						if(Convert.ToBoolean(c.Passed))
							if(c.DataType == "STRUCTURE")
							{
								String structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

								// STRUCTURE changings are rebuilt from
								// function.Changings[...].ToStructure(), while ITAB and scalar
								// changings go through ParamValue.
								codeBuilder.AppendFormat("\r\n\t\t\t{0} = new {1}(function.Changings[\"{2}\"].ToStructure());\r\n",
                                    String.IsNullOrEmpty(c.Variable) ? c.Name : c.Variable, structureName, c.Name);
							}
							else if(c.DataType == "ITAB")
							{
								String tableName = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
								tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

								codeBuilder.AppendFormat("\r\n\t\t\t{0} = new {1}((ERPTable)function.Changings[\"{2}\"].ParamValue);\r\n",
                                    String.IsNullOrEmpty(c.Variable) ? c.Name : c.Variable, tableName, c.Name);
							}
							else
								codeBuilder.AppendFormat("\r\n\t\t\t{0} = ({1})function.Changings[\"{2}\"].ParamValue;\r\n",
                                    String.IsNullOrEmpty(c.Variable) ? c.Name : c.Variable, DesignHelper.GetTypeNameCSharp(c.DataType), c.Name);

					// Each passed table variable is replaced by a new wrapper around
					// function.Tables[...], so ref arguments see the returned rows.
					foreach(FTableDefinition t in this.Tables)
						if(Convert.ToBoolean(t.Passed))
						{
							string tableName = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
							tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							DesignHelper.SetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, temporaryUsedObjectMap);
							String varName = String.IsNullOrEmpty(t.Variable) ? tableName : t.Variable;
							codeBuilder.AppendFormat("\r\n\t\t\t{0} = new {1}(function.Tables[\"{2}\"]);\r\n", varName, tableName, t.Name);
						}

					// A non-void method ends with one return statement chosen by resultMode and,
					// for imports, by DataType.
					if(returnType != "void")
					{
						switch(resultMode)
						{
							case "IMPORT":
								// The break inside each if leaves the switch, so exactly one
								// return is written per import kind, and the scalar cast is
								// reached only when neither structure type applies.
								if(((ImportDefinition)resultObject).DataType == "STRUCTURE")
								{
									codeBuilder.AppendFormat("\r\n\t\t\treturn new {0}((ERPStructure)function.Imports[\"{1}\"].ParamValue);",
										returnType, resultValue);
									break;
								}

							    if(((ImportDefinition)resultObject).DataType == "ITAB")
							    {
									codeBuilder.AppendFormat("\r\n\t\t\treturn new {0}((ERPTable)function.Imports[\"{1}\"].ParamValue);", returnType, resultValue);
									break;
							    }

								codeBuilder.AppendFormat("\r\n\t\t\treturn ({0})function.Imports[\"{1}\"].ParamValue;", returnType, resultValue);
								break;

							// The table's ABAP Name indexes function.Tables here; the variable
							// name held in resultValue is not used for this.
							case "TABLE":
								codeBuilder.AppendFormat("\r\n\t\t\treturn new {0}(function.Tables[\"{1}\"]);", returnType, ((FTableDefinition)resultObject).Name);
								break;
						}
					}
                }
                else
                {
                    // Eventually add result values
                    if(returnType != "void")
                    {
                        // A returned value already exposed as a Passed import property is not
                        // added a second time; adding it again would declare a duplicate property
                        // and constructor parameter. The check compares the import's variable name
                        // (its Variable, else its ABAP Name), or for tables the variable or
                        // lower-cased class name, against the variable names in structures.
                        if(!structures.Contains(resultMode == "IMPORT" && !String.IsNullOrEmpty(((ImportDefinition)resultObject).Variable) ? ((ImportDefinition)resultObject).Variable : resultValue))
                        {
                            // Name for the returned value's property and constructor parameter in
                            // the event args.
                            String param = String.Empty;

                            // resultMode decides both the property name source and the expression
                            // that reads the value from e2.Function.
                            switch(resultMode)
                            {
                                case "IMPORT":
                                    {
                                        ImportDefinition importDefinition = (ImportDefinition)resultObject;

                                        if(!String.IsNullOrEmpty(importDefinition.Variable))
                                            param = importDefinition.Variable;
                                        else
                                            param = importDefinition.Name;

                                        if(importDefinition.DataType == "STRUCTURE")
                                            resultValues.Add(string.Format("new {0}((ERPStructure)e2.Function.Imports[\"{1}\"].ParamValue)",
                                                returnType, importDefinition.Name));
                                        else if(importDefinition.DataType == "ITAB")
                                            resultValues.Add(string.Format("new {0}((ERPTable)e2.Function.Imports[\"{1}\"].ParamValue)",
                                                returnType, importDefinition.Name));
                                        else
                                            resultValues.Add(string.Format("({0})e2.Function.Imports[\"{1}\"].ParamValue", returnType, importDefinition.Name));
                                        break;
                                    }

                                case "TABLE":
                                    {
                                        FTableDefinition tableDefinition = (FTableDefinition)resultObject;

                                        // A returned table's property is named by its Variable, or
                                        // by its ABAP Name when Variable is empty.
                                        if(!String.IsNullOrEmpty(tableDefinition.Variable))
                                            param = tableDefinition.Variable;
                                        else
                                            param = tableDefinition.Name;

                                        resultValues.Add(string.Format("new {0}((ERPTable)e2.Function.Tables[\"{1}\"])", returnType, tableDefinition.Name));
                                        break;
                                    }
                            }

							// These three adds run for both result modes, after the resultValues
							// entry, so the returned value takes the last position in the
							// constructor call.
							structureProperties.Add(String.Format("public {0} {1} {{ get; protected set; }}", returnType, param));

							constructorParameters.Add(String.Format("{0} {1}", returnType, param));

							constructorParameterAssignments.Add(String.Format("this.{0} = {0};", param));
                        }
                    }

                    // Recomputed here because the earlier messageContainer was scoped to its own
                    // branch.
                    String messageContainer = String.IsNullOrEmpty(this.MethodName)? this.Name : this.MethodName;

                    // Inside the CreateFunctionAsync callback the generated code starts
                    // asynchronous execution. The inner callback returns early on error or
                    // cancellation; otherwise it builds args from e2 followed by each resultValues
                    // expression in collection order and raises Completed. Those expressions line
                    // up with the value-carrying constructor's parameters, which come from
                    // constructorParameters in the same order.
                    codeBuilder.Append(
						"\t\t\t\te1.Function.ExecuteAsync((s2, e2) => {\r\n\r\n"
						+ "\t\t\t\t\tif(e2.Error != null || e2.Cancelled)\r\n"
						+ "\t\t\t\t\t{\r\n"
						+ "\t\t\t\t\t\tif(" + messageContainer + "Completed != null)\r\n"
						+ "\t\t\t\t\t\t\t" + messageContainer + "Completed(this, new " + messageContainer + "CompletedEventArgs(e1));\r\n\r\n"
						+ "\t\t\t\t\t\treturn;\r\n"
						+ "\t\t\t\t\t}\r\n\r\n"

						+ "\t\t\t\t\tif(" + messageContainer + "Completed != null)\r\n"
						+ "\t\t\t\t\t{\r\n"
						+ "\t\t\t\t\t\t" + messageContainer + "CompletedEventArgs args = new " + messageContainer + "CompletedEventArgs(e2"
						+ (resultValues.Count > 0 ? ",\r\n\t\t\t\t\t\t\t" + String.Join(",\r\n\t\t\t\t\t\t\t", resultValues.ToArray()) : String.Empty) + "\r\n"
						+ "\t\t\t\t\t\t);\r\n\r\n"
						+ "\t\t\t\t\t\t" + messageContainer + "Completed(this, args);\r\n"
						+ "\t\t\t\t\t}\r\n\r\n"
						+ "\t\t\t\t});\r\n");
                }

				// Closes the CreateFunctionAsync lambda opened in the Silverlight header, before
				// the method's closing brace.
				if(projectType == ProjectType.Silverlight)
					codeBuilder.Append("\r\n\t\t\t});\r\n");

				// Closes the generated method in both project types; helper classes follow it.
				codeBuilder.Append("\r\n\t\t}\r\n");

				if(projectType == ProjectType.Silverlight)
				{
                    // The helper classes go to the shared outside-the-class builder or to this
                    // method's own builder.
                    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
                    // Same name stem as the event and Async method, so the class name matches the
                    // type used when raising Completed.
                    String messageContainer = String.IsNullOrEmpty(this.MethodName)? this.Name : this.MethodName;

					// Class CompletedEventArgs
					classBuilder.AppendFormat("\r\n\t\t{0} partial class {1}CompletedEventArgs : BaseAsyncCompletedEventArgs\r\n", accessModifier, messageContainer);
					classBuilder.Append("\t\t{\r\n");

					// When nothing was collected this still writes an indented empty line.
					classBuilder.AppendFormat("\t\t\t{0}\r\n", String.Join("\r\n\t\t\t", structureProperties.ToArray()));

					// The first two constructors pass on only Results, Error and Cancelled. They
					// serve the failure paths after function creation and after execution.
					classBuilder.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(CreateFunctionCompletedEventArgs e)\r\n", messageContainer);
					classBuilder.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
					classBuilder.Append("\t\t\t{\r\n");
					classBuilder.Append("\t\t\t}\r\n");

					classBuilder.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(ExecuteFunctionCompletedEventArgs e)\r\n", messageContainer);
					classBuilder.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
					classBuilder.Append("\t\t\t{\r\n");
					classBuilder.Append("\t\t\t}\r\n");

                    // The value-carrying constructor is written only when there are results. Its
                    // parameters match resultValues one for one, since every branch that adds to
                    // one list adds to the other.
                    if(constructorParameters.Count > 0)
					{
						classBuilder.AppendFormat("\r\n\t\t\tinternal {0}CompletedEventArgs(ExecuteFunctionCompletedEventArgs e, {1})\r\n", messageContainer, String.Join(", ", constructorParameters.ToArray()));
						classBuilder.Append("\t\t\t\t: base(e.Results, e.Error, e.Cancelled)\r\n");
						classBuilder.Append("\t\t\t{\r\n");
						classBuilder.AppendFormat("\t\t\t\t{0}\r\n", String.Join("\r\n\t\t\t\t", constructorParameterAssignments.ToArray()));
						classBuilder.Append("\t\t\t}\r\n");
					}

					classBuilder.Append("\t\t}\r\n");
				}

				// Helper classes start with the returned import's class, so a type both returned
				// and passed is written here and then skipped in the import loop below.
				if(resultObject != null && resultObject is ImportDefinition)
				{
                    ImportDefinition importDefinition = (ImportDefinition)resultObject;

					if(importDefinition.DataType == "STRUCTURE")
					{
						// CanGenerateClass is consulted with the same S| or T| key used when the
						// name was chosen. Nested classes are written only when the outer class
						// is.
						if(DesignHelper.CanGenerateClass(returnType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap))
						{
						    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
							WriteStructureCSharp(classBuilder, returnType, importDefinition.StructureFields, accessModifier, importDefinition.FixedLength, importDefinition.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, true, classBuilder, importDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
                    else if(importDefinition.DataType == "ITAB")
						if(DesignHelper.CanGenerateClass(returnType, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap))
						{
                            // The return type already holds the table class name after reuse
                            // lookup. The row structure name is derived and looked up separately.
                            string tableName = returnType;
							string structureName = String.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							string structureCollection = structureName + "Collection";
						    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
							// WriteTableCSharp writes the table class, the row class when allowed,
							// and the row collection class. The recursive pass then covers nested
							// structure fields.
							WriteTableCSharp(projectType, classBuilder, importDefinition.Name, tableName, structureName, structureCollection, importDefinition.StructureFields, importDefinition.FixedLength, importDefinition.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, true, classBuilder, importDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
				}

				// Imports
				foreach(ImportDefinition i in this.Imports)
					if(Convert.ToBoolean(i.Passed))
					{
						// Passed imports get their classes after the return type's.
						if(i.DataType == "STRUCTURE")
						{
							string structureName = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

							// Comparing with returnType skips the class already written for the
							// returned import, so an import both Passed and Returned is emitted
							// once.
							if(returnType != structureName && DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap))
							{
								StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteStructureCSharp(classBuilder, structureName, i.StructureFields, accessModifier, i.FixedLength, i.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, true, classBuilder, i.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
						else if(i.DataType == "ITAB")
						{
							String tableName = ( String.IsNullOrEmpty(i.StructureName) ? i.Name : i.StructureName ) + "Table";
							tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							if(returnType != tableName && DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + i.ABAPStructureName, generatedObjectMap))
							{
								String structureName = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap);
								String structureCollection = structureName + "Collection";
							    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteTableCSharp(projectType, classBuilder, i.Name, tableName, structureName, structureCollection, i.StructureFields, i.FixedLength, i.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, true, classBuilder, i.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}

				// Exports
				foreach(ExportDefinition e in this.Exports)
					if(Convert.ToBoolean(e.Passed))
					{
						// Exports, changings and tables follow the same pattern as imports,
						// without the returnType comparison.
						if(e.DataType == "STRUCTURE")
						{
							string structureName = String.IsNullOrEmpty(e.StructureName) ? e.Name + "Structure" : e.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + e.ABAPStructureName, generatedObjectMap))
							{
								StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteStructureCSharp(classBuilder, structureName, e.StructureFields, accessModifier, e.FixedLength, e.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, true, classBuilder, e.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
						else if(e.DataType == "ITAB")
						{
							String tableName = ( String.IsNullOrEmpty(e.StructureName) ? e.Name : e.StructureName ) + "Table";
							tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

							if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + e.ABAPStructureName, generatedObjectMap))
							{
								String structureName = String.IsNullOrEmpty(e.StructureName) ? e.Name + "Structure" : e.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
								String structureCollection = structureName + "Collection";
							    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteTableCSharp(projectType, classBuilder, e.Name, tableName, structureName, structureCollection, e.StructureFields, e.FixedLength, e.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, true, classBuilder, e.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}

				// Changings
				foreach(ChangingDefinition c in this.Changings)
					if(Convert.ToBoolean(c.Passed))
					{
						// Changings get their classes in the same way as exports.
						if(c.DataType == "STRUCTURE")
						{
							string structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap))
							{
								StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteStructureCSharp(classBuilder, structureName, c.StructureFields, accessModifier, c.FixedLength, c.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, true, classBuilder, c.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
						else if(c.DataType == "ITAB")
						{
							String tableName = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
							tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

							if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap))
							{
								string structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
								string structureCollection = structureName + "Collection";
							    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteTableCSharp(projectType, classBuilder, c.Name, tableName, structureName, structureCollection, c.StructureFields, c.FixedLength, c.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, true, classBuilder, c.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}

				// Tables
				foreach(FTableDefinition t in this.Tables)
					if(Convert.ToBoolean(t.Returned) || Convert.ToBoolean(t.Passed))
					{
						// Tables get their table, row and collection classes whether they are
						// Returned or Passed, and this block runs after the returned-value block.
						String tableName = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap))
						{
							String structureName = String.IsNullOrEmpty(t.StructureName) ? t.Name + "Structure" : t.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							String structureCollection = structureName + "Collection";
						    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
							WriteTableCSharp(projectType, classBuilder, t.Name, tableName, structureName, structureCollection, t.StructureFields, t.FixedLength, t.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}

			// The string holds the method and possibly the helper classes. When outside generation
			// is on, classes have already been appended to the caller's builder instead.
			return codeBuilder.ToString();
		}

		/// <summary>
		/// Writes classes for the nested STRUCTURE and ITAB fields of a field list, depth first:
		/// each class is written, then its own fields are visited. Fields marked Skip are passed
		/// over with their whole subtree, and the csharp flag chooses between the C# and Visual
		/// Basic writers. Every write goes to the single builder sbc.
		/// </summary>
		private void WriteStructureAndTableRecursive(ProjectType projectType, bool csharp, StringBuilder sbc, List<StructureFieldDefinition> structureFields, String modifier, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
		{
			foreach(StructureFieldDefinition c in structureFields)
				if(!Convert.ToBoolean(c.Skip))
				{
					if(c.DataType == "STRUCTURE")
					{
						// Names follow the same defaults and S| key as top-level structures, so a
						// nested type shared with a parameter resolves to the same class.
						string structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
						structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
						if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap))
						{
							if(csharp)
								WriteStructureCSharp(sbc, structureName, c.StructureFields, modifier, c.FixedLength, c.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							else
								WriteStructureVisualBasic(sbc, structureName, c.StructureFields, modifier, c.FixedLength, c.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);

							// The recursion sits inside the CanGenerateClass check, so when a
							// class is not written its children are not visited either.
							this.WriteStructureAndTableRecursive(projectType, csharp, sbc, c.StructureFields, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
					else if(c.DataType == "ITAB")
					{
						// Nested tables are named from StructureName or Name plus Table and
						// checked under a T| key before their classes are written.
						string tableName = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap))
						{
							string structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
							string structureCollection = structureName + "Collection";

							if(csharp)
								WriteTableCSharp(projectType, sbc, c.Name, tableName, structureName, structureCollection, c.StructureFields, c.FixedLength, c.ABAPStructureName, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							else
								WriteTableVisualBasic(projectType, sbc, c.Name, tableName, structureName, structureCollection, c.StructureFields, c.FixedLength, c.ABAPStructureName, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);

							this.WriteStructureAndTableRecursive(projectType, csharp, sbc, c.StructureFields, modifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
				}
		}

		/// <summary>
		/// Emits a serializable partial class wrapping an ERPStructure. Scalar fields become typed
		/// properties that read and write _structure by ABAP field name. Nested structures and
		/// tables become read-only properties returning lazily created wrappers. The default
		/// constructor builds the column layout, and the second constructor wraps a structure
		/// returned by the function.
		/// </summary>
		private void WriteStructureCSharp(StringBuilder sbc, String structureName, List<StructureFieldDefinition> structureFields, String modifier, String fixedLength, String abapStructureName, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
		{
			sbc.AppendLine();
			sbc.AppendLine("\t\t[Serializable]");
			sbc.AppendFormat("\t\t{0} partial class {1}\r\n", modifier, structureName);
			sbc.Append("\t\t{\r\n");
			// The single backing store. Every generated property reads through it, and the
			// Structure property exposes it for sending to the function.
			sbc.Append("\t\t\tERPStructure _structure;\r\n\r\n");

			// Structure property for use with interop in ERPStructure classes
			sbc.Append("\t\t\t[Browsable(false)]\r\n");
			sbc.Append("\t\t\tpublic ERPStructure Structure\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return _structure; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// Write properties
			foreach(StructureFieldDefinition f in structureFields)
				if(!Convert.ToBoolean(f.Skip))
				{
					// Nested fields get a cached wrapper field plus a getter. The property name is
					// Property when set, else the ABAP Name.
					if(f.DataType == "STRUCTURE")
					{
						String structureName2 = String.IsNullOrEmpty(f.StructureName) ? f.Name + "Structure" : f.StructureName;
						structureName2 = DesignHelper.GetReuseClass(structureName2, reuseClasses, "S|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
						string property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

						sbc.AppendFormat("\t\t\t{0} _{1};\r\n\r\n",
													 structureName2, property);

						sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n", structureName2, property);
						sbc.Append("\t\t\t{\r\n");
						sbc.Append("\t\t\t\tget\r\n");
						sbc.Append("\t\t\t\t{\r\n");
						// The getter wraps _structure[name] on first access and caches the
						// wrapper, so later reads return the same wrapper object.
						sbc.AppendFormat("\t\t\t\t\tif(_{0} == null)\r\n", property);
						sbc.AppendFormat("\t\t\t\t\t\t_{0} = new {1}((ERPStructure)_structure[\"{2}\"]);\r\n\r\n",
															 property, structureName2, f.Name);
						sbc.AppendFormat("\t\t\t\t\treturn _{0};\r\n", property);
						sbc.Append("\t\t\t\t}\r\n");
						sbc.Append("\t\t\t}\r\n\r\n");
					}
					else if(f.DataType == "ITAB")
					{
						// Nested table properties use the table class chosen under the T| key,
						// matching the class written by WriteStructureAndTableRecursive.
						string typeName = ( String.IsNullOrEmpty(f.StructureName) ? f.Name : f.StructureName ) + "Table";
						typeName = DesignHelper.GetReuseClass(typeName, reuseClasses, "T|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
						String property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

						sbc.AppendFormat("\t\t\t{0} _{1};\r\n\r\n",
													 typeName, property);

						sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n", typeName, property);
						sbc.Append("\t\t\t{\r\n");
						sbc.Append("\t\t\t\tget\r\n");
						sbc.Append("\t\t\t\t{\r\n");
						sbc.AppendFormat("\t\t\t\t\tif(_{0} == null)\r\n", property);
						sbc.AppendFormat("\t\t\t\t\t\t_{0} = new {1}((ERPTable)_structure[\"{2}\"]);\r\n\r\n",
															 property, typeName, f.Name);
						sbc.AppendFormat("\t\t\t\t\treturn _{0};\r\n", property);
						sbc.Append("\t\t\t\t}\r\n");
						sbc.Append("\t\t\t}\r\n\r\n");
					}
					else
					{
						// The property name can differ from the field key: field MATNR with
						// Property MaterialNumber yields MaterialNumber, which reads and writes
						// _structure["MATNR"].
						sbc.AppendFormat("\t\t\tpublic {0} {1}\r\n",
							DesignHelper.GetTypeNameCSharp(f.DataType), String.IsNullOrEmpty(f.Property) ? f.Name : f.Property);

						sbc.Append("\t\t\t{\r\n");
						sbc.AppendFormat("\t\t\t\tget {{ return ({0})_structure[\"{1}\"]; }}\r\n", 
							DesignHelper.GetTypeNameCSharp(f.DataType), f.Name);

						sbc.AppendFormat("\t\t\t\tset {{ _structure[\"{0}\"] = value; }}\r\n", f.Name);
						sbc.Append("\t\t\t}\r\n\r\n");
					}
				}

			// Constructor
			sbc.AppendFormat("\t\t\tpublic {0}()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			// The default constructor describes the layout as a column collection and only then
			// creates the ERPStructure from it.
			sbc.Append("\t\t\t\tERPTableColumnCollection collection = new ERPTableColumnCollection();\r\n");

			// FixedLength is written as raw text, so it must already be a valid C# expression; the
			// ABAP structure name is written inside quotes.
			if(!String.IsNullOrEmpty(fixedLength))
				sbc.AppendFormat("\t\t\t\tcollection.FixedLength = {0};\r\n", fixedLength);

			if(!String.IsNullOrEmpty(abapStructureName))
				sbc.AppendFormat("\t\t\t\tcollection.ABAPStructureName = \"{0}\";\r\n", abapStructureName);

			sbc.Append("\t\t\t\tERPTableColumn c = null;\r\n");
			// This loop covers every field, skipped or not. Skip hides a property, but the column
			// layout still includes the field.
			foreach(StructureFieldDefinition f in structureFields)
			{
				int offset;

				// An Offset that fails to parse or is negative becomes 0. For example, "12" gives
				// 12, while "abc" or "-4" give 0.
				if(!int.TryParse(f.Offset, out offset) || offset < 0)
					offset = 0;

				if(f.DataType == "STRUCTURE")
				{
					String structureName2 = String.IsNullOrEmpty(f.StructureName) ? f.Name + "Structure" : f.StructureName;
					structureName2 = DesignHelper.GetReuseClass(structureName2, reuseClasses, "S|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
					string property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

					// A skipped nested field has no _name field in the class, so the third format
					// argument prefixes the type and makes this a local declaration; skipped ADDR
					// gives ADDRStructure _ADDR = new ADDRStructure();.
					sbc.AppendFormat("\t\t\t\t{2}_{0} = new {1}();\r\n",
													 property, structureName2, Convert.ToBoolean(f.Skip) ? structureName2 + " " : String.Empty);
					// Length and Decimals are emitted as raw text, and RFCType is upper-cased to
					// name an ERPType member.
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n",
													 f.Name, f.Length, f.Decimals, f.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					// The child wrapper created just above supplies the nested column layout
					// through its Structure.Columns.
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Structure.Columns;\r\n",
													 property);
					sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
				}
				else if(f.DataType == "ITAB")
				{
					string typeName = ( String.IsNullOrEmpty(f.StructureName) ? f.Name : f.StructureName ) + "Table";
					typeName = DesignHelper.GetReuseClass(typeName, reuseClasses, "T|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
					string property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

					sbc.AppendFormat("\t\t\t\t{2}_{0} = new {1}();\r\n",
													 property, typeName, Convert.ToBoolean(f.Skip) ? typeName + " " : String.Empty);
					// Table columns take no decimals argument and always use ERPType.ITAB; their
					// layout comes from the child table wrapper's Table.Columns.
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB);\r\n",
													 f.Name, f.Length);
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Table.Columns;\r\n",property);
					sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
				}
				else
				{
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n",
													 f.Name, f.Length, f.Decimals, f.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.Append("\t\t\t\tcollection.Add(c);\r\n");
				}
			}
			sbc.AppendLine();
			// Created only after the collection holds every column, so the structure gets the
			// complete layout.
			sbc.Append("\t\t\t\t_structure = new ERPStructure(collection);\r\n\r\n");

			// Non-skipped nested fields of the new structure are then set from the child wrappers
			// created above, which the cached properties return.
			foreach(StructureFieldDefinition f in structureFields)
				if(!Convert.ToBoolean(f.Skip))
				{
					String property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

					if(f.DataType == "STRUCTURE")
						sbc.AppendFormat("\t\t\t\t_structure[\"{0}\"] = _{1}.Structure;\r\n", f.Name, property);
					else if(f.DataType == "ITAB")
						sbc.AppendFormat("\t\t\t\t_structure[\"{0}\"] = _{1}.Table;\r\n", f.Name, property);
				}

			sbc.Append("\t\t\t}\r\n\r\n");

			// The wrapping constructor builds no columns. Child wrappers are created on demand by
			// the property getters.
			sbc.AppendFormat("\t\t\tpublic {0}(ERPStructure structure)\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\t_structure = structure;\r\n");
			sbc.Append("\t\t\t}\r\n");

			sbc.Append("\t\t}\r\n");
		}

		/// <summary>
		/// Emits three classes in order: the table wrapper around an ERPTable, the row structure
		/// class when CanGenerateClass allows it, and a row collection class over
		/// ERPStructureCollection that is also its own enumerator. Non-Silverlight output adds
		/// [Serializable] and IListSource, so the table and collection can be bound as lists.
		/// </summary>
		private void WriteTableCSharp(ProjectType projectType, StringBuilder sbc, String name, string tableName, string structureName, string structureCollection, List<StructureFieldDefinition> structureFields, String fixedLength, String abapStructureName, String modifier, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
		{
			sbc.AppendLine();
            if(projectType != ProjectType.Silverlight)
            {
			    sbc.AppendLine("\t\t[Serializable]");
			    sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerable<{2}>, IListSource\r\n", modifier, tableName, structureName);
            }
            else
			    sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerable<{2}>\r\n", modifier, tableName, structureName);
			sbc.Append("\t\t{\r\n");
			// The wrapped table. The generated method renames it and hands it to the function
			// through the Table property.
			sbc.Append("\t\t\tERPTable _table;\r\n\r\n");

			sbc.Append("\t\t\tpublic ERPTable Table\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return _table; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// RowCount property
			sbc.Append("\t\t\tpublic int RowCount\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return _table.RowCount; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic {0} Rows\r\n", structureCollection);
			sbc.Append("\t\t\t{\r\n");
			// Each read of Rows builds a new collection wrapper whose position starts at -1, so
			// every enumeration through the table starts at the first row.
			sbc.AppendFormat("\t\t\t\tget {{ return new {0}(_table.Rows); }}\r\n", structureCollection);
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic {0} this[int index]\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			// The indexer wraps the row in a new structure object on each access, so two reads of
			// one index give distinct wrappers over the same row.
			sbc.AppendFormat("\t\t\t\tget {{ return new {0}((ERPStructure)_table[index]); }}\r\n", structureName);
			sbc.Append("\t\t\t}\r\n\r\n");

			// Constructor
			sbc.AppendFormat("\t\t\tpublic {0}()\r\n", tableName);
			sbc.Append("\t\t\t{\r\n");
			// The ERPTable is named after the ABAP parameter, the same name the generated method
			// sets on Table.Name before sending it.
			sbc.AppendFormat("\t\t\t\t_table = new ERPTable(\"{0}\");\r\n", name);
			sbc.Append("\t\t\t\tERPTableColumn c = null;\r\n");

			foreach(StructureFieldDefinition f in structureFields)
			{
				int offset;

				// The same offset rule as in the structure writer: text that fails to parse, or a
				// negative value, becomes 0.
				if(!int.TryParse(f.Offset, out offset) || offset < 0)
					offset = 0;

				if(f.DataType == "STRUCTURE")
				{
					String structureName2 = String.IsNullOrEmpty(f.StructureName) ? f.Name + "Structure" : f.StructureName;
					structureName2 = DesignHelper.GetReuseClass(structureName2, reuseClasses, "S|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n",
													 f.Name, f.Length, f.Decimals, f.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					// The nested layout comes from a throwaway instance of the child wrapper,
					// created just to read its columns.
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Structure.Columns;\r\n", structureName2);
					sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
				}
				else if(f.DataType == "ITAB")
				{
					String typeName = ( String.IsNullOrEmpty(f.StructureName) ? f.Name : f.StructureName ) + "Table";
					typeName = DesignHelper.GetReuseClass(typeName, reuseClasses, "T|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB);\r\n",
													 f.Name, f.Length);
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Table.Columns;\r\n", typeName);
					sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
				}
				else
				{
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3});\r\n",
													 f.Name, f.Length, f.Decimals, f.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0};\r\n", offset.ToString());
					sbc.Append("\t\t\t\t_table.Columns.Add(c);\r\n");
				}
			}

			// Unlike the structure writer, the table writer sets FixedLength and ABAPStructureName
			// only after every column is added.
			if(!String.IsNullOrEmpty(fixedLength))
				sbc.AppendFormat("\t\t\t\t_table.Columns.FixedLength = {0};\r\n", fixedLength);

			if(!String.IsNullOrEmpty(abapStructureName))
				sbc.AppendFormat("\t\t\t\t_table.Columns.ABAPStructureName =  \"{0}\";\r\n", abapStructureName);

			sbc.Append("\t\t\t}\r\n\r\n");

			// Constructor
			sbc.AppendFormat("\t\t\tpublic {0}(ERPTable table)\r\n", tableName);
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\t_table = table;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			// AddRow method
			sbc.AppendFormat("\t\t\tpublic {0} AddRow()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.AppendFormat("\t\t\t\treturn new {0}(_table.AddRow());\r\n", structureName);
			sbc.Append("\t\t\t}\r\n\r\n");

			// Add method
			sbc.AppendFormat("\t\t\tpublic void Add({0} item)\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			// Add copies the item into a fresh row from AddRow, column by column by name. A null
			// item throws before any row is added.
			sbc.Append("\t\t\t\tif(item == null)\r\n");
			sbc.Append("\t\t\t\t\tthrow new ArgumentNullException(\"item\");\r\n\r\n");

			sbc.AppendFormat("\t\t\t\t{0} row = AddRow();\r\n\r\n", structureName);

			sbc.Append("\t\t\t\tforeach(ERPTableColumn column in row.Structure.Columns)\r\n");
			sbc.Append("\t\t\t\t\trow.Structure[column.Name] = item.Structure[column.Name];\r\n");

			sbc.Append("\t\t\t}\r\n\r\n");

			// GetEnumerator
			sbc.Append("\t\t\tIEnumerator IEnumerable.GetEnumerator()\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\treturn Rows.GetEnumerator();\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tIEnumerator<{0}> IEnumerable<{0}>.GetEnumerator()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			// The cast holds because the row collection class implements IEnumerator<T> and its
			// GetEnumerator returns the collection itself.
			sbc.AppendFormat("\t\t\t\treturn (IEnumerator<{0}>)Rows.GetEnumerator();\r\n", structureName);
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
                // GetList copies all rows into a new List, so data binding works on a snapshot
                // rather than the live table.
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

			// The row class is written between the table and collection classes, and only when
			// CanGenerateClass allows it for the S| key.
			if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + abapStructureName, generatedObjectMap))
				this.WriteStructureCSharp(sbc, structureName, structureFields, modifier, fixedLength, abapStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);

			sbc.AppendLine();
            if(projectType != ProjectType.Silverlight)
            {
			    sbc.AppendLine("\t\t[Serializable]");
			    sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerator<{2}>, IEnumerable<{2}>, IListSource\r\n", modifier, structureCollection,structureName);
            }
            else
			    sbc.AppendFormat("\t\t{0} partial class {1} : IEnumerator<{2}>, IEnumerable<{2}>\r\n", modifier, structureCollection, structureName);
			sbc.Append("\t\t{\r\n");
			sbc.Append("\t\t\tERPStructureCollection _collection;\r\n");
			// Starts at -1, before the first row, so Current is valid only after a successful
			// MoveNext.
			sbc.Append("\t\t\tint _position;\r\n\r\n");

			sbc.AppendFormat("\t\t\t{0} IEnumerator<{0}>.Current\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			// Both Current properties wrap the row at the current position through the indexer,
			// creating a new row wrapper on each read.
			sbc.Append("\t\t\t\tget { return this[_position]; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.Append("\t\t\tpublic object Current\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\tget { return this[_position]; }\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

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
			// GetEnumerator returns the collection object itself, so its _position is the
			// enumeration state.
			sbc.Append("\t\t\t\treturn (IEnumerator)this;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic IEnumerator<{0}> GetEnumerator()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			sbc.AppendFormat("\t\t\t\treturn (IEnumerator<{0}>)this;\r\n", structureName);
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.Append("\t\t\tpublic bool MoveNext()\r\n");
			sbc.Append("\t\t\t{\r\n");
			// Pre-increment: from -1 the first call moves to 0 and returns true if any row exists.
			// With zero rows it returns false at once.
			sbc.Append("\t\t\t\treturn ++_position < _collection.Count;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.Append("\t\t\tpublic void Reset()\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t\t_position = -1;\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.Append("\t\t\tpublic void Dispose()\r\n");
			sbc.Append("\t\t\t{\r\n");
			sbc.Append("\t\t\t}\r\n\r\n");

			sbc.AppendFormat("\t\t\tpublic {0} Add()\r\n", structureName);
			sbc.Append("\t\t\t{\r\n");
			// Adds a row to the collection and wraps it in the row class, like AddRow on the table
			// wrapper.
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
                // GetList enumerates this same object, so the _position it leaves behind belongs
                // to the collection itself.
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
		/// Visual Basic counterpart of ToCSharp, with the same phases, lists and class-writing
		/// order. Imports become ByRef instead of out, and the synchronous body calls
		/// Client.CreateFunction into a local named func. Void results produce a Sub and others a
		/// Function, and wrappers expose their ERPStructure as Struct instead of Structure.
		/// Fragments carry no terminator, so they are joined with line breaks only.
		/// </summary>
		public string ToVisualBasic(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
		{
			// Modifier for helper classes, from the Visual Basic mapping; the method itself uses
			// GetAccessModifierVisualBasic on the lowercased AccessModifier.
			String accessModifier = DesignHelper.GetAccessModifierForClassesVisualBasic(this.AccessModifier, createObjectsOutsideOfContextClass);

                String returnType = "void";
                String resultMode = String.Empty;
                String resultValue = String.Empty;
                Object resultObject = null;

                Dictionary<string, string> temporaryUsedObjectMap = new Dictionary<string, string>();

                // As in ToCSharp, the first Returned import is used, and a Returned table found in
                // the next loop takes its place. Scalar types map through GetTypeNameVisualBasic.
                foreach(ImportDefinition i in this.Imports)
                    if(Convert.ToBoolean(i.Returned))
                    {
                        if(i.DataType == "STRUCTURE")
                        {
                            returnType = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
                            returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(returnType, reuseClasses, "S|" + i.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else if(i.DataType == "ITAB")
                        {
                            returnType = ( String.IsNullOrEmpty(i.StructureName) ? i.Name : i.StructureName ) + "Table";
                            returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "T|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(returnType, reuseClasses, "T|" + i.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else
                            returnType = DesignHelper.GetTypeNameVisualBasic(i.DataType);

                        resultMode = "IMPORT";
                        resultValue = i.Name;
                        resultObject = i;

                        break;
                    }

                foreach(FTableDefinition t in this.Tables)
                    if(Convert.ToBoolean(t.Returned))
                    {
                        returnType = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
                        returnType = DesignHelper.GetReuseClass(returnType, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(returnType, reuseClasses, "T|" + t.ABAPStructureName, temporaryUsedObjectMap);

                        resultMode = "TABLE";
                        // Without a Variable the result name is the lower-cased class name, which
                        // only the Silverlight duplicate check uses.
                        resultValue = String.IsNullOrEmpty(t.Variable) ? returnType.ToLower() : t.Variable;
                        resultObject = t;

                        break;
                    }


                // Same roles as the lists in ToCSharp. The Silverlight-only lists are filled only
                // in Silverlight branches.
                List<string> paramList = new List<string>();
                List<string> returnList = new List<string>();
                List<string> setValues = new List<string>();
                List<string> changingValues = new List<string>();
                List<string> structures = new List<string>();
                List<string> structureProperties = new List<string>();
                List<string> constructorParameters = new List<string>();
                List<string> resultValues = new List<string>();
                List<string> constructorParameterAssignments = new List<string>();

                foreach(ImportDefinition i in this.Imports)
                    if(Convert.ToBoolean(i.Passed))
                    {
                        string typeParam;

                        if(i.DataType == "STRUCTURE")
                        {
                            typeParam = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "S|" + i.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else if(i.DataType == "ITAB")
                        {
                            typeParam = ( String.IsNullOrEmpty(i.StructureName) ? i.Name : i.StructureName ) + "Table";
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "T|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "T|" + i.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else
                            typeParam = DesignHelper.GetTypeNameVisualBasic(i.DataType);

                        string param = String.IsNullOrEmpty(i.Variable) ? i.Name : i.Variable;

                        if(projectType != ProjectType.Silverlight)
                        {
                            // Passed imports are ByRef parameters assigned after Execute, the
                            // Visual Basic counterpart of C# out parameters.
                            paramList.Add(String.Format("ByRef {0} As {1}", param, typeParam));

                            // Scalar results use DirectCast to the mapped type. In that format the
                            // ABAP name comes before the type, unlike the C# cast format.
                            if(i.DataType == "STRUCTURE")
                                returnList.Add(String.Format("{0} = New {1}(DirectCast(func.Imports(\"{2}\").ParamValue, ERPStructure))", param, typeParam, i.Name));
                            else if(i.DataType == "ITAB")
                                returnList.Add(String.Format("{0} = New {1}(DirectCast(func.Imports(\"{2}\").ParamValue, ERPTable))", param, typeParam, i.Name));
                            else
                                returnList.Add(String.Format("{0} = DirectCast(func.Imports(\"{1}\").ParamValue, {2})", param, i.Name, typeParam));
                        }
                        else
                        {
                            structures.Add(param);

                            // Silverlight import properties are declared as auto-implemented
                            // properties with parentheses after the name; the changing and table
                            // properties use the same form without them.
                            structureProperties.Add(String.Format("Public Property {0}() As {1}", param, typeParam));

                            constructorParameters.Add(String.Format("ByVal {0} As {1}", param, typeParam));

                            constructorParameterAssignments.Add(String.Format("Me.{0} = {0}", param));

                            if(i.DataType == "STRUCTURE")
                                resultValues.Add(String.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPStructure))", typeParam, i.Name));
                            else if(i.DataType == "ITAB")
                                resultValues.Add(String.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPTable))", typeParam, i.Name));
                            else
                                resultValues.Add(String.Format("DirectCast(e2.Function.Imports(\"{0}\").ParamValue, {1})", i.Name, typeParam));
                        }
                    }

                // Exports
                foreach(ExportDefinition e in this.Exports)
                    if(Convert.ToBoolean(e.Passed))
                    {
                        string typeParam;

                        if(e.DataType == "STRUCTURE")
                        {
                            typeParam = String.IsNullOrEmpty(e.StructureName) ? e.Name + "Structure" : e.StructureName;
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "S|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "S|" + e.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else if(e.DataType == "ITAB")
                        {
                            typeParam = ( String.IsNullOrEmpty(e.StructureName) ? e.Name : e.StructureName ) + "Table";
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "T|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "T|" + e.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else
                            typeParam = DesignHelper.GetTypeNameVisualBasic(e.DataType);

                        string param = String.IsNullOrEmpty(e.Variable) ? e.Name : e.Variable;

                        // Every passed export is ByVal in both project types, so it is added
                        // before the project-type branch.
                        paramList.Add(String.Format("ByVal {0} As {1}", param, typeParam));

                        if(projectType != ProjectType.Silverlight)
                        {
                            // Structure exports are sent through the wrapper's Struct property;
                            // table exports are renamed to the ABAP name and sent through Table.
                            if(e.DataType == "STRUCTURE")
                                setValues.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}.Struct", e.Name, param));
                            else if(e.DataType == "ITAB")
                            {
                                setValues.Add(string.Format("{0}.Table.Name = \"{1}\"", param, e.Name));
                                setValues.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}.Table", e.Name, param));
                            }
                            else
                                setValues.Add(string.Format("func.Exports(\"{0}\").ParamValue = {1}", e.Name, param));
                        }
                        else
                            if(e.DataType == "STRUCTURE")
                                setValues.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}.Struct", e.Name, param));
                            else if(e.DataType == "ITAB")
                            {
                                // Silverlight fragments start with two tabs, reaching the deeper
                                // indentation of the Sub lambda inside CreateFunctionAsync.
                                setValues.Add(string.Format("\t\t{0}.Table.Name = \"{1}\"", param, e.Name));
                                setValues.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}.Table", e.Name, param));
                            }
                            else
                                setValues.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = {1}", e.Name, param));
                    }
                    else if(!String.IsNullOrEmpty(e.Value))
                    {
                        // Fixed export values are emitted as quoted string literals, as in the C#
                        // generator.
                        if(projectType != ProjectType.Silverlight)
                            setValues.Add(string.Format("func.Exports(\"{0}\").ParamValue = \"{1}\"", e.Name, e.Value));
                        else
                            setValues.Add(string.Format("\t\te1.Function.Exports(\"{0}\").ParamValue = \"{1}\"", e.Name, e.Value));
                    }

                // Changings
                foreach(ChangingDefinition c in this.Changings)
                    if(Convert.ToBoolean(c.Passed))
                    {

                        string typeParam;

                        if(c.DataType == "STRUCTURE")
                        {
                            typeParam = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "S|" + c.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else if(c.DataType == "ITAB")
                        {
                            typeParam = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
                            typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                            DesignHelper.SetReuseClass(typeParam, reuseClasses, "T|" + c.ABAPStructureName, temporaryUsedObjectMap);
                        }
                        else
                            typeParam = DesignHelper.GetTypeNameVisualBasic(c.DataType);

                        string param = String.IsNullOrEmpty(c.Variable) ? c.Name : c.Variable;

                        if(projectType != ProjectType.Silverlight)
                        {
                            // Synchronous changings are ByRef, sent before Execute and reassigned
                            // from func.Changings afterwards.
                            paramList.Add(String.Format("ByRef {0} As {1}", param, typeParam));

                            if(c.DataType == "STRUCTURE")
                                changingValues.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}.Struct", c.Name, param));
                            else if(c.DataType == "ITAB")
                            {
                                changingValues.Add(string.Format("{0}.Table.Name = \"{1}\"", param, c.Name));
                                changingValues.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}.Table", c.Name, param));
                            }
                            else
                                changingValues.Add(string.Format("func.Changings(\"{0}\").ParamValue = {1}", c.Name, param));
                        }
                        else
                        {
                            // Silverlight changings feed the Async-method arguments through
                            // paramList and also add an event-args property, a constructor
                            // parameter and a result expression.
                            structures.Add(param);

                            structureProperties.Add(String.Format("Public Property {0} As {1}", param, typeParam));

                            constructorParameters.Add(String.Format("{0} As {1}", param, typeParam));

                            constructorParameterAssignments.Add(String.Format("Me.{0} = {0}", param));

                            if(c.DataType == "STRUCTURE")
                            {
                                changingValues.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}.Struct", c.Name, param));
                                resultValues.Add(String.Format("New {0}(DirectCast(e2.Function.Changings(\"{1}\").ParamValue, ERPStructure))", typeParam, c.Name));
                            }
                            else if(c.DataType == "ITAB")
                            {
                                changingValues.Add(string.Format("\t\t{0}.Table.Name = \"{1}\"", param, c.Name));
                                changingValues.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}.Table", c.Name, param));
                                resultValues.Add(String.Format("New {0}(DirectCast(e2.Function.Changings(\"{1}\").ParamValue, ERPTable))", typeParam, c.Name));
                            }
                            else
                            {
                                changingValues.Add(string.Format("\t\te1.Function.Changings(\"{0}\").ParamValue = {1}", c.Name, param));
                                resultValues.Add(String.Format("DirectCast(e2.Function.Changings(\"{0}\").ParamValue, {1})", c.Name, typeParam));
                            }
                        }
                    }

                // Tables
                foreach(FTableDefinition t in this.Tables)
                    if(Convert.ToBoolean(t.Passed))
                    {
                        string typeParam = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
                        typeParam = DesignHelper.GetReuseClass(typeParam, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
                        DesignHelper.SetReuseClass(typeParam, reuseClasses, "T|" + t.ABAPStructureName, temporaryUsedObjectMap);
                        string param = String.IsNullOrEmpty(t.Variable) ? typeParam : t.Variable;

                        // Tables are ByRef in synchronous output, so the caller sees the rewrapped
                        // table, and ByVal in Silverlight output.
                        if(projectType == ProjectType.Silverlight)
                            paramList.Add(String.Format("ByVal {0} As {1}", param, typeParam));
                        else
                            paramList.Add(String.Format("ByRef {0} As {1}", param, typeParam));
                    }

                StringBuilder codeBuilder = new StringBuilder();

                if(projectType != ProjectType.Silverlight)
                {
					// The doc comment comes first, then either a Sub or a Function, depending on
					// whether a return type was chosen.
					DesignHelper.WriteXmlCommentForVisualBasic(codeBuilder, this.Description, "\t\t");

					// Visual Basic has no void type, so the return type value void selects Sub,
					// and any other value selects Function with an As clause.
					if(returnType == "void")
						codeBuilder.AppendFormat("\t\t{0} Sub {1}({2})\r\n\r\n", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()),
							String.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName, String.Join(", ", paramList.ToArray()));
					else
						codeBuilder.AppendFormat("\t\t{0} Function {1}({2}) As {3}\r\n\r\n", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()),
							String.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName, String.Join(", ", paramList.ToArray()), returnType);

					// The synchronous Visual Basic body gets the function from
					// Client.CreateFunction, not from the metadata-cache lookup the C# output
					// uses.
					codeBuilder.Append("\t\t\tEnsureClient()\r\n\r\n")
						.AppendFormat("\t\t\tDim func As ERPFunction = Client.CreateFunction(\"{0}\")\r\n\r\n", this.Name);
                }
                else
                {
                    // Stem for the event, the Async sub and the event-args class, as in the C#
                    // output.
                    String messageContainer = String.IsNullOrEmpty(this.MethodName)? this.Name : this.MethodName;

                    // Event handler

					codeBuilder.AppendFormat("\r\n\t\t{0} Event {1}Completed As EventHandler(Of {1}CompletedEventArgs)\r\n\r\n"
						, DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()), messageContainer);

					DesignHelper.WriteXmlCommentForVisualBasic(codeBuilder, this.Description, "\t\t");

					// RaiseEvent does nothing when no handler is attached, so, unlike the C#
					// output, the generated code needs no null check.
					codeBuilder.AppendFormat("\t\t{0} Sub {1}Async({2})\r\n\r\n", DesignHelper.GetAccessModifierVisualBasic(this.AccessModifier.ToLower()), messageContainer, String.Join(", ", paramList.ToArray()))
						.Append("\t\t\tEnsureClient()\r\n\r\n")
						.AppendFormat("\t\t\tClient.CreateFunctionAsync(\"{0}\",\r\n", this.Name)
						.Append("\t\t\t\tSub(s1, e1)\r\n\r\n")
						.Append("\t\t\t\t\tIf e1.Error IsNot Nothing OrElse e1.Cancelled Then\r\n")
						.AppendFormat("\t\t\t\t\t\tRaiseEvent {0}Completed(Me, New {0}CompletedEventArgs(e1))\r\n", messageContainer)
						.Append("\t\t\t\t\t\tReturn\r\n")
						.Append("\t\t\t\t\tEnd If\r\n\r\n");
                }

				// Joined with line breaks and no separator, since Visual Basic statements end at
				// the line break.
				if(setValues.Count > 0)
					codeBuilder.AppendFormat("\t\t\t{0}\r\n\r\n", String.Join("\r\n\t\t\t", setValues.ToArray()));

				if(changingValues.Count > 0)
					codeBuilder.AppendFormat("\t\t\t{0}\r\n\r\n", String.Join("\r\n\t\t\t", changingValues.ToArray()));

				// Tables are attached after exports and changings, using the same class and
				// variable names as in the signature.
				foreach(FTableDefinition t in this.Tables)
					if(Convert.ToBoolean(t.Passed))
					{
						string tableName = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
						DesignHelper.SetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, temporaryUsedObjectMap);
						String varName = String.IsNullOrEmpty(t.Variable) ? tableName : t.Variable;

                        if(projectType != ProjectType.Silverlight)
                        {
    						codeBuilder.AppendFormat("\t\t\t{0}.Table.Name = \"{1}\"\r\n", varName, t.Name);
    						codeBuilder.AppendFormat("\t\t\tfunc.Tables(\"{0}\") = {1}.Table\r\n\r\n", t.Name, varName);
                        }
                        else
                        {
    						codeBuilder.AppendFormat("\t\t\t\t\t{0}.Table.Name = \"{1}\"\r\n", varName, t.Name);
    						codeBuilder.AppendFormat("\t\t\t\t\te1.Function.Tables(\"{0}\") = {1}.Table\r\n\r\n", t.Name, varName);

                            structures.Add(varName);

                            structureProperties.Add(String.Format("Public Property {0} As {1}", varName, tableName));

                            constructorParameters.Add(String.Format("{0} As {1}", varName, tableName));

                            constructorParameterAssignments.Add(String.Format("Me.{0} = {0}", varName));

                            resultValues.Add(String.Format("New {0}(e2.Function.Tables(\"{1}\"))", tableName, t.Name));
                        }
					}

                if(projectType != ProjectType.Silverlight)
                {
					// Execute runs after every input is set; results are then read back in the
					// same order as in the C# output.
					codeBuilder.Append("\t\t\tfunc.Execute()\r\n");

					if(returnList.Count > 0)
						codeBuilder.AppendFormat("\r\n\t\t\t{0}\r\n", String.Join("\r\n\t\t\t", returnList.ToArray()));

					foreach(ChangingDefinition c in this.Changings)
						if(Convert.ToBoolean(c.Passed))
							if(c.DataType == "STRUCTURE")
							{
								String structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

								// Visual Basic rebuilds STRUCTURE changings from ParamValue with
								// DirectCast, where the C# output calls ToStructure().
								codeBuilder.AppendFormat("\r\n\t\t\t{0} = New {1}(DirectCast(func.Changings(\"{2}\").ParamValue, ERPStructure))\r\n",
                                    String.IsNullOrEmpty(c.Variable) ? c.Name : c.Variable, structureName, c.Name);
							}
							else if(c.DataType == "ITAB")
							{
								String tableName = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
								tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

								codeBuilder.AppendFormat("\r\n\t\t\t{0} = New {1}(DirectCast(func.Changings(\"{2}\").ParamValue, ERPTable))\r\n",
                                    String.IsNullOrEmpty(c.Variable) ? c.Name : c.Variable, tableName, c.Name);
							}
							else
								codeBuilder.AppendFormat("\r\n\t\t\t{0} = DirectCast(func.Changings(\"{2}\").ParamValue, {1})\r\n",
                                    String.IsNullOrEmpty(c.Variable) ? c.Name : c.Variable, DesignHelper.GetTypeNameVisualBasic(c.DataType), c.Name);

					foreach(FTableDefinition t in this.Tables)
						if(Convert.ToBoolean(t.Passed))
						{
							string tableName = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
							tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							DesignHelper.SetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, temporaryUsedObjectMap);
							String varName = String.IsNullOrEmpty(t.Variable) ? tableName : t.Variable;
							// Each passed ByRef table is replaced by a new wrapper around
							// func.Tables, so the caller receives the returned rows.
							codeBuilder.AppendFormat("\r\n\t\t\t{0} = New {1}(func.Tables(\"{2}\"))\r\n", varName, tableName, t.Name);
						}

					// Exactly one Return is written, chosen by resultMode and, for imports, by
					// DataType, as in ToCSharp.
					if(returnType != "void")
					{
						switch(resultMode)
						{
							case "IMPORT":
								if(((ImportDefinition)resultObject).DataType == "STRUCTURE")
								{
									codeBuilder.AppendFormat("\r\n\t\t\tReturn New {0}(DirectCast(func.Imports(\"{1}\").ParamValue, ERPStructure))",
										returnType, resultValue);
									break;
								}

							    if(((ImportDefinition)resultObject).DataType == "ITAB")
							    {
									codeBuilder.AppendFormat("\r\n\t\t\tReturn New {0}(DirectCast(func.Imports(\"{1}\").ParamValue, ERPTable))", returnType, resultValue);
									break;
							    }

								// Scalar returns are converted with DirectCast, which needs the
								// ParamValue's runtime type to match the mapped type.
								codeBuilder.AppendFormat("\r\n\t\t\tReturn DirectCast(func.Imports(\"{0}\").ParamValue, {1})", resultValue, returnType);
								break;

							case "TABLE":
								codeBuilder.AppendFormat("\r\n\t\t\tReturn New {0}(func.Tables(\"{1}\"))", returnType, ((FTableDefinition)resultObject).Name);
								break;
						}
					}
                }
                else
                {
                    // Eventually add result values
                    if(returnType != "void")
                    {
                        // The same check as in ToCSharp. It keeps a returned value that is already
                        // a passed import from being added twice to the event-args class.
                        if(!structures.Contains(resultMode == "IMPORT" && !String.IsNullOrEmpty(((ImportDefinition)resultObject).Variable) ? ((ImportDefinition)resultObject).Variable : resultValue))
                        {
                            string param = string.Empty;

                            switch(resultMode)
                            {
                                case "IMPORT":
                                    {
										ImportDefinition importDefinition = (ImportDefinition)resultObject;

                                        if(!String.IsNullOrEmpty(importDefinition.Variable))
                                            param = importDefinition.Variable;
                                        else
                                            param = importDefinition.Name;

										if(importDefinition.DataType == "STRUCTURE")
											resultValues.Add(String.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPStructure))",
												returnType, importDefinition.Name));
							            else if(importDefinition.DataType == "ITAB")
											resultValues.Add(String.Format("New {0}(DirectCast(e2.Function.Imports(\"{1}\").ParamValue, ERPTable))",
												returnType, importDefinition.Name));
							            else
								            resultValues.Add(String.Format("DirectCast(e2.Function.Imports(\"{0}\").ParamValue, {1})", importDefinition.Name, returnType));

                                        break;
                                    }

                                case "TABLE":
                                    {
                                        FTableDefinition tableDefinition = (FTableDefinition)resultObject;

                                        if(!String.IsNullOrEmpty(tableDefinition.Variable))
                                            param = tableDefinition.Variable;
                                        else
                                            param = tableDefinition.Name;

                                        resultValues.Add(String.Format("New {0}(e2.Function.Tables(\"{1}\"))", returnType, tableDefinition.Name));
                                        break;
									}
                            }

							structureProperties.Add(String.Format("Public Property {0} As {1}", param, returnType));

							constructorParameters.Add(String.Format("{0} As {1}", param, returnType));

							constructorParameterAssignments.Add(String.Format("Me.{0} = {0}", param));
                        }
                    }

                    String messageContainer = String.IsNullOrEmpty(this.MethodName)? this.Name : this.MethodName;

                    // The inner ExecuteAsync callback returns early on error or cancellation.
                    // Otherwise it builds args from e2 followed by each resultValues expression in
                    // collection order and raises Completed.
                    codeBuilder.Append(
						"\t\t\t\t\te1.Function.ExecuteAsync(\r\n"
						+ "\t\t\t\t\t\tSub(s2, e2)\r\n\r\n"
						+ "\t\t\t\t\t\t\tIf e2.Error IsNot Nothing OrElse e2.Cancelled Then\r\n"
						+ "\t\t\t\t\t\t\t\tRaiseEvent " + messageContainer + "Completed(Me, New " + messageContainer + "CompletedEventArgs(e1))\r\n"
						+ "\t\t\t\t\t\t\t\tReturn\r\n"
						+ "\t\t\t\t\t\t\tEnd If\r\n\r\n"

						+ "\t\t\t\t\t\t\tDim args As " + messageContainer + "CompletedEventArgs = New " + messageContainer + "CompletedEventArgs(e2" + (resultValues.Count > 0 ? ", " + String.Join(", ", resultValues.ToArray()) : String.Empty) + ")\r\n"
						+ "\t\t\t\t\t\t\tRaiseEvent " + messageContainer + "Completed(Me, args)\r\n\r\n"

						+ "\t\t\t\t\t\tEnd Sub)\r\n");
                }


				// Silverlight output closes the CreateFunctionAsync lambda and then the Async sub.
				// Synchronous output closes with End Sub or End Function to match the header
				// chosen earlier.
				if(projectType == ProjectType.Silverlight)
				{
					codeBuilder.Append("\r\n\t\t\t\tEnd Sub)\r\n");
					codeBuilder.Append("\r\n\t\tEnd Sub");
				}
				else if(returnType == "void")
					codeBuilder.Append("\r\n\r\n\t\tEnd Sub\r\n");
				else
					codeBuilder.Append("\r\n\r\n\t\tEnd Function\r\n");

				if(projectType == ProjectType.Silverlight)
				{
                    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
                    String messageContainer = String.IsNullOrEmpty(this.MethodName)? this.Name : this.MethodName;

					// Class CompletedEventArgs
					classBuilder.AppendFormat("\r\n\t\tPartial {0} Class {1}CompletedEventArgs\r\n", accessModifier, messageContainer)
						.AppendFormat("\t\t\tInherits BaseAsyncCompletedEventArgs\r\n\r\n", accessModifier, messageContainer);

					classBuilder.AppendFormat("\t\t\t{0}\r\n", String.Join("\r\n\t\t\t", structureProperties.ToArray()));

					// The two short constructors pass on only Results, Error and Cancelled, for
					// the failure paths after function creation and after execution.
					classBuilder.Append("\r\n\t\t\tFriend Sub New(ByVal e As CreateFunctionCompletedEventArgs)\r\n");
					classBuilder.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
					classBuilder.Append("\t\t\tEnd Sub\r\n");
					
					classBuilder.Append("\r\n\t\t\tFriend Sub New(ByVal e As ExecuteFunctionCompletedEventArgs)\r\n");
					classBuilder.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
					classBuilder.Append("\t\t\tEnd Sub\r\n");

                    // The value-carrying constructor exists only when results were collected; its
                    // parameters line up with resultValues.
                    if(constructorParameters.Count > 0)
					{
						classBuilder.AppendFormat("\r\n\t\t\tFriend Sub New(ByVal e As ExecuteFunctionCompletedEventArgs, {1})\r\n", messageContainer, String.Join(", ", constructorParameters.ToArray()));
						classBuilder.Append("\t\t\t\tMyBase.New(e.Results, e.Error, e.Cancelled)\r\n");
						classBuilder.AppendFormat("\t\t\t\t{0}\r\n", String.Join("\r\n\t\t\t\t", constructorParameterAssignments.ToArray()));
						classBuilder.Append("\t\t\tEnd Sub\r\n");
					}

					classBuilder.Append("\t\tEnd Class\r\n");
				}

				// Helper classes start with the returned import's class, written with the Visual
				// Basic writers and the csharp flag set to false for the recursive pass.
				if(resultObject != null && resultObject is ImportDefinition)
				{
                    ImportDefinition importDefinition = (ImportDefinition)resultObject;

					if(importDefinition.DataType == "STRUCTURE")
					{
						if(DesignHelper.CanGenerateClass(returnType, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap))
						{
						    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
							WriteStructureVisualBasic(classBuilder, returnType, importDefinition.StructureFields, accessModifier, importDefinition.FixedLength, importDefinition.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, false, classBuilder, importDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}
                    else if(importDefinition.DataType == "ITAB")
						if(DesignHelper.CanGenerateClass(returnType, reuseClasses, "T|" + importDefinition.ABAPStructureName, generatedObjectMap))
						{
                            string tableName = returnType;
							string structureName = String.IsNullOrEmpty(importDefinition.StructureName) ? importDefinition.Name + "Structure" : importDefinition.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + importDefinition.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							string structureCollection = structureName + "Collection";
						    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
							WriteTableVisualBasic(projectType, classBuilder, importDefinition.Name, tableName, structureName, structureCollection, importDefinition.StructureFields, importDefinition.FixedLength, importDefinition.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							this.WriteStructureAndTableRecursive(projectType, false, classBuilder, importDefinition.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
				}

				// Imports
				foreach(ImportDefinition i in this.Imports)
					if(Convert.ToBoolean(i.Passed))
					{
						if(i.DataType == "STRUCTURE")
						{
							string structureName = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

							// Comparing with returnType skips the class already written for a
							// returned import.
							if(returnType != structureName && DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap))
							{
								StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteStructureVisualBasic(classBuilder, structureName, i.StructureFields, accessModifier, i.FixedLength, i.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, false, classBuilder, i.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
						else if(i.DataType == "ITAB")
						{
							String tableName = ( String.IsNullOrEmpty(i.StructureName) ? i.Name : i.StructureName ) + "Table";
							tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + i.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							if(returnType != tableName && DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + i.ABAPStructureName, generatedObjectMap))
							{
								String structureName = String.IsNullOrEmpty(i.StructureName) ? i.Name + "Structure" : i.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + i.ABAPStructureName, generatedObjectMap);
								String structureCollection = structureName + "Collection";
							    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteTableVisualBasic(projectType, classBuilder, i.Name, tableName, structureName, structureCollection, i.StructureFields, i.FixedLength, i.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, false, classBuilder, i.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}

				// Exports
				foreach(ExportDefinition e in this.Exports)
					if(Convert.ToBoolean(e.Passed))
					{
						if(e.DataType == "STRUCTURE")
						{
							string structureName = String.IsNullOrEmpty(e.StructureName) ? e.Name + "Structure" : e.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + e.ABAPStructureName, generatedObjectMap))
							{
								StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteStructureVisualBasic(classBuilder, structureName, e.StructureFields, accessModifier, e.FixedLength, e.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, false, classBuilder, e.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
						else if(e.DataType == "ITAB")
						{
							String tableName = ( String.IsNullOrEmpty(e.StructureName) ? e.Name : e.StructureName ) + "Table";
							tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + e.ABAPStructureName, generatedObjectMap))
							{
								String structureName = String.IsNullOrEmpty(e.StructureName) ? e.Name + "Structure" : e.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + e.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
								String structureCollection = structureName + "Collection";
							    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteTableVisualBasic(projectType, classBuilder, e.Name, tableName, structureName, structureCollection, e.StructureFields, e.FixedLength, e.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, false, classBuilder, e.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}

				// Changings
				foreach(ChangingDefinition c in this.Changings)
					if(Convert.ToBoolean(c.Passed))
					{
						if(c.DataType == "STRUCTURE")
						{
							string structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap))
							{
								StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteStructureVisualBasic(classBuilder, structureName, c.StructureFields, accessModifier, c.FixedLength, c.ABAPStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, false, classBuilder, c.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
						else if(c.DataType == "ITAB")
						{
							String tableName = ( String.IsNullOrEmpty(c.StructureName) ? c.Name : c.StructureName ) + "Table";
							tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + c.ABAPStructureName, generatedObjectMap))
							{
								string structureName = String.IsNullOrEmpty(c.StructureName) ? c.Name + "Structure" : c.StructureName;
								structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + c.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
								string structureCollection = structureName + "Collection";
							    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
								WriteTableVisualBasic(projectType, classBuilder, c.Name, tableName, structureName, structureCollection, c.StructureFields, c.FixedLength, c.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
								this.WriteStructureAndTableRecursive(projectType, false, classBuilder, c.StructureFields, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
							}
						}
					}

				// Tables
				foreach(FTableDefinition t in this.Tables)
					if(Convert.ToBoolean(t.Returned) || Convert.ToBoolean(t.Passed))
					{
						// Tables get their classes whether Returned or Passed, after the other
						// parameter kinds.
						String tableName = String.IsNullOrEmpty(t.TableName) ? t.Name + "Table" : t.TableName;
						tableName = DesignHelper.GetReuseClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

						if(DesignHelper.CanGenerateClass(tableName, reuseClasses, "T|" + t.ABAPStructureName, generatedObjectMap))
						{
							String structureName = String.IsNullOrEmpty(t.StructureName) ? t.Name + "Structure" : t.StructureName;
							structureName = DesignHelper.GetReuseClass(structureName, reuseClasses, "S|" + t.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
							String structureCollection = structureName + "Collection";
						    StringBuilder classBuilder = createObjectsOutsideOfContextClass ? outsideOfContextClassCode : codeBuilder;
							WriteTableVisualBasic(projectType, classBuilder, t.Name, tableName, structureName, structureCollection, t.StructureFields, t.FixedLength, t.ABAPStructureName, accessModifier, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);
						}
					}

			// As in ToCSharp, helper classes may instead have gone to outsideOfContextClassCode.
			return codeBuilder.ToString();
		}

		/// <summary>
		/// Visual Basic version of WriteStructureCSharp, with the same layout: a wrapper around
		/// _structure exposed as Struct, lazily cached child wrappers, typed scalar properties, a
		/// layout-building constructor and a wrapping constructor.
		/// </summary>
		private void WriteStructureVisualBasic(StringBuilder sbc, String structureName, List<StructureFieldDefinition> structureFields, String modifier, String fixedLength, String abapStructureName, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
		{
			sbc.AppendLine();
			sbc.AppendLine("\t\t<Serializable> _");
			sbc.AppendFormat("\t\tPartial {0} Class {1}\r\n\r\n", modifier, structureName);
			sbc.Append("\t\t\tPrivate _structure As ERPStructure\r\n\r\n");

			// Structure property for use with interop in ERPStructure classes
			sbc.Append("\t\t\t<Browsable(False)> _\r\n");
			sbc.Append("\t\t\tPublic ReadOnly Property Struct() As ERPStructure\r\n");
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.Append("\t\t\t\t\tReturn _structure\r\n");
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");

			// Write properties
			foreach(StructureFieldDefinition f in structureFields)
				if(!Convert.ToBoolean(f.Skip))
				{
					if(f.DataType == "STRUCTURE")
					{
						String structureName2 = String.IsNullOrEmpty(f.StructureName) ? f.Name + "Structure" : f.StructureName;
						structureName2 = DesignHelper.GetReuseClass(structureName2, reuseClasses, "S|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
						string property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

						// Dim at class level declares a private field holding the cached child
						// wrapper.
						sbc.AppendFormat("\t\t\tDim _{1} As {0}\r\n\r\n",
													 structureName2, property);

						sbc.AppendFormat("\t\t\tPublic ReadOnly Property {1}() As {0}\r\n", structureName2, property);
						sbc.Append("\t\t\t\tGet\r\n");
						sbc.AppendFormat("\t\t\t\t\tIf _{0} Is Nothing Then\r\n", property);
						sbc.AppendFormat("\t\t\t\t\t\t_{0} = New {1}(DirectCast(_structure(\"{2}\"), ERPStructure))\r\n",
															 property, structureName2, f.Name);
						sbc.Append("\t\t\t\t\tEnd If\r\n");
						sbc.AppendFormat("\t\t\t\t\tReturn _{0}\r\n", property);
						sbc.Append("\t\t\t\tEnd Get\r\n");
						sbc.Append("\t\t\tEnd Property\r\n\r\n");
					}
					else if(f.DataType == "ITAB")
					{
						string typeName = ( String.IsNullOrEmpty(f.StructureName) ? f.Name : f.StructureName ) + "Table";
						typeName = DesignHelper.GetReuseClass(typeName, reuseClasses, "T|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
						String property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

						sbc.AppendFormat("\t\t\tDim _{1} As {0}\r\n\r\n",
													 typeName, property);

						sbc.AppendFormat("\t\t\tPublic ReadOnly Property {1}() As {0}\r\n", typeName, property);
						sbc.Append("\t\t\t\tGet\r\n");
						sbc.AppendFormat("\t\t\t\t\tIf _{0} Is Nothing Then\r\n", property);
						sbc.AppendFormat("\t\t\t\t\t\t_{0} = New {1}(DirectCast(_structure(\"{2}\"), ERPTable))\r\n",
															 property, typeName, f.Name);
						sbc.Append("\t\t\t\t\tEnd If\r\n");
						sbc.AppendFormat("\t\t\t\t\tReturn _{0}\r\n", property);
						sbc.Append("\t\t\t\tEnd Get\r\n");
						sbc.Append("\t\t\tEnd Property\r\n\r\n");
					}
					else
					{
						// Scalar properties read through DirectCast to the mapped type and write
						// the value straight into _structure, keyed by the ABAP field name.
						sbc.AppendFormat("\t\t\tPublic Property {0}() As {1}\r\n",
							String.IsNullOrEmpty(f.Property) ? f.Name : f.Property, DesignHelper.GetTypeNameVisualBasic(f.DataType));

						sbc.Append("\t\t\t\tGet\r\n");
						sbc.AppendFormat("\t\t\t\t\tReturn DirectCast(_structure(\"{0}\"), {1})\r\n",
							f.Name, DesignHelper.GetTypeNameVisualBasic(f.DataType));

						sbc.Append("\t\t\t\tEnd Get\r\n");

						sbc.Append("\t\t\t\tSet\r\n");
						sbc.AppendFormat("\t\t\t\t\t_structure(\"{0}\") = value\r\n", f.Name);
						sbc.Append("\t\t\t\tEnd Set\r\n");

						sbc.Append("\t\t\tEnd Property\r\n\r\n");
					}
				}

			// Constructor (empty)
			sbc.Append("\t\t\tPublic Sub New()\r\n");
			// The layout-building constructor fills the column collection; the optional
			// FixedLength and ABAP structure name are set before any column is added.
			sbc.Append("\t\t\t\tDim collection As ERPTableColumnCollection = New ERPTableColumnCollection()\r\n");

			if(!String.IsNullOrEmpty(fixedLength))
				sbc.AppendFormat("\t\t\t\tcollection.FixedLength = {0}\r\n", fixedLength);

			if(!String.IsNullOrEmpty(abapStructureName))
				sbc.AppendFormat("\t\t\t\tcollection.ABAPStructureName = \"{0}\"\r\n", abapStructureName);

			sbc.Append("\t\t\t\tDim c As ERPTableColumn = Nothing\r\n");
			foreach(StructureFieldDefinition f in structureFields)
			{
				int offset;

				// An Offset that fails to parse or is negative becomes 0, so for example "8" gives
				// 8 and "" gives 0.
				if(!int.TryParse(f.Offset, out offset) || offset < 0)
					offset = 0;

				if(f.DataType == "STRUCTURE")
				{
					String structureName2 = String.IsNullOrEmpty(f.StructureName) ? f.Name + "Structure" : f.StructureName;
					structureName2 = DesignHelper.GetReuseClass(structureName2, reuseClasses, "S|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					string property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

					sbc.AppendFormat(Convert.ToBoolean(f.Skip) ? "\t\t\t\tDim _{0} As New {1}()\r\n" : "\t\t\t\t_{0} = New {1}()\r\n",
													 property, structureName2);
					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n",
													 f.Name, f.Length, f.Decimals, f.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					// Inside the constructor, NestedColumns is read from the child wrapper just
					// created, which for a skipped field is a local of the constructor.
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Struct.Columns\r\n",
													 property);
					sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
				}
				else if(f.DataType == "ITAB")
				{
					string typeName = ( String.IsNullOrEmpty(f.StructureName) ? f.Name : f.StructureName ) + "Table";
					typeName = DesignHelper.GetReuseClass(typeName, reuseClasses, "T|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
					String property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

					sbc.AppendFormat(Convert.ToBoolean(f.Skip) ? "\t\t\t\tDim _{0} As New {1}()\r\n" : "\t\t\t\t_{0} = New {1}()\r\n",
													 property, typeName);
					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, ERPType.ITAB)\r\n",
													 f.Name, f.Length);
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = _{0}.Table.Columns\r\n", property);
					sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
				}
				else
				{
					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n",
													 f.Name, f.Length, f.Decimals, f.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.Append("\t\t\t\tcollection.Add(c)\r\n");
				}
			}
			// The ERPStructure is created only after every column is in the collection.
			sbc.Append("\r\n\t\t\t\t_structure = New ERPStructure(collection)\r\n\r\n");

			// Non-skipped nested fields of the new structure are then set from the child wrappers
			// created in the column loop.
			foreach(StructureFieldDefinition f in structureFields)
				if(!Convert.ToBoolean(f.Skip))
				{
					String property = String.IsNullOrEmpty(f.Property) ? f.Name : f.Property;

					if(f.DataType == "STRUCTURE")
						sbc.AppendFormat("\t\t\t\t_structure(\"{0}\") = _{1}.Struct\r\n", f.Name, property);
					else if(f.DataType == "ITAB")
						sbc.AppendFormat("\t\t\t\t_structure(\"{0}\") = _{1}.Table\r\n", f.Name, property);
				}

			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			// Constructor (with existing structure)
			sbc.Append("\t\t\tPublic Sub New(ByVal struct As ERPStructure)\r\n");
			sbc.Append("\t\t\t\t_structure = struct\r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			sbc.Append("\t\tEnd Class\r\n");
		}

		/// <summary>
		/// Visual Basic version of WriteTableCSharp, which writes the table wrapper, the row class
		/// when allowed, and the row collection class. Unlike the C# version, the table caches its
		/// Rows wrapper, and the collection's GetEnumerator resets the position before returning
		/// itself.
		/// </summary>
		private void WriteTableVisualBasic(ProjectType projectType, StringBuilder sbc, String name, string tableName, string structureName, string structureCollection, List<StructureFieldDefinition> structureFields, String fixedLength, String abapStructureName, String modifier, bool reuseClasses, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
		{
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
			// The Visual Basic table caches its Rows wrapper, so repeated enumerations share one
			// position. The wrapper's GetEnumerator resets that position, so each enumeration
			// starts at the first row.
			sbc.AppendFormat("\t\t\tDim _rows As {0}\r\n\r\n", structureCollection);

			sbc.Append("\t\t\tPublic ReadOnly Property Table() As ERPTable\r\n");
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.Append("\t\t\t\t\tReturn _table\r\n");
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");

			// RowCount property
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

			// The default property Item gives table(i) indexer syntax, wrapping each row in a new
			// row object.
			sbc.AppendFormat("\t\t\tDefault Public ReadOnly Property Item(ByVal index As Integer) As {0}\r\n", structureName);
			sbc.Append("\t\t\t\tGet\r\n");
			sbc.AppendFormat("\t\t\t\t\tReturn New {0}(DirectCast(_table(index), ERPStructure))\r\n", structureName);
			sbc.Append("\t\t\t\tEnd Get\r\n");
			sbc.Append("\t\t\tEnd Property\r\n\r\n");

			// Constructor
			sbc.Append("\t\t\tPublic Sub New()\r\n");
			// The table is named after the ABAP parameter, matching the Table.Name set by the
			// generated method before sending.
			sbc.AppendFormat("\t\t\t\t_table = New ERPTable(\"{0}\")\r\n", name);
			sbc.Append("\t\t\t\tDim c As ERPTableColumn = Nothing\r\n");

			foreach(StructureFieldDefinition f in structureFields)
			{
				int offset;

				if(!int.TryParse(f.Offset, out offset) || offset < 0)
					offset = 0;

				if(f.DataType == "STRUCTURE")
				{
					String structureName2 = String.IsNullOrEmpty(f.StructureName) ? f.Name + "Structure" : f.StructureName;
					structureName2 = DesignHelper.GetReuseClass(structureName2, reuseClasses, "S|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);

					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n",
													 f.Name, f.Length, f.Decimals, f.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					// Nested layout comes from a throwaway instance of the child wrapper, read
					// through Struct.Columns.
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = New {0}().Struct.Columns\r\n", structureName2);
					sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");
				}
				else if(f.DataType == "ITAB")
				{
					String typeName = ( String.IsNullOrEmpty(f.StructureName) ? f.Name : f.StructureName ) + "Table";
					typeName = DesignHelper.GetReuseClass(typeName, reuseClasses, "T|" + f.ABAPStructureName, generatedObjectMap, temporaryUsedObjectMap);
					sbc.AppendFormat("\t\t\t\tc = new ERPTableColumn(\"{0}\", {1}, ERPType.ITAB)\r\n",
													 f.Name, f.Length);
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.AppendFormat("\t\t\t\tc.NestedColumns = new {0}().Table.Columns\r\n", typeName);
					sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");
				}
				else
				{
					sbc.AppendFormat("\t\t\t\tc = New ERPTableColumn(\"{0}\", {1}, {2}, ERPType.{3})\r\n",
													 f.Name, f.Length, f.Decimals, f.RFCType.ToUpper());
					sbc.AppendFormat("\t\t\t\tc.Offset = {0}\r\n", offset.ToString());
					sbc.Append("\t\t\t\t_table.Columns.Add(c)\r\n");
				}
			}

			// As in the C# table writer, FixedLength and the ABAP structure name are set after
			// every column has been added.
			if(!String.IsNullOrEmpty(fixedLength))
				sbc.AppendFormat("\t\t\t\t_table.Columns.FixedLength = {0}\r\n", fixedLength);

			if(!String.IsNullOrEmpty(abapStructureName))
				sbc.AppendFormat("\t\t\t\t_table.Columns.ABAPStructureName =  \"{0}\"\r\n", abapStructureName);

			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			// Constructor
			sbc.Append("\t\t\tPublic Sub New(ByVal table As ERPTable)\r\n");
			sbc.Append("\t\t\t\t_table = table \r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			// AddRow method
			sbc.AppendFormat("\t\t\tPublic Function AddRow() As {0}\r\n", structureName);
			sbc.AppendFormat("\t\t\t\tReturn New {0}(_table.AddRow())\r\n", structureName);
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			// Add method
			sbc.AppendFormat("\t\t\tPublic Sub Add(ByVal item As {0})\r\n\r\n", structureName);
			sbc.Append("\t\t\t\tIf item Is Nothing Then\r\n");
			sbc.Append("\t\t\t\t\tThrow New ArgumentNullException(\"item\")\r\n");
			sbc.Append("\t\t\t\tEnd If\r\n\r\n");

			sbc.AppendFormat("\t\t\t\tDim row As {0} = AddRow()\r\n\r\n", structureName);

			sbc.Append("\t\t\t\tFor Each column As ERPTableColumn In row.Struct.Columns\r\n");
			sbc.Append("\t\t\t\t\trow.Struct(column.Name) = item.Struct(column.Name)\r\n");
			sbc.Append("\t\t\t\tNext\r\n\r\n");

			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			// GetEnumerator
			sbc.AppendFormat("\t\t\tFunction GetEnumerator() As IEnumerator(Of {0}) Implements IEnumerable(Of {0}).GetEnumerator\r\n", structureName);
			sbc.Append("\t\t\t\tReturn Rows.GetEnumerator()\r\n");
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			// Visual Basic lets the non-generic GetEnumerator carry a different name, so it is
			// declared as GetEnumerator2 and bound through Implements.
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

			// The row class is written between the table and collection classes when
			// CanGenerateClass allows it for the S| key.
			if(DesignHelper.CanGenerateClass(structureName, reuseClasses, "S|" + abapStructureName, generatedObjectMap))
				this.WriteStructureVisualBasic(sbc, structureName, structureFields, modifier, fixedLength, abapStructureName, reuseClasses, generatedObjectMap, temporaryUsedObjectMap);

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
			// Starts at -1 in the constructor, so Current is valid only after MoveNext returns
			// True.
			sbc.Append("\t\t\tDim _position As Integer\r\n\r\n");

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
			
			sbc.Append("\t\t\tPublic Function MoveNext() As Boolean Implements IEnumerator.MoveNext\r\n");
			// Increments first: from -1 the first call moves to 0 and returns True when any row
			// exists.
			sbc.Append("\t\t\t\t_position += 1\r\n");
			sbc.Append("\t\t\t\tReturn _position < _collection.Count\r\n");
			sbc.Append("\t\t\tEnd Function\r\n\r\n");

			sbc.Append("\t\t\tPublic Sub Reset() Implements IEnumerator.Reset\r\n");
			sbc.Append("\t\t\t\t_position = -1\r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			sbc.Append("\t\t\tPublic Sub Dispose() Implements IDisposable.Dispose\r\n");
			sbc.Append("\t\t\tEnd Sub\r\n\r\n");

			// Adds a row to the underlying collection and wraps it in the row class.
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
		/// Writes one function element with the five string fields as attributes and four child
		/// containers in the order imports, exports, changings, tables. Each container holds its
		/// items' own ToXml output, and containers are written even when empty. Create reads the
		/// same shape back.
		/// </summary>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("function");

			writer.WriteAttributeString("name", this.Name);
			writer.WriteAttributeString("methodName", this.MethodName);
			writer.WriteAttributeString("accessModifier", this.AccessModifier);
			// Only the description goes through DesignHelper.EncodeXml; the other attributes are
			// written as they are.
			writer.WriteAttributeString("description", DesignHelper.EncodeXml(this.Description));
			writer.WriteAttributeString("erpFunctionXml", this.ERPFunctionXml);

			writer.WriteStartElement("imports");
			foreach(ImportDefinition f in this.Imports)
				f.ToXml(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("exports");
			foreach(ExportDefinition f in this.Exports)
				f.ToXml(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("changings");
			foreach(ChangingDefinition f in this.Changings)
				f.ToXml(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("tables");
			foreach(FTableDefinition f in this.Tables)
				f.ToXml(writer);
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Renders the definition as an indented XML string holding only the function element; no
		/// XML declaration is written, because WriteStartDocument is not called.
		/// </summary>
		public String ToXml()
		{
			StringWriter tw = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(tw);
			writer.Formatting = Formatting.Indented;
			this.ToXml(writer);
			return tw.ToString();
		}

		/// <summary>
		/// Parses a string whose root is a function element, as produced by ToXml, into a new
		/// definition. Missing attributes fall back to defaults: accessModifier to public,
		/// description to empty and erpFunctionXml to null. Child items are selected by relative
		/// paths from the root, so elements outside the four known container paths are ignored.
		/// Malformed XML makes LoadXml throw an XmlException.
		/// </summary>
		public static FunctionDefinition Create(String xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlNode node = doc.DocumentElement;

			FunctionDefinition f = new FunctionDefinition(DesignHelper.GetXmlAttributeValue(node, "name"),
				DesignHelper.GetXmlAttributeValue(node, "methodName"),
				DesignHelper.GetXmlAttributeValue(node, "accessModifier", "public"),
				DesignHelper.GetXmlAttributeValue(node, "description", string.Empty));

			// Read with an explicit null default, so a definition saved without this attribute
			// keeps ERPFunctionXml null, as after the parameterless constructor.
			f.ERPFunctionXml = DesignHelper.GetXmlAttributeValue(node, "erpFunctionXml", null);

			// Imports
			foreach(XmlNode node2 in node.SelectNodes("imports/import"))
				f.Imports.Add(ImportDefinition.Create(node2));

			// Exports
			foreach(XmlNode node2 in node.SelectNodes("exports/export"))
				f.Exports.Add(ExportDefinition.Create(node2));

			// Changings
			foreach(XmlNode node2 in node.SelectNodes("changings/changing"))
				f.Changings.Add(ChangingDefinition.Create(node2));

			// Tables
			foreach(XmlNode node2 in node.SelectNodes("tables/table"))
				f.Tables.Add(FTableDefinition.Create(node2));

			// Items are appended in document order, which sets the order in which the generators
			// emit parameters and classes.
			return f;
		}
	}
}
