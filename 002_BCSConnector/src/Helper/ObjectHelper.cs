using System;
using System.Linq;
using BCSConnector.Core;
using BCSConnector.Objects;
using BCSConnector.Resources;
using ERPConnect;
using ERPConnect.Utils;

namespace BCSConnector.Helper
{
	/// <summary>
	/// Class to encapsulate the creation process of well known system object.
	/// </summary>
	internal class ObjectHelper
	{
		/// <summary>
		/// Creates a new EntityInfo instance from a given function.
		/// </summary>
		public static EntityInfo CreateNewEntityInfo(string connectionString, string objectName, FunctionParameter fp)
		{
			// The entity name is the upper-cased parameter name, and a null parameter name becomes
			// an empty name rather than failing here.
			EntityInfo ei = new EntityInfo
			{
				Name = (fp.Name ?? string.Empty).ToUpper(), Namespace = StringTable.DefaultEntityNamespace,
				Version = "1.0.0.0",
				EstimatedInstanceCount = 1000,
				ObjectType = ObjectTypes.Function,
				ObjectName = objectName
			};

			// For function entities the parameter name repeats the entity name, so the two stay
			// the same only while neither is renamed later.
			ei.ParameterName = ei.Name;
			ei.ParameterType = fp.Type;
			ei.StructureName = fp.StructureName;

			// Create fields.
			SetFieldInfoForFunction(ei, fp);

			// Marking the fresh entity unchanged keeps the generated fields and methods from
			// counting as user edits.
			ei.SetUnchanged();
			return ei;
		}

		/// <summary>
		/// Creates a new EntityInfo instance from a given object name.
		/// </summary>
		public static EntityInfo CreateNewEntityInfo(string connectionString, string objectName)
		{
			EntityInfo ei = new EntityInfo();
			ei.Name = (objectName ?? string.Empty).ToUpper();
			ei.Namespace = StringTable.DefaultEntityNamespace;
			ei.Version = "1.0.0.0";
			ei.EstimatedInstanceCount = 1000;
			ei.ObjectType = ObjectTypes.Table;
			ei.ObjectName = ei.Name;

			// Create field infos.
			ProgressDialog.Current.ReportWithCancellationCheck("Connecting with SAP...");
			// The connection is closed on every path, including a cancellation or SAP error
			// raised after Open.
			R3Connection con = new R3Connection(connectionString);
			con.Open();
			try
			{

			ProgressDialog.Current.ReportWithCancellationCheck("Creating field list from table...");
			// Fields must exist before primary keys are read, because key detection only flags
			// fields that were already added.
			SetFieldInfoForTable(con, ei);

			ProgressDialog.Current.ReportWithCancellationCheck("Creating identifiers from table...");
			// Identifiers come from the key flags set here, so HasIdentifiers below is only true
			// once this step has run.
			SetPrimaryKeysForTable(con, ei);

			// Create read methods.
			if (ei.HasIdentifiers)
			{
				ProgressDialog.Current.ReportWithCancellationCheck("Creating default methods for new entity...");
				// Default read methods need at least one identifier, because the limit filter maps
				// to the first one.
				CreateReadMethodsForTable(ei);
			}
			}
			finally
			{
				con.Close();
			}

			ei.SetUnchanged();
			return ei;
		}
		
		/// <summary>
		/// Creates a new Finder for a given entity and function.
		/// </summary>
		public static MethodInfo CreateNewFinderMethod(string connectionString, EntityInfo ei, string functionName)
		{
			MethodInfo mi = new MethodInfo();
			mi.MethodType = MethodTypes.Finder;

			// String to store the first primary key field name.
			string firstPrimaryKeyFieldName = null;
			
			// Table or function.
			if (ei.ObjectType == ObjectTypes.Table)
			{
				mi.ObjectName = ei.ObjectName;
				mi.Name = StringTable.DefaultMethodReadTableName;

				// Check entity identifier for limit filter descriptor.
				if (ei.HasIdentifiers)
				{
					// The limit filter always maps to the first identifier; with no identifiers
					// the finder gets no limit filter at all.
					firstPrimaryKeyFieldName = ei.Identifiers[0].Name;

					mi.FilterDescriptors.Add(new FilterDescriptorInfo
					{
						Name = StringTable.DefaultMethodLimitFilterName,
						Type = FilterTypes.Limit,
						MappingName = ei.Identifiers[0].FieldName,
						MappingType = MappingTypes.Field,
						DefaultValue = "1000",
						ParameterName = firstPrimaryKeyFieldName
					});
				}

				// Add return parameter.
				mi.ReturnParameters.Add(new ReturnParameterInfo { Name = ei.ObjectName });
				// A table finder has exactly one return parameter, named after the table, so it is
				// selected directly.
				mi.ReturnParameter = mi.ReturnParameters[0];
			}
			else if (ei.ObjectType == ObjectTypes.Function)
			{
				mi.ObjectName = functionName;
				mi.Name = StringTable.DefaultMethodFinderName;

				// Get remaining exports and check for input parameter.
				R3Connection con = new R3Connection(connectionString);
				con.Open();
				try
				{
				RFCFunction fc = con.CreateFunction(functionName);
				// Exports of the function become the finder's inputs; exports whose type fails
				// IsExportTypeValid are left out.
				foreach (RFCParameter export in fc.Exports)
				{
					if (TypeHelper.IsExportTypeValid(export))
					{
						mi.InputParameters.Add(new InputParameterInfo
							{
								Name = export.Name,
								TypeName = TypeHelper.GetDotNetTypeName(export.Type.ToString()),
								ABAPType = new BCSConnector.Core.ABAPType(export.Type, export.Length, export.Decimals)
							});
					}
				}

				// Get tables and check for return value.
				foreach (RFCTable table in fc.Tables)
				{
					// Only one table is allowed as return value, because it has to be a named value.
					if (table.Columns.ABAPStructureName == ei.StructureName)
					{
						// Every table whose structure matches the entity counts as a candidate
						// return value, so more than one can be collected.
						mi.ReturnParameters.Add(new ReturnParameterInfo { Name = table.Name });
					}
				}

				// Check entity identifier for limit filter descriptor.
				if (ei.HasIdentifiers)
				{
					firstPrimaryKeyFieldName = ei.Identifiers[0].Name;

					mi.FilterDescriptors.Add(new FilterDescriptorInfo
					{
						Name = StringTable.DefaultMethodLimitFilterName,
						Type = FilterTypes.Limit,
						MappingName = ei.Identifiers[0].FieldName,
						MappingType = MappingTypes.Field,
						DefaultValue = "1000",
						ParameterName = firstPrimaryKeyFieldName
					});
				}

				// Check return value count.
				if (mi.ReturnParameters.Count == 0)
				{
					// A function with no table of the entity's structure cannot serve as a finder
					// for this entity.
					throw new FunctionException(StringTable.NoTableParameterInFunctionFoundThatUsesEntityStructure);
				}
				else if (mi.ReturnParameters.Count == 1)
				{
					// With two or more candidates no return parameter is chosen here, and the
					// choice is left open.
					mi.ReturnParameter = mi.ReturnParameters[0];
				}

				}
				finally
				{
					// The connection is closed on every path, including the exception above.
					con.Close();
				}
			}
			else
			{
				// Only table and function entities can get a finder.
				throw new NotSupportedException();
			}

			mi.SetUnchanged();
			return mi;
		}

		/// <summary>
		/// Creates a new specific Finder for a given entity and function.
		/// </summary>
		public static MethodInfo CreateNewSpecificFinderMethod(string connectionString, EntityInfo ei, string functionName)
		{
			MethodInfo mi = new MethodInfo();
			mi.MethodType = MethodTypes.SpecificFinder;

			// Table or function.
			if (ei.ObjectType == ObjectTypes.Table)
			{
				mi.ObjectName = ei.ObjectName;
				mi.Name = StringTable.DefaultMethodReadTableRecordName;

				mi.ReturnParameters.Add(new ReturnParameterInfo { Name = ei.ObjectName });
				// The record reader returns the table row itself, so its single return parameter
				// is preselected.
				mi.ReturnParameter = mi.ReturnParameters[0];

				// Check each entity identifier for input parameter.
				foreach (FieldInfo fi in ei.Identifiers)
				{
					// Each key field becomes one input, so a table with a two-field key needs two
					// input values.
					mi.InputParameters.Add(new InputParameterInfo
						{
							Name = fi.FieldName,

							TypeName = fi.TypeName,
							MappingName = fi.FieldName
						});
				}						
			}
			else if (ei.ObjectType == ObjectTypes.Function)
			{
				mi.ObjectName = functionName;
				mi.Name = StringTable.DefaultMethodSpecificFinderName;

				// Get remaining exports and check for input parameter.
				R3Connection con = new R3Connection(connectionString);
				con.Open();
				RFCFunction fc;
				try
				{
				fc = con.CreateFunction(functionName);
				foreach (RFCParameter export in fc.Exports)
				{
					if (TypeHelper.IsExportTypeValid(export))
					{
						mi.InputParameters.Add(new InputParameterInfo
							{
								Name = export.Name,
								TypeName = TypeHelper.GetDotNetTypeName(export.Type.ToString()),
								ABAPType = new BCSConnector.Core.ABAPType(export.Type, export.Length, export.Decimals)
							});
					}
				}
				}
				finally
				{
					// The connection is closed before the imports and tables are read below, so those
					// reads work only on the function metadata already loaded.
					con.Close();
				}

				// Check input parameter count.
				if (mi.InputParameters.Count == 0)
				{
					// A specific finder needs at least one export to pass the identifying value.
					throw new FunctionException(StringTable.NoExportParameterInFunctionFound);
				}
				// Find mapping between entity field and input parameter.
				foreach (FieldInfo ef in ei.Fields)
				{
					// Inputs are looked up by field name, so only exports named exactly like an
					// entity field get a mapping.
					InputParameterInfo input = mi.InputParameters[ef.FieldName];
					if (input != null)
						input.MappingName = ef.FieldName;
				}

				// Get imports and check for return value.
				foreach (RFCParameter import in fc.Imports)
				{
					// Only one table is allowed as return value, because it has to be a named value.
					if (import.IsStructure() && import.ToStructure().Columns.ABAPStructureName == ei.StructureName)
					{
						// A structure import is marked with the type "Import" so it can be told
						// apart from table return values, which carry no type.
						mi.ReturnParameters.Add(new ReturnParameterInfo { Name = import.Name, Type = "Import" });
					}
				}

				// Get tables and check for return value.
				foreach (RFCTable table in fc.Tables)
				{
					if (table.Columns.ABAPStructureName == ei.StructureName)
					{
						mi.ReturnParameters.Add(new ReturnParameterInfo { Name = table.Name });
					}
				}

				// Check return value count.
				if (mi.ReturnParameters.Count == 0)
				{
					throw new FunctionException(StringTable.NoTableParameterInFunctionFoundThatUsesEntityStructure);
				}
				else if (mi.ReturnParameters.Count == 1)
				{
					// A single candidate is chosen automatically; with several, ReturnParameter
					// stays unset.
					mi.ReturnParameter = mi.ReturnParameters[0];
				}
			}
			else
			{
				throw new NotSupportedException();
			}

			mi.SetUnchanged();
			return mi;
		}

		/// <summary>
		/// Create a new creator method (CREATE, INSERT or similar).
		/// </summary>
		public static MethodInfo CreateNewCreatorMethod(string connectionString, EntityInfo ei, string functionName)
		{
			return ObjectHelper.CreateCUDMethod(connectionString, ei, functionName, MethodTypes.Creator, true);
		}

		/// <summary>
		/// Create a new updater method (UPDATE or similar).
		/// </summary>
		public static MethodInfo CreateNewUpdaterMethod(string connectionString, EntityInfo ei, string functionName)
		{
			return ObjectHelper.CreateCUDMethod(connectionString, ei, functionName, MethodTypes.Updater, true);
		}

		/// <summary>
		/// Create a new deleter method (DELETE or similar).
		/// </summary>
		public static MethodInfo CreateNewDeleterMethod(string connectionString, EntityInfo ei, string functionName)
		{
			// Deleters are created without the entity structure mapping and do not require a
			// structure export.
			return ObjectHelper.CreateCUDMethod(connectionString, ei, functionName, MethodTypes.Deleter, false);
		}

		/// <summary>
		/// Set the field info for given function parameter.
		/// </summary>
		internal static void SetFieldInfoForFunction(EntityInfo ei, FunctionParameter fp)
		{
			foreach (FunctionParameterFieldInfo field in fp.Fields)
			{
				// Add field info to entity.
				ei.Fields.Add(new FieldInfo
				{
					FieldName = field.Name,
					TypeName = TypeHelper.GetDotNetTypeName(field.ABAPTypeName),
					IsSelected = true,
					Length = field.Length
				});
			}
		}

		/// <summary>
		/// Set the field info for a given table.
		/// </summary>
		internal static void SetFieldInfoForTable(R3Connection connection, EntityInfo ei)
		{
			ReadTable rt = new ReadTable(connection);
			rt.TableName = ei.Name;

			// Get all fields.
			rt.RetrieveAllFieldsOfTable();

			// Add to entity info.
			foreach (ReadTableField field in rt.Fields)
			{
				// These single-letter ABAP types stop the whole entity build instead of just
				// skipping the field.
				switch (field.ABAPType)
				{
					case "h":
					case "r":
					case "l":
						// Nested structure, reference or raw not supported.
						throw new ERPException(string.Format(StringTable.NotSupportedABAPTypesMessageFormat, field.ABAPType));
				}
								
				// Add field info to entity.
				ei.Fields.Add(new FieldInfo
					{
						FieldName = field.FieldName,
						TypeName = TypeHelper.GetDotNetTypeName(field.ABAPType),
						IsSelected = true,
						Length = field.Length
					});
			}
		}

		/// <summary>
		/// Set primary keys for entity.
		/// </summary>
		internal static void SetPrimaryKeysForTable(R3Connection connection, EntityInfo ei)
		{
			// Execute rfc.
			RFCFunction fc = connection.CreateFunction("DDIF_FIELDINFO_GET");
			// DDIF_FIELDINFO_GET returns one row per field in DFIES_TAB, and KEYFLAG is "X" for
			// key fields.
			fc.Exports["TABNAME"].ParamValue = ei.ObjectName;
			fc.Execute();

			// Set identifier flag.
			foreach (RFCStructure row in fc.Tables["DFIES_TAB"].Rows)
			{
				if (row["KEYFLAG"].ToString().Equals("X"))
				{
					// Find field and set identifier.
					FieldInfo fi = ei.Fields.FirstOrDefault(i => i.FieldName == row["FIELDNAME"].ToString());
					if (fi != null)
					{
						fi.IsIdentifier = true;
					}
				}
			}
		}

		/// <summary>
		/// Create standard read methods for a new entity.
		/// </summary>
		internal static void CreateReadMethodsForTable(EntityInfo ei)
		{
			// Finder method for read all records
			MethodInfo mi = new MethodInfo();
			// The finder is added to the entity first and filled in afterwards.
			mi.Name = StringTable.DefaultMethodReadTableName;
			mi.ObjectName = ei.ObjectName;
			mi.MethodType = MethodTypes.Finder;
			ei.Methods.Add(mi);

			// Add filter descriptor for limit.
			mi.FilterDescriptors.Add(new FilterDescriptorInfo
			{
				Name = StringTable.DefaultMethodLimitFilterName,
				Type = FilterTypes.Limit,
				MappingName = ei.Identifiers[0].FieldName,
				MappingType = MappingTypes.Field,
				DefaultValue = "1000",
				ParameterName = "limit"
			});

			// Add return parameter.
			mi.ReturnParameters.Add(new ReturnParameterInfo { Name = ei.ObjectName });
			mi.ReturnParameter = mi.ReturnParameters[0];


			// Specific finder method for read one distinct record.
			mi = new MethodInfo();
			mi.Name = StringTable.DefaultMethodReadTableRecordName;
			mi.ObjectName = ei.ObjectName;
			mi.MethodType = MethodTypes.SpecificFinder;
			ei.Methods.Add(mi);

			// Add return parameter.
			mi.ReturnParameters.Add(new ReturnParameterInfo { Name = ei.ObjectName });
			mi.ReturnParameter = mi.ReturnParameters[0];

			// Add input parameters for one identifier field.
			foreach (FieldInfo fi in ei.Identifiers)
			{
				mi.InputParameters.Add(new InputParameterInfo
				{
					Name = fi.FieldName,
					TypeName = fi.TypeName,
					MappingName = fi.FieldName
				});
			}
		}

		/// <summary>
		/// Creates a new CUD (Creator, Updater or Deleter) method for an entity based on a function name.
		/// </summary>
		internal static MethodInfo CreateCUDMethod(string connectionString, EntityInfo ei, string functionName, MethodTypes methodType, bool setEntity)
		{
			// General settings.
			bool checkForStructureExportParameter = true;
			// This is set only when a structure export matches the entity structure. Without one,
			// creators and updaters are rejected below.
			bool isEntityParameterAvailable = false;

			// Method info preparation.
			MethodInfo mi = new MethodInfo();
			mi.ObjectName = functionName;
			mi.MethodType = methodType;

			// Specific settings.
			switch (methodType)
			{
				case MethodTypes.Creator:
					mi.Name = ei.ObjectType == ObjectTypes.Table ? StringTable.DefaultMethodCreatorNameTable : StringTable.DefaultMethodCreatorName;
					break;
				case MethodTypes.Updater:
					mi.Name = ei.ObjectType == ObjectTypes.Table ? StringTable.DefaultMethodUpdaterNameTable : StringTable.DefaultMethodUpdaterName;
					break;
				case MethodTypes.Deleter:
					mi.Name = ei.ObjectType == ObjectTypes.Table ? StringTable.DefaultMethodDeleterNameTable : StringTable.DefaultMethodDeleterName;
					// A deleter only needs key values, so a missing structure export is allowed.
					checkForStructureExportParameter = false;
					break;
			}
			
			// Get correct structure name.
			string structureName = ei.ObjectType == ObjectTypes.Table ? ei.ObjectName : ei.StructureName;

			// Get remaining exports and check for input parameter.
			R3Connection con = new R3Connection(connectionString);
			con.Open();
			RFCFunction fc;
			try
			{
			fc = con.CreateFunction(mi.ObjectName);
			
			foreach (RFCParameter export in fc.Exports)
			{
				// Structures require a special handling.
				if (export.IsStructure())
				{
					// Check for proper structure name.
					if (export.ToStructure().Columns.ABAPStructureName == structureName)
					{
						isEntityParameterAvailable = true;
						mi.InputParameters.Add(new InputParameterInfo
							{
								Name = export.Name,
								TypeName = "Structure"
							});
					}
				}
				// Normal types.
				else
				{
					// Non-structure exports are added only when their type can be converted;
					// structures that do not match the entity are left out entirely.
					if (TypeHelper.IsExportTypeValid(export))
					{
						mi.InputParameters.Add(new InputParameterInfo
							{
								Name = export.Name,
								TypeName = TypeHelper.GetDotNetTypeName(export.Type.ToString()),
								ABAPType = new BCSConnector.Core.ABAPType(export.Type, export.Length, export.Decimals)
							});
					}
				}
			}
			
			}
			finally
			{
				// Close connection handle.
				con.Close();
			}

			// Check input parameter count.
			if (mi.InputParameters.Count == 0)
			{
				throw new FunctionException(StringTable.NoExportParameterInFunctionFound);
			}

			// Check if structure input parameter available for non "Deleter" methods.
			if (checkForStructureExportParameter && !isEntityParameterAvailable)
			{
				// Creators and updaters must take the whole entity as a structure export.
				throw new FunctionException(StringTable.NoExportParameterOfTypeStructureInFunctionFound, new object[] { structureName });
			}

			// Find mapping between entity field and input parameter.
			foreach (FieldInfo ef in ei.Fields)
			{
				InputParameterInfo input = mi.InputParameters[ef.FieldName];
				if (input != null)
					input.MappingName = ef.FieldName;
            }

			// Normal parameters could not be map directly to the entitys structure (maybe the first).
			// Thats why we use the XSLT Transformation as workaround to map the structure itself.
			if (setEntity)
			{
				foreach (InputParameterInfo input in mi.InputParameters)
				{
					if (input.TypeName == "Structure")
						input.MappingName = "<<ENTITY>>";
				}
			}

			mi.SetUnchanged();
			return mi;
		}

	}
}
