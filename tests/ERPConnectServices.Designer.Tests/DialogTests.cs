/*
 * Drives the designer's dialogs end to end from unit tests. Each test loads or builds a model,
 * queues steps on an Autopilot, then opens a property's UITypeEditor through Grid, so the editor
 * shows its dialogs modally on the test thread. While a modal loop runs, the Autopilot's timer
 * ticks on that same thread. It records and closes message boxes, and it runs the queued steps in
 * order against forms of the expected type. Click posts button presses through BeginInvoke and
 * counts them in the shared static PendingClicks, which holds the timer back until each press has
 * happened. After the editor returns, the tests check the returned value, the element's state and
 * the recorded message texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ERPConnectServices.Designer;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Xunit;

namespace ERPConnectServices.Designer.Tests
{
    /// <summary>
    /// The designer's dialogs as the property grid opens them (InternalXML and ConnectionString
    /// editors), against the SAP stand-in. A timer on the test thread plays the user: each time a
    /// new dialog is on top it runs the next step for it; message boxes are recorded and closed.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// LoadModel writes these connection data into every model it returns, so that the dialogs
        /// that query the system all start from the same logon, whatever the file held.
        /// </summary>
        private const string Logon = "USER=ECSUSER PASSWD=Welcome1 LANG=EN CLIENT=800 ASHOST=localhost SYSNR=00";

        /// <summary>
        /// Each call builds a fresh store, so tests never share model state through it; only the
        /// static PendingClicks is shared.
        /// </summary>
        private static ECSModel LoadModel()
        {
            // The store is given both the core diagram domain model and the ECS domain model,
            // which the ECS element types are registered in.
            var store = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
            // The model is read from the Orders.ecs file next to the test assembly, so a test runs
            // from the build output rather than from the source folder.
            ECSModel model = ECSSerializationHelper.Instance.LoadModel(store, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders.ecs"), null, null, null);
            // The modeling store rejects changes made outside a transaction, so even this single
            // assignment is wrapped in one and committed.
            using (Transaction transaction = store.TransactionManager.BeginTransaction("Connection"))
            {
                // Passing the logon through Connection gives the string form that ConnectionString
                // is set with, rather than the raw logon text.
                model.ConnectionString = new Connection(Logon).ToString();
                transaction.Commit();
            }
            return model;
        }

        /// <summary>
        /// Runs create and add inside one transaction and returns the new element. If either
        /// delegate throws, Commit is never reached and disposing the transaction discards the
        /// partial change.
        /// </summary>
        private static T Add<T>(ECSModel model, Func<Store, T> create, Action<T> add) where T : ModelElement
        {
            using (Transaction transaction = model.Store.TransactionManager.BeginTransaction("Add"))
            {
                T element = create(model.Store);
                add(element);
                transaction.Commit();
                return element;
            }
        }

        /// <summary>Clicks "..." of a property in the property grid and plays the user's steps.</summary>
        private static object Edit(ModelElement element, string property, Autopilot user)
        {
            // Looks the property up the same way the property grid does, so the editor found is
            // the one declared on the domain property.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(element)[property];
            // A property without a UITypeEditor gives null here, and the EditValue call below then
            // throws, which fails the test.
            var editor = (UITypeEditor)descriptor.GetEditor(typeof(UITypeEditor));
            // Grid serves as both the descriptor context and the service provider. When the editor
            // asks for IWindowsFormsEditorService, it gets this same object, whose ShowDialog
            // opens the dialog modally.
            var grid = new Grid(element, descriptor);
            // The user's timer is already running. Disposing it after EditValue returns stops the
            // timer and asserts that every queued step was used.
            using (user)
                return editor.EditValue(grid, grid, descriptor.GetValue(element));
        }

        /// <summary>
        /// Returns the first descendant of type T that satisfies match, or the first of that type
        /// when match is null. If none exists, First throws InvalidOperationException and the test
        /// fails.
        /// </summary>
        private static T Find<T>(Control form, Func<T, bool> match = null) where T : Control
        {
            return Descendants(form).OfType<T>().First(c => match == null || match(c));
        }

        /// <summary>
        /// Walks the tree in pre-order, yielding each child before its own children, so Find
        /// prefers outer controls over nested ones that come earlier.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Ampersands are removed before comparing, so "Ok" matches a button labelled "&amp;Ok" as
        /// well as one labelled "Ok".
        /// </summary>
        private static void Click(Form form, string text)
        {
            Button button = Find<Button>(form, b => b.Text.Replace("&", "") == text);
            // The autopilot waits for the click, so that a slow machine never runs the next step
            // on the form before it.
            Autopilot.PendingClicks++;
            // BeginInvoke lets the step and the current tick finish before the press runs. A
            // dialog or message box that the press opens then starts its own modal loop outside
            // the tick. The counter drops just before the press, so the next tick can handle
            // whatever the press opened.
            form.BeginInvoke((MethodInvoker)(() => { Autopilot.PendingClicks--; button.PerformClick(); }));
        }

        /// <summary>
        /// Types the pattern, searches, selects the result row whose first cell equals pick, and
        /// confirms. If no row matches, First throws and the test fails.
        /// </summary>
        private static void Search(SearchDialog dialog, string pattern, string pick)
        {
            Find<TextBox>(dialog).Text = pattern;
            // This button is matched with its ampersand and pressed directly, so the results grid
            // is filled before the next line reads it.
            Find<Button>(dialog, b => b.Text == "&Search").PerformClick();
            DataGridView results = Find<DataGridView>(dialog);
            results.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == pick).Selected = true;
            Click(dialog, "Ok");
        }

        [Fact]
        public void FunctionDialogBuildsTheDefinitionFromSapAndRefusesAnInvalidMethodName()
        {
            ECSModel model = LoadModel();
            // The function starts empty, so the steps expect a search for the SAP function before
            // the function dialog itself.
            Function function = Add(model, s => new Function(s), f => model.Functions.Add(f));
            // There are three FunctionDialog steps because the first two OK presses are refused
            // with a message box each and the dialog stays open. Only the third method name is
            // accepted.
            var user = new Autopilot()
                .On<SearchDialog>(d => Search(d, "BAPI_AIRLINE*", "BAPI_AIRLINE_GETLIST"))
                .On<FunctionDialog>(d =>
                {
                    DataGridView exports = (DataGridView)d.Controls.Find("ExportsGrid", true)[0];
                    // In the exports grid, column 2 holds the parameter name and column 0 is the
                    // check box that marks MAX_ROWS as passed.
                    exports.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[2].Value == "MAX_ROWS").Cells[0].Value = true;
                    DataGridView tables = (DataGridView)d.Controls.Find("TablesGrid", true)[0];
                    // Column 0 of the first table row marks it as returned, and column 4 gives its
                    // table name, which the asserts below read back as Returned and TableName.
                    tables[0, 0].Value = true;
                    tables[4, 0].Value = "AirlineTable";
                    // This name brings the first message, which says the method name is not a
                    // valid identifier.
                    d.Controls.Find("MethodName", true)[0].Text = "Return";
                    Click(d, "Ok");
                })
                .On<FunctionDialog>(d =>
                {
                    // This name is refused as not unique within the ECS file, which gives the
                    // second recorded message.
                    d.Controls.Find("MethodName", true)[0].Text = "GetAirlines";
                    Click(d, "Ok");
                })
                .On<FunctionDialog>(d =>
                {
                    d.Controls.Find("MethodName", true)[0].Text = "GetAirlineList";
                    Click(d, "Ok");
                });

            string xml = (string)Edit(function, "InternalXML", user);

            // The order of the messages follows the order of the refused attempts.
            Assert.Equal(new[] { "Method name is not a valid identifier.", "Method name is not an unique name within the context of the ECS file." }, user.Messages);
            // The editor both returns the XML and stores it on the element.
            Assert.Equal(xml, function.InternalXML);
            Assert.Equal("BAPI_AIRLINE_GETLIST", function.Name);
            FunctionDefinition definition = FunctionDefinition.Create(xml);
            Assert.Equal("GetAirlineList", definition.MethodName);
            Assert.Equal("True", definition.Exports.Single(e => e.Name == "MAX_ROWS").Passed);
            FTableDefinition table = definition.Tables.Single();
            // The table's structure name, SCARR, comes from SAP and not from the dialog.
            Assert.Equal(new[] { "True", "AirlineTable", "SCARR" }, new[] { table.Returned, table.TableName, table.ABAPStructureName });
            Assert.Contains("CARRNAME", table.StructureFields.Select(f => f.Name));
            // ERPFunctionXml holds the function XML in encoded form, so it is decoded before
            // searching for the export.
            Assert.Contains("<Name>MAX_ROWS</Name>", DesignHelper.DecodeXml(definition.ERPFunctionXml));
        }

        [Fact]
        public void StructureFieldDialogEditsACopyOfTheFieldsAndConvertsNames()
        {
            // Both fields start with an empty property name and Skip set to False, which the
            // asserts below compare against.
            var fields = new List<StructureFieldDefinition> { new StructureFieldDefinition("CARRID", "False", "", "String", "CHAR", "3", "0", "0"), new StructureFieldDefinition("URL", "False", "", "String", "CHAR", "255", "0", "3") };
            var user = new Autopilot()
                .On<StructureFieldDialog>(d =>
                {
                    DataGridView grid = Find<DataGridView>(d);
                    // Column 2 is the property name. The space in it is expected to come back as
                    // an underscore.
                    grid[2, 0].Value = "Airline Id";
                    // Column 0 of the second row is the Skip check box.
                    grid[0, 1].Value = true;
                    // Cancel must discard both edits.
                    Click(d, "Cancel");
                })
                .On<StructureFieldDialog>(d =>
                {
                    DataGridView grid = Find<DataGridView>(d);
                    grid[2, 0].Value = "Airline Id";
                    grid[0, 1].Value = true;
                    Click(d, "Ok");
                });

            using (user)
            {
                // The dialog is shown directly here, without an editor, but it still relies on the
                // timer that was started when user was created.
                var dialog = new StructureFieldDialog { StructureFields = fields };
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                // After Cancel, the caller's field objects are unchanged.
                Assert.Equal(new[] { "", "False" }, new[] { fields[0].Property, fields[1].Skip });
                dialog = new StructureFieldDialog { StructureFields = fields };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                // The edited fields come back through StructureFields, with "Airline Id" converted
                // to "Airline_Id".
                Assert.Equal(new[] { "Airline_Id", "True" }, new[] { dialog.StructureFields[0].Property, dialog.StructureFields[1].Skip });
                // The original objects still hold an empty property name after OK, so the dialog
                // edits copies and not the list it was given.
                Assert.Equal("", fields[0].Property);
            }
        }

        [Fact]
        public void TableDialogPreviewsRowsAndGivesTheDefinitionOfTheChosenFields()
        {
            ECSModel model = LoadModel();
            Table element = Add(model, s => new Table(s), t => model.Tables.Add(t));
            // This is filled by the PreviewDialog step so that its rows can be checked after the
            // editor returns.
            DataTable preview = null;
            var user = new Autopilot()
                .On<SearchDialog>(d => Search(d, "S*", "SCARR"))
                .On<TableDialog>(d =>
                {
                    DataGridView fields = (DataGridView)d.Controls.Find("FieldGrid", true)[0];
                    foreach (DataGridViewRow row in fields.Rows)
                        row.Cells[0].Value = (string)row.Cells[1].Value == "CARRID" || (string)row.Cells[1].Value == "CARRNAME";
                    // Column 2 is the member name. "Airline Name" is expected to come out as
                    // Airline_Name.
                    fields.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == "CARRNAME").Cells[2].Value = "Airline Name";
                    d.Controls.Find("ClassName", true)[0].Text = "Flight";
                    // Preview opens a PreviewDialog on top of the TableDialog. The next step takes
                    // that dialog's data and closes it, which returns to the TableDialog for the
                    // following step.
                    Click(d, "Preview");
                })
                .On<PreviewDialog>(d =>
                {
                    // The grid's data source is a DataTable, and only its reference is kept after
                    // the dialog closes.
                    preview = (DataTable)Find<DataGridView>(d).DataSource;
                    d.Close();
                })
                .On<TableDialog>(d => Click(d, "Ok"))
                .On<TableDialog>(d =>
                {
                    d.Controls.Find("ClassName", true)[0].Text = "Carrier";
                    Click(d, "Ok");
                });

            string xml = (string)Edit(element, "InternalXML", user);

            // The preview holds only the two selected fields, in field order.
            Assert.Equal(new[] { "CARRID", "CARRNAME" }, preview.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The preview holds real table rows, matched here by one carrier code and its name.
            Assert.Contains(preview.Rows.Cast<DataRow>(), r => (string)r["CARRID"] == "LH" && (string)r["CARRNAME"] == "Lufthansa");
            Assert.Equal(new[] { "Class name is not a unique name within the context of the ECS file." }, user.Messages);
            TableDefinition definition = TableDefinition.Create(xml);
            Assert.Equal(new[] { "SCARR", "Carrier" }, new[] { element.Name, definition.ClassName });
            // Only the selected fields are compared, each shown as the SAP name joined to its
            // converted member name.
            Assert.Equal(new[] { "CARRID:CARRID", "CARRNAME:Airline_Name" }, definition.Fields.Where(f => f.Selected == "True").Select(f => f.Name + ":" + f.MemberName));
        }

        [Fact]
        public void TableDialogKeepsTheDescriptionsOfAStoredDefinitionThatIsConfirmedAgain()
        {
            ECSModel model = LoadModel();
            Table element = Add(model, s => new Table(s), t => model.Tables.Add(t));
            // Both descriptions contain characters that XML escapes, an ampersand and angle
            // brackets.
            var definition = new TableDefinition("SCARR", "Carrier", "Public", "", "Airlines & their codes");
            definition.Fields.Add(new TableFieldDefinition("CARRID", "CARRID", "String", "True", "Code <ID>"));
            string stored = definition.ToXml();
            using (Transaction transaction = model.Store.TransactionManager.BeginTransaction("Stored"))
            {
                element.InternalXML = stored;
                transaction.Commit();
            }

            // A single OK with no changes confirms the stored definition again.
            string xml = (string)Edit(element, "InternalXML", new Autopilot().On<TableDialog>(d => Click(d, "Ok")));

            TableDefinition saved = TableDefinition.Create(xml);
            // After parsing the result, the descriptions read back with the XML entities in place.
            // This test pins that form down.
            Assert.Equal(new[] { "Airlines &amp; their codes", "Code &lt;ID&gt;" }, new[] { saved.Description, saved.Fields[0].Description });
        }

        [Fact]
        public void XtractQLParameterDialogStoresValuesAndAnEmptiedValueCell()
        {
            ECSModel model = LoadModel();
            // Orders.ecs holds exactly one XtractQL statement, and Single fails otherwise.
            XtractQL statement = model.XtractQLs.Single();
            var user = new Autopilot()
                .On<XtractQLDialog>(d => Click(d, "Ok"))
                .On<XtractQLParameterDialog>(d =>
                {
                    DataGridView grid = Find<DataGridView>(d);
                    // The first column lists the parameter name taken from the statement's
                    // @carrier.
                    Assert.Equal("carrier", grid[0, 0].Value);
                    // Setting null empties the value cell. Apply must still store the parameter,
                    // with an empty value, as "carrier=".
                    grid[1, 0].Value = null;
                    Click(d, "Apply");
                });

            string xml = (string)Edit(statement, "InternalXML", user);

            XtractQLDefinition definition = XtractQLDefinition.Create(xml);
            Assert.Equal("carrier=", definition.ParameterValues);
            Assert.Equal("SELECT TOP 10 * FROM SFLIGHT WHERE CARRID = @carrier", definition.Statement);
            Assert.Equal(xml, statement.InternalXML);
        }

        [Fact]
        public void NewXtractQLGetsItsStatementAndParameterValueAndTheSavedModelGeneratesItsMethod()
        {
            ECSModel model = LoadModel();
            // A new statement has no name, method or text, so the first XtractQLDialog step fills
            // all three.
            XtractQL element = Add(model, s => new XtractQL(s), x => model.XtractQLs.Add(x));
            var user = new Autopilot()
                .On<XtractQLDialog>(d =>
                {
                    // The text boxes are taken in the order of the dialog's own Controls
                    // collection: element name, then method name, then statement.
                    d.Controls.OfType<TextBox>().ElementAt(0).Text = "AirlinesByCurrency";
                    d.Controls.OfType<TextBox>().ElementAt(1).Text = "GetAirlines";
                    // The statement spans two lines. The generated code below expects the line
                    // break to become a single space.
                    d.Controls.OfType<TextBox>().ElementAt(2).Text = "SELECT CARRID, CARRNAME FROM SCARR\nWHERE CURRCODE = @currency";
                    Click(d, "Ok");
                })
                .On<XtractQLDialog>(d =>
                {
                    // The first method name was refused as not unique, so only the method name is
                    // changed before confirming again.
                    d.Controls.OfType<TextBox>().ElementAt(1).Text = "GetAirlinesByCurrency";
                    Click(d, "Ok");
                })
                .On<XtractQLParameterDialog>(d =>
                {
                    // Column 1 is the value of the single parameter, currency.
                    Find<DataGridView>(d)[1, 0].Value = "EUR";
                    Click(d, "Apply");
                });

            Edit(element, "InternalXML", user);

            Assert.Equal(new[] { "Method name is not an unique name within the context of the ECS file." }, user.Messages);
            string file = Path.GetTempFileName();
            // Saving and reloading into a new store shows that the statement and its parameter
            // value survive serialization, not just the edit in memory.
            ECSSerializationHelper.Instance.SaveModel(new SerializationResult(), model, file, System.Text.Encoding.UTF8, false);
            var store = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
            XtractQL saved = ECSSerializationHelper.Instance.LoadModel(store, file, null, null, null).XtractQLs.Single(x => x.Name == "AirlinesByCurrency");
            XtractQLDefinition definition = XtractQLDefinition.Create(saved.InternalXML);
            Assert.Equal("currency=EUR", definition.ParameterValues);
            var outside = new System.Text.StringBuilder();
            // The code for the reloaded element is generated from the definitions in the new
            // store, looked up by the element's id.
            string code = definition.ToCSharp(ProjectType.Client, true, DesignHelper.GetDefinitions(store, saved.Id), new Dictionary<string, string>(), true, ref outside);
            Assert.Contains("public DataTable GetAirlinesByCurrency(string currency)", code);
            // The newline written in the dialog appears as a space inside the verbatim string of
            // the generated call.
            Assert.Contains("Client.ExecuteXQL(@\"SELECT CARRID, CARRNAME FROM SCARR WHERE CURRCODE = @currency\", parameters)", code);
        }

        [Fact]
        public void DesignerViewListsEveryElementOfAMixedModelAndSelectsTheChosenOne()
        {
            // The document fills an empty client library from the project, which a view opened
            // without a project has not.
            string file = Path.GetTempFileName();
            // The rewritten copy gains a clientLibrary attribute, placed just before
            // targetPlatform.
            File.WriteAllText(file, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders.ecs")).Replace("targetPlatform=", "clientLibrary=\"Client\" targetPlatform="));
            IntPtr view, data;
            string caption;
            Guid commandUI;
            int flags;
            // The out parameters return COM pointers to the document and the view, which the next
            // lines turn into their managed objects.
            new ECSEditorFactory(null).CreateEditorInstance((uint)__VSCREATEEDITORFLAGS.CEF_OPENFILE, file, string.Empty, null, 0, IntPtr.Zero, out view, out data, out caption, out commandUI, out flags);
            var document = (ModelingDocData)Marshal.GetObjectForIUnknown(data);
            var designer = (ModelingDocView)Marshal.GetObjectForIUnknown(view);
            // Loading the copied file fills the document, and through it the view.
            document.Load(file);

            using (var window = new Form())
            {
                // Hosting the designer's window in a shown form creates its child controls, so
                // that its list box can be found and used.
                window.Controls.Add((Control)designer.Window);
                window.Show();
                ListBox list = Find<ListBox>(window);
                // Lists the four elements of the file in this order; GetItemText gives the text
                // the list shows for each one.
                Assert.Equal(new[] { "SFLIGHT", "BAPI_AIRLINE_GETDETAIL", "BAPI_AIRLINE_GETLIST", "FlightsOfAirline" }, list.Items.Cast<object>().Select(list.GetItemText));
                // Index 2 is the second function, so selecting it must make Functions[1] the
                // primary selection.
                list.SelectedIndex = 2;
                Assert.Same(((ECSModel)document.RootElement).Functions[1], designer.PrimarySelection);
            }
        }

        [Fact]
        public void ConnectionDialogShowsTheLogonErrorAndGivesTheObfuscatedConnection()
        {
            ECSModel model = LoadModel();
            var user = new Autopilot()
                .On<ConnectionDialog>(d =>
                {
                    // The fourth text box holds the password. A wrong one makes the logon fail.
                    d.Controls.OfType<TextBox>().ElementAt(3).Text = "Wrong1";
                    // Test shows the logon error in a message box, and the dialog stays open for
                    // the next step.
                    Click(d, "Test");
                })
                .On<ConnectionDialog>(d =>
                {
                    d.Controls.OfType<TextBox>().ElementAt(3).Text = "Welcome1";
                    // Clearing the fifth text box, which the last step fills with localhost, makes
                    // OK refuse the connection data.
                    d.Controls.OfType<TextBox>().ElementAt(4).Text = "";
                    Click(d, "Ok");
                })
                .On<ConnectionDialog>(d =>
                {
                    d.Controls.OfType<TextBox>().ElementAt(4).Text = "localhost";
                    Click(d, "Ok");
                });

            string value = (string)Edit(model, "ConnectionString", user);

            // The two recorded messages are the logon error from Test and the refusal of the
            // incomplete data.
            Assert.Equal(2, user.Messages.Count);
            Assert.Contains("Name or Password is incorrect", user.Messages[0]);
            Assert.StartsWith("The connection data are not valid.", user.Messages[1]);
            // The stored password is marked by the ~ob~ prefix and never appears as plain text.
            Assert.Contains("PASSWD=~ob~", value);
            Assert.DoesNotContain("Welcome1", value);
            Exception error;
            // Connection reads the stored value back and can still log on with it.
            Assert.True(new Connection(value).Test(out error));
        }

        /// <summary>
        /// Single instance mode is what allows ServiceHost to be built from the existing object
        /// passed to it.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class Farm : IERPConnectServiceWS
        {
            /// <summary>
            /// Offers two applications. The first has no connection data and an authentication
            /// method the message rejects; the second carries a connection string encoded by
            /// ERPConnect.
            /// </summary>
            public ERPServiceApplicationInfoCollection GetServiceApplicationInfoList()
            {
                return new ERPServiceApplicationInfoCollection
                {
                    new ERPServiceApplicationInfo("Broken", null, "Ticket", "The authentification method 'SSO Ticket' (with issuer URL) is currently not supported"),
                    new ERPServiceApplicationInfo("ECS", ERPConnect.Obfuscation.ObfuscateMore("USER=READER PASSWD=Reader#2 LANG=EN CLIENT=800 ASHOST=localhost SYSNR=00"), "UsernamePwd", null),
                };
            }

            /// <summary>
            /// The remaining operations throw if called; the tests here only list the applications.
            /// </summary>
            public ERPConnectionScope BeginConnectionScope(string applicationName) { throw new NotSupportedException(); }
            public void EndConnectionScope(string applicationName, ERPConnectionScope connectionScope) { throw new NotSupportedException(); }
            public ERPDataTable ExecuteXQL(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters) { throw new NotSupportedException(); }
            public DataTable ExecuteXQLAndReturnDataTable(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters) { throw new NotSupportedException(); }
            public ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters) { throw new NotSupportedException(); }
            public ERPFunction CreateFunction(string applicationName, ERPConnectionScope connectionScope, string name) { throw new NotSupportedException(); }
            public ERPFunction ExecuteFunction(string applicationName, ERPConnectionScope connectionScope, ERPFunction function) { throw new NotSupportedException(); }
            public ERPDataTable ExecuteTableQuery(string applicationName, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings) { throw new NotSupportedException(); }
            public DataTable ExecuteTableQueryAndReturnDataTable(string applicationName, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings) { throw new NotSupportedException(); }
        }

        [Fact]
        public void EcsDialogListsTheServiceApplicationsOfASiteAndTheConnectionDialogTakesOverOne()
        {
            // Port 0 makes the operating system choose a free port. The listener is stopped right
            // away so that the service host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string site = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var host = new ServiceHost(new Farm());
            // The service is placed under the site at the path that the ECSDialog is expected to
            // query.
            host.AddServiceEndpoint(typeof(IERPConnectServiceWS), new BasicHttpBinding(), site + "/_vti_bin/ERPConnectService.svc");
            host.Open();
            ECSModel model = LoadModel();
            string[] listed = null;
            var user = new Autopilot()
                .On<ConnectionDialog>(d => Click(d, "ERPConnect Services..."))
                .On<ECSDialog>(d =>
                {
                    Find<TextBox>(d).Text = site;
                    // The search button is matched by its control name rather than by its text.
                    Find<Button>(d, b => b.Name == "Search").PerformClick();
                    DataGridView grid = Find<DataGridView>(d);
                    // Records each row as application name and authentication method, for the
                    // assert after the editor returns.
                    listed = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "/" + r.Cells[1].Value).ToArray();
                    // Row 0 is the application without connection data. Confirming it brings the
                    // one recorded message and leaves the dialog open for the next step.
                    grid.Rows[0].Selected = true;
                    Click(d, "Ok");
                })
                .On<ECSDialog>(d =>
                {
                    // Row 1 carries connection data, which the ConnectionDialog then takes over
                    // and confirms.
                    Find<DataGridView>(d).Rows[1].Selected = true;
                    Click(d, "Ok");
                })
                .On<ConnectionDialog>(d => Click(d, "Ok"));
            try
            {
                string value = (string)Edit(model, "ConnectionString", user);

                Assert.Equal(new[] { "Broken/Ticket", "ECS/UsernamePwd" }, listed);
                Assert.StartsWith("Could not retrieve any connection data for this service application.", user.Messages.Single());
                var connection = new Connection(value);
                // The user, host and system number come from the service application's connection
                // string, not from the model's logon.
                Assert.Equal(new[] { "READER", "localhost", "00" }, new[] { connection.Username, connection.Host, connection.SystemNumber });
                Assert.True(connection.Test());
            }
            finally
            {
                // Abort closes the host at once, even when an assert above failed.
                host.Abort();
            }
        }

        /// <summary>The property grid's context of the edited property, and its editor service.</summary>
        private class Grid : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public Grid(object instance, PropertyDescriptor descriptor) { Instance = instance; PropertyDescriptor = descriptor; }
            public IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            /// <summary>
            /// Always allows the change, so editors never see a refusal from the grid.
            /// </summary>
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            /// <summary>
            /// Only the editor service is offered. Any other request gets null.
            /// </summary>
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            /// <summary>
            /// Runs the dialog's modal loop on the test thread, and the autopilot's timer ticks
            /// inside that loop.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }
            /// <summary>
            /// Drop-down editors are not used here, so this and CloseDropDown do nothing.
            /// </summary>
            public void DropDownControl(Control control) { }
            public void CloseDropDown() { }
        }

        /// <summary>
        /// Plays the user while dialogs are open: on each tick the top form, if it is a message box,
        /// is recorded and closed, else, if it is of the type of the next step, that step runs.
        /// After a minute every form is closed, so that a dialog that waits in vain fails the test.
        /// </summary>
        private sealed class Autopilot : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks only while the thread pumps messages, which here means
            /// inside a dialog's modal loop. It ticks every 50 ms.
            /// </summary>
            private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            /// <summary>
            /// Steps are run first in, first out. Each one pairs the expected form type with an
            /// action on that form.
            /// </summary>
            private readonly Queue<KeyValuePair<Type, Action<Form>>> steps = new Queue<KeyValuePair<Type, Action<Form>>>();
            /// <summary>
            /// Started on construction and used for the one-minute limit in OnTick.
            /// </summary>
            private readonly Stopwatch watch = Stopwatch.StartNew();
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// Static, so it is shared by every Autopilot. Click raises it before posting a press,
            /// and the press lowers it.
            /// </summary>
            public static int PendingClicks;

            public Autopilot()
            {
                timer.Tick += OnTick;
                timer.Start();
            }

            /// <summary>
            /// Wraps the typed step into an action on Form, casting the form it is given, and
            /// returns this so that steps can be chained.
            /// </summary>
            public Autopilot On<T>(Action<T> step) where T : Form
            {
                steps.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), f => step((T)f)));
                return this;
            }

            private void OnTick(object sender, EventArgs e)
            {
                // The last visible form in OpenForms is taken as the top one, that is, the most
                // recently opened dialog.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                // While a press is still queued, the tick does nothing, so that a step never runs
                // on a form the press is about to change or close. After the one-minute limit this
                // wait is skipped.
                if (PendingClicks > 0 && watch.Elapsed <= TimeSpan.FromMinutes(1))
                    return;
                if (watch.Elapsed > TimeSpan.FromMinutes(1))
                {
                    // ToList copies the collection first, because closing a form removes it from
                    // OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.Close();
                }
                else if (top != null && top.GetType().Name == "MessageBoxForm")
                {
                    // The message text is read by reflection from the form's private instance
                    // field msgbox_text.
                    Messages.Add((string)top.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(top));
                    top.Close();
                }
                else if (top != null && steps.Count > 0 && steps.Peek().Key == top.GetType())
                {
                    // The step is removed before it runs. A tick that fires inside a nested modal
                    // loop started by the step then sees the following step at the head of the
                    // queue.
                    steps.Dequeue().Value(top);
                }
            }

            public void Dispose()
            {
                timer.Dispose();
                // Any step left over means an expected dialog never appeared, so the test fails.
                Assert.Empty(steps);
            }
        }
    }
}
