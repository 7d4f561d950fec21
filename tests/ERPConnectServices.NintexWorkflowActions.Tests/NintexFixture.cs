/*
 * Sets up what the action tests run against: a TestWorkflow holding a compiled Nintex workflow's
 * context and variables, a TestServiceApplication that logs and answers calls in memory, and a
 * NintexFixture base class that hosts that service over WCF on a free loopback port and registers
 * it as App1 in the farm's default proxy group. Each fixture instance gets its own farm file
 * through ECS_FARM_FILE, and Dispose closes the host and deletes the file. Client, Context and
 * Invoke let tests call an action's private steps directly with a client and an NWWorkflowContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Workflow.ComponentModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WorkflowActions;
using Nintex.Workflow;
using Xunit;

namespace ERPConnectServices.NintexWorkflowActions.Tests
{
    /// <summary>
    /// A workflow as the Nintex designer compiles one: its context and its variables.
    /// </summary>
    public sealed class TestWorkflow : CompositeActivity
    {
        /// <summary>
        /// Registered dependency properties let ActivityBind targets such as ('Workflow1', 'Scope')
        /// and the error-handling outputs read and write these variables.
        /// </summary>
        public static DependencyProperty ResultProperty = DependencyProperty.Register("Result", typeof(string), typeof(TestWorkflow));
        public static DependencyProperty ScopeProperty = DependencyProperty.Register("Scope", typeof(string), typeof(TestWorkflow));
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(TestWorkflow));
        public static DependencyProperty ErrorOccurredProperty = DependencyProperty.Register("ErrorOccurred", typeof(bool), typeof(TestWorkflow));
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(TestWorkflow));

        public TestWorkflow()
        {
            // Bindings in the tests name Workflow1 as their source, so this name must match them.
            Name = "Workflow1";
            __context = new WorkflowContext(new SPSite("http://portal").RootWeb);
            // Item 7 and a fresh list GUID supply the ids Context passes to
            // NWWorkflowContext.GetContext; the GUID is stored as a string and parsed there.
            __item = new SPItemKey(7);
            __list = Guid.NewGuid().ToString();
        }

        public string Result { get { return (string)GetValue(ResultProperty); } set { SetValue(ResultProperty, value); } }
        public string Scope { get { return (string)GetValue(ScopeProperty); } set { SetValue(ScopeProperty, value); } }
        public string Value { get { return (string)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public bool ErrorOccurred { get { return (bool)GetValue(ErrorOccurredProperty); } set { SetValue(ErrorOccurredProperty, value); } }
        public string ErrorMessage { get { return (string)GetValue(ErrorMessageProperty); } set { SetValue(ErrorMessageProperty, value); } }
        public WorkflowContext __context { get; set; }
        public SPItemKey __item { get; set; }
        public string __list { get; set; }
    }

    /// <summary>
    /// The test's service application: it keeps what the actions send and answers from that.
    /// The licence check is the product's own, so it refuses.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class TestServiceApplication : IERPConnectServiceApplication
    {
        /// <summary>
        /// Calls logs each call as name, function and scope ID, with '-' when no scope is given;
        /// Executed keeps every function passed to ExecuteFunction, in order.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public readonly List<ERPFunction> Executed = new List<ERPFunction>();
        public ExecuteTableQuerySettings TableQuery;
        public object SentChanging;
        /// <summary>
        /// Counts scopes begun by this instance, giving IDs S1, S2 and so on; it is never reset, so
        /// later scopes in one test get higher numbers.
        /// </summary>
        private int _scopes;

        private static ERPTableColumnCollection Columns(params string[] names)
        {
            var columns = new ERPTableColumnCollection();
            // Columns named N are BCD with two decimals, which holds the 2.5 the tests send; every
            // other column is CHAR of length 10.
            foreach (string name in names)
                columns.Add(name, 10, name == "N" ? 2 : 0, name == "N" ? ERPType.BCD : ERPType.CHAR);
            return columns;
        }

        public ERPFunction CreateFunction(ERPConnectionScope connectionScope, string name)
        {
            Calls.Add("CreateFunction " + name + " " + (connectionScope == null ? "-" : connectionScope.ID));
            var function = new ERPFunction(name);
            // Only Z_ECHO gets parameters and tables; any other name, such as
            // BAPI_TRANSACTION_COMMIT, returns an empty function.
            if (name != "Z_ECHO")
                return function;
            function.Exports.Add(new ERPParameter("P", ERPType.CHAR, 10));
            function.Exports.Add(new ERPParameter("AMOUNT", ERPType.BCD, 9, 2));
            function.Exports.Add(new ERPParameter("S", Columns("F", "N")));
            function.Changings.Add(new ERPParameter("C", ERPType.CHAR, 10));
            function.Imports.Add(new ERPParameter("E", ERPType.CHAR, 10));
            function.Imports.Add(new ERPParameter("ES", Columns("F", "N")));
            function.Tables.Add(new ERPTable("T", Columns("A", "B")));
            // Nothing fills EMPTY, which lets tests check whether empty tables reach the output.
            function.Tables.Add(new ERPTable("EMPTY", Columns("A")));
            return function;
        }

        /// <summary>
        /// Z_ECHO returns P in E, S in ES and C with "!" appended; tables come back as sent.
        /// </summary>
        public ERPFunction ExecuteFunction(ERPConnectionScope connectionScope, ERPFunction function)
        {
            Calls.Add("ExecuteFunction " + function.Name + " " + (connectionScope == null ? "-" : connectionScope.ID));
            Executed.Add(function);
            if (function.Name == "Z_ECHO")
            {
                // Writes into the same function object that is returned, so the caller reads E, ES
                // and C from the reply.
                function.Imports["E"].ParamValue = function.Exports["P"].ParamValue;
                ERPStructure sent = function.Exports["S"].ToStructure(), back = function.Imports["ES"].ToStructure();
                back["F"] = sent["F"];
                back["N"] = sent["N"];
                // The changing is recorded before '!' is appended, so tests see both what arrived
                // and what went back.
                SentChanging = function.Changings["C"].ParamValue;
                function.Changings["C"].ParamValue = function.Changings["C"].ParamValue + "!";
            }
            return function;
        }

        public ERPConnectionScope BeginConnectionScope()
        {
            // Pre-increment makes the first ID S1.
            var scope = new ERPConnectionScope("S" + ++_scopes, "http://127.0.0.1/scope");
            Calls.Add("BeginConnectionScope " + scope.ID);
            return scope;
        }

        public void EndConnectionScope(ERPConnectionScope connectionScope)
        {
            Calls.Add("EndConnectionScope " + connectionScope.ID);
        }

        public DataTable ExecuteTableQueryAndReturnDataTable(ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings)
        {
            TableQuery = settings;
            var table = new DataTable(tableName);
            foreach (string field in settings.Fields)
                table.Columns.Add(field);
            // Adds one row whose values are each field name followed by 1, unless no fields were
            // asked for or RowCount is zero.
            if (table.Columns.Count > 0 && settings.RowCount != 0)
                table.Rows.Add(settings.Fields.Select(f => (object)(f + "1")).ToArray());
            return table;
        }

        public string CheckExtensionLisence(string extensionName)
        {
            try
            {
                // Calls the product's licence check by reflection; a refusal arrives as a
                // TargetInvocationException and is rethrown as a WCF fault carrying the inner
                // exception, which is how its message reaches the client.
                typeof(ERPConnectServiceClient).Assembly.GetType("ERPConnectServices.Licensing.LicenseProvider")
                    .GetMethod("CheckLicense", new[] { typeof(string), typeof(string) }).Invoke(null, new object[] { "ERPConnect Services", extensionName });
                return "OK";
            }
            catch (TargetInvocationException exception)
            {
                throw new FaultException<ERPConnectServiceFault>(new ERPConnectServiceFault(exception.InnerException));
            }
        }

        /// <summary>
        /// Only the SSO type and language are answered; the remaining members throw
        /// NotSupportedException, so a test that reaches one fails.
        /// </summary>
        public string GetSettingSSOType() { return "UsernamePwd"; }
        public string GetSettingSAPLanguage() { return "E"; }
        public string GetServiceApplicationName() { throw new NotSupportedException(); }
        public ERPServiceApplicationInfo GetServiceApplicationInfo() { throw new NotSupportedException(); }
        public string GetSetting(string key) { throw new NotSupportedException(); }
        public void UpdateSetting(string key, string value) { throw new NotSupportedException(); }
        public void ExecuteSAPPing() { throw new NotSupportedException(); }
        public ERPDataTable ExecuteXQL(ERPConnectionScope s, string q, ERPXtractQLParameterCollection p) { throw new NotSupportedException(); }
        public DataTable ExecuteXQLAndReturnDataTable(ERPConnectionScope s, string q, ERPXtractQLParameterCollection p) { throw new NotSupportedException(); }
        public ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(ERPConnectionScope s, string q, ERPXtractQLParameterCollection p) { throw new NotSupportedException(); }
        public ERPDataTable ExecuteTableQuery(ERPConnectionScope s, string t, ExecuteTableQuerySettings settings) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Gives each test a farm of its own with the test's service application as the default
    /// application, reached over WCF, and the hive of the 013 feature.
    /// </summary>
    public abstract class NintexFixture : IDisposable
    {
        /// <summary>
        /// A fresh file per fixture instance keeps each test's farm separate.
        /// </summary>
        private readonly string _farmFile = Path.Combine(Path.GetTempPath(), "ecs-nwa-farm-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly ServiceHost _host;
        protected readonly TestServiceApplication Service = new TestServiceApplication();
        protected readonly ERPConnectServiceApplicationProxy Proxy;

        protected NintexFixture()
        {
            Environment.SetEnvironmentVariable("ECS_FARM_FILE", _farmFile);
            // Points the SharePoint root at the test assembly's folder, from which the feature is
            // read.
            Environment.SetEnvironmentVariable("ECS_SHAREPOINT_ROOT", Path.GetDirectoryName(new Uri(typeof(NintexFixture).Assembly.CodeBase).LocalPath));
            // Binding to port 0 lets the OS pick a free port, which is read and released for the
            // WCF host.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = new Uri("http://127.0.0.1:" + port + "/ERPConnectService.svc");
            // Hosting the Service instance itself means tests inspect the same object WCF calls
            // into; this needs the single-instance behaviour declared on the class.
            _host = new ServiceHost(Service);
            _host.AddServiceEndpoint(typeof(IERPConnectServiceApplication), new BasicHttpBinding(), address);
            _host.Open();

            var serviceProxy = new ERPConnectServiceProxy(SPFarm.Local);
            serviceProxy.Update();
            // App1 is the name the dialog test expects in the application list.
            Proxy = (ERPConnectServiceApplicationProxy)serviceProxy.CreateProxy(typeof(ERPConnectServiceApplicationProxy), "App1", address, null);
            Proxy.Update();
            // Adding the proxy to the default group is what lets actions and dialogs find it as
            // the default application.
            SPServiceApplicationProxyGroup.Default.Add(Proxy);
            SPServiceApplicationProxyGroup.Default.Update();
        }

        /// <summary>
        /// A client of the default application made without the licence check, for the code behind it.
        /// </summary>
        protected ERPConnectServiceClient Client()
        {
            return new ERPConnectServiceClient(Proxy);
        }

        protected static NWWorkflowContext Context(Activity activity)
        {
            var workflow = (TestWorkflow)activity.Parent;
            // The activity must already belong to a TestWorkflow; each call uses a new workflow
            // instance id.
            return NWWorkflowContext.GetContext(workflow.__context, new Guid(workflow.__list), workflow.__item.Id, Guid.NewGuid(), activity);
        }

        /// <summary>
        /// Calls a private method of an action, i.e. the work after the licence check.
        /// </summary>
        protected static void Invoke(object activity, string method, params object[] args)
        {
            try
            {
                activity.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, args);
            }
            catch (TargetInvocationException exception)
            {
                // Rethrowing the inner exception lets tests assert on the action's own exception
                // type and message instead of the reflection wrapper.
                throw exception.InnerException;
            }
        }

        public void Dispose()
        {
            _host.Close();
            // Clears the variable so no later fixture sees this farm file.
            Environment.SetEnvironmentVariable("ECS_FARM_FILE", null);
            File.Delete(_farmFile);
        }
    }
}
