/*
 * Models one web service operation (its name, parameters, variables and activities) and turns it
 * into C# source for one of two targets, chosen by the package's IsECSCoreTarget flag.
 * GenerateSourceCodes puts the operation into ObjectContext and then branches. The ECS Core path
 * writes an ERPExecutionInfo<T> method that wraps an Execute lambda and may use generated
 * Request/Response types. The SharePoint path writes an [OperationContract] signature plus a
 * try/catch body that opens an ERPConnectServiceClient. Both paths declare the return and out
 * locals, add null-guards for inputs and initialize variables, then emit the code of each
 * activated activity, inside a shared connection scope when there is more than one activity. The
 * package and web service are read from ObjectContext, and validation, cloning, change tracking
 * and XML load/save complete the model.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	internal class WebServiceOperationInfo : InfoObject
	{
		#region Constants

		public const string GetAllOperationName = "GetAll";
		public const string CreateOperationName = "Create";
		public const string UpdateOperationName = "Update";
		public const string DeleteOperationName = "Delete";

		#endregion

		#region Fields

		private string _name;
		private ParameterInfoCollection _parameters;
		private VariableInfoCollection _variables;
		private ActivityInfoCollection _activities;

		#endregion

		#region Properties

		public string Name
		{
			get { return _name; }
			set { SetProperty(value, ref _name); }
		}

		public string Signature
		{
			get
			{
				// The signature is recomputed on every read, so later parameter or name changes
				// are reflected.
				string signature;

				// Reads the package that may already be in context. The false argument is paired
				// with the null check below, which falls back to the designer's current package.
				PackageInfo package = ObjectContext.Get<PackageInfo>(false);

				// Inside this scope the chosen package is set into ObjectContext, so the signature
				// helpers, which read it from there, see the right package.
				using (ObjectContext.BeginScope())
				{
					if (package == null) package = DesignerContext.CurrentPackage;
					ObjectContext.Set(package);

					// ECS Core targets get the ERPExecutionInfo-wrapped signature. The return type
					// name it also reports is not needed for display and is discarded.
					if (package != null && package.IsECSCoreTarget)
					{
						string returnTypeName = null;
						signature = GetSignatureForECSCore(out returnTypeName);
					}
					else
					{
						signature = GetSignature();
					}
				}
				return signature;
			}
		}

		public ParameterInfoCollection Parameters
		{
			get { return _parameters; }
			set { SetProperty(value, ref _parameters, true); }
		}

		public VariableInfoCollection Variables
		{
			get { return _variables; }
			set { SetProperty(value, ref _variables, true); }
		}

		public ActivityInfoCollection Activities
		{
			get { return _activities; }
			set { SetProperty(value, ref _activities, true); }
		}

		public bool HasActivities
		{
			get { return Activities != null && Activities.Count > 0; }
		}

		public override bool HasChanges
		{
			// The operation counts as changed when its own flag is set or any child collection
			// reports changes, so edits made inside a parameter, variable or activity show up at
			// this level.
			get { return base.HasChanges || (Variables != null && Variables.HasChanges) || (Parameters != null && Parameters.HasChanges) || (Activities != null && Activities.HasChanges); }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The collections are created before SetUnchanged, which calls into all three of them. The
		/// final call then clears any change state left over from assigning them.
		/// </summary>
		public WebServiceOperationInfo() : base(true)
		{
			Parameters = new ParameterInfoCollection();
			Variables = new VariableInfoCollection();
			Activities = new ActivityInfoCollection();

			SetUnchanged();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Children are reset before the operation's own flag. All three collections must be
		/// non-null here, which the constructor and Clone both ensure.
		/// </summary>
		public override void SetUnchanged()
		{
			Parameters.SetUnchanged();
			Variables.SetUnchanged();
			Activities.SetUnchanged();

			HasChangesInternal = false;
		}

		/// <summary>
		/// The signature is computed on each read, so the clone's follows its own name and parameters.
		/// </summary>
		public override object Clone()
		{
			// Each child collection is copied through its own Clone. HasChangesInternal is
			// assigned last in the initializer, so the copy ends with the source's change flag
			// whatever the earlier property setters did.
			return new WebServiceOperationInfo
			{
				Name = Name,
				Parameters = Parameters.Clone() as ParameterInfoCollection,
				Variables = Variables.Clone() as VariableInfoCollection,
				Activities = Activities.Clone() as ActivityInfoCollection,
				HasChangesInternal = HasChangesInternal
			};
		}

		/// <summary>
		/// Throws for a null or blank value. Every activity is checked, activated or not, and the
		/// first one that reports use returns true. With no activities the result is false.
		/// </summary>
		public bool IsExpressionObjectUsed(string value)
		{
			value.ThrowIfNullOrWhiteSpace("value");

			foreach (ActivityInfo activity in this.Activities)
			{
				if (activity.IsExpressionObjectUsed(value))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same scan as IsExpressionObjectUsed: blank input throws, the first activity that reports
		/// use returns true, and otherwise the result is false.
		/// </summary>
		public bool IsCustomDataTypePropertyDescriptorUsed(string value)
		{
			value.ThrowIfNullOrWhiteSpace("value");

			foreach (ActivityInfo activity in this.Activities)
			{
				if (activity.IsCustomDataTypePropertyDescriptorUsed(value))
				{
					return true;
				}
			}
			return false;
		}

		public void Validate(ValidationInfoCollection messages)
		{
			// The operation is registered in ObjectContext first, so validation further down can
			// resolve it.
			ObjectContext.Set(this);

			// The name checks stop at the first failing rule. For example, a blank name yields one
			// error and skips the identifier and reserved-word checks.
			if (Name.IsNullOrWhiteSpace())
			{
				messages.AddError("Operation name must be defined.");
			}
			else if (!Name.IsValidIdentifier())
			{
				messages.AddError("Operation name '{0}' is not a valid identifier name.", Name);
			}
			else if (Name.IsReservedName())
			{
				messages.AddError("Operation name '{0}' is a reserved name in C# or/and Visual Basic.", Name);
			}

			// When duplicate parameter names exist, one error is reported and the per-parameter
			// validation is skipped. Variables follow the same rule.
			if (Parameters.DuplicatesFound(parameter => parameter.Name))
			{
				messages.AddError("At least one parameter is defined more than once for operation '{0}'.", Name);
			}
			else Parameters.Validate(messages);

			if (Variables.DuplicatesFound(variable => variable.Name))
			{
				messages.AddError("At least one variable is defined more than once for operation '{0}'.", Name);
			}
			else Variables.Validate(messages);

			// Activities are always validated, whatever the parameter and variable results were.
			Activities.Validate(messages);
		}

		/// <summary>
		/// Overload for callers that only need service code. Any contract lines go into a local
		/// SourceCode that is then discarded.
		/// </summary>
		public void GenerateSourceCodes(SourceCode serviceCode)
		{
			SourceCode contractCode = new SourceCode();
			GenerateSourceCodes(serviceCode, contractCode);
		}

		public void GenerateSourceCodes(SourceCode serviceCode, SourceCode contractCode)
		{
			// Set before generation so that the package, activity and parameter code further down
			// can reach this operation through ObjectContext.
			ObjectContext.Set(this);
			// ECS Core targets never write to contractCode. Only the SharePoint path emits an
			// interface member.
			if (ObjectContext.Get<PackageInfo>().IsECSCoreTarget)
			{
				GenerateSourceCodesForECSCore(serviceCode);
				return;
			}
			GenerateSourceCodesForSharePoint(serviceCode, contractCode);
		}

		public void GenerateSourceCodesForECSCore(SourceCode serviceCode)
		{
			var package = ObjectContext.Get<PackageInfo>();
			var webService = ObjectContext.Get<WebServiceInfo>();
			var returnParameter = Parameters.ReturnParameter;

			string returnTypeName = string.Empty;

			var requestContract = GetRequestDataType();
			var responseContract = GetResponseDataType();
			// returnTypeName comes back as "void", "{Name}Response" or the C# return type. It
			// drives both the Execute<T> type argument and the choice of the final return
			// statement.
			var signature = GetSignatureForECSCore(out returnTypeName);
			// Only Default web services get the [HttpPost] attribute, the method header and the
			// matching closing brace. For other service types just the return Execute(...)
			// statement with its lambda is emitted.
			if (webService.Type == WebServiceTypes.Default)
			{
				serviceCode.AppendLineWithIndent("[HttpPost]");
				serviceCode.AppendLineWithIndent("public {0}", signature).AppendBracketOpen(true);
			}

			// The service application is emitted as a quoted literal, or as the bare literal null
			// when it is blank. For example, MyApp becomes "MyApp".
			var serviceApplication = package.ServiceApplication.IsNullOrWhiteSpace() ? "null" : "\"{0}\"".ReplaceWith(package.ServiceApplication);

			// A void operation still needs a type argument, so Execute<string> is used and the
			// lambda returns "OK" at the end. The doubled brace writes a literal '{' that opens
			// the lambda body.
			serviceCode.AppendLineWithIndent("return Execute<{0}>(\"{1}\", {2}, client => {{", returnTypeName == "void" ? "string" : returnTypeName, this.Name, serviceApplication);
			serviceCode.AppendLine().IncrementIndent();

			// A request contract exists only when there is more than one complex input. The
			// generated code then null-guards the request object and copies each input into a
			// local from the property whose first letter is capitalized, e.g. customerId =
			// request.CustomerId.
			if (requestContract != null)
			{
				serviceCode.AppendLineWithIndent("if(request == null)");
				serviceCode.AppendLineWithIndent("	request = new {0}();", requestContract.Name);
				serviceCode.AppendLine();
				foreach (var parameterInfo in Parameters.InParameters)
				{
					serviceCode.AppendLineWithIndent("var {0} = request.{1};", parameterInfo.Name, parameterInfo.Name.UppercaseFirst());
				}
				serviceCode.AppendLine();
			}
			if (returnParameter != null)
			{
				// The return value and the out parameters become locals for the activity code. Out
				// locals are always given "$EMPTY" as their default argument.
				serviceCode.AppendInitType(returnParameter.Name, returnParameter.DataType, returnParameter.DefaultValue);
			}
			ParameterInfo[] outParameters = Parameters.OutParameters.ToArray();
			if (outParameters.Length > 0)
			{
				foreach (ParameterInfo outParameter in outParameters)
				{
					serviceCode.AppendInitType(outParameter.Name, outParameter.DataType, "$EMPTY");
				}
			}
			serviceCode.AppendLine();

            // The two package flags decide which inputs and variables get an implicit default. The
            // first covers String types, the second covers collection and user-defined types.
            bool useEmptyStringAsDefaultValueForInputParametersAndVariables = package.WebService.UseEmptyStringAsDefaultValueForInputParametersAndVariables;
            bool useEmptyStructureAsDefaultValueForInputParametersAndVariables = package.WebService.UseEmptyStructureAsDefaultValueForInputParametersAndVariables;

            foreach (var parameterInfo in Parameters.InParameters)
            {
                DataType dataType = parameterInfo.DataType.GetDataType();

				// A guard is written only when the input has its own default or one of the flags
				// covers its type. For example, a String input without a default, with the
				// empty-string flag off, gets no guard.
				if (parameterInfo.HasDefaultValue ||
					(useEmptyStringAsDefaultValueForInputParametersAndVariables && parameterInfo.DataType == "String") ||
					(useEmptyStructureAsDefaultValueForInputParametersAndVariables && (dataType.IsCollection || dataType.IsUserDefined)))
				{
                    // When a flag covers the type, an explicit default still wins and "$EMPTY" is
                    // passed only in its absence. Otherwise the parameter's own default is used.
                    if ((useEmptyStringAsDefaultValueForInputParametersAndVariables && parameterInfo.DataType == "String") ||
                        (useEmptyStructureAsDefaultValueForInputParametersAndVariables && (dataType.IsCollection || dataType.IsUserDefined)))
                    {
                        serviceCode.AppendDefaultValueIfNull(parameterInfo.Name, parameterInfo.DataType, parameterInfo.HasDefaultValue ? parameterInfo.DefaultValue : "$EMPTY");
                    }
                    else
                    {
                        serviceCode.AppendDefaultValueIfNull(parameterInfo.Name, parameterInfo.DataType, parameterInfo.DefaultValue);
                    }
                }
            }
			serviceCode.AppendLine();

			// Every variable is declared. The empty-string rule is tested before the
			// empty-structure rule, and a collection or user-defined variable under the structure
			// flag gets "$EMPTY" even if it has its own default.
			foreach (VariableInfo variableInfo in Variables)
			{
                DataType dataType = variableInfo.DataType.GetDataType();

                if (useEmptyStringAsDefaultValueForInputParametersAndVariables && variableInfo.DataType == "String")
                {
                    serviceCode.AppendInitType(variableInfo.Name, variableInfo.DataType, variableInfo.HasDefaultValue ? variableInfo.DefaultValue : "$EMPTY");
                }
                else if (useEmptyStructureAsDefaultValueForInputParametersAndVariables && (dataType.IsCollection || dataType.IsUserDefined))
				{
					serviceCode.AppendInitType(variableInfo.Name, variableInfo.DataType, "$EMPTY");
				}
                else
				{
					serviceCode.AppendInitType(variableInfo.Name, variableInfo.DataType, variableInfo.DefaultValue);
                }
            }
            serviceCode.AppendLine();

			// The count includes deactivated activities, so two activities with only one active
			// still get a connection scope. Only activated activities emit code.
			if (Activities.Count > 1)
			{
				serviceCode.AppendLineWithIndent("using(client.BeginConnectionScope())").AppendBracketOpen(true);
			}
			foreach (ActivityInfo activity in Activities.Where(a => a.IsActivated))
			{
				activity.GenerateSourceCodes(serviceCode);
				serviceCode.AppendLine();
			}
			if (Activities.Count > 1)
			{
				serviceCode.AppendBracketClose(true);
			}

			// The lambda returns "OK" for void operations. When a response contract exists (a
			// return value plus out parameters), a response object is filled from the locals with
			// capitalized property names; otherwise the return local is returned directly.
			if (returnTypeName == "void")
			{
				serviceCode.AppendLineWithIndent("return \"OK\";");
			}
			else if (returnParameter != null)
			{
				if (responseContract != null)
				{
					serviceCode.AppendLine();
					serviceCode.AppendLineWithIndent("{0} response = new {0}();", responseContract.Name);
					serviceCode.AppendLineWithIndent("response.{0} = {1};", returnParameter.Name.UppercaseFirst(), returnParameter.Name);
					foreach (var parameterInfo in outParameters)
					{
						serviceCode.AppendLineWithIndent("response.{0} = {1};", parameterInfo.Name.UppercaseFirst(), parameterInfo.Name);
					}
					serviceCode.AppendLineWithIndent("return response;");
				}
				else
				{
					serviceCode.AppendLineWithIndent("return {0};", returnParameter.Name);
				}
			}

			// The indent is undone before "});" so that the line closing the lambda lines up with
			// the Execute call that opened it.
			serviceCode.DecrementIndent();
			serviceCode.AppendLine();
			serviceCode.AppendLineWithIndent("});");

			if (webService.Type == WebServiceTypes.Default)
			{
				serviceCode.AppendBracketClose(true);
			}
		}

		public void GenerateSourceCodesForSharePoint(SourceCode serviceCode, SourceCode contractCode)
		{
			PackageInfo package = ObjectContext.Get<PackageInfo>();
			string webserviceName = package.Name;
			ParameterInfo returnParameter = Parameters.ReturnParameter;

			contractCode.AppendLineWithIndent("[OperationContract]");
			contractCode.AppendLineWithIndent("{0};", GetSignature());

			// OData services get a protected virtual method, and GetSignature adds an Internal
			// suffix to its name for them. All other service types get a public method.
			string visibility = package.WebService.Type == WebServiceTypes.OData ? "protected virtual" : "public";

			using (serviceCode.AppendLineWithIndent("{0} {1}", visibility, GetSignature()).AppendBracketOpen(true))
			{
				using (serviceCode.AppendLineWithIndent("try").AppendBracketOpen(true))
				{
					if (returnParameter != null)
					{
						serviceCode.AppendInitType(returnParameter.Name, returnParameter.DataType, returnParameter.DefaultValue);
					}
					// Out parameters use a separate helper from the return local, since the
					// generated method must assign them before any return.
					foreach (var parameterInfo in Parameters.OutParameters)
					{
						serviceCode.AppendInitOutParameter(parameterInfo.Name, parameterInfo.DataType, parameterInfo.DefaultValue); 
					}
                    serviceCode.RemoveEmptyLinesAtEnd();

                    bool useEmptyStringAsDefaultValueForInputParametersAndVariables = package.WebService.UseEmptyStringAsDefaultValueForInputParametersAndVariables;
                    bool useEmptyStructureAsDefaultValueForInputParametersAndVariables = package.WebService.UseEmptyStructureAsDefaultValueForInputParametersAndVariables;

                    foreach (var parameterInfo in Parameters.InParameters)
					{
                        DataType dataType = parameterInfo.DataType.GetDataType();

                        // OData inputs always get the OData-specific null guard, whatever
                        // HasDefaultValue says. For them only the empty-string flag changes the
                        // default; the empty-structure flag is not applied.
                        if (package.WebService.Type == WebServiceTypes.OData)
						{
                            if (useEmptyStringAsDefaultValueForInputParametersAndVariables && parameterInfo.DataType == "String")
                            {
                                serviceCode.AppendDefaultValueIfNullForOData(parameterInfo.Name, parameterInfo.DataType, parameterInfo.HasDefaultValue ? parameterInfo.DefaultValue : "$EMPTY");
                            }
                            else
							{
								serviceCode.AppendDefaultValueIfNullForOData(parameterInfo.Name, parameterInfo.DataType, parameterInfo.DefaultValue);
							}
						}
						else if (parameterInfo.HasDefaultValue ||
                            (useEmptyStringAsDefaultValueForInputParametersAndVariables && parameterInfo.DataType == "String") ||
                            (useEmptyStructureAsDefaultValueForInputParametersAndVariables && (dataType.IsCollection || dataType.IsUserDefined)))
						{
                            if ((useEmptyStringAsDefaultValueForInputParametersAndVariables && parameterInfo.DataType == "String") ||
                                (useEmptyStructureAsDefaultValueForInputParametersAndVariables && (dataType.IsCollection || dataType.IsUserDefined)))
                            {
                                serviceCode.AppendDefaultValueIfNull(parameterInfo.Name, parameterInfo.DataType, parameterInfo.HasDefaultValue ? parameterInfo.DefaultValue : "$EMPTY");
                            }
                            else
                            {
                                serviceCode.AppendDefaultValueIfNull(parameterInfo.Name, parameterInfo.DataType, parameterInfo.DefaultValue);
                            }
                        }
					}
					serviceCode.AppendLine();

					// The variable rules match the ECS Core path: empty string first, then empty
					// structure, then the variable's own default.
					foreach (VariableInfo variableInfo in Variables)
					{
                        DataType dataType = variableInfo.DataType.GetDataType();

						if (useEmptyStringAsDefaultValueForInputParametersAndVariables && variableInfo.DataType == "String")
						{
							serviceCode.AppendInitType(variableInfo.Name, variableInfo.DataType, variableInfo.HasDefaultValue ? variableInfo.DefaultValue : "$EMPTY");
						}
                        else if (useEmptyStructureAsDefaultValueForInputParametersAndVariables && (dataType.IsCollection || dataType.IsUserDefined))
						{
							serviceCode.AppendInitType(variableInfo.Name, variableInfo.DataType, "$EMPTY");
						}
                        else
						{
							serviceCode.AppendInitType(variableInfo.Name, variableInfo.DataType, variableInfo.DefaultValue);
                        }
                    }
					serviceCode.AppendLine();

					string usingLine = String.Empty;
					// In export mode the client is built from the service application literal,
					// giving ERPConnectServiceClient() when it is blank. Otherwise the generated
					// code looks up the application proxy by package name at run time and falls
					// back to the configured service application if one is set.
					if (ObjectContext.Get<bool>("GenerateCodeForVisualStudioExport"))
					{
						string serviceApplication = string.Empty;
						if (!package.ServiceApplication.IsNullOrWhiteSpace())
						{
							serviceApplication = "\"{0}\"".ReplaceWith(package.ServiceApplication);
						}

						usingLine = "using(var client = new ERPConnectServiceClient({0}))".ReplaceWith(serviceApplication);
					}
					else
					{
						serviceCode.AppendLineWithIndent("var applicationName = ECSUtility.GetApplicationProxy(\"{0}\");", package.Name);
						if (!package.ServiceApplication.IsNullOrWhiteSpace())
						{
							serviceCode.AppendLine();
							serviceCode.AppendLineWithIndent("if(applicationName == null)");
							serviceCode.AppendLineWithIndent("	applicationName = \"{0}\";", package.ServiceApplication);
						}
						serviceCode.AppendLine();

						usingLine = "using(var client = new ERPConnectServiceClient(applicationName))";
					}
                    using (serviceCode.AppendLineWithIndent(usingLine).AppendBracketOpen(true))
					{
						// As in the ECS Core path, the scope depends on the total activity count,
						// while only activated activities produce code.
						if (Activities.Count > 1)
						{
							serviceCode.AppendLineWithIndent("using(client.BeginConnectionScope())").AppendBracketOpen(true);
						}
						foreach (ActivityInfo activity in Activities.Where(a => a.IsActivated))
						{
							activity.GenerateSourceCodes(serviceCode);
							serviceCode.AppendLine();
						}
						if (Activities.Count > 1)
						{
							serviceCode.AppendBracketClose(true);
						}
					}
					serviceCode.AppendLine();

					// The return statement comes after the client block but still inside try, so a
					// failure in any activity reaches the catch below.
					if (returnParameter != null)
					{
						serviceCode.AppendLineWithIndent("return {0};", returnParameter.Name);
					}
				}

				using (serviceCode.AppendLineWithIndent("catch(Exception e)").AppendBracketOpen(true))
				{
					// The package name is substituted now, while the doubled braces keep {0} and
					// {1} as placeholders in the generated call. For example, package Sales yields
					// "Service: Sales; Error: {0} [{1}]".
					serviceCode.AppendLineWithIndent("LoggingService.WriteTrace(TraceSeverity.Unexpected, \"Service: {0}; Error: {{0}} [{{1}}]\", e.Message, e.GetType().Name);", webserviceName);
					serviceCode.AppendLineWithIndent("throw;");
				}
			}
		}

		/// <summary>
		/// Builds "ReturnType Name(args)" from the package in ObjectContext. It uses void when
		/// there is no return parameter and C# type names from GetDataType. Inputs come first, then
		/// ref parameters for in/out, then out parameters.
		/// </summary>
		public string GetSignature()
		{
			PackageInfo package = ObjectContext.Get<PackageInfo>();

			SourceCode result = new SourceCode();
			ParameterInfo returnParameter = Parameters.ReturnParameter;

			if (returnParameter == null)
			{
				result.Append("void");
			}
			else
			{
				result.Append(returnParameter.DataType.GetDataType().CSharpTypeName);
			}

			if (package.WebService.Type != WebServiceTypes.OData)
			{
				result.AppendFormat(" {0}(", Name);
			}
			else
			{
				result.AppendFormat(" {0}Internal(", Name);
			}

			var parameters = new StringBuilder();
			foreach (var parameterInfo in Parameters.InParameters)
			{
				// Default services use input names as they are. Other service types append an
				// underscore and add '?' for types where IsNullableType() is true, e.g. an input
				// id becomes id_ or id_?-typed.
				if (package.WebService.Type == WebServiceTypes.Default)
				{
					parameters.AppendFormat("{0} {1}, ", parameterInfo.DataType.GetDataType().CSharpTypeName, parameterInfo.Name);
				}
				else
				{
					DataType wsDataType = parameterInfo.DataType.GetDataType();
					if (!wsDataType.IsNullableType())
					{
						parameters.AppendFormat("{0} {1}_, ", wsDataType.CSharpTypeName, parameterInfo.Name);
					}
					else
					{
						parameters.AppendFormat("{0}? {1}_, ", wsDataType.CSharpTypeName, parameterInfo.Name);
					}
				}
			}
			foreach (var parameterInfo in Parameters.InOutParameters)
			{
				parameters.AppendFormat("ref {0} {1}, ", parameterInfo.DataType.GetDataType().CSharpTypeName, parameterInfo.Name);
			}
			foreach (var parameterInfo in Parameters.OutParameters)
			{
				parameters.AppendFormat("out {0} {1}, ", parameterInfo.DataType.GetDataType().CSharpTypeName, parameterInfo.Name);
			}
			// TrimEnd removes trailing commas and spaces, which drops the last separator. With no
			// parameters the result is just "()".
			result.Append(parameters.ToString().TrimEnd(", ".ToCharArray()));
			result.Append(")");

			return result.Text;
		}

        /// <summary>
        /// The return type is always wrapped in ERPExecutionInfo&lt;&gt;: String when there is no
        /// return parameter (even if out parameters exist), {Name}Response when outs accompany a
        /// return value, and otherwise the return type with every "string" replaced by "String",
        /// including inside generic names.
        /// </summary>
        public string GetSignatureForECSCore(out string returnTypeName)
        {
            ObjectContext.Get<PackageInfo>();

            SourceCode result = new SourceCode();
			ParameterInfo[] inParameters = Parameters.InParameters.ToArray();
			ParameterInfo[] outParameters = Parameters.OutParameters.ToArray();
			ParameterInfo returnParameter = Parameters.ReturnParameter;

            if (returnParameter == null)
            {
                returnTypeName = "void";
                result.Append("ERPExecutionInfo<String>");
            }
			else if (outParameters.Length > 0)
			{
				returnTypeName = "{0}Response".ReplaceWith(Name);
				result.AppendFormat("ERPExecutionInfo<{0}>", returnTypeName);
			}
			else
			{
				returnTypeName = returnParameter.DataType.GetDataType().CSharpTypeName;
				result.AppendFormat("ERPExecutionInfo<{0}>", returnTypeName.Replace("string", "String"));
			}

            result.AppendFormat(" {0}(", Name);

            var parameters = new StringBuilder();

			// More than one non-primitive input folds all inputs into a single [FromBody]
			// {Name}Request parameter. Otherwise primitive inputs stay plain and any complex input
			// is marked [FromBody], e.g. (int a, [FromBody] Order o).
			if (inParameters.Where(p => !p.DataType.IsPrimitiveDataType()).Count() > 1)
			{
				parameters.AppendFormat("[FromBody] {0}Request request, ", Name);
			}
			else
			{
				foreach (var parameterInfo in inParameters)
				{
					if (parameterInfo.DataType.IsPrimitiveDataType())
					{
						parameters.AppendFormat("{0} {1}, ", parameterInfo.DataType.GetDataType().CSharpTypeName, parameterInfo.Name);
					}
					else
					{
						parameters.AppendFormat("[FromBody] {0} {1}, ", parameterInfo.DataType.GetDataType().CSharpTypeName, parameterInfo.Name);
					}
				}
			}

            result.Append(parameters.ToString().TrimEnd(", ".ToCharArray()));
            result.Append(")");

            return result.Text;
        }

		/// <summary>
		/// Returns a type only for ECS Core targets with more than one complex input. Every input,
		/// primitives included, becomes a property with its first letter capitalized, matching the
		/// request.X reads in the generated code.
		/// </summary>
		public RequestResponseDataType GetRequestDataType()
		{
			var package = ObjectContext.Get<PackageInfo>();

			if (package != null && package.IsECSCoreTarget && Parameters.ComplexInParameters.Count() > 1)
			{
				var result = new RequestResponseDataType(RequestResponseDataTypeClasses.Request, "{0}Request".ReplaceWith(Name));

				foreach (ParameterInfo parameterInfo in Parameters.InParameters.ToArray())
				{
					result.PropertyDescriptors.Add(parameterInfo.Name.UppercaseFirst(), parameterInfo.DataType.GetDataType());
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Returns a type only on ECS Core targets when both a return value and out parameters
		/// exist. The return value is added first and the outs follow, all with capitalized names
		/// to match the response.X assignments.
		/// </summary>
		public RequestResponseDataType GetResponseDataType()
		{
			var package = ObjectContext.Get<PackageInfo>();

			if (package != null && package.IsECSCoreTarget)
			{
            	ParameterInfo[] outParameters = Parameters.OutParameters.ToArray();
				ParameterInfo returnParameter = Parameters.ReturnParameter;
				if (returnParameter != null && outParameters.Length > 0)
				{
					var result = new RequestResponseDataType(RequestResponseDataTypeClasses.Response, "{0}Response".ReplaceWith(Name));
					result.PropertyDescriptors.Add(returnParameter.Name.UppercaseFirst(), returnParameter.DataType.GetDataType());

					foreach (ParameterInfo parameterInfo in outParameters)
					{
						result.PropertyDescriptors.Add(parameterInfo.Name.UppercaseFirst(), parameterInfo.DataType.GetDataType());
					}
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Holds zero, one or two entries, with the request always placed before the response.
		/// </summary>
		public RequestResponseDataTypeCollection GetRequestResponseDataTypes()
		{
			var result = new RequestResponseDataTypeCollection();

			var request = GetRequestDataType();
			var response = GetResponseDataType();

			if (request != null) result.Add(request);
			if (response != null) result.Add(response);

			return result;
		}

		/// <summary>
		/// Writes an Operation element with a Name attribute and the Properties, Parameters,
		/// Variables and Activities children in that order. CreateFromXml reads the same child
		/// paths.
		/// </summary>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Operation");
			writer.WriteAttributeString("Name", Name);
			Properties.ToXml(writer);
			Parameters.ToXml(writer);
			Variables.ToXml(writer);
			Activities.ToXml(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Building through the constructor ensures the collections exist before the Add calls.
		/// Calling SetUnchanged at the end makes a freshly loaded operation report no changes.
		/// </summary>
		public static WebServiceOperationInfo CreateFromXml(XmlNode node)
		{
			var operation = new WebServiceOperationInfo();

			operation.Name = node.GetXmlAttributeValue("Name");

			foreach (XmlNode childNode in node.SelectNodes("Properties/Property"))
			{
				operation.Properties.Add(PropertyInfo.CreateFromXml(childNode));
			}

			foreach (XmlNode childNode in node.SelectNodes("Parameters/Parameter"))
			{
				operation.Parameters.Add(ParameterInfo.CreateFromXml(childNode));
			}

			foreach (XmlNode childNode in node.SelectNodes("Variables/Variable"))
			{
				operation.Variables.Add(VariableInfo.CreateFromXml(childNode));
			}

			foreach (XmlNode childNode in node.SelectNodes("Activities/Activity"))
			{
				operation.Activities.Add(ActivityInfo.CreateFromXml(childNode) as ActivityInfo);
			}

			operation.SetUnchanged();
			return operation;
		}

		#endregion
	}
}
