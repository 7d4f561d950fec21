/*
 * A modal picker lets the user type a site URL, list the ERPConnect service applications found
 * there, and choose one. Search asks an ERPConnectServiceClient for the list, keeps the returned
 * collection in ObjectGrid.Tag, and copies each entry's name and SSO type into the grid through an
 * intermediate DataTable. Ok, or a double-click on a row, looks the selected name up in that
 * stored collection and closes with DialogResult.OK only when the entry carries no error message.
 * A caller can preset SiteUrl before showing the dialog and reads SiteUrl, ApplicationName and
 * ApplicationInfo after it closes.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace ERPConnectServices.Designer
{
    internal partial class ECSDialog : Form
    {
        #region Properties

        private string _siteUrl;
        public string SiteUrl 
        {
            get { return _siteUrl; }
            set { _siteUrl = value; }
        }

        private string _applicationName;
        public string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        private ERPServiceApplicationInfo _applicationKey;
        public ERPServiceApplicationInfo ApplicationInfo
        {
            get { return _applicationKey; }
            set { _applicationKey = value; }
        }

        #endregion Properties

        #region Initialize

        public ECSDialog()
        {
            InitializeComponent();
        }

        private void OnECSDialogLoad(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(SiteUrl) && SiteUrl.StartsWith("http"))
            {
                SiteURL.Text = SiteUrl;
            }
        }

        private void OnSearchTextChanged(object sender, EventArgs e)
        {
            Search.Enabled = SiteURL.Text.Length > 1 && SiteURL.Text.StartsWith("http");
            // Putting the caret at the end keeps typing appending after the text is changed
            // programmatically, as in the Load handler.
            SiteURL.SelectionStart = SiteURL.Text.Length;
        }

        #endregion Initialize

        #region ServiceAppSearch

        private void OnSearchClick(object sender, EventArgs e)
        {
            if (SiteURL.Text.Length == 0) return;
            // The buttons are re-enabled after the try block runs, whether it succeeded or failed,
            // because the catch handles every exception instead of letting it escape.
            Search.Enabled = false;
            Ok.Enabled = false;
            Cancel.Enabled = false;

            try
            {
                Cursor = Cursors.WaitCursor;
                ObjectGrid.SuspendLayout();
                ObjectGrid.Rows.Clear();
                ObjectGrid.ResumeLayout();

                // Clearing the previous choice means a failed or empty search leaves no result
                // from an earlier search.
                ApplicationName = null;
                ApplicationInfo = null;

                DataTable serviceAppList = new DataTable();
                serviceAppList.Columns.Add(new DataColumn("Name"));
                serviceAppList.Columns.Add(new DataColumn("Type"));

                // Get object collection
                ERPConnectServiceClient client = new ERPConnectServiceClient(SiteURL.Text);
                ERPServiceApplicationInfoCollection erpServiceAppList = client.GetServiceApplicationInfoList();

                // Keeping the full collection here lets OnOkClick find the complete info object
                // from the name shown in the first column.
                ObjectGrid.Tag = erpServiceAppList;

                // Fill object collection to data table
                foreach (ERPServiceApplicationInfo key in erpServiceAppList)
                {
                    DataRow erpRow = serviceAppList.NewRow();
                    erpRow["Name"] = key.Name;
                    erpRow["Type"] = key.SSOType;
                    serviceAppList.Rows.Add(erpRow);
                }

                // Fill columns with data from the data table
                ObjectGrid.SuspendLayout();
                // With no rows the grid stays empty and only an information message is shown.
                if (serviceAppList == null || serviceAppList.Rows.Count == 0)
                {
                    MessageBox.Show("No service applications of type ERPConnect Services found for the given site URL.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    foreach (DataRow erpRow in serviceAppList.Rows)
                    {
                        var rowIndex = ObjectGrid.Rows.Add();
                        ObjectGrid[0, rowIndex].Value = erpRow["Name"].ToString();
                        ObjectGrid[1, rowIndex].Value = erpRow["Type"].ToString();
                    }
                }
                ObjectGrid.ResumeLayout();
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred during processing the search request." + "\n\n" +
                                "Message:\n" + ex.ToString(), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            Search.Enabled = true;
            Ok.Enabled = true;
            Cancel.Enabled = true;
        }

        #endregion ServiceAppSearch

        #region Ok and Cancel

        private void OnObjectGridDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click goes through the same selection and error checks as the Ok button.
            Ok.PerformClick();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // Check if one object is already selected
            if (ObjectGrid.SelectedRows == null || ObjectGrid.SelectedRows.Count == 0)
            {
                MessageBox.Show("Please first select a service application to create.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            SiteUrl = SiteURL.Text;
            ApplicationName = (string)ObjectGrid.SelectedRows[0].Cells[0].Value;
            // The name from the first cell is the key into the collection indexer.
            ApplicationInfo = ((ERPServiceApplicationInfoCollection)ObjectGrid.Tag)[ApplicationName];

            // The three properties are already assigned at this point, so they keep these values
            // even when the dialog stays open.
            if (!string.IsNullOrWhiteSpace(ApplicationInfo.ErrorMessage))
            {
                MessageBox.Show("Could not retrieve any connection data for this service application." + "\n\n" +
                                "Message:\n" + ApplicationInfo.ErrorMessage, "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // ShowDialog returns OK here; Cancel returns Cancel through the DialogResult set on
            // that button.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion Ok and Cancel
    }
}
