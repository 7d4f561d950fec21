/*
 * A modal dialog for editing the fields of a Connection object. On load, the text boxes are filled
 * from Connection. When the dialog closes with OK, or when Test is clicked, every box must be
 * non-empty. The values are then copied back and Connection.Save is called. Closing with OK while
 * a box is empty is cancelled, so the dialog stays open. Test runs XtractQLHelper.TestConnection
 * through ProgressDialog.Execute and reports the result in a message box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ERPConnectServices
{
	internal class ConnectionForm : Form
	{
		private Connection _connection;
		protected Button Apply;
		protected Button Cancel;
		protected Label HostLabel;
		protected Label SystemLabel;
		protected Label UsernameLabel;
		protected Label LanguageLabel;
		protected Label ClientLabel;
		protected TextBox Host;
		protected TextBox SystemNumber;
		protected TextBox Username;
		protected TextBox Language;
		protected TextBox Client;
		protected Label PasswordLabel;
		protected TextBox Password;
		protected GroupBox MainGroup;
		protected Button Test;
		private IContainer components;

		/// <summary>
		/// The Connection is created lazily on first read, so a caller that never assigns one edits
		/// a new default Connection. Assigning null makes the next read create a fresh one.
		/// </summary>
		public Connection Connection
		{
			get
			{
				if (_connection == null)
				{
					_connection = new Connection();
				}
				return _connection;
			}
			set
			{
				_connection = value;
			}
		}

		public ConnectionForm()
		{
			InitializeComponent();
		}

		private void OnConnectionFormLoad(object sender, EventArgs e)
		{
			GetConnectionValues();
		}

		/// <summary>
		/// This runs for every close, but only an OK result, from Apply or the Enter key, is
		/// validated and saved. Setting e.Cancel keeps the form open with focus on Host, the first
		/// field.
		/// </summary>
		private void OnConnectionFormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				if (!CheckConnectionData())
				{
					Host.Focus();
					e.Cancel = true;
				}
				else
				{
					// update connection properties
					SetConnectionValues();
					Apply.Enabled = false;
					Apply.Enabled = true;
				}
			}
		}

		private void OnTestClick(object sender, EventArgs e)
		{
			if (!CheckConnectionData())
			{
				return;
			}
			// Values are saved before the test runs, so the edits stay stored even if the dialog
			// is later closed with Cancel.
			SetConnectionValues();

			// disable the Test button
			Test.Enabled = false;

			// perform the connection static method while utilizing the status dialog to provide progress feedback
			ProgressDialogResult progressDialogResult = ProgressDialog.Execute(this, "Testing connection...", delegate
			{
				XtractQLHelper.TestConnection(Connection);
			});

			if (progressDialogResult.OperationFailed)
			{
				// an exception was thrown by the connection operation so display it
				MessageBox.Show("The XtractQL Explorer could not successfully connect to the SAP/R3 System using the given connection parameters. Please check your settings and test your network connection. The following error occurred:\n\n" + progressDialogResult.Error.Message, "XtractQL Explorer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else
			{
				// the connection was succcesfull
				MessageBox.Show("The XtractQL Explorer connected successfully to the SAP/R3 System using the given connection parameters.", "XtractQL Explorer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			// re-enable the Test button
			Test.Enabled = true;
		}

		private void GetConnectionValues()
		{
			Host.Text = Connection.Host;
			SystemNumber.Text = Connection.SystemNumber;
			Client.Text = Connection.Client;
			Language.Text = Connection.Language;
			Username.Text = Connection.Username;
			Password.Text = Connection.Password;
		}

		private void SetConnectionValues()
		{
			Connection.Host = Host.Text;
			Connection.SystemNumber = SystemNumber.Text;
			Connection.Client = Client.Text;
			Connection.Language = Language.Text;
			Connection.Username = Username.Text;
			Connection.Password = Password.Text;
			Connection.Save();
		}

		/// <summary>
		/// This only checks for empty text, so whitespace-only values pass. It shows its own
		/// message, so callers just stop when it returns false.
		/// </summary>
		private bool CheckConnectionData()
		{
			if (Host.Text.Length == 0 || SystemNumber.Text.Length == 0 || Client.Text.Length == 0 || Language.Text.Length == 0 || Username.Text.Length == 0 || Password.Text.Length == 0)
			{
				MessageBox.Show("Please fill out all input fields in order to connect sucessfully to the SAP system.", "XtractQL Explorer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Inside MainGroup, the tab order runs Host, SystemNumber, Client, Language, Username,
		/// Password (0 to 5), top to bottom. On the form itself the order is MainGroup 0, Apply 1,
		/// Cancel 2, Test 3.
		/// </summary>
		private void InitializeComponent()
		{
			Apply = new Button();
			Cancel = new Button();
			HostLabel = new Label();
			SystemLabel = new Label();
			UsernameLabel = new Label();
			LanguageLabel = new Label();
			ClientLabel = new Label();
			Host = new TextBox();
			SystemNumber = new TextBox();
			Username = new TextBox();
			Language = new TextBox();
			Client = new TextBox();
			PasswordLabel = new Label();
			Password = new TextBox();
			MainGroup = new GroupBox();
			Test = new Button();

			MainGroup.SuspendLayout();
			SuspendLayout();

			// Apply

			Apply.DialogResult = DialogResult.OK;
			Apply.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Apply.Location = new Point(355, 231);
			Apply.Name = "Apply";
			Apply.Size = new Size(82, 23);
			Apply.TabIndex = 1;
			Apply.Text = "Apply";
			Apply.UseVisualStyleBackColor = true;

			// Cancel

			Cancel.DialogResult = DialogResult.Cancel;
			Cancel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Cancel.Location = new Point(267, 231);
			Cancel.Name = "Cancel";
			Cancel.Size = new Size(82, 23);
			Cancel.TabIndex = 2;
			Cancel.Text = "Cancel";
			Cancel.UseVisualStyleBackColor = true;

			// HostLabel

			HostLabel.AutoSize = true;
			HostLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			HostLabel.Location = new Point(13, 30);
			HostLabel.Name = "HostLabel";
			HostLabel.Size = new Size(33, 13);
			HostLabel.TabIndex = 6;
			HostLabel.Text = "Host:";

			// SystemLabel

			SystemLabel.AutoSize = true;
			SystemLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			SystemLabel.Location = new Point(13, 58);
			SystemLabel.Name = "SystemLabel";
			SystemLabel.Size = new Size(46, 13);
			SystemLabel.TabIndex = 7;
			SystemLabel.Text = "System:";

			// UsernameLabel

			UsernameLabel.AutoSize = true;
			UsernameLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			UsernameLabel.Location = new Point(13, 149);
			UsernameLabel.Name = "UsernameLabel";
			UsernameLabel.Size = new Size(59, 13);
			UsernameLabel.TabIndex = 10;
			UsernameLabel.Text = "Username:";

			// LanguageLabel

			LanguageLabel.AutoSize = true;
			LanguageLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			LanguageLabel.Location = new Point(13, 119);
			LanguageLabel.Name = "LanguageLabel";
			LanguageLabel.Size = new Size(58, 13);
			LanguageLabel.TabIndex = 9;
			LanguageLabel.Text = "Language:";

			// ClientLabel

			ClientLabel.AutoSize = true;
			ClientLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			ClientLabel.Location = new Point(13, 88);
			ClientLabel.Name = "ClientLabel";
			ClientLabel.Size = new Size(38, 13);
			ClientLabel.TabIndex = 8;
			ClientLabel.Text = "Client:";

			// Host

			Host.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Host.Location = new Point(130, 26);
			Host.Name = "Host";
			Host.Size = new Size(274, 21);
			Host.TabIndex = 0;

			// SystemNumber

			SystemNumber.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			SystemNumber.Location = new Point(130, 56);
			SystemNumber.Name = "SystemNumber";
			SystemNumber.Size = new Size(274, 21);
			SystemNumber.TabIndex = 1;

			// Username

			Username.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Username.Location = new Point(130, 146);
			Username.Name = "Username";
			Username.Size = new Size(274, 21);
			Username.TabIndex = 4;

			// Language

			Language.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Language.Location = new Point(130, 115);
			Language.Name = "Language";
			Language.Size = new Size(274, 21);
			Language.TabIndex = 3;

			// Client

			Client.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Client.Location = new Point(130, 85);
			Client.Name = "Client";
			Client.Size = new Size(274, 21);
			Client.TabIndex = 2;

			// PasswordLabel

			PasswordLabel.AutoSize = true;
			PasswordLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			PasswordLabel.Location = new Point(13, 179);
			PasswordLabel.Name = "PasswordLabel";
			PasswordLabel.Size = new Size(57, 13);
			PasswordLabel.TabIndex = 11;
			PasswordLabel.Text = "Password:";

			// Password

			Password.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Password.Location = new Point(130, 176);
			Password.Name = "Password";
			Password.Size = new Size(274, 21);
			Password.TabIndex = 5;
			Password.UseSystemPasswordChar = true;

			// MainGroup

			MainGroup.Controls.Add(SystemLabel);
			MainGroup.Controls.Add(Password);
			MainGroup.Controls.Add(Client);
			MainGroup.Controls.Add(PasswordLabel);
			MainGroup.Controls.Add(HostLabel);
			MainGroup.Controls.Add(Language);
			MainGroup.Controls.Add(LanguageLabel);
			MainGroup.Controls.Add(Username);
			MainGroup.Controls.Add(UsernameLabel);
			MainGroup.Controls.Add(SystemNumber);
			MainGroup.Controls.Add(ClientLabel);
			MainGroup.Controls.Add(Host);
			MainGroup.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			MainGroup.Location = new Point(12, 12);
			MainGroup.Name = "MainGroup";
			MainGroup.Size = new Size(425, 214);
			MainGroup.TabIndex = 0;
			MainGroup.TabStop = false;
			MainGroup.Text = "SAP/R3 Connection Parameters";

			// Test

			Test.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Test.Location = new Point(12, 231);
			Test.Name = "Test";
			Test.Size = new Size(134, 23);
			Test.TabIndex = 3;
			Test.Text = "Test Connection";
			Test.UseVisualStyleBackColor = true;
			Test.Click += OnTestClick;

			// ConnectionForm

			AcceptButton = Apply;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = Cancel;
			ClientSize = new Size(453, 266);
			Controls.Add(Test);
			Controls.Add(MainGroup);
			Controls.Add(Apply);
			Controls.Add(Cancel);
			Font = new Font("Tahoma", 8.25f);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Name = "ConnectionForm";
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Connection";
			FormClosing += OnConnectionFormClosing;
			Load += OnConnectionFormLoad;

			MainGroup.ResumeLayout(false);
			MainGroup.PerformLayout();
			ResumeLayout(false);
		}
	}
}
