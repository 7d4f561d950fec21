/*
 * Serves as the Business Data Connectivity runtime entry point for a back-end system reached over
 * RFC. ExecuteStatic wraps each call's metadata and arguments in a Context, picks a handler by
 * method type and entity object type, and turns any failure into a RuntimeException. Finder and
 * specific finder handlers do one of two things: call a remote function and read one of its tables
 * or an import structure, or read a remote table through ReadTable with a generated WHERE clause.
 * Updater, creator and deleter handlers fill a function's exports and execute it. Results are
 * written into context.MethodSignatureArgs at the return parameter's ordinal, and
 * CreateEntityInstanceDataEnumerator turns such a result into an enumerator. The administrative
 * and validation members return null or empty lists, or do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using BCSConnector.Helper;
using BCSConnector.Objects;
using ERPConnect;
using ERPConnect.Utils;
using ERPConnectServices.Licensing;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.Runtime;
using Microsoft.SharePoint;

namespace BCSConnector
{
    /// <summary>
    /// Connector class implements ISystemUtility interface and drives the BDC execution
    /// </summary>
    public class Connector :
        ISystemUtility,
        IAdministrableSystem,
        ISystemPropertyValidator
    {
        #region public properties

        /// <summary>
        /// Gets the empty default type reflector.
        /// </summary>
        public ITypeReflector DefaultTypeReflector
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the empty default connection manager.
        /// </summary>
        public IConnectionManager DefaultConnectionManager
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the empty list of administrable properties.
        /// </summary>
        public IList<AdministrableProperty> AdministrableLobSystemProperties
        {
            // A new empty list is built on every read, so anything a caller adds to it is not kept
            // by the connector.
            get { return new List<AdministrableProperty>(); }
        }

        /// <summary>
        /// Gets the empty list of administrable instance properties.
        /// </summary>
        public IList<AdministrableProperty> AdministrableLobSystemInstanceProperties
        {
            get { return new List<AdministrableProperty>(); }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="Connector"/> class.
        /// </summary>
        public Connector()
        {
            // sets the license key
            LIC.SetLic("YOUR_LICENSE_KEY");
        }

        #endregion

        #region public methods

        /// <summary>
        /// Validates the LOB system property.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="metadataObjectName">The name of metadata object.</param>
        /// <param name="metadataObjectType">The object type of metadata object.</param>
        public void ValidateLobSystemProperty(string name, ref object value, string metadataObjectName, Type metadataObjectType)
        {
        }

        /// <summary>
        /// Validates the instance of LOB system property.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="metadataObjectName">The name of metadata object.</param>
        /// <param name="metadataObjectType">The object type of metadata object.</param>
        public void ValidateLobSystemInstanceProperty(string name, ref object value, string metadataObjectName, Type metadataObjectType)
        {
        }

        /// <summary>
        /// Creates the entity instance data enumerator.
        /// </summary>
        /// <param name="rawAdapterEntityInstanceStream">The raw adapter entity instance stream.</param>
        /// <param name="sharedEntityState">State of the shared entity.</param>
        /// <returns>Returns the enumerator.</returns>
        public IEnumerator CreateEntityInstanceDataEnumerator(
            object rawAdapterEntityInstanceStream,
            ISharedEntityState sharedEntityState)
        {
            // The cast requires the raw stream to be IEnumerable; any other object throws
            // InvalidCastException, and null throws NullReferenceException.
            return ((IEnumerable)rawAdapterEntityInstanceStream).GetEnumerator();
        }

        /// <summary>
        /// Executes the static methods of utility interface to access the back-end system.
        /// </summary>
        /// <param name="methodInstance">The method instance of external system.</param>
        /// <param name="lobSystemInstance">The LOB system instance.</param>
        /// <param name="methodSignatureArgs">The arguments of method signature.</param>
        /// <param name="ec">The execution context.</param>
        public void ExecuteStatic(
            IMethodInstance methodInstance,
            ILobSystemInstance lobSystemInstance,
            object[] methodSignatureArgs,
            IExecutionContext ec)
        {
            // The license check and Context construction sit inside the try as well, so their
            // failures also pass through the catch blocks below and leave as RuntimeException. The
            // exception is AuthenticationException, which CreateRuntimeException rethrows
            // unchanged.
            try
            {
                // The license is checked on every call, before any method metadata is read.
                LicenseProvider.CheckLicense("ERPConnect Services");
                // Handlers read caller arguments from context.MethodSignatureArgs by parameter
                // ordinal and store their result back into it at the return parameter's ordinal.
                Context context = new Context(methodInstance, lobSystemInstance, methodSignatureArgs);

                // Finder and specific finder are split by the entity's object type: Function
                // entities call a remote function, while Table entities read a table directly.
                // Updater, deleter and creator ignore the object type and always call a function.
                if (context.MethodType == MethodTypes.Finder &&
                    context.Entity.ObjectType == ObjectTypes.Function)
                {
                    ExecuteStaticFinderMethod(context);
                }
                else if (context.MethodType == MethodTypes.Finder &&
                    context.Entity.ObjectType == ObjectTypes.Table)
                {
                    ExecuteStaticFinderMethodForTable(context);
                }
                else if (context.MethodType == MethodTypes.SpecificFinder &&
                    context.Entity.ObjectType == ObjectTypes.Function)
                {
                    ExecuteStaticSpecificFinderMethod(context);
                }
                else if (context.MethodType == MethodTypes.SpecificFinder &&
                    context.Entity.ObjectType == ObjectTypes.Table)
                {
                    ExecuteStaticSpecificFinderMethodForTable(context);
                }
                else if (context.MethodType == MethodTypes.Updater)
                {
                    ExecuteStaticUpdaterMethod(context);
                }
                else if (context.MethodType == MethodTypes.Deleter)
                {
                    ExecuteStaticDeleterMethod(context);
                }
                else if (context.MethodType == MethodTypes.Creator)
                {
                    ExecuteStaticCreatorMethod(context);
                }
                else
                {
                    // Reached for a finder or specific finder whose entity is neither Function nor
                    // Table, or for any other method type; this SPException is then caught by the
                    // general catch below and wrapped.
                    throw new SPException("Method or object type is invalid.");
                }
            }
            catch (TargetInvocationException e)
            {
                // Walks to the innermost exception so the reported message is the root cause's.
                // For example, TargetInvocationException wrapping SPException wrapping
                // ERPException reports the ERPException text, while e itself stays attached as the
                // inner exception.
                Exception inner = e;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }

                throw this.CreateRuntimeException(methodInstance, e, inner.Message);
            }
            catch (ERPException e)
            {
                string message = e.Message;

                // These two back-end messages arise from a malformed table condition, so a hint is
                // appended to the reported text while the original ERPException stays attached.
                if (e.Message.Contains("A dynamically specified column name is unknown.") ||
                    e.Message.Contains("A condition specified dynamically has an unexpected format."))
                {
                    message += " This error may be a result of an invalid WHERE clause statement for tables.";
                }

                // The password check inside CreateRuntimeException looks at e.Message, not at this
                // extended message.
                throw this.CreateRuntimeException(methodInstance, e, message);
            }
            #region certain exceptions ahead
            catch (Exception e)
            {
                // Every other exception, including the SPExceptions thrown by the handlers, is
                // reported with its own message; this catch must stay last because the more
                // specific catches above take precedence.
                throw this.CreateRuntimeException(methodInstance, e);
            }
            #endregion
        }

        /// <summary>
        /// Creates the runtime exception for provided input parameters.
        /// </summary>
        /// <param name="methodInstance">The method instance.</param>
        /// <param name="e">The exception which caused the error.</param>
        /// <returns>Returns the runtime exception.</returns>
        /// <exception cref="BCSConnector.AuthenticationException">AuthenticationException</exception>
        private RuntimeException CreateRuntimeException(IMethodInstance methodInstance, Exception e)
        {
            // Uses the exception's own message as the reported text.
            return this.CreateRuntimeException(methodInstance, e, e.Message);
        }

        /// <summary>
        /// Creates the runtime exception for provided input parameters.
        /// </summary>
        /// <param name="methodInstance">The method instance.</param>
        /// <param name="e">The exception which caused the error.</param>
        /// <param name="message">The exception message.</param>
        /// <returns>Returns the runtime exception.</returns>
        /// <exception cref="BCSConnector.AuthenticationException">AuthenticationException</exception>
        private RuntimeException CreateRuntimeException(IMethodInstance methodInstance, Exception e, string message)
        {
            // Authentication failures are thrown from here instead of being returned, so the
            // caller's throw statement is never reached for them; throw e restarts the stack trace
            // at this point.
            if (e is AuthenticationException)
            {
                throw e;
            }

            // Back-end errors whose message mentions a password are returned with their raw
            // message, without the method and entity details added below.
            if (e is ERPException && e.Message.Contains("Password"))
            {
                return new RuntimeException(e.Message, e);
            }

            // On this path the inner exception of the result is always an SPException: an existing
            // one is kept, and anything else is wrapped with the chosen message.
            if (!(e is SPException))
            {
                e = new SPException(message, e);
            }

            // For example, method instance ReadItems on entity Item in namespace Sales failing
            // with "timeout" yields a message naming all three plus "timeout".
            return new RuntimeException(
                string.Format(
                    "MethodInstance with Name '{0}' on Entity (External Content Type) with Name '{1}' in Namespace '{2}' failed unexpectedly with the message '{3}'.",
                    methodInstance.Name,
                    methodInstance.GetMethod().GetDataClass().Name,
                    methodInstance.GetMethod().GetDataClass().Namespace,
                    message),
                e);
        }

        #endregion

        #region private methods for BDC ECT

        /// <summary>
        /// Executes the static finder method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="BCSConnector.SPException">No return parameter defined for method type 'Finder'.</exception>
        private void ExecuteStaticFinderMethod(Context context)
        {
            // If several Return-direction parameters exist, the last one found becomes the return
            // parameter.
            Parameter returnParameter = null;
            // The remote function is named by the method metadata; its exports are filled in two
            // passes below, before Execute.
            RFCFunction function = context.R3Connection.CreateFunction(context.Method.ObjectName);

            foreach (Parameter parameter in context.MethodParameters)
            {
                // Every In parameter of a function finder must carry a filter, or the call fails
                // before anything is sent. Only InputParameter-mapped ones are sent to the
                // function; Field-mapped ones become in-memory filters after execution.
                if (parameter.Direction == DirectionType.In)
                {
                    if (!parameter.HasFilter)
                    {
                        throw new SPException(
                            string.Format(
                                "Parameter '{0}' does not contain a filter description for method definition '{1}' for method type 'Finder'.",
                                parameter.Name,
                                context.Method.Name));
                    }

                    if (parameter.MappingType == MappingTypes.InputParameter)
                    {
                        this.SetFunctionParameterValue(context, parameter, function);
                    }
                }
                else if (parameter.Direction == DirectionType.Return)
                {
                    returnParameter = parameter;
                }
            }

            if (returnParameter == null)
            {
                throw new SPException("No return parameter defined for method type 'Finder'.");
            }

            // Fixed configured values are written after the caller's filter values, so for the
            // same export name the fixed value overwrites the one set from the caller.
            foreach (InputParameter parameter in context.Method.InputParameters)
            {
                if (!string.IsNullOrEmpty(parameter.Value))
                {
                    function.Exports[parameter.Name].ParamValue = parameter.ConvertValueUsingABAPType(context.R3Connection.IsUnicode);
                }
            }

            function.Execute();

            // limit stays 0 unless a Limit filter is present, and CreateEntityObjectCollection
            // treats any limit below 1 as no limit.
            int limit = 0;
            FilterExpression filter = new FilterExpression();

            // This second pass over the same parameters turns Field-mapped In parameters into a
            // FilterExpression applied to the returned table in memory; these values are never
            // sent to the back-end.
            foreach (Parameter parameter in context.MethodParameters)
            {
                if (parameter.Direction == DirectionType.In &&
                    parameter.MappingType == MappingTypes.Field)
                {
                    switch (parameter.FilterType)
                    {
                        case FilterTypes.Limit:
                                // A Limit filter caps how many rows become entity objects; with
                                // several Limit parameters, the last one wins.
                                limit = parameter.GetValueOrDefault<int>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                            break;
                        case FilterTypes.Wildcard:{
                            filter.AddWildcardFilter(
                                parameter.TypeDescriptorName,
                                parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]));
                            }break;
                        // Each comparison case passes its operator as text; FilterExpression
                        // decides how the value is placed into the expression.
                        case FilterTypes.ComparisonEqual:{
                            filter.AddComparisonFilter(
                                parameter.TypeDescriptorName,
                                parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
                                "=");
                            }break;
                        case FilterTypes.ComparisonLessThan:{
                            filter.AddComparisonFilter(
                                parameter.TypeDescriptorName,
                                parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
                                "<");
                            }break;
                        case FilterTypes.ComparisonLessThanOrEqual:{
                            filter.AddComparisonFilter(
                                parameter.TypeDescriptorName,
                                parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
                                "<=");
                            }break;
                        case FilterTypes.ComparisonGreaterThan:{
                            filter.AddComparisonFilter(
                                parameter.TypeDescriptorName,
                                parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
                                ">");
                            }break;
                        case FilterTypes.ComparisonGreaterThanOrEqual:{
                            filter.AddComparisonFilter(
                                parameter.TypeDescriptorName,
                                parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]),
                                ">=");
                            }break;
                    }
                }
            }

            // result
            DataTable result = function.Tables[context.Method.ReturnParameters.Selected.Name].ToADOTable();
            // rows stays null when no filter was built, which tells CreateEntityObjectCollection
            // to use every row of the table.
            DataRow[] rows = null;

            if (!filter.IsEmpty)
            {
                // DataTable.Select evaluates the expression in memory; when nothing matches, it
                // returns an empty array, which yields an empty collection rather than all rows.
                rows = result.Select(filter.Value);
            }

            // The collection is stored at the return parameter's ordinal in the argument array.
            context.MethodSignatureArgs[returnParameter.OrdinalNumber] =
                this.CreateEntityObjectCollection(result, rows, context.Entity.Fields.CreateMapping(), limit);
        }

        /// <summary>
        /// Executes the static finder method for table.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="BCSConnector.InvalidOperationException">Value for LIKE condition is longer than 20 characters.</exception>
        private void ExecuteStaticFinderMethodForTable(Context context)
        {
            // -1 marks that no Return parameter was found; in that case no read is issued and
            // nothing is stored.
            int outputParameterId = -1;
            // 0 means no row limit, because ExecuteReadTable only sets RowCount when the count is
            // positive.
            int rowCount = 0;
            // Conditions collected here are joined with AND; an empty list joins to an empty
            // string, which ExecuteReadTable treats as no WHERE clause.
            List<string> whereClause = new List<string>();

            // input parameters
            foreach (Parameter parameter in context.MethodParameters)
            {
                if (parameter.Direction == DirectionType.In)
                {
                    if (!parameter.HasFilter)
                    {
                        // Unlike the function finder, In parameters without a filter are skipped
                        // here rather than rejected.
                        continue;
                    }

                    string value = null;

                    switch (parameter.FilterType)
                    {
                        case FilterTypes.Limit:
                            rowCount = parameter.GetValueOrDefault<int>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                            break;
                        case FilterTypes.Wildcard:
                            // A missing wildcard value is treated as empty, like the comparison
                            // cases below.
                            value = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                            // Caller wildcards use * while the LIKE condition uses %; for example,
                            // ab*c' becomes ab%c' here and ab%c'' after the next line.
                            value = (value ?? string.Empty).Replace("*", "%");
                            value = value.Replace("'", "''"); // special ABAP handling: ' represented by ''

                            // max. length of value is 20 characters
                            if (value.Length > 20)
                            {
                                // The length is measured after the replacements, so each doubled
                                // quote counts twice: a 19-character value with one quote becomes
                                // 20 and passes, but with two quotes it becomes 21 and fails.
                                throw new InvalidOperationException("Value for LIKE condition is longer than 20 characters.");
                            }

                            // The type descriptor name is used directly as the column name in the
                            // text condition, giving the form NAME LIKE 'value'.
                            whereClause.Add(string.Format("{0} LIKE '{1}'", parameter.TypeDescriptorName, value));
                            break;
                        case FilterTypes.ComparisonEqual:
                            value = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                            // Each comparison treats null as an empty string and doubles single
                            // quotes inside the literal; for example, O'Neil on NAME gives NAME =
                            // 'O''Neil'.
                            whereClause.Add(string.Format("{0} = '{1}'", parameter.TypeDescriptorName, (value ?? string.Empty).Replace("'", "''")));
                            break;
                        case FilterTypes.ComparisonLessThan:
                            value = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                            whereClause.Add(string.Format("{0} < '{1}'", parameter.TypeDescriptorName, (value ?? string.Empty).Replace("'", "''")));
                            break;
                        case FilterTypes.ComparisonLessThanOrEqual:
                            value = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                            whereClause.Add(string.Format("{0} <= '{1}'", parameter.TypeDescriptorName, (value ?? string.Empty).Replace("'", "''")));
                            break;
                        case FilterTypes.ComparisonGreaterThan:
                            value = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                            whereClause.Add(string.Format("{0} > '{1}'", parameter.TypeDescriptorName, (value ?? string.Empty).Replace("'", "''")));
                            break;
                        case FilterTypes.ComparisonGreaterThanOrEqual:
                            value = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                            whereClause.Add(string.Format("{0} >= '{1}'", parameter.TypeDescriptorName, (value ?? string.Empty).Replace("'", "''")));
                            break;
                    }
                }
                else if (parameter.Direction == DirectionType.Return)
                {
                    // If several Return parameters exist, the last ordinal wins.
                    outputParameterId = parameter.OrdinalNumber;
                }
            }

            if (outputParameterId != -1)
            {
                // where clause
                if (!string.IsNullOrEmpty(context.Method.TableWhereClause))
                {
                    // The configured clause is parenthesised so its own OR terms cannot bind with
                    // the generated AND terms; for example, filters A and B plus X OR Y give A AND
                    // B AND ( X OR Y ).
                    whereClause.Add("( " + context.Method.TableWhereClause + " )");
                }

                // result
                DataTable result = this.ExecuteReadTable(context.R3Connection, context.Entity, rowCount, string.Join(" AND ", whereClause.ToArray()));
                // rows is null here, so every returned row is mapped, and the only cap is the
                // RowCount sent with the read.
                context.MethodSignatureArgs[outputParameterId] =
                    this.CreateEntityObjectCollection(result, null, context.Entity.Fields.CreateMapping());
            }
        }

        /// <summary>
        /// Executes the static specific finder method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="BCSConnector.SPException">No return parameter defined for method type 'Specific Finder'.</exception>
        /// <exception cref="BCSConnector.SPException">No return parameter selected for method type 'Specific Finder'.</exception>
        /// <exception cref="BCSConnector.SPException">No record is returned for the given parameters for method type 'Specific Finder'. This error can be caused by setting output formatting for an identifier field.</exception>
        /// <exception cref="BCSConnector.SPException">Return parameter type is unknown for method type 'Specific Finder'.</exception>
        private void ExecuteStaticSpecificFinderMethod(Context context)
        {
            Parameter returnParameter = null;
            RFCFunction function = context.R3Connection.CreateFunction(context.Method.ObjectName);

            // Every In parameter is sent to the function, without the filter checks the function
            // finder applies.
            foreach (Parameter parameter in context.MethodParameters)
            {
                if (parameter.Direction == DirectionType.In)
                {
                    // set input parameter value
                    this.SetFunctionParameterValue(context, parameter, function);
                }
                else if (parameter.Direction == DirectionType.Return)
                {
                    returnParameter = parameter;
                }
            }

            if (returnParameter == null)
            {
                throw new SPException("No return parameter defined for method type 'Specific Finder'.");
            }

            // Fixed configured values again overwrite same-named exports set from caller arguments
            // in the loop above.
            foreach (InputParameter parameter in context.Method.InputParameters)
            {
                if (!string.IsNullOrEmpty(parameter.Value))
                {
                    function.Exports[parameter.Name].ParamValue = parameter.ConvertValueUsingABAPType(context.R3Connection.IsUnicode);
                }
            }

            function.Execute();

            // The selected return parameter decides where the single record comes from, and it is
            // only checked after the function has already executed.
            ReturnParameter returnParameterType = context.Method.ReturnParameters.Selected;

            if (returnParameterType == null)
            {
                throw new SPException("No return parameter selected for method type 'Specific Finder'.");
            }

            // Only the exact strings Table and Import are recognised; any other type fails after
            // execution.
            if (returnParameterType.Type == "Table")
            {
                DataTable result = function.Tables[returnParameterType.Name].ToADOTable();

                // An empty result table is treated as an error; with several rows,
                // CreateEntityObject keeps only the first.
                if (result == null || result.Rows.Count == 0)
                {
                    throw new SPException("No record is returned for the given parameters for method type 'Specific Finder'. This error can be caused by setting output formatting for an identifier field.");
                }

                context.MethodSignatureArgs[returnParameter.OrdinalNumber] =
                    this.CreateEntityObject(result, context.Entity.Fields.CreateMapping());
            }
            else if (returnParameterType.Type == "Import")
            {
                // The named import is read as a structure and wrapped directly as the entity
                // object.
                RFCStructure result = function.Imports[returnParameterType.Name].ToStructure();
                context.MethodSignatureArgs[returnParameter.OrdinalNumber] =
                    this.CreateEntityObject(result, context.Entity.Fields.CreateMapping());
            }
            else
            {
                throw new SPException("Return parameter type is unknown for method type 'Specific Finder'.");
            }
        }

        /// <summary>
        /// Executes the static specific finder method for table.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="BCSConnector.SPException">No record is returned for the given parameters for method type 'Specific Finder'. This error can be caused by setting output formatting for an identifier field.</exception>
        private void ExecuteStaticSpecificFinderMethodForTable(Context context)
        {
            int outputParameterId = -1;
            List<string> whereClause = new List<string>();

            foreach (Parameter parameter in context.MethodParameters)
            {
                if (parameter.Direction == DirectionType.In)
                {
                    // format input parameter value for SAP
                    object value = FormatHelper.ConvertValueToSAPFormat(context, parameter.TypeDescriptorName, context.MethodSignatureArgs[parameter.OrdinalNumber]);
                    whereClause.Add(string.Format("{0} = '{1}'", parameter.TypeDescriptorName, Convert.ToString(value).Replace("'", "''")));
                }
                else if (parameter.Direction == DirectionType.Return)
                {
                    outputParameterId = parameter.OrdinalNumber;
                }
            }

            if (outputParameterId != -1)
            {
                // -1 disables the row limit: all matches are read, and only the first becomes the
                // entity.
                DataTable result = this.ExecuteReadTable(context.R3Connection, context.Entity, -1, string.Join(" AND ", whereClause.ToArray()));

                if (result == null || result.Rows.Count == 0)
                {
                    throw new SPException("No record is returned for the given parameters for method type 'Specific Finder'. This error can be caused by setting output formatting for an identifier field.");
                }

                context.MethodSignatureArgs[outputParameterId] =
                    this.CreateEntityObject(result, context.Entity.Fields.CreateMapping());
            }
        }

        /// <summary>
        /// Executes the static updater method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="BCSConnector.SPException">No method parameter found of type EntityObject for method type 'Updater'.</exception>
        /// <exception cref="BCSConnector.SPException">No method parameter found to identify the existing entity (PreUpdaterField) for method type 'Updater'.</exception>
        private void ExecuteStaticUpdaterMethod(Context context)
        {
            RFCFunction function = context.R3Connection.CreateFunction(context.Method.ObjectName);
            EntityObject newEntityObject = null;
            // Collects identifier values of the existing record, keyed by back-end field name;
            // they are later matched against input parameters' mapping names.
            Dictionary<string, object> preUpdaterEntityObject = new Dictionary<string, object>();

            foreach (Parameter parameter in context.MethodParameters)
            {
                if (parameter.Direction == DirectionType.In)
                {
                    // An In argument of type EntityObject is the changed record and gets the
                    // entity's field mapping attached; if several are present, the last one wins.
                    if (context.MethodSignatureArgs[parameter.OrdinalNumber] is EntityObject)
                    {
                        newEntityObject = context.MethodSignatureArgs[parameter.OrdinalNumber] as EntityObject;
                        newEntityObject.Mapping = context.Entity.Fields.CreateMapping();
                    }
                    else
                    {
                        // Any other In argument is taken as an identifier converted to string,
                        // keyed by LobName when set and by the parameter name otherwise. Two
                        // parameters with the same key make Dictionary.Add throw
                        // ArgumentException.
                        object value = parameter.GetValueOrDefault<string>(context.MethodSignatureArgs[parameter.OrdinalNumber]);
                        string fieldName = string.IsNullOrEmpty(parameter.LobName) ? parameter.Name : parameter.LobName;
                        preUpdaterEntityObject.Add(fieldName, value);
                    }
                }
            }

            if (newEntityObject == null)
            {
                throw new SPException("No method parameter found of type EntityObject for method type 'Updater'.");
            }

            // An update needs both the changed record and at least one identifier value.
            if (preUpdaterEntityObject.Count == 0)
            {
                throw new SPException("No method parameter found to identify the existing entity (PreUpdaterField) for method type 'Updater'.");
            }

            // get SAP unicode status
            bool isUnicodeSystem = context.R3Connection.IsUnicode;

            // For each function input, a fixed Value wins and skips mapping. Otherwise, <<ENTITY>>
            // copies the changed record into the export structure, and any other mapping name
            // looks up an identifier. Inputs with neither a value nor a mapping are left unset.
            foreach (InputParameter parameter in context.Method.InputParameters)
            {
                if (!string.IsNullOrEmpty(parameter.Value))
                {
                    function.Exports[parameter.Name].ParamValue = parameter.ConvertValueUsingABAPType(isUnicodeSystem);
                    continue;
                }

                if (!string.IsNullOrEmpty(parameter.MappingName))
                {
                    if (parameter.MappingName == "<<ENTITY>>") // uses structure field?
                    {
                        // The export's structure is taken from the function and filled in place by
                        // UpdateStructure, using the system's unicode status.
                        newEntityObject.UpdateStructure(function.Exports[parameter.Name].ParamValue as RFCStructure, isUnicodeSystem);
                    }
                    else // uses entity field?
                    {
                        string fieldName = string.IsNullOrEmpty(parameter.MappingName) ? parameter.Name : parameter.MappingName;

                        // Identifiers whose key matches no input's mapping name are never sent;
                        // matched ones are converted to the back-end format for that field first.
                        if (preUpdaterEntityObject.ContainsKey(fieldName))
                        {
                            object value = FormatHelper.ConvertValueToSAPFormat(context, fieldName, preUpdaterEntityObject[fieldName]);
                            function.Exports[parameter.Name].ParamValue = value;
                        }
                    }
                }
            }

            // Nothing is stored back into the argument array after the update executes.
            function.Execute();
        }

        /// <summary>
        /// Executes the static deleter method.
        /// </summary>
        /// <param name="context">The context.</param>
        private void ExecuteStaticDeleterMethod(Context context)
        {
            RFCFunction function = context.R3Connection.CreateFunction(context.Method.ObjectName);

            foreach (Parameter parameter in context.MethodParameters)
            {
                if (parameter.Direction == DirectionType.In)
                {
                    // Every In argument is sent through SetFunctionParameterValue; fixed
                    // configured values then overwrite same-named exports, and no result is stored
                    // after execution.
                    this.SetFunctionParameterValue(context, parameter, function);
                }
            }

            foreach (InputParameter parameter in context.Method.InputParameters)
            {
                if (!string.IsNullOrEmpty(parameter.Value))
                {
                    function.Exports[parameter.Name].ParamValue = parameter.ConvertValueUsingABAPType(context.R3Connection.IsUnicode);
                }
            }

            function.Execute();
        }

        /// <summary>
        /// Executes the static creator method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="BCSConnector.SPException">No method parameter found of type EntityObject for method type 'Creator'.</exception>
        private void ExecuteStaticCreatorMethod(Context context)
        {
            RFCFunction function = context.R3Connection.CreateFunction(context.Method.ObjectName);
            EntityObject newEntityObject = null;

            foreach (Parameter parameter in context.MethodParameters)
            {
                // Only the first In argument that is an EntityObject is used; the loop stops
                // there.
                if (parameter.Direction == DirectionType.In &&
                    context.MethodSignatureArgs[parameter.OrdinalNumber] is EntityObject)
                {
                    newEntityObject = context.MethodSignatureArgs[parameter.OrdinalNumber] as EntityObject;
                    newEntityObject.Mapping = context.Entity.Fields.CreateMapping();
                    break;
                }
            }

            if (newEntityObject == null)
            {
                throw new SPException("No method parameter found of type EntityObject for method type 'Creator'.");
            }

            // get SAP unicode status
            bool isUnicodeSystem = context.R3Connection.IsUnicode;

            foreach (InputParameter parameter in context.Method.InputParameters)
            {
                if (!string.IsNullOrEmpty(parameter.Value))
                {
                    function.Exports[parameter.Name].ParamValue = parameter.ConvertValueUsingABAPType(isUnicodeSystem);
                    continue;
                }

                // MappingName may be null, hence the coalesce; inputs with any other mapping name
                // are ignored when creating.
                if ((parameter.MappingName ?? string.Empty) == "<<ENTITY>>") // uses structure field?
                {
                    newEntityObject.UpdateStructure(function.Exports[parameter.Name].ParamValue as RFCStructure, isUnicodeSystem);
                }
            }

            function.Execute();
        }

        /// <summary>
        /// Sets the function parameter value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parameter">The method parameter.</param>
        /// <param name="function">The function.</param>
        private void SetFunctionParameterValue(Context context, Parameter parameter, RFCFunction function)
        {
            object value;
            // The input parameter is looked up by the method parameter's type descriptor name,
            // while the export it targets is named by the input parameter's own Name.
            InputParameter inputParameter = context.Method.InputParameters[parameter.TypeDescriptorName];

            string inputParameterDotNetType;

            try
            {
                // Resolving the export's .NET type also checks that the export exists: any failure
                // in this chain is reported as a missing parameter, and the original exception is
                // not kept.
                inputParameterDotNetType = TypeHelper.GetDotNetType(TypeHelper.GetDotNetTypeName(function.Exports[inputParameter.Name].Type.ToString())).ToString();
            }
            catch
            {
                throw new SPException(string.Format("Parameter name '{0}' does not exist in the Imports collection of function '{1}'.", inputParameter.Name, function.Name));
            }

            // The caller's argument is converted to that .NET type before sending.
            value = parameter.GetValueOrDefault(
                context.MethodSignatureArgs[parameter.OrdinalNumber],
                inputParameterDotNetType);
            if (inputParameter.MappingName != null)
            {
                // With a mapping name, the value is further formatted for the back-end field it
                // maps to.
                value = FormatHelper.ConvertValueToSAPFormat(context, inputParameter.MappingName, value);
            }

            // A null value falls back to the configured fixed Value; for example, no caller value
            // and a Value of X sends X.
            if (value == null)
            {
                value = inputParameter.Value;
            }

            function.Exports[inputParameter.Name].ParamValue = value;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Executes the read table.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="whereClause">The where clause.</param>
        /// <returns>DataTable instance.</returns>
        private DataTable ExecuteReadTable(R3Connection connection, Entity entity, int rowCount, string whereClause)
        {
            ReadTable readTable = new ReadTable(connection);

            // set table name
            readTable.TableName = entity.ObjectName;

            // name and order of fields
            if (entity.Fields.Exists(f => !f.IsSelected)) // deselected fields?
            {
                // Fields are added only when at least one field is deselected, and they are added
                // in the entity's field order; when all are selected, AddField is never called.
                foreach (Field field in entity.Fields)
                {
                    if (field.IsSelected)
                    {
                        readTable.AddField(field.FieldName);
                    }
                }
            }

            if (!string.IsNullOrEmpty(whereClause))
            {
                readTable.WhereClause = whereClause;
            }

            // Zero or negative counts leave RowCount unset, which is why callers pass 0 or -1 for
            // unlimited.
            if (rowCount > 0)
            {
                readTable.RowCount = rowCount;
            }

            if (!string.IsNullOrEmpty(entity.CustomFunction))
            {
                readTable.SetCustomFunctionName(entity.CustomFunction);
            }

            // Run performs the remote read, and Result is read only after it.
            readTable.Run();

            return readTable.Result;
        }

        /// <summary>
        /// Creates the entity object.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="mapping">The mapping.</param>
        /// <returns>EntityObject instance.</returns>
        private EntityObject CreateEntityObject(RFCStructure result, EntityObjectNameMapping mapping)
        {
            return new EntityObject(mapping, result);
        }

        /// <summary>
        /// Creates the entity object.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="mapping">The mapping.</param>
        /// <returns>EntityObject instance.</returns>
        private EntityObject CreateEntityObject(DataTable result, EntityObjectNameMapping mapping)
        {
            // return first row as EntityObject
            foreach (DataRow dataRow in result.Rows)
            {
                // Returns inside the loop on the first row; an empty table falls through to null.
                return new EntityObject(mapping, dataRow);
            }

            return null;
        }

        /// <summary>
        /// Creates the entity object collection.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="rows">The rows.</param>
        /// <param name="mapping">The mapping.</param>
        /// <returns>EntityObjectCollection instance.</returns>
        private EntityObjectCollection CreateEntityObjectCollection(DataTable result, DataRow[] rows, EntityObjectNameMapping mapping)
        {
            // -1 means every row is mapped.
            return CreateEntityObjectCollection(result, rows, mapping, -1);
        }

        /// <summary>
        /// Creates the entity object collection.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="rows">The rows.</param>
        /// <param name="mapping">The mapping.</param>
        /// <param name="limit">The limit of entities to add.</param>
        /// <returns>EntityObjectCollection instance.</returns>
        private EntityObjectCollection CreateEntityObjectCollection(DataTable result, DataRow[] rows, EntityObjectNameMapping mapping, int limit)
        {
            EntityObjectCollection entityObjectCollection = new EntityObjectCollection();

            // A null rows array means all table rows are used; a non-null array, even an empty
            // one, is used as given.
            IEnumerable dataRowCollection = rows == null ? (IEnumerable)result.Rows : rows;
            if (limit < 1)
            {
                foreach (DataRow dataRow in dataRowCollection)
                {
                    entityObjectCollection.Add(new EntityObject(mapping, dataRow));
                }
            }
            else
            {
                int count = 0;
                foreach (DataRow dataRow in dataRowCollection)
                {
                    // count is compared before it is incremented, so exactly limit rows are added;
                    // for example, limit 2 with 5 rows adds rows 1 and 2, while the loop still
                    // visits all five.
                    if (count++ < limit)
                    {
                        entityObjectCollection.Add(new EntityObject(mapping, dataRow));
                    }
                }
            }

            return entityObjectCollection;
        }
        #endregion
    }
}
