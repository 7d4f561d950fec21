/*
 * Edits an SAP connection held as the DataContext, starting from a Clone of the passed connection
 * or from a new SAPConnection. The connection-type radio buttons are synchronised by hand:
 * OnLoaded sets them from ConnectionType, and SetSAPConnectionType writes them back before each
 * validation. OK and Test Connection both validate, then open and close an R3Connection inside a
 * progress dialog. OK also stores the reported IsUnicode value and closes with true.
 */
using System.Windows;
using ERPConnect;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Resources;

namespace WebServiceDesigner
{
	/// <summary>
	/// Interaction logic for SAPConnectionDialog.xaml
	/// </summary>
	public partial class SAPConnectionDialog
	{
		#region [Internal Properties]

		internal SAPConnection SAPConnection
		{
			get { return (SAPConnection)DataContext; }
			// The setter is private, so only this dialog replaces the edited connection.
			private set { DataContext = value; }
		}

		#endregion

		#region [Construction]

		public SAPConnectionDialog()
		{
			InitializeComponent();
		}

		internal SAPConnectionDialog(SAPConnection sapConnection) : this()
		{
			// A null or empty connection is replaced by a new SAPConnection rather than cloned.
			if (sapConnection == null || sapConnection.IsEmpty())
			{
				SAPConnection = new SAPConnection();
			}
			else
			{
				SAPConnection = (SAPConnection)sapConnection.Clone();
			}
		}

		#endregion

		#region [Events]

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The parameterless constructor leaves DataContext unset, so a connection is created
			// here when needed.
			if (SAPConnection == null)
			{
				SAPConnection = new SAPConnection();
			}

			// The ?? treats a null password as empty, and the box is filled only when there is a
			// password.
			if ((SAPConnection.Password ?? string.Empty).Length > 0)
			{
				PasswordBox.Password = SAPConnection.Password;
			}

			// Any type not listed falls back to the application-server option.
			switch (SAPConnection.ConnectionType)
			{
				case ConnectionTypes.ApplicationServer:
					ApplicationServerRadioButton.IsChecked = true;
					break;

				case ConnectionTypes.MessageServer:
					LoadBalancingRadioButton.IsChecked = true;
					break;

				case ConnectionTypes.HttpUrl:
					HTTPURLRadioButton.IsChecked = true;
					break;

				default:
					ApplicationServerRadioButton.IsChecked = true;
					break;
			}
		}

		private void OnPasswordBoxChanged(object sender, RoutedEventArgs e)
		{
			var passwordBox = sender as System.Windows.Controls.PasswordBox;

			// Copies the box's text into the connection on every change.
			SAPConnection.Password = passwordBox.Password;
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			// Must run before Validate, because the chosen type exists only in the radio buttons
			// until it is written back here.
			SetSAPConnectionType();

			if (SAPConnection == null ||
				SAPConnection.IsEmpty() ||
				!SAPConnection.Validate())
			{
				MessageBoxHelper.Show(StringTable.SAPConnectionIsNotValid);

				return;
			}

			// isUnicode is set inside the lambda and applied only after success, so a failed
			// connect leaves IsUnicode unchanged.
			bool? isUnicode = false;
			// The string is built before the progress operation, so the lambda works with a local
			// value instead of reading SAPConnection.
			string connectionString = SAPConnection.ToR3ConnectionString();

			ProgressDialogResult progressDialogResult = ProgressDialog.Execute(this, "Checking SAP connection...", () =>
			{
				// Makes the operation a little bit longer, otherwise user don't know, 
				// what's going on, because the operation would finish too early.
				using (Timeout.Wait(700))
				{
					var r3Connection = new R3Connection(connectionString);
					r3Connection.Open();
					isUnicode = r3Connection.IsUnicode;
					r3Connection.Close();
				}
			}, ProgressDialogSettings.WithLabelOnly);

			if (progressDialogResult.OperationFailed)
			{
				MessageBoxHelper.ShowError(StringTable.SAPConnectionNoConnect, progressDialogResult.Error);

				return;
			}

			// IsUnicode is assigned only after a successful open.
			SAPConnection.IsUnicode = isUnicode;

			DialogResult = true;
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void OnTestConnectionButtonClick(object sender, RoutedEventArgs e)
		{
			SetSAPConnectionType();

			if (SAPConnection == null ||
				SAPConnection.IsEmpty() ||
				!SAPConnection.Validate())
			{
				MessageBoxHelper.Show(StringTable.SAPConnectionIsNotValid);
				
				return;
			}

			string connectionString = SAPConnection.ToR3ConnectionString();

			// Runs the same check as OK, but stores nothing and leaves the dialog open.
			ProgressDialogResult progressDialogResult = ProgressDialog.Execute(this, "Checking SAP connection...", () =>
			{
				// Makes the operation a little bit longer, otherwise user don't know, 
				// what's going on, because the operation would finish too early.
				using (Timeout.Wait(700))
				{
					var r3Connection = new R3Connection(connectionString);
					r3Connection.Open();
					r3Connection.Close();
				}
			}, ProgressDialogSettings.WithLabelOnly);

			if (progressDialogResult.OperationFailed)
			{
				MessageBoxHelper.ShowError(StringTable.SAPConnectionNoConnect, progressDialogResult.Error);

				return;
			}

			MessageBoxHelper.Show(StringTable.SAPConnectionIsOk);
		}

		#endregion

		#region [Helpers]

		private void SetSAPConnectionType()
		{
			if (SAPConnection == null)
			{
				return;
			}

			// IsChecked is bool?, and null counts as unchecked. If no button is checked,
			// ConnectionType keeps its previous value.
			if (ApplicationServerRadioButton.IsChecked != null && (bool)ApplicationServerRadioButton.IsChecked)
			{
				SAPConnection.ConnectionType = ConnectionTypes.ApplicationServer;
			}
			else if (LoadBalancingRadioButton.IsChecked != null && (bool)LoadBalancingRadioButton.IsChecked)
			{
				SAPConnection.ConnectionType = ConnectionTypes.MessageServer;
			}
			else if (HTTPURLRadioButton.IsChecked != null && (bool)HTTPURLRadioButton.IsChecked)
			{
				SAPConnection.ConnectionType = ConnectionTypes.HttpUrl;
			}
		}

		#endregion
	}
}
