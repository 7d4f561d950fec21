/*
 * Calls a named SAP function module through an ERPConnect service client from a workflow action,
 * and maps its parameters to and from workflow data. Execute resolves the configured properties
 * against the workflow context, creates the client, impersonates the workflow initiator for some
 * single sign-on types, and hands off to ExecuteClient. ExecuteClient parses the Signature string
 * into export, changing and table inputs, adds table rows from XmlInput, and manages a connection
 * scope that later actions can reuse through the ConnectionScope property. It then runs the
 * function and an optional commit, writing table results to ResultOutput and chosen scalar results
 * to MultiOutput. Depending on CaptureErrors, a failure is either recorded in ErrorOccurredOutput
 * and ErrorMessageOutput or passed on to HandleFault.
 */
using ERPConnectServices.NintexWorkflowActions.Common;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WorkflowActions;
using Nintex.Workflow;
using Nintex.Workflow.Diagnostics;
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Globalization;
using System.Workflow.ComponentModel;
using System.Collections.Generic;
using System.Security.Principal;
using System.Xml;
using Nintex.Workflow.Activities.Adapters;
using ERPConnectServices;

namespace ERPConnectServices.NintexWorkflowActions
{
    /// <summary>
    /// Workflow action whose configuration and results are all dependency properties, so the
    /// workflow runtime can bind them to workflow variables and persist them with the instance.
    /// </summary>
    public class CallBAPIActivity : Nintex.Workflow.Activities.ProgressTrackingActivity
    {
        #region Activity property declarations

        /// <summary>
        /// When true, Execute catches any exception, stores it in the two error outputs and closes
        /// normally instead of rethrowing.
        /// </summary>
        public static DependencyProperty CaptureErrorsProperty = DependencyProperty.Register("CaptureErrors", typeof(bool), typeof(CallBAPIActivity));

        public bool CaptureErrors
        {
            get { return (bool)GetValue(CaptureErrorsProperty); }
            set { SetValue(CaptureErrorsProperty, value); }
        }


        /// <summary>
        /// Set to true only in Execute's catch block, and only when CaptureErrors is on.
        /// </summary>
        public static DependencyProperty ErrorOccurredOutputProperty = DependencyProperty.Register("ErrorOccurredOutput", typeof(bool), typeof(CallBAPIActivity));

        public bool ErrorOccurredOutput
        {
            get { return (bool)GetValue(ErrorOccurredOutputProperty); }
            set { SetValue(ErrorOccurredOutputProperty, value); }
        }


        /// <summary>
        /// Receives the exception message in the same catch path that sets ErrorOccurredOutput.
        /// </summary>
        public static DependencyProperty ErrorMessageOutputProperty = DependencyProperty.Register("ErrorMessageOutput", typeof(string), typeof(CallBAPIActivity));

        public string ErrorMessageOutput
        {
            get { return (string)GetValue(ErrorMessageOutputProperty); }
            set { SetValue(ErrorMessageOutputProperty, value); }
        }


        /// <summary>
        /// Key of the list item the workflow runs on; its Id is passed to the context lookup in
        /// Execute and to the fault handler.
        /// </summary>
        public static DependencyProperty __ListItemProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__ListItem", typeof(SPItemKey), typeof(CallBAPIActivity));

        public SPItemKey __ListItem
        {
            get { return ((SPItemKey)(base.GetValue(CallBAPIActivity.__ListItemProperty))); }
            set { base.SetValue(CallBAPIActivity.__ListItemProperty, value); }
        }

        /// <summary>
        /// Workflow context that supplies the web for the activation check and is needed to create
        /// the service client.
        /// </summary>
        public static DependencyProperty __ContextProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__Context", typeof(WorkflowContext), typeof(CallBAPIActivity));

        public WorkflowContext __Context
        {
            get { return ((WorkflowContext)(base.GetValue(CallBAPIActivity.__ContextProperty))); }
            set { base.SetValue(CallBAPIActivity.__ContextProperty, value); }
        }

        /// <summary>
        /// List identifier as text; Execute parses it with new Guid, so it must be in a Guid string
        /// format or a FormatException is thrown before any SAP call.
        /// </summary>
        public static DependencyProperty __ListIdProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__ListId", typeof(string), typeof(CallBAPIActivity));

        public string __ListId
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.__ListIdProperty))); }
            set { base.SetValue(CallBAPIActivity.__ListIdProperty, value); }
        }

        /// <summary>
        /// Chooses which configured application the ERPConnect client connects to; it is resolved
        /// against workflow data before use.
        /// </summary>
        public static DependencyProperty ApplicationNameProperty = System.Workflow.ComponentModel.DependencyProperty.Register("ApplicationName", typeof(string), typeof(CallBAPIActivity));

        public string ApplicationName
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.ApplicationNameProperty))); }
            set { base.SetValue(CallBAPIActivity.ApplicationNameProperty, value); }
        }

        /// <summary>
        /// Name of the function module passed to CreateFunction after context data has been
        /// resolved into it.
        /// </summary>
        public static DependencyProperty FunctionNameProperty = System.Workflow.ComponentModel.DependencyProperty.Register("FunctionName", typeof(string), typeof(CallBAPIActivity));

        public string FunctionName
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.FunctionNameProperty))); }
            set { base.SetValue(CallBAPIActivity.FunctionNameProperty, value); }
        }

        /// <summary>
        /// Holds "Yes" or "No" checkbox text, not a bool; DoCommit compares it with
        /// CHECKBOX_VALUE_TRUE.
        /// </summary>
        public static DependencyProperty CommitProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Commit", typeof(string), typeof(CallBAPIActivity));

        /// <summary>
        /// Only this exact, case-sensitive text counts as checked for Commit, BeginScope and
        /// EndScope; any other value is false.
        /// </summary>
        private const string CHECKBOX_VALUE_TRUE = "Yes";
        private const string CHECKBOX_VALUE_FALSE = "No";

        public string Commit
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.CommitProperty))); }
            set { base.SetValue(CallBAPIActivity.CommitProperty, value); }
        }

        /// <summary>
        /// Serialized connection scope shared between actions of one workflow. It is written when
        /// this action begins a scope, reused when it is non-blank, and cleared when this action
        /// ends the scope.
        /// </summary>
        public static DependencyProperty ConnectionScopeProperty = System.Workflow.ComponentModel.DependencyProperty.Register("ConnectionScope", typeof(string), typeof(CallBAPIActivity));

        public string ConnectionScope
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.ConnectionScopeProperty))); }
            set { base.SetValue(CallBAPIActivity.ConnectionScopeProperty, value); }
        }

        /// <summary>
        /// "Yes" makes this action open a new connection scope and store it in ConnectionScope for
        /// later actions.
        /// </summary>
        public static DependencyProperty BeginScopeProperty = System.Workflow.ComponentModel.DependencyProperty.Register("BeginScope", typeof(string), typeof(CallBAPIActivity));

        public string BeginScope
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.BeginScopeProperty))); }
            set { base.SetValue(CallBAPIActivity.BeginScopeProperty, value); }
        }

        /// <summary>
        /// "Yes" makes this action end the scope held in ConnectionScope after the call and clear
        /// the variable.
        /// </summary>
        public static DependencyProperty EndScopeProperty = System.Workflow.ComponentModel.DependencyProperty.Register("EndScope", typeof(string), typeof(CallBAPIActivity));

        public string EndScope
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.EndScopeProperty))); }
            set { base.SetValue(CallBAPIActivity.EndScopeProperty, value); }
        }

        /// <summary>
        /// Optional XML giving extra table rows, in the form &lt;TABLES&gt;&lt;TABLE
        /// name="T"&gt;&lt;T&gt;&lt;FIELD&gt;v&lt;/FIELD&gt;&lt;/T&gt;&lt;/TABLE&gt;&lt;/TABLES&gt;;
        /// an empty string skips it.
        /// </summary>
        public static DependencyProperty XmlInputProperty = System.Workflow.ComponentModel.DependencyProperty.Register("XmlInput", typeof(string), typeof(CallBAPIActivity));

        public string XmlInput
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.XmlInputProperty))); }
            set { base.SetValue(CallBAPIActivity.XmlInputProperty, value); }
        }

        /// <summary>
        /// Either "All", "None" or the name of one function table whose rows go to ResultOutput.
        /// </summary>
        public static DependencyProperty OutputTableProperty = System.Workflow.ComponentModel.DependencyProperty.Register("OutputTable", typeof(string), typeof(CallBAPIActivity));

        public string OutputTable
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.OutputTableProperty))); }
            set { base.SetValue(CallBAPIActivity.OutputTableProperty, value); }
        }

        /// <summary>
        /// Filled by ExecuteClient with one TABLE element per exported table; Execute then wraps a
        /// non-empty result in a TABLES root with an XML declaration.
        /// </summary>
        public static DependencyProperty ResultOutputProperty = System.Workflow.ComponentModel.DependencyProperty.Register("ResultOutput", typeof(string), typeof(CallBAPIActivity));

        public string ResultOutput
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.ResultOutputProperty))); }
            set { base.SetValue(CallBAPIActivity.ResultOutputProperty, value); }
        }

        /// <summary>
        /// Lists the workflow variables to fill, each with a ValueIdentifier such as "output.PARAM"
        /// or "changings.STRUCT.FIELD".
        /// </summary>
        public static DependencyProperty MultiOutputInfoProperty = System.Workflow.ComponentModel.DependencyProperty.Register("MultiOutputInfo", typeof(MultiOutputValueInfo), typeof(CallBAPIActivity));

        public MultiOutputValueInfo MultiOutputInfo
        {
            get { return (MultiOutputValueInfo)GetValue(MultiOutputInfoProperty); }
            set { SetValue(MultiOutputInfoProperty, value); }
        }

        /// <summary>
        /// Maps each target variable name to the value read from the function after it runs; it is
        /// rebuilt on every run that has storage items.
        /// </summary>
        public static DependencyProperty MultiOutputProperty = System.Workflow.ComponentModel.DependencyProperty.Register("MultiOutput", typeof(System.Collections.Hashtable), typeof(CallBAPIActivity));

        public System.Collections.Hashtable MultiOutput
        {
            get { return ((System.Collections.Hashtable)(base.GetValue(CallBAPIActivity.MultiOutputProperty))); }
            set { base.SetValue(CallBAPIActivity.MultiOutputProperty, value); }
        }

        /// <summary>
        /// Parameter values encoded as "direction.name=value" pairs separated by ';', for example
        /// "exports.MATNR=100;tables.ITEMS.QTY=1,2". Separator characters inside values arrive
        /// escaped as %SEMICOLON%, %EQUALS%, %COMMA% and %PERIOD%.
        /// </summary>
        public static DependencyProperty SignatureProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Signature", typeof(string), typeof(CallBAPIActivity));

        public string Signature
        {
            get { return ((string)(base.GetValue(CallBAPIActivity.SignatureProperty))); }
            set { base.SetValue(CallBAPIActivity.SignatureProperty, value); }
        }

        #endregion

        /// <summary>
        /// Commit, BeginScope and EndScope are expected to be non-null by the time these are read.
        /// </summary>
        private bool DoCommit
        {
            get { return Commit.Equals(CHECKBOX_VALUE_TRUE); }
        }

        private bool DoBeginScope
        {
            get { return BeginScope.Equals(CHECKBOX_VALUE_TRUE); }
        }

        private bool DoEndScope
        {
            get { return EndScope.Equals(CHECKBOX_VALUE_TRUE); }
        }

        /// <summary>
        /// Whitespace-only text counts as no scope, so a cleared or unset variable never gets
        /// passed to deserialization.
        /// </summary>
        private bool HasConnectionScope
        {
            get { return !String.IsNullOrWhiteSpace(ConnectionScope); }
        }

        /// <summary>
        /// Function module run after the main call when Commit is "Yes", using the same client so
        /// it shares the connection scope.
        /// </summary>
        private const string BAPI_TRANSACTION_COMMIT = "BAPI_TRANSACTION_COMMIT";

        public CallBAPIActivity()
        {
        }

        /// <summary>
        /// Runs the whole action synchronously and always returns Closed on success or when errors
        /// are captured. When errors are not captured, the exception is rethrown and the runtime
        /// routes it to HandleFault.
        /// </summary>
        protected override System.Workflow.ComponentModel.ActivityExecutionStatus Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext)
        {
            try
            {
                // Runs before any property is resolved or any client is created, so an action that
                // is not allowed on this web does no SAP work.
                ActivityActivationReference.IsAllowed(this, __Context.Web);

                // Builds the Nintex context used for progress logging, for resolving workflow data
                // into strings and for finding the initiator's identity.
                NWWorkflowContext ctx = NWWorkflowContext.GetContext(__Context, new Guid(__ListId), __ListItem.Id, WorkflowInstanceId, this);

                base.LogProgressStart(ctx);

                ctx.AddContextDataToString(base.Name);

                // Replaces workflow references inside each configuration value with their current
                // data, so the later comparisons such as Commit == "Yes" see the resolved text.
                // Signature is not resolved here; ExecuteClient resolves each value after
                // splitting, so inserted data containing ';' or '=' cannot change how the
                // signature is parsed.
                this.ApplicationName = ctx.AddContextDataToString(this.ApplicationName);
                this.FunctionName = ctx.AddContextDataToString(this.FunctionName);
                this.Commit = ctx.AddContextDataToString(this.Commit);
                this.XmlInput = ctx.AddContextDataToString(this.XmlInput);
                this.OutputTable = ctx.AddContextDataToString(this.OutputTable);
                this.ConnectionScope = ctx.AddContextDataToString(this.ConnectionScope);
                this.BeginScope = ctx.AddContextDataToString(this.BeginScope);
                this.EndScope = ctx.AddContextDataToString(this.EndScope);

                // The client is disposed when the block exits, including on exceptions, after any
                // scope handling in ExecuteClient has run.
                using (ERPConnectServiceClient client = ERPConnectClientHelper.GetERPConnectServiceClient(this.ApplicationName, __Context))
                {
                    string ssoType = client.GetSettingSSOType();
                    LoggingService.WriteTrace(TraceSeverity.Verbose, "Nintex Worflow - ssoType: {0}", ssoType);

                    // For these single sign-on types the SAP call must run as the workflow
                    // initiator, so ExecuteClient runs inside an impersonation context. Disposing
                    // the context returns to the previous identity. Every other type runs under
                    // the current process identity.
                    if (ssoType == "TicketUrl" || ssoType == "SNC" || ssoType == "SecureStore")
                    {
                        using (WindowsIdentity windowsIdentity = UserContextHelper.GetInitiatorWindowsIdentity(ctx))
                        {
                            using (windowsIdentity.Impersonate())
                            {
                                this.ExecuteClient(executionContext, ctx, client);
                            }
                        }
                    }
                    else
                        this.ExecuteClient(executionContext, ctx, client);

                    // ExecuteClient always sets ResultOutput, to "" when no table was written, so
                    // the wrapper is added only when at least one TABLE fragment exists. For
                    // example, a fragment <TABLE name="ITEMS">…</TABLE> becomes <?xml
                    // …?><TABLES><TABLE name="ITEMS">…</TABLE></TABLES>.
                    if (!this.ResultOutput.Equals(""))
                    {
                        this.ResultOutput = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\" ?><TABLES>" + this.ResultOutput + "</TABLES>";
                    }

                    // Progress end is logged only on success; the catch path below closes without
                    // it.
                    base.LogProgressEnd(ctx, executionContext);
                }

                return ActivityExecutionStatus.Closed;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above lands here, including parse, XML, scope and
                // SAP errors. With CaptureErrors the workflow continues and can branch on
                // ErrorOccurredOutput.
                if (CaptureErrors)
                {
                    ErrorOccurredOutput = true;
                    ErrorMessageOutput = ex.Message;
                    return ActivityExecutionStatus.Closed;
                }
                else
                {
                    // Rethrows and keeps the original stack trace, so HandleFault receives the
                    // original exception.
                    throw;
                }
            }
        }

        /// <summary>
        /// Invoked by the workflow runtime when Execute lets an exception escape. It logs the fault
        /// with the item and list identity through ActivityErrorHandler, then defers to the base
        /// fault handling.
        /// </summary>
        protected override System.Workflow.ComponentModel.ActivityExecutionStatus HandleFault(System.Workflow.ComponentModel.ActivityExecutionContext executionContext, Exception exception)
        {
            ActivityErrorHandler.HandleFault(executionContext, exception, WorkflowInstanceId, "Error executing SAP function module", __ListItem.Id, __ListId, __Context);
            return base.HandleFault(executionContext, exception);
        }

        /// <summary>
        /// Does all work against the SAP function: it parses inputs, sets up the scope, fills
        /// parameters, executes, reads results, commits and ends the scope, in that order. The
        /// order matters because results can only be read after Execute, and the commit must run on
        /// the same connection before the scope ends.
        /// </summary>
        private void ExecuteClient(System.Workflow.ComponentModel.ActivityExecutionContext executionContext, NWWorkflowContext ctx, ERPConnectServiceClient client)
        {
            // Parses the signature into a key/value table. Example:
            // "exports.MATNR=100;x=1;tables.ITEMS.QTY=1,2" yields the keys "exports.MATNR" and
            // "tables.ITEMS.QTY"; "x" is dropped because it has no '.'. A pair with no '=' or more
            // than one is ignored. Hashtable.Add throws on a duplicate key, so a key repeated in
            // Signature fails the action.
            string[] sigArray = Signature.Split(";".ToCharArray());
            Hashtable hash = new Hashtable();

            foreach (string sigElement in sigArray)
            {
                string[] sigElementArray = sigElement.Split("=".ToCharArray());
                if (sigElementArray.Length == 2)
                {
                    if (sigElementArray[0].Contains("."))
                    {
                        hash.Add(sigElementArray[0], sigElementArray[1]);
                    }
                }
            }

            // Scope choice: begin a new persisted scope, join the one named in ConnectionScope,
            // or, for a commit only, open a scope just for this call. The temporary scope keeps
            // the function and BAPI_TRANSACTION_COMMIT on one connection, and it is ended near the
            // end of this method.
            if (DoBeginScope)
            {
                ERPConnectionScope scope = client.BeginConnectionScope(true);
                // Stores the new scope in serialized form in ConnectionScope so later actions can
                // join it through the HasConnectionScope branch. This also makes
                // HasConnectionScope true, so the temporary-scope end below is skipped for it.
                string scopeID = ConnectionScopeHelper.GetConnectionScopeInternallySerialized(scope.ID, scope.EndpointAddress);
                this.ConnectionScope = scopeID;
            }
            else if (HasConnectionScope)
            {
                client.SetConnectionScope(ConnectionScopeHelper.DeserializeERPConnectionScopeFromSoap(ConnectionScope));
            }
            else if (DoCommit)
            {
                client.BeginConnectionScope();
            }

            ERPFunction rfcfunc;

            rfcfunc = client.CreateFunction(this.FunctionName);
            // Collects table inputs from the signature as string columns keyed by table and field
            // name before they are copied into the function's tables.
            DataSet ds = new DataSet();

            foreach (DictionaryEntry element in hash)
            {
                // An export key is either "exports.PARAM" for a scalar or "exports.STRUCT.FIELD"
                // for one field of a structure parameter. Values that become empty after
                // unescaping, trimming and context resolution are skipped, so the parameter keeps
                // its default. Names the function does not have are silently ignored.
                if (((string)element.Key).StartsWith("exports."))
                {
                    string parameter = ((string)element.Key).Replace("exports.", "");
                    string value = UnescapeValue((string)element.Value);
                    value = ctx.AddContextDataToString(value);

                    if (!value.Equals(""))
                    {
                        if (parameter.Contains("."))
                        {
                            string[] parameterArray = parameter.Split(".".ToCharArray());
                            if (parameterArray.Length == 2)
                            {
                                if (rfcfunc.Exports[parameterArray[0]] != null && rfcfunc.Exports[parameterArray[0]].IsStructure())
                                {
                                    ERPStructure structure = rfcfunc.Exports[parameterArray[0]].ToStructure();
                                    if (structure[parameterArray[1]] != null)
                                    {
                                        // BCD (packed decimal) fields need a decimal value. The
                                        // text is parsed first with the server's current culture
                                        // and then with German formatting. Example: with a culture
                                        // that uses '.' as the decimal point, "1.234,5" fails the
                                        // first parse and becomes 1234.5 under de-DE. Text that
                                        // neither culture can parse leaves the field unset without
                                        // an error.
                                        if (structure.Columns[parameterArray[1]].Type == ERPType.BCD)
                                        {
                                            decimal decimalValue;
                                            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out decimalValue))
                                            {
                                                structure[parameterArray[1]] = decimalValue;
                                            }
                                            else if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("de-DE"), out decimalValue))
                                            {
                                                structure[parameterArray[1]] = decimalValue;
                                            }
                                        }
                                        else
                                        {
                                            structure[parameterArray[1]] = value;
                                        }

                                    }
                                }
                            }
                        }
                        else if (rfcfunc.Exports[parameter] != null)
                        {
                            if (rfcfunc.Exports[parameter].Type == ERPType.BCD)
                            {
                                decimal decimalValue;
                                if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out decimalValue))
                                {
                                    rfcfunc.Exports[parameter].ParamValue = decimalValue;
                                }
                                else if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("de-DE"), out decimalValue))
                                {
                                    rfcfunc.Exports[parameter].ParamValue = decimalValue;
                                }
                            }
                            else
                            {
                                rfcfunc.Exports[parameter].ParamValue = value;
                            }

                        }
                    }
                }

                // Changing parameters follow the same "changings.PARAM" or
                // "changings.STRUCT.FIELD" rules, BCD parsing and empty-value skipping as exports.
                if (((string)element.Key).StartsWith("changings."))
                {
                    string parameter = ((string)element.Key).Replace("changings.", "");
                    string value = UnescapeValue((string)element.Value);

                    value = ctx.AddContextDataToString(value);

                    if (!value.Equals(""))
                    {
                        if (parameter.Contains("."))
                        {
                            string[] parameterArray = parameter.Split(".".ToCharArray());
                            if (parameterArray.Length == 2)
                            {
                                if (rfcfunc.Changings[parameterArray[0]] != null && rfcfunc.Changings[parameterArray[0]].IsStructure())
                                {
                                    ERPStructure structure = rfcfunc.Changings[parameterArray[0]].ToStructure();
                                    if (structure[parameterArray[1]] != null)
                                    {
                                        if (structure.Columns[parameterArray[1]].Type == ERPType.BCD)
                                        {
                                            decimal decimalValue;
                                            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out decimalValue))
                                            {
                                                structure[parameterArray[1]] = decimalValue;
                                            }
                                            else if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("de-DE"), out decimalValue))
                                            {
                                                structure[parameterArray[1]] = decimalValue;
                                            }
                                        }
                                        else
                                        {
                                            structure[parameterArray[1]] = value;
                                        }
                                    }
                                }
                            }
                        }
                        else if (rfcfunc.Changings[parameter] != null)
                        {
                            if (rfcfunc.Changings[parameter].Type == ERPType.BCD)
                            {
                                decimal decimalValue;
                                if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out decimalValue))
                                {
                                    rfcfunc.Changings[parameter].ParamValue = decimalValue;
                                }
                                else if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CreateSpecificCulture("de-DE"), out decimalValue))
                                {
                                    rfcfunc.Changings[parameter].ParamValue = decimalValue;
                                }
                            }
                            else
                            {
                                rfcfunc.Changings[parameter].ParamValue = value;
                            }
                        }
                    }
                }
                else if (((string)element.Key).StartsWith("tables."))
                {
                    string[] paramArray = ((string)element.Key).Split(".".ToCharArray());
                    string tableParameter = paramArray[1];
                    string fieldParameter = paramArray[2];
                    // Commas inside a single cell must be escaped as %COMMA%, because this split
                    // runs before UnescapeValue.
                    string[] valueArray = ((string)element.Value).Split(",".ToCharArray());

                    if (!ds.Tables.Contains(tableParameter))
                    {
                        ds.Tables.Add(tableParameter);
                    }

                    // DefaultValue = string.Empty matters: it lets the empty-row check and the
                    // copy loop below cast every cell to string and compare it with "".
                    ds.Tables[tableParameter].Columns.Add(new DataColumn(fieldParameter) { DefaultValue = string.Empty });

                    if (ds.Tables[tableParameter].Rows.Count < valueArray.Length)
                    {
                        int difference = valueArray.Length - ds.Tables[tableParameter].Rows.Count;
                        for (int i = 0; i < difference; i++)
                        {
                            ds.Tables[tableParameter].Rows.Add();
                        }
                    }

                    for (int i = 0; i < valueArray.Length; i++)
                    {
                        string value = UnescapeValue(valueArray[i]);
                        value = ctx.AddContextDataToString(value);

                        ds.Tables[tableParameter].Rows[i][fieldParameter] = value;
                    }
                }
            }

            // Drops rows where every column is empty, for example the middle row from
            // "tables.ITEMS.QTY=1,,3" when QTY is the only column. Rows are gathered first and
            // removed afterwards because a DataRowCollection cannot change while it is being
            // enumerated.
            foreach (DataTable table in ds.Tables)
            {
                System.Collections.ArrayList rowsToRemove = new System.Collections.ArrayList();

                foreach (DataRow row in table.Rows)
                {
                    bool allValuesEmpty = true;

                    foreach (DataColumn col in table.Columns)
                    {
                        if (!((string)row[col.ColumnName]).Equals(""))
                        {
                            allValuesEmpty = false;
                        }
                    }

                    if (allValuesEmpty)
                    {
                        rowsToRemove.Add(row);
                    }
                }

                foreach (DataRow row in rowsToRemove)
                {
                    table.Rows.Remove(row);
                }
            }

            // Appends one function table row per remaining DataRow. Only columns that exist in the
            // table structure and have non-empty text are set; the rest keep the SAP defaults.
            // Tables whose names the function does not define are skipped.
            foreach (DataTable t in ds.Tables)
            {
                if (rfcfunc.Tables[t.TableName] != null)
                {
                    foreach (DataRow r in t.Rows)
                    {
                        ERPStructure structure = rfcfunc.Tables[t.TableName].AddRow();
                        foreach (DataColumn c in t.Columns)
                        {
                            if (structure[c.ColumnName] != null)
                            {
                                if (!((string)r[c.ColumnName]).Equals(""))
                                {
                                    structure[c.ColumnName] = r[c.ColumnName];
                                }
                            }
                        }
                    }
                }
            }

            // XmlInput rows are appended after any rows that came from the signature for the same
            // table.
            if (!XmlInput.Equals(""))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, DTDs and external entities referenced by the input are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(XmlInput);

                XmlNodeList tables = xmlDoc.GetElementsByTagName("TABLES");

                // GetElementsByTagName searches the whole document, so this throws unless exactly
                // one TABLES element exists anywhere.
                if (tables.Count != 1)
                {
                    throw new InvalidOperationException("Invalid XML! Multiple root elements found.");
                }

                foreach (XmlNode table in tables[0].ChildNodes)
                {
                    // Each child of TABLES must carry a name attribute. Inside it, only child
                    // elements named exactly like the table are treated as rows, and each row's
                    // child elements are field values. Empty fields and unknown field names are
                    // skipped.
                    string tableName = table.Attributes.GetNamedItem("name").Value;

                    if (rfcfunc.Tables[tableName] != null)
                    {
                        foreach (XmlNode row in table.ChildNodes)
                        {
                            if (row.Name == tableName)
                            {
                                ERPStructure structure = rfcfunc.Tables[tableName].AddRow();
                                foreach (XmlNode col in row.ChildNodes)
                                {
                                    if (structure[col.Name] != null)
                                    {
                                        if (!col.InnerText.Equals(""))
                                        {
                                            structure[col.Name] = col.InnerText;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs the function; every input must be set before this point, and every import,
            // changing and table result is read after it.
            rfcfunc.Execute();
            ResultOutput = "";

            // A single named table is exported only when the function has it and it has rows.
            // "None", an unknown name or an empty table leaves ResultOutput as "".
            if (!OutputTable.Equals("All") && !OutputTable.Equals("None") && rfcfunc.Tables[OutputTable] != null && rfcfunc.Tables[OutputTable].Rows.Count > 0)
            {
                using (StringWriter writer = new StringWriter())
                {
                    rfcfunc.Tables[OutputTable].ToADOTable().WriteXml(writer);
                    // DataTable.WriteXml writes a DocumentElement root, which is renamed to <TABLE
                    // name="…">. An empty table's self-closing <DocumentElement /> is removed, so
                    // "All" adds nothing for tables without rows.
                    this.ResultOutput += writer.ToString().Replace("<DocumentElement>", "<TABLE name=\"" + rfcfunc.Tables[OutputTable].Name + "\">").Replace("</DocumentElement>", "</TABLE>").Replace("<DocumentElement />", "");
                }
            }
            else if (OutputTable.Equals("All"))
            {
                foreach (ERPTable table in rfcfunc.Tables)
                {
                    using (StringWriter writer = new StringWriter())
                    {
                        table.ToADOTable().WriteXml(writer);
                        this.ResultOutput += writer.ToString().Replace("<DocumentElement>", "<TABLE name=\"" + table.Name + "\">").Replace("</DocumentElement>", "</TABLE>").Replace("<DocumentElement />", "");
                    }
                }
            }

            // Fills workflow variables from scalar results. Example: ValueIdentifier
            // "output.ADDRESS.CITY" splits at most once into direction "output" and parameter
            // "ADDRESS.CITY", which is then split into structure ADDRESS and field CITY. "output"
            // reads from Imports and "changings" reads from Changings; any other direction is
            // ignored.
            if (MultiOutputInfo != null && MultiOutputInfo.ValueStorageItems != null && MultiOutputInfo.ValueStorageItems.Count > 0)
            {
                this.MultiOutput = new Hashtable();
                foreach (ValueStorage valueStorageItem in MultiOutputInfo.ValueStorageItems)
                {
                    string structureItem = "";

                    string[] splitVar = ctx.AddContextDataToString(valueStorageItem.ValueIdentifier).Split(".".ToCharArray(), 2);
                    if (splitVar.Length == 2)
                    {
                        string direction = splitVar[0];
                        string parameter = splitVar[1];

                        // A variable that is not text aborts the action before any further
                        // variables are filled, but after the function has already run.
                        if (valueStorageItem.VariableType != "Text")
                        {
                            throw new InvalidOperationException(String.Format("Workflow variable '{0}' must be a text type for parameter '{1}'.", valueStorageItem.VariableName, parameter));
                        }

                        if (parameter.Contains("."))
                        {
                            string[] splitStruc = parameter.Split(".".ToCharArray());
                            parameter = splitStruc[0];
                            structureItem = splitStruc[1];
                        }

                        if (direction.Equals("output"))
                        {
                            if (rfcfunc.Imports[parameter] != null)
                            {
                                // A structure parameter is read only with a field name, and a
                                // scalar only without one. A structure named without a field, or a
                                // field the structure lacks, adds nothing.
                                if (rfcfunc.Imports[parameter].IsStructure() && !structureItem.Equals(""))
                                {
                                    ERPStructure structure = rfcfunc.Imports[parameter].ToStructure();
                                    if (structure[structureItem] != null)
                                    {
                                        // MultiOutput is a Hashtable, so two storage items that
                                        // target the same variable name make Add throw.
                                        MultiOutput.Add(valueStorageItem.VariableName, structure[structureItem]);
                                    }
                                }
                                else if (!rfcfunc.Imports[parameter].IsStructure())
                                {
                                    MultiOutput.Add(valueStorageItem.VariableName, rfcfunc.Imports[parameter].ParamValue);
                                }
                            }
                        }
                        else if (direction.Equals("changings"))
                        {
                            if (rfcfunc.Changings[parameter] != null)
                            {
                                if (rfcfunc.Changings[parameter].IsStructure() && !structureItem.Equals(""))
                                {
                                    ERPStructure structure = rfcfunc.Changings[parameter].ToStructure();
                                    if (structure[structureItem] != null)
                                    {
                                        MultiOutput.Add(valueStorageItem.VariableName, structure[structureItem]);
                                    }
                                }
                                else if (!rfcfunc.Changings[parameter].IsStructure())
                                {
                                    MultiOutput.Add(valueStorageItem.VariableName, rfcfunc.Changings[parameter].ParamValue);
                                }
                            }
                        }
                    }
                }
            }

            // Runs the commit through the same client after the results have been read, so it
            // shares the current connection scope.
            if (DoCommit)
            {
                ERPFunction funcCommit = client.CreateFunction(BAPI_TRANSACTION_COMMIT);
                funcCommit.Execute();
            }

            // Ends only the temporary scope opened for a commit; a scope that was joined or newly
            // begun stays open for later actions.
            if (!HasConnectionScope && DoCommit)
            {
                client.EndConnectionScope();
            }

            // Ending requires ConnectionScope to still hold a scope, either joined or begun by
            // this action. Clearing the variable afterwards makes any later action that tries to
            // end it again fail with the message below.
            if (DoEndScope)
            {
                if (!this.HasConnectionScope)
                {
                    throw new ECSNintexException("Connection Scope could not be ended because the connection scope variable is (already) empty. Please check the failed activity configuration and the sequence of actions within the workflow. You either did not specify the connection scope variable or the scope was already ended when current action started.");
                }

                client.EndConnectionScope();
                ConnectionScope = string.Empty;
            }
        }

        /// <summary>
        /// Reverses the placeholder escaping used in Signature values and table cells, then trims
        /// whitespace. Example: " 1%COMMA%5 " becomes "1,5". Because the result is trimmed, a value
        /// made only of spaces counts as empty and is skipped.
        /// </summary>
        private string UnescapeValue(string value)
        {
            return value.Replace("%COMMA%", ",").Replace("%PERIOD%", ".").Replace("%EQUALS%", "=").Replace("%SEMICOLON%", ";").Trim();
        }
    }
}
