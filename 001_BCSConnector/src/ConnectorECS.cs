/*
 * Runs model-defined Finder, SpecificFinder, Updater, Deleter and Creator operations from
 * SharePoint Business Connectivity Services against an ERP backend through ERPConnect Services.
 * ExecuteStatic builds a Context from the method instance and arguments, then dispatches on the
 * method type and the entity's object type. Each handler writes its result into the signature
 * argument slot of the Return parameter. Function-based entities call a remote function, setting
 * its exports from call arguments and static model values, and convert the returned table or
 * structure. Table-based entities build a WHERE clause and run a table query instead. EntityObject
 * holds one record keyed by entity property name and can write itself back into function
 * structures; most failures are rewrapped as RuntimeException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ERPConnect;
using ERPConnectServices;
using ERPConnectServices.Licensing;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.Runtime;
using Microsoft.SharePoint;
using BCSConnector.Helper;
using BCSConnector.Objects;
using System.Data;

namespace BCSConnector
{
	public class ConnectorECS : ISystemUtility, IAdministrableSystem, ISystemPropertyValidator
	{
		public ITypeReflector DefaultTypeReflector => null;

		public IConnectionManager DefaultConnectionManager => null;

		/// <summary>
		/// A new empty list is returned on every call, so no LOB system properties are offered for
		/// administration.
		/// </summary>
		public IList<AdministrableProperty> AdministrableLobSystemProperties
		{
			get
			{
				return new List<AdministrableProperty>();
			}
		}

		/// <summary>
		/// Like the system-level list, this is a fresh empty list per call, so no instance
		/// properties are administrable.
		/// </summary>
		public IList<AdministrableProperty> AdministrableLobSystemInstanceProperties
		{
			get
			{
				return new List<AdministrableProperty>();
			}
		}

		public ConnectorECS()
		{
			LIC.SetLic("YOUR-ERPCONNECT-LICENSE-KEY");
		}

		/// <summary>
		/// Validates an LOB system property. 
		/// </summary>
		/// <param name="name">The name of the LOB system property.</param>
		/// <param name="value">The value to be assigned to the LOB system property.</param>
		/// <param name="metadataObjectName">The name of the metadata object.</param>
		/// <param name="metadataObjectType">The type of the metadata object.</param>
		public void ValidateLobSystemProperty(string name, ref object value, string metadataObjectName, Type metadataObjectType)
		{
		}

		/// <summary>
		/// Validates an LOB system instance property. 
		/// </summary>
		/// <param name="name">The name of the LOB system property.</param>
		/// <param name="value">The value to be assigned to the LOB system instance property.</param>
		/// <param name="metadataObjectName">The name of the metadata object.</param>
		/// <param name="metadataObjectType">The type of the metadata object.</param>
		public void ValidateLobSystemInstanceProperty(string name, ref object value, string metadataObjectName, Type metadataObjectType)
		{
		}

		/// <summary>
		/// The raw stream is whatever a handler stored in the Return slot, such as an
		/// EntityObjectCollection. The cast throws InvalidCastException for a value that is not
		/// IEnumerable.
		/// </summary>
		public IEnumerator CreateEntityInstanceDataEnumerator(object rawAdapterEntityInstanceStream, ISharedEntityState sharedEntityState)
		{
			return ((IEnumerable)rawAdapterEntityInstanceStream).GetEnumerator();
		}

		/// <summary>
		/// Entry point for every operation. Finder and SpecificFinder need an entity of object type
		/// Function or Table, while Updater, Deleter and Creator are chosen by method type alone.
		/// Any other combination reaches the final else and throws, and that exception is then
		/// rewrapped by the catch blocks below.
		/// </summary>
		public void ExecuteStatic(IMethodInstance methodInstance, ILobSystemInstance lobSystemInstance, object[] methodSignatureArgs, IExecutionContext ec)
		{
			try 
			{
				// The license check sits inside the try, so a failure here is reported through
				// CreateRuntimeException like any other error.
				LicenseProvider.CheckLicense("ERPConnect Services");

				// Context carries the parsed model for this call: method, parameters, entity and
				// connection settings, plus the live argument array that handlers write results
				// into.
				Context context = new Context(methodInstance, lobSystemInstance, methodSignatureArgs);

				//Execute type static finder method
				if(context.MethodType == MethodTypes.Finder && context.Entity.ObjectType == ObjectTypes.Function)
				{
					ExecuteStaticFinderMethod(context);
				}
				//Execute static finder method for tables
				else if(context.MethodType == MethodTypes.Finder && context.Entity.ObjectType == ObjectTypes.Table)
				{
					ExecuteStaticFinderMethodForTable(context);
				}
				//Execute type static specific finder method
				else if(context.MethodType == MethodTypes.SpecificFinder && context.Entity.ObjectType == ObjectTypes.Function)
				{
					ExecuteStaticSpecificFinderMethod(context);
				}
				//Execute type static specific finder method for tables
				else if(context.MethodType == MethodTypes.SpecificFinder && context.Entity.ObjectType == ObjectTypes.Table)
				{
					ExecuteStaticSpecificFinderMethodForTable(context);
				}
				//Execute type static updater method
				else if(context.MethodType == MethodTypes.Updater)
				{
					ExecuteStaticUpdaterMethod(context);
				}
				//Execute type static deleter method
				else if(context.MethodType == MethodTypes.Deleter)
				{
					ExecuteStaticDeleterMethod(context);
				}
				//Execute type static creator method
				else if(context.MethodType == MethodTypes.Creator)
				{
					ExecuteStaticCreatorMethod(context);
				}
				else
				{
					throw new SPException("Method or object type is invalid.");
				}
			}
			catch(TargetInvocationException tie)
			{
				// The walk follows InnerException down to the deepest exception so that its
				// message is reported. The outer TargetInvocationException is still kept as the
				// wrapped exception.
				Exception inner = tie;
				for(; inner.InnerException != null; inner = inner.InnerException);

				throw CreateRuntimeException(methodInstance, tie, inner.Message);
			}
			catch(ERPException erpe)
			{
				string message = erpe.Message;

				// These two messages come from dynamically built table conditions, so the hint
				// about the WHERE clause is appended. For example, a message containing the first
				// phrase ends with the extra sentence; all other messages pass through unchanged.
				if(erpe.Message.Contains("A dynamically specified column name is unknown.") ||
					erpe.Message.Contains("A condition specified dynamically has an unexpected format."))
				{
					message += " This error may be a result of an invalid WHERE clause statement for tables.";
				}

				throw CreateRuntimeException(methodInstance, erpe, message);
			}
			catch(Exception e)
			{
				throw CreateRuntimeException(methodInstance, e);
			}
		}

		/// <summary>
		/// Flow: set function exports from model-mapped call arguments, overlay static model
		/// values, execute, then filter and limit the returned table on the client side.
		/// </summary>
		private void ExecuteStaticFinderMethod(Context context)
		{
			using(ERPConnectServiceClient client = this.GetClient(context))
			{
				//Create function
				ERPFunction function = client.CreateFunction(context.Method.ObjectName);

				//Prepare function for entity type static finder method (loop over method parameters, declared in BCS model)
				Parameter returnParameter = null;

				foreach(Parameter parameter in context.MethodParameters)
				{
					//Method parameters for finder method, declared as type "Input"
					if(parameter.Direction == DirectionType.In)
					{
						// Unlike the table finder, which skips unfiltered inputs, every In
						// parameter of a function finder must carry a filter description or the
						// call fails.
						if(!parameter.HasFilter)
						{
							throw new SPException(string.Format(@"Parameter '{0}' does not contain a filter description for method definition '{1}' for method type 'Finder'.", parameter.Name, context.Method.Name));
						}

						// Only parameters mapped as InputParameter go to the function.
						// Field-mapped parameters are used later as client-side filters on the
						// returned rows.
						if(parameter.MappingType == MappingTypes.InputParameter)
						{
							this.SetFunctionParameterValue(context, parameter, function);
						}
					}
					//Method parameters for Finder method, declared as type "Return"
					else if(parameter.Direction == DirectionType.Return)
					{
						// If several Return parameters exist, the last one wins. Only its ordinal
						// is used, as the slot for the result.
						returnParameter = parameter;
					}
				}

				if(returnParameter == null)
				{
					throw new SPException("No return parameter defined for method type 'Finder'.");
				}

				//Prepare function for entity type static finder method (loop over input parameters, declared in BCS model)
				foreach(var inputParameter in context.Method.InputParameters)
				{
					// Runs after the argument assignment, so a non-empty static Value in the model
					// overwrites any export set from a call argument of the same name.
					if(!string.IsNullOrEmpty(inputParameter.Value))
					{
						function.Exports[inputParameter.Name].ParamValue = inputParameter.ConvertValueUsingABAPType(context.R3Connection.IsUnicode);
					}
				}

				//Execute function
				function.Execute();

				//Read method filter settings for searching
				int recordLimit = 0;
				FilterExpression dataFilterExpression = new FilterExpression();

				foreach(Parameter parameter in context.MethodParameters)
				{
					//Method parameters for finder method, declared as type "Input"
					if(parameter.Direction == DirectionType.In && parameter.MappingType == MappingTypes.Field)
					{
						switch(parameter.FilterType)
						{
							case FilterTypes.Limit:
								// The Limit filter value is read from the call argument at the
								// parameter's ordinal. The same lookup supplies every filter case
								// below.
								recordLimit = parameter.GetValueOrDefault<int>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
								break;
							case FilterTypes.Wildcard:
								dataFilterExpression.AddWildcardFilter(parameter.TypeDescriptorName,
									parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]));
								break;
							case FilterTypes.ComparisonEqual:
								dataFilterExpression.AddComparisonFilter(parameter.TypeDescriptorName,
									parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
									"=");
								break;
							case FilterTypes.ComparisonLessThan:
								dataFilterExpression.AddComparisonFilter(parameter.TypeDescriptorName,
									parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
									"<");
								break;
							case FilterTypes.ComparisonLessThanOrEqual:
								dataFilterExpression.AddComparisonFilter(parameter.TypeDescriptorName,
									parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
									"<=");
								break;
							case FilterTypes.ComparisonGreaterThan:
								dataFilterExpression.AddComparisonFilter(parameter.TypeDescriptorName,
									parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
									">");
								break;
							case FilterTypes.ComparisonGreaterThanOrEqual:
								dataFilterExpression.AddComparisonFilter(parameter.TypeDescriptorName,
									parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
									">=");
								break;
						}
					}
				}

				//Convert ERPTable to DataTable object and apply filter for finder method (where clause, limit)
				DataTable resultTable = function.Tables[context.Method.ReturnParameters.Selected.Name].ToADOTable();
				DataRow[] resultRows = null;

				// With no field filters, resultRows stays null and every row is converted. A
				// filter that matches nothing yields an empty array, which gives an empty
				// collection.
				if(!dataFilterExpression.IsEmpty)
				{
					resultRows = resultTable.Select(dataFilterExpression.Value);
				}

				context.MethodSignatureArgs[returnParameter.OrdinalNumber] = CreateEntityObjectCollection(resultTable, resultRows, context.Entity.Fields.CreateMapping(), recordLimit);
			}
		}

		/// <summary>
		/// Turns filtered In parameters into a WHERE clause for a table query, so filtering happens
		/// in the query rather than on returned rows.
		/// </summary>
		private void ExecuteStaticFinderMethodForTable(Context context)
		{
			//Read static filter for method using method parameter as filter expression
			int methodReturnParameterOrdinalNumber = -1;
			int recordLimit = 0;
			List<string> dataFilterExpressionList = new List<string>();

			foreach(Parameter parameter in context.MethodParameters)
			{
				//Method parameters for finder method, declared as type "Input"
				if(parameter.Direction == DirectionType.In)
				{
					// Parameters without a filter are ignored here rather than rejected.
					if(!parameter.HasFilter)
					{
						continue;
					}

					//Format value depending on field type
					string paramTypeValue = null;

					switch(parameter.FilterType)
					{
						case FilterTypes.Limit:
							recordLimit = parameter.GetValueOrDefault<int>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
							break;
						case FilterTypes.Wildcard:
							paramTypeValue = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
							// Asterisks become SQL-style percent wildcards and single quotes are
							// doubled. For example, AB* becomes AB%, and O'K* becomes O''K%.
							paramTypeValue = (paramTypeValue ?? string.Empty).Replace("*", "%");
							paramTypeValue = paramTypeValue.Replace("'", @"''");

							// The length is checked after escaping, so quotes count twice. A
							// 19-character value with one quote grows to 20 and passes; with two
							// quotes it reaches 21 and throws.
							if(paramTypeValue.Length > 20)
							{
								throw new InvalidOperationException("Value for LIKE condition is longer than 20 characters.");
							}

							dataFilterExpressionList.Add(string.Format("{0} LIKE '{1}'",
								parameter.TypeDescriptorName,
								paramTypeValue));
							break;
						case FilterTypes.ComparisonEqual:
							paramTypeValue = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
							// Every comparison is written as a quoted literal with doubled quotes,
							// e.g. NAME = 'O''K'. The column comes from the parameter's type
							// descriptor name.
							dataFilterExpressionList.Add(string.Format("{0} = '{1}'",
								parameter.TypeDescriptorName,
								(paramTypeValue ?? string.Empty).Replace("'", @"''")));
							break;
						case FilterTypes.ComparisonLessThan:
							paramTypeValue = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
							dataFilterExpressionList.Add(string.Format("{0} < '{1}'",
								parameter.TypeDescriptorName,
								(paramTypeValue ?? string.Empty).Replace("'", @"''")));
							break;
						case FilterTypes.ComparisonLessThanOrEqual:
							paramTypeValue = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
							dataFilterExpressionList.Add(string.Format("{0} <= '{1}'",
								parameter.TypeDescriptorName,
								(paramTypeValue ?? string.Empty).Replace("'", @"''")));
							break;
						case FilterTypes.ComparisonGreaterThan:
							paramTypeValue = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
							dataFilterExpressionList.Add(string.Format("{0} > '{1}'",
								parameter.TypeDescriptorName,
								(paramTypeValue ?? string.Empty).Replace("'", @"''")));
							break;
						case FilterTypes.ComparisonGreaterThanOrEqual:
							paramTypeValue = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
							dataFilterExpressionList.Add(string.Format("{0} >= '{1}'",
								parameter.TypeDescriptorName,
								(paramTypeValue ?? string.Empty).Replace("'", @"''")));
							break;
						default:
							break;
					}
				}
				//Set return ordinal number
				else if(parameter.Direction == DirectionType.Return)
				{
					methodReturnParameterOrdinalNumber = parameter.OrdinalNumber;
				}
			}

			// Without a Return parameter the method returns without querying and leaves the
			// argument array unchanged.
			if(methodReturnParameterOrdinalNumber != -1)
			{
				//Build where clause and execute table read depending on BAPI settings such as userdefined filter, object structure, etc.
				if(!string.IsNullOrEmpty(context.Method.TableWhereClause))
				{
					// The static model clause is parenthesized so that any OR inside it cannot
					// bind across the AND joins. For example: NAME LIKE 'A%' AND ( clause ).
					dataFilterExpressionList.Add("( " + context.Method.TableWhereClause + " )");
				}

				// An empty list joins to an empty string, which ExecuteReadTable treats as no
				// WHERE clause.
				DataTable resultTable = this.ExecuteReadTable(context, recordLimit, string.Join(" AND ", dataFilterExpressionList.ToArray()));
				context.MethodSignatureArgs[methodReturnParameterOrdinalNumber] = CreateEntityObjectCollection(resultTable, null, context.Entity.Fields.CreateMapping());
			}
		}

		/// <summary>
		/// Same export preparation as the function finder, except that every In parameter is
		/// assigned without a filter check. The result is a single record taken from either a
		/// returned table or an import structure.
		/// </summary>
		private void ExecuteStaticSpecificFinderMethod(Context context)
		{
			using(ERPConnectServiceClient client = this.GetClient(context))
			{
				//Create function
				ERPFunction function = client.CreateFunction(context.Method.ObjectName);

				//Prepare function for entity type static finder method (loop over method parameters, declared in BCS model)
				Parameter returnParameter = null;

				foreach(Parameter parameter in context.MethodParameters)
				{
					//Method parameters for finder method, declared as type "Input"
					if(parameter.Direction == DirectionType.In)
					{
						// Each In parameter is looked up by type descriptor name in the model's
						// input parameters and converted to the export's type before assignment.
						this.SetFunctionParameterValue(context, parameter, function);
					}
					//Method parameters for Finder method, declared as type "Return"
					else if(parameter.Direction == DirectionType.Return)
					{
						returnParameter = parameter;
					}
				}

				if(returnParameter == null)
				{
					throw new SPException("No return parameter defined for method type 'Specific Finder'.");
				}

				//Prepare function for entity type static finder method (loop over input parameters, declared in BCS model)
				foreach(var inputParameter in context.Method.InputParameters)
				{
					if(!string.IsNullOrEmpty(inputParameter.Value))
					{
						function.Exports[inputParameter.Name].ParamValue = inputParameter.ConvertValueUsingABAPType(context.R3Connection.IsUnicode);
					}
				}

				//Execute function
				function.Execute();

				//Convert ERPTable to DataTable object
				var returnParameterModel = context.Method.ReturnParameters.Selected;

				if(returnParameterModel == null)
				{
					throw new SPException("No return parameter selected for method type 'Specific Finder'.");
				}

				// The model's return type string picks the source: "Table" reads a returned table
				// and keeps its first row, and "Import" reads an import parameter as one
				// structure. Any other value throws.
				if(returnParameterModel.Type == "Table")
				{
					DataTable resultTable = function.Tables[returnParameterModel.Name].ToADOTable();

					// An empty result is an error for a specific finder, because exactly one
					// record is expected for the given identifiers.
					if(resultTable == null || resultTable.Rows.Count == 0)
					{
						throw new SPException("No record is returned for the given parameters for method type 'Specific Finder'. This error can be caused by setting output formatting for an identifier field.");
					}

					context.MethodSignatureArgs[returnParameter.OrdinalNumber] = CreateEntityObject(resultTable, context.Entity.Fields.CreateMapping());
				}
				else if(returnParameterModel.Type == "Import")
				{
					ERPStructure resultStructure = function.Imports[returnParameterModel.Name].ToStructure();
					context.MethodSignatureArgs[returnParameter.OrdinalNumber] = CreateEntityObject(resultStructure, context.Entity.Fields.CreateMapping());
				}
				else
				{
					throw new SPException("Return parameter type is unknown for method type 'Specific Finder'.");
				}
			}
		}

		/// <summary>
		/// Each In parameter becomes an equality condition on its column, and all conditions are
		/// joined by AND. The first returned row becomes the entity.
		/// </summary>
		private void ExecuteStaticSpecificFinderMethodForTable(Context context)
		{
			//Read static filter for method using method parameter as filter expression
			int methodReturnParameterOrdinalNumber = -1;
			List<string> dataFilterExpressionList = new List<string>();

			foreach(Parameter parameter in context.MethodParameters)
			{
				//Method parameters for finder method, declared as type "Input"
				if(parameter.Direction == DirectionType.In)
				{
					//Format value depending on datatype
					object paramTypeValue = FormatHelper.ConvertValueToSAPFormat(context, parameter.TypeDescriptorName, context.MethodSignatureArgs[parameter.OrdinalNumber]);
					dataFilterExpressionList.Add(string.Format("{0} = '{1}'",
						parameter.TypeDescriptorName,
						Convert.ToString(paramTypeValue).Replace("'", @"''")));
				}
				//Set return ordinal number
				else if(parameter.Direction == DirectionType.Return)
				{
					methodReturnParameterOrdinalNumber = parameter.OrdinalNumber;
				}
			}

			if(methodReturnParameterOrdinalNumber != -1)
			{
				//Build where clause and execute table read depending on BAPI settings such as userdefined filter, object structure, etc.
				DataTable resultTable = this.ExecuteReadTable(context, -1, string.Join(" AND ", dataFilterExpressionList.ToArray()));

				if(resultTable == null || resultTable.Rows.Count == 0)
				{
					throw new SPException("No record is returned for the given parameters for method type 'Specific Finder'. This error can be caused by setting output formatting for an identifier field.");
				}

				context.MethodSignatureArgs[methodReturnParameterOrdinalNumber] = CreateEntityObject(resultTable, context.Entity.Fields.CreateMapping());
			}
		}

		/// <summary>
		/// Builds an update call from two kinds of input: an EntityObject with the new field
		/// values, and scalar parameters that identify the existing record. Static model values are
		/// applied first in each iteration, then mapped ones.
		/// </summary>
		private void ExecuteStaticUpdaterMethod(Context context)
		{
			using(ERPConnectServiceClient client = this.GetClient(context))
			{
				//Create function
				ERPFunction function = client.CreateFunction(context.Method.ObjectName);

				//Prepare function for entity type static updater method (loop over method parameters, declared in BCS model)
				Dictionary<string, object> preUpdaterDictionary = new Dictionary<string, object>();

				EntityObject updaterEntity = null;

				foreach(Parameter parameter in context.MethodParameters)
				{
					//Method parameters for updater method, declared as type "Input"
					if(parameter.Direction == DirectionType.In)
					{
						//If method parameter is of type "EntityObject" it contains values set from the form's data object
						if(context.MethodSignatureArgs[parameter.OrdinalNumber] is EntityObject)
						{
							updaterEntity = context.MethodSignatureArgs[parameter.OrdinalNumber] as EntityObject;
							updaterEntity.Mapping = context.Entity.Fields.CreateMapping();
						}
						//Other method parameters with relationship to a field are treated as PreUpdaterField's
						else
						{
							// Identifier values are stored as strings under the LOB name when one
							// exists, otherwise under the parameter name. Two parameters with the
							// same key make Dictionary.Add throw ArgumentException.
							object preUpdateFieldValue = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
							string fieldName = string.IsNullOrEmpty(parameter.LobName) ? parameter.Name : parameter.LobName;
							preUpdaterDictionary.Add(fieldName, preUpdateFieldValue);
						}
					}
				}

				if(updaterEntity == null)
				{
					throw new SPException("No method parameter found of type EntityObject for method type 'Updater'.");
				}

				if(preUpdaterDictionary.Count == 0)
				{
					throw new SPException("No method parameter found to identify the existing entity (PreUpdaterField) for method type 'Updater'.");
				}
				
				//Set input parameter
				bool useUnicode = context.R3Connection.IsUnicode;

				foreach(var inputParameter in context.Method.InputParameters)
				{
					if(!string.IsNullOrEmpty(inputParameter.Value))
					{
						function.Exports[inputParameter.Name].ParamValue = inputParameter.ConvertValueUsingABAPType(useUnicode);
					}
					else if(!string.IsNullOrEmpty(inputParameter.MappingName))
					{
						// The <<ENTITY>> marker sends the whole entity into the export structure.
						// If the export is not an ERPStructure, the as-cast yields null and
						// UpdateStructure throws ArgumentNullException.
						if(inputParameter.MappingName == "<<ENTITY>>")
						{
							updaterEntity.UpdateStructure(function.Exports[inputParameter.Name].ParamValue as ERPStructure, useUnicode);
						}
						else
						{
							string fieldName = string.IsNullOrEmpty(inputParameter.MappingName) ? inputParameter.Name : inputParameter.MappingName;

							// Only mapping names that match a collected identifier are filled.
							// Other mapped exports keep whatever value the function already had.
							if(preUpdaterDictionary.ContainsKey(fieldName))
							{
								object fieldValue = FormatHelper.ConvertValueToSAPFormat(context, fieldName, preUpdaterDictionary[fieldName]);
								function.Exports[inputParameter.Name].ParamValue = fieldValue;
							}
						}
					}
				}

				//Execute function
				function.Execute();
			}
		}

		/// <summary>
		/// Sets every In parameter from its call argument, then lets non-empty static model values
		/// overwrite matching exports before executing the function.
		/// </summary>
		private void ExecuteStaticDeleterMethod(Context context)
		{
			using(ERPConnectServiceClient client = this.GetClient(context))
			{
				//Create function
				ERPFunction function = client.CreateFunction(context.Method.ObjectName);

				//Prepare function for entity type static deleter method (loop over method parameters, declared in BCS model)
				foreach(Parameter parameter in context.MethodParameters)
				{
					//Method parameters for deleter method, declared as type "Input"
					if(parameter.Direction == DirectionType.In)
					{
						this.SetFunctionParameterValue(context, parameter, function);
					}
				}

				//Prepare function for entity type static deleter method (loop over input parameters, declared in BCS model)
				foreach(var inputParameter in context.Method.InputParameters)
				{
					if(!string.IsNullOrEmpty(inputParameter.Value))
					{
						function.Exports[inputParameter.Name].ParamValue = inputParameter.ConvertValueUsingABAPType(context.R3Connection.IsUnicode);
					}
				}

				//Execute function
				function.Execute();
			}
		}

		/// <summary>
		/// Like the updater, but no identifier parameters are needed. Only the first EntityObject
		/// argument is used, because the loop stops at it.
		/// </summary>
		private void ExecuteStaticCreatorMethod(Context context)
		{
			using(ERPConnectServiceClient client = this.GetClient(context))
			{
				//Create function
				ERPFunction function = client.CreateFunction(context.Method.ObjectName);

				//Prepare function for entity type static finder method (loop over method parameters, declared in BCS model)
				EntityObject creatorEntity = null;

				foreach(Parameter parameter in context.MethodParameters)
				{
					//Method parameters for creator method, declared as type "Input"
					if(parameter.Direction == DirectionType.In && context.MethodSignatureArgs[parameter.OrdinalNumber] is EntityObject)
					{
						creatorEntity = context.MethodSignatureArgs[parameter.OrdinalNumber] as EntityObject;
						creatorEntity.Mapping = context.Entity.Fields.CreateMapping();
						break;
					}
				}

				if(creatorEntity == null)
				{
					throw new SPException("No method parameter found of type EntityObject for method type 'Creator'.");
				}
				

				//Set input parameter
				bool useUnicode = context.R3Connection.IsUnicode;

				foreach(var inputParameter in context.Method.InputParameters)
				{
					if(!string.IsNullOrEmpty(inputParameter.Value))
					{
						function.Exports[inputParameter.Name].ParamValue = inputParameter.ConvertValueUsingABAPType(useUnicode);
					}
					else if((inputParameter.MappingName ?? string.Empty) == "<<ENTITY>>")
					{
						creatorEntity.UpdateStructure(function.Exports[inputParameter.Name].ParamValue as ERPStructure, useUnicode);
					}
				}

				//Execute function
				function.Execute();
			}
		}

		/// <summary>
		/// Each call creates a new client, and callers dispose it through using. A null context or
		/// an empty service application name selects the default constructor; otherwise the named
		/// service application is used.
		/// </summary>
		private ERPConnectServiceClient GetClient(Context context)
		{
			//Support for multiple servers/ sap systems
			if(context == null || string.IsNullOrEmpty(context.ECSServiceApplication))
			{
				return new ERPConnectServiceClient();
			}
			else
			{
				return new ERPConnectServiceClient(context.ECSServiceApplication);
			}
		}

		/// <summary>
		/// Assigns parameter values to the function
		/// </summary>
		/// <param name="context">Context object containing BCS model for received method and parameter instances</param>
		/// <param name="parameter">Method parameter instance</param>
		/// <param name="function">ERP SAP function object</param>
		private void SetFunctionParameterValue(Context context, Parameter parameter, ERPFunction function)
		{
			//Assign value
			InputParameter inputParameter = context.Method.InputParameters[parameter.TypeDescriptorName];

			string paramValueType;

			try
			{
				// Any failure while resolving the export or its type is reported as a missing
				// parameter, since an unknown export name is the case this catch reports.
				paramValueType = TypeHelper.GetDotNetType(TypeHelper.GetDotNetTypeName(function.Exports[inputParameter.Name].Type.ToString())).ToString();
			}
			catch
			{
				throw new SPException(string.Format(@"Parameter name '{0}' does not exist in the Imports collection of function '{1}'.", inputParameter.Name, function.Name));
			}

			object paramValue = parameter.GetValueOrDefault(context.MethodSignatureArgs[parameter.OrdinalNumber], paramValueType);

			// Mapping names trigger backend formatting through the context. A null result
			// afterwards falls back to the model's static value.
			if(inputParameter.MappingName != null)
			{
				paramValue = FormatHelper.ConvertValueToSAPFormat(context, inputParameter.MappingName, paramValue);
			}

			if(paramValue == null)
			{
				paramValue = inputParameter.Value;
			}

			function.Exports[inputParameter.Name].ParamValue = paramValue;
		}

		/// <summary>
		/// The query names only the selected fields, and only when at least one entity field is
		/// unselected. When every field is selected, querySettings.Fields is left as constructed.
		/// </summary>
		private DataTable ExecuteReadTable(Context context, int rowCount, string whereClause)
		{
			if(context == null)
			{
				throw new ArgumentNullException("context");
			}

			Entity entity = context.Entity;

			using(ERPConnectServiceClient client = this.GetClient(context))
			{
				//Set fields, where clause and row count
				ExecuteTableQuerySettings querySettings = new ExecuteTableQuerySettings();

				//Set fields if a user field is specifically not selected
				if(entity.Fields.Exists(f => !f.IsSelected))
				{
					foreach(Field currentField in entity.Fields)
					{
						if(currentField.IsSelected)
						{
							querySettings.Fields.Add(currentField.FieldName);
						}
					}
				}

				if(!string.IsNullOrEmpty(whereClause))
				{
					querySettings.WhereClause = whereClause;
				}

				// Zero and negative counts leave the row count unset, so -1 from the specific
				// finder and 0 from an unlimited finder behave alike.
				if(rowCount > 0)
				{
					querySettings.RowCount = rowCount;
				}

				//Set function module for table read (defined in BCS model)
				if(!string.IsNullOrEmpty(entity.CustomFunction))
				{
					querySettings.CustomFunction = entity.CustomFunction;
				}

				return client.ExecuteTableQuery(entity.ObjectName, querySettings);
			}
		}

		private EntityObject CreateEntityObject(ERPStructure result, EntityObjectNameMapping mapping)
		{
			return new EntityObject(mapping, result);
		}

		/// <summary>
		/// Returns an entity for the first row only, or null for an empty table. Callers check for
		/// rows beforehand.
		/// </summary>
		private EntityObject CreateEntityObject(DataTable result, EntityObjectNameMapping mapping)
		{
			foreach(DataRow currentRow in result.Rows)
			{
				return new EntityObject(mapping, currentRow);
			}

			return null;
		}

		private EntityObjectCollection CreateEntityObjectCollection(DataTable result, DataRow[] rows, EntityObjectNameMapping mapping)
		{
			return CreateEntityObjectCollection(result, rows, mapping, -1);
		}

		/// <summary>
		/// The limit counts converted rows. With limit 2 and five rows, the first two are added and
		/// the rest are passed over; a limit of 0 or below converts every row.
		/// </summary>
		private EntityObjectCollection CreateEntityObjectCollection(DataTable result, DataRow[] rows, EntityObjectNameMapping mapping, int limit)
		{
			EntityObjectCollection entityObjectCollection = new EntityObjectCollection();

			// A non-null rows array, even an empty one, replaces the table's full row set.
			IEnumerable rowResultToConvert = rows == null ? result.Rows : rows;

			if(limit < 1)
			{
				foreach(DataRow currentFunctionRow in rowResultToConvert)
				{
					entityObjectCollection.Add(new EntityObject(mapping, currentFunctionRow));
				}
			}
			else
			{
				int i = 0;

				foreach(DataRow currentFunctionRow in rowResultToConvert)
				{
					if(i++ < limit)
					{
						entityObjectCollection.Add(new EntityObject(mapping, currentFunctionRow));
					}
				}
			}

			return entityObjectCollection;
		}

		private RuntimeException CreateRuntimeException(IMethodInstance methodInstance, Exception e)
		{
			return CreateRuntimeException(methodInstance, e, e.Message);
		}

		/// <summary>
		/// AuthenticationException is rethrown as is. An ERPException mentioning a password becomes
		/// a bare RuntimeException with its own message. Anything else not already an SPException
		/// is wrapped in one carrying the given message, then placed in a RuntimeException that
		/// names the method instance, entity and namespace.
		/// </summary>
		private RuntimeException CreateRuntimeException(IMethodInstance methodInstance, Exception e, string message)
		{
			if(e is AuthenticationException)
			{
				throw e;
			}

			if(e is ERPException && e.Message.Contains("Password"))
			{
				return new RuntimeException(e.Message, e);
			}

			if(!(e is SPException))
			{
				e = new SPException(message, e);
			}

			return new RuntimeException(string.Format(@"MethodInstance with Name '{0}' on Entity (External Content Type) with Name '{1}' in Namespace '{2}' failed unexpectedly with the message '{3}'.",
				methodInstance.Name, methodInstance.GetMethod().GetDataClass().Name, methodInstance.GetMethod().GetDataClass().Namespace, message), e);
		}
	}

	#region Data Classes for Entity

	/// <summary>
	/// Object class that represents SAP data
	/// </summary>
	public sealed class EntityObject : IFieldAccessor
	{
		/// <summary>
		/// Keyed by entity property name, i.e. the Name of each mapping entry, not the backend
		/// column name.
		/// </summary>
		internal Dictionary<string, object> Data { get; set; }

		/// <summary>
		/// Maps backend column names (the keys) to entity property information. It must be set
		/// before UpdateData or UpdateStructure runs.
		/// </summary>
		internal EntityObjectNameMapping Mapping { get; set; }

		public EntityObject()
		{
			Data = new Dictionary<string, object>();
		}

		/// <summary>
		/// Builds the record from one DataRow by reading each mapped column, converting it with
		/// FormatHelper and storing it under the property name. The two constructors that follow do
		/// the same for RFC and ERP structures.
		/// </summary>
		internal EntityObject(EntityObjectNameMapping mapping, DataRow data)
			: this()
		{
			if(mapping == null)
			{
				throw new ArgumentNullException("mapping");
			}

			if(data == null)
			{
				throw new ArgumentNullException("data");
			}

			this.Mapping = mapping;

			UpdateData(delegate (string key, EntityObjectNameInfo info)
			{
				string valueTypeName = info.TypeName;
				// The converter may change valueTypeName through the ref argument, and that
				// possibly changed name is what UpdateData converts the value to.
				object value = FormatHelper.ConvertValueToBCSFormat(data[key], info, ref valueTypeName);

				return new ValueTypeInfo
				{
					Value = value,
					TypeName = valueTypeName
				};
			});
		}

		internal EntityObject(EntityObjectNameMapping mapping, RFCStructure data)
			: this()
		{
			if(mapping == null)
			{
				throw new ArgumentNullException("mapping");
			}

			if(data == null)
			{
				throw new ArgumentNullException("data");
			}

			this.Mapping = mapping;

			UpdateData(delegate (string key, EntityObjectNameInfo info)
			{
				string valueTypeName = info.TypeName;
				object value = FormatHelper.ConvertValueToBCSFormat(data[key], info, ref valueTypeName);

				return new ValueTypeInfo
				{
					Value = value,
					TypeName = valueTypeName
				};
			});
		}

		internal EntityObject(EntityObjectNameMapping mapping, ERPStructure data)
			: this()
		{
			if(mapping == null)
			{
				throw new ArgumentNullException("mapping");
			}

			if(data == null)
			{
				throw new ArgumentNullException("data");
			}

			this.Mapping = mapping;

			UpdateData(delegate (string key, EntityObjectNameInfo info)
			{
				string valueTypeName = info.TypeName;
				object value = FormatHelper.ConvertValueToBCSFormat(data[key], info, ref valueTypeName);

				return new ValueTypeInfo
				{
					Value = value,
					TypeName = valueTypeName
				};
			});
		}

		/// <summary>
		/// Fills Data once per mapping entry. Conversion stops at the first failure and leaves Data
		/// partly filled; a property name that appears twice makes Data.Add throw, and that is
		/// reported the same way.
		/// </summary>
		internal void UpdateData(Func<string, EntityObjectNameInfo, ValueTypeInfo> func)
		{
			foreach(var currentFieldMapping in this.Mapping)
			{
				var nameInfo = currentFieldMapping.Value;
				ValueTypeInfo valueTypeInfo = null;

				try
				{
					valueTypeInfo = func.Invoke(currentFieldMapping.Key, nameInfo);
		
					// Convert.ChangeType uses the invariant culture, so number and date strings
					// parse the same on every server. A null value with a value-type target throws
					// InvalidCastException, which is caught below.
					this.Data.Add(nameInfo.Name, Convert.ChangeType(valueTypeInfo.Value, TypeHelper.GetDotNetType(valueTypeInfo.TypeName), CultureInfo.InvariantCulture));
				}
				catch(Exception e)
				{
					string exceptionMessage = "Could not convert field value from returned data row to entity property type";

					// The message holds as much as is known: value, field and both types when the
					// value was produced; only the field name when conversion itself failed;
					// otherwise a generic text.
					if(!string.IsNullOrEmpty(currentFieldMapping.Key) && valueTypeInfo != null && valueTypeInfo.Value != null && valueTypeInfo.TypeName != null)
					{
						exceptionMessage = string.Format("Could not convert field value '{0}' for field '{1}' of type '{2}' to entity property of type '{3}'",
							valueTypeInfo.Value, currentFieldMapping.Key, valueTypeInfo.Value.GetType().ToString(), valueTypeInfo.TypeName);
					}
					else if(!string.IsNullOrEmpty(currentFieldMapping.Key))
					{
						exceptionMessage = string.Format("Could not convert field value for field '{0}' to entity property type", currentFieldMapping.Key);
					}

					throw new InvalidOperationException(exceptionMessage, e);
				}
			}
		}

		/// <summary>
		/// Carries one converted value together with the type name it should be changed to, which
		/// can differ from the mapping's type name.
		/// </summary>
		internal class ValueTypeInfo
		{
			public object Value;
			public string TypeName;
		}

		public object GetFieldValue(string fieldName)
		{
			if(!Data.ContainsKey(fieldName))
			{
				// A missing field reads as an empty string rather than null or an exception.
				return string.Empty;
			}
			else
			{
				return Data[fieldName];
			}
		}

		public void SetFieldValue(string fieldName, object fieldValue)
		{
			if(Data.ContainsKey(fieldName))
			{
				Data[fieldName] = fieldValue;
			}
			else
			{
				Data.Add(fieldName, fieldValue);
			}
		}

		/// <summary>
		/// Copies entity values into every structure column that has a mapping entry; unmapped
		/// columns keep their values. A mapped column whose property is absent from Data makes the
		/// Data lookup throw KeyNotFoundException.
		/// </summary>
		public void UpdateStructure(RFCStructure structure, bool isUnicode)
		{
			if(structure == null)
			{
				throw new ArgumentNullException("structure");
			}

			if(this.Mapping == null)
			{
				throw new OperationCanceledException("No field mapping defined");
			}

			foreach(RFCTableColumn currentColumn in structure.Columns)
			{
				if(this.Mapping.ContainsKey(currentColumn.Name))
				{
					EntityObjectNameInfo propertyInfo = this.Mapping[currentColumn.Name];
					object value = Data[propertyInfo.Name];
					structure[currentColumn.Name] = FormatHelper.ConvertValueToSAPFormat(propertyInfo, currentColumn.Name, structure.Columns, isUnicode, value);
				}
			}
		}

		/// <summary>
		/// Same column-by-column copy as the RFC overload, for ERPStructure; this is the overload
		/// used by the creator and updater.
		/// </summary>
		public void UpdateStructure(ERPStructure structure, bool isUnicode)
		{
			if(structure == null)
			{
				throw new ArgumentNullException("structure");
			}

			if(this.Mapping == null)
			{
				throw new OperationCanceledException("No field mapping defined");
			}

			foreach(ERPTableColumn currentColumn in structure.Columns)
			{
				if(this.Mapping.ContainsKey(currentColumn.Name))
				{
					EntityObjectNameInfo propertyInfo = this.Mapping[currentColumn.Name];
					object value = Data[propertyInfo.Name];
					structure[currentColumn.Name] = FormatHelper.ConvertValueToSAPFormat(propertyInfo, currentColumn.Name, structure.Columns, isUnicode, value);
				}
			}
		}

	}

	// Collection class to return instances of the above defined Entity class from a method
	public sealed class EntityObjectCollection : System.Collections.ObjectModel.Collection<EntityObject>
	{
		/// <summary>
		/// Null items are dropped without error, so Add(null) leaves Count unchanged.
		/// </summary>
		protected override void InsertItem(int index, EntityObject item)
		{
			if(item != null)
			{
				base.InsertItem(index, item);
			}
		}

		protected override void SetItem(int index, EntityObject item)
		{
			// Assigning null to an index keeps the existing item in place.
			if(item != null)
			{
				base.SetItem(index, item);
			}
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
		}
	}

	#endregion
}
