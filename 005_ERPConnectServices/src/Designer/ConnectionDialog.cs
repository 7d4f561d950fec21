/*
 * A Windows Forms dialog for editing an SAP connection: logon data plus host settings for one of
 * three connection types chosen by radio buttons. The constructor lays out the labelled rows top
 * to bottom with a running y coordinate. On Load, ShowConnection copies the Connection property,
 * or an empty Connection when it is null, into the controls. ReadConnection builds a new
 * Connection from the controls, and Test and OK both use it. Import from a service application
 * only refills the controls. Connection is replaced only when OK passes validation, and Cancel
 * leaves it unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ERPConnect;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Edits the SAP connection of the model: logon data and one of the three server kinds. Test
    /// logs on with the data shown; the connection data of an ERPConnect Services application can
    /// be taken over from a SharePoint site (ECSDialog). OK needs valid data.
    /// </summary>
    internal class ConnectionDialog : Form
    {
        /// <summary>
        /// Each control edits the Connection property of the same name, except Url, which maps to
        /// HTTPUrl.
        /// </summary>
        private readonly TextBox Client = new TextBox();
        private readonly TextBox Language = new TextBox();
        private readonly TextBox Username = new TextBox();
        private readonly TextBox Password = new TextBox { PasswordChar = '*' };
        private readonly RadioButton SingleApplicationServer = new RadioButton { Text = "Application server", AutoSize = true };
        private readonly TextBox Host = new TextBox();
        private readonly TextBox SystemNumber = new TextBox();
        private readonly RadioButton LoadBalancing = new RadioButton { Text = "Load balancing", AutoSize = true };
        private readonly TextBox MessageServer = new TextBox();
        private readonly TextBox LogonGroup = new TextBox();
        private readonly TextBox SID = new TextBox();
        private readonly RadioButton HTTPUrl = new RadioButton { Text = "HTTP URL", AutoSize = true };
        private readonly TextBox Url = new TextBox();

        /// <summary>
        /// Read when the dialog loads and by ReadConnection for Extensions; it is assigned a new
        /// object only by a successful OK.
        /// </summary>
        public Connection Connection { get; set; }

        public ConnectionDialog()
        {
            // Each field row adds 26 to y and each option row adds 28. Starting at 12, the
            // thirteen rows end at y = 356, so the buttons sit at 366 and the client height is
            // 401.
            int y = 12;
            AddField("Client", Client, ref y);
            AddField("Language", Language, ref y);
            AddField("User", Username, ref y);
            AddField("Password", Password, ref y);
            AddOption(SingleApplicationServer, ref y);
            AddField("Host", Host, ref y);
            AddField("System number", SystemNumber, ref y);
            AddOption(LoadBalancing, ref y);
            AddField("Message server", MessageServer, ref y);
            AddField("Logon group", LogonGroup, ref y);
            AddField("System ID", SID, ref y);
            AddOption(HTTPUrl, ref y);
            AddField("URL", Url, ref y);

            Button import = new Button { Text = "&ERPConnect Services...", Location = new Point(12, y + 10), Size = new Size(150, 23) };
            import.Click += OnImportClick;
            Button test = new Button { Text = "&Test", Location = new Point(170, y + 10) };
            test.Click += OnTestClick;
            Button ok = new Button { Text = "Ok", Location = new Point(251, y + 10) };
            ok.Click += OnOkClick;
            // Cancel closes through its DialogResult without a handler, while OK sets DialogResult
            // itself only after validation.
            Button cancel = new Button { Text = "Cancel", Location = new Point(332, y + 10), DialogResult = DialogResult.Cancel };

            Text = "SAP Connection";
            ClientSize = new Size(419, y + 45);
            Controls.AddRange(new Control[] { import, test, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // Filling the controls in Load lets the caller set Connection after constructing the
            // dialog. The option that starts checked depends on the default Type of a new
            // Connection.
            Load += (sender, e) => ShowConnection(Connection ?? new Connection());
        }

        private void AddField(string label, TextBox box, ref int y)
        {
            // The label sits 3 pixels lower so its text lines up with the text box, and it is
            // indented under the option buttons at 12.
            Controls.Add(new Label { Text = label, Location = new Point(32, y + 3), AutoSize = true });
            box.Location = new Point(150, y);
            box.Size = new Size(257, 20);
            Controls.Add(box);
            y += 26;
        }

        private void AddOption(RadioButton option, ref int y)
        {
            option.Location = new Point(12, y + 4);
            Controls.Add(option);
            y += 28;
        }

        private void ShowConnection(Connection connection)
        {
            Client.Text = connection.Client;
            Language.Text = connection.Language;
            Username.Text = connection.Username;
            Password.Text = connection.Password;
            Host.Text = connection.Host;
            SystemNumber.Text = connection.SystemNumber;
            MessageServer.Text = connection.MessageServer;
            LogonGroup.Text = connection.LogonGroup;
            SID.Text = connection.SID;
            Url.Text = connection.HTTPUrl;
            SingleApplicationServer.Checked = connection.Type == ConnectionType.SingleApplicationServer;
            LoadBalancing.Checked = connection.Type == ConnectionType.LoadBalancing;
            // If Type matches none of the three kinds, no option is checked, and ReadConnection
            // then treats it as SingleApplicationServer.
            HTTPUrl.Checked = connection.Type == ConnectionType.HTTPUrl;
        }

        /// <summary>
        /// The connection the controls show; extensions of the edited connection are kept.
        /// </summary>
        private Connection ReadConnection()
        {
            Connection connection = new Connection();
            // Extensions have no control, so they are carried over from the edited connection, or
            // left empty when there is none.
            connection.Extensions = Connection == null ? string.Empty : Connection.Extensions;
            // Load balancing is checked first, then HTTP URL; any other state, including no option
            // checked, gives SingleApplicationServer.
            connection.Type = LoadBalancing.Checked ? ConnectionType.LoadBalancing : HTTPUrl.Checked ? ConnectionType.HTTPUrl : ConnectionType.SingleApplicationServer;
            connection.Client = Client.Text.Trim();
            connection.Language = Language.Text.Trim();
            connection.Username = Username.Text.Trim();
            // The password is the only value not trimmed, so leading or trailing spaces in it are
            // kept.
            connection.Password = Password.Text;
            connection.Host = Host.Text.Trim();
            connection.SystemNumber = SystemNumber.Text.Trim();
            connection.MessageServer = MessageServer.Text.Trim();
            connection.LogonGroup = LogonGroup.Text.Trim();
            connection.SID = SID.Text.Trim();
            connection.HTTPUrl = Url.Text.Trim();
            return connection;
        }

        private void OnTestClick(object sender, EventArgs e)
        {
            Exception exception;
            // Test runs synchronously on the UI thread, so the dialog does not respond until it
            // returns.
            Cursor = Cursors.WaitCursor;
            bool success = ReadConnection().Test(out exception);
            Cursor = Cursors.Default;
            if (success)
            {
                MessageBox.Show("The connection test was successful.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // A failed test with no exception gets a generic message.
                MessageBox.Show("The connection test failed:\n\n" + (exception == null ? "The connection data are not valid." : exception.Message), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Takes over the connection data of a service application; the service sends them
        /// obfuscated as a whole.
        /// </summary>
        private void OnImportClick(object sender, EventArgs e)
        {
            ECSDialog dialog = new ECSDialog();
            // A cancelled dialog or a null ApplicationInfo leaves the controls unchanged.
            if (dialog.ShowDialog(this) == DialogResult.OK && dialog.ApplicationInfo != null)
            {
                // Every field and the checked option are replaced, but Extensions still come from
                // the edited Connection when the data are read back.
                ShowConnection(new Connection(Obfuscation.DeobfuscateMore(dialog.ApplicationInfo.ConnectionString)));
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            Connection connection = ReadConnection();
            // An invalid connection keeps the dialog open with the values as typed.
            if (!connection.Validate())
            {
                MessageBox.Show("The connection data are not valid. Client, language, user, password and the server of the selected kind are needed.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Connection = connection;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
