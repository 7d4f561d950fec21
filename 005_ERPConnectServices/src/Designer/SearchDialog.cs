/*
 * A modal picker: the caller sets Type and Connection, shows the form, and on OK reads ObjectName
 * and ObjectDescription. Pressing Enter runs a search that fills the two-column grid, either from
 * the function search module or from a read of DD02V. OK or a double-click copies the selected row
 * into the two properties and closes the form. A failed search shows a message box and leaves the
 * dialog open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ERPConnect;
using ERPConnect.Utils;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Finds a function module or table in SAP and returns the chosen name and description.
    /// Functions are found with RFC_FUNCTION_SEARCH, tables in the dictionary view DD02V; * is the
    /// wildcard of both.
    /// </summary>
    internal class SearchDialog : Form
    {
        public enum SearchTypes { Function, Table }

        private readonly TextBox SearchText = new TextBox();
        private readonly Button Search = new Button();
        private readonly DataGridView ResultGrid = new DataGridView();
        private readonly Button Ok = new Button();
        private readonly Button Cancel = new Button();

        public SearchTypes Type { get; set; }

        public R3Connection Connection { get; set; }

        /// <summary>
        /// Set only by OnOkClick; it is an empty string when the selected cell has no value.
        /// </summary>
        public string ObjectName { get; set; }

        public string ObjectDescription { get; set; }

        public SearchDialog()
        {
            Label label = new Label { Text = "&Name", Location = new Point(12, 15), AutoSize = true };
            SearchText.Location = new Point(60, 12);
            SearchText.Size = new Size(300, 20);
            SearchText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Search.Text = "&Search";
            Search.Location = new Point(367, 10);
            Search.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Search.Click += OnSearchClick;

            ResultGrid.Location = new Point(12, 40);
            ResultGrid.Size = new Size(430, 260);
            ResultGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ResultGrid.ReadOnly = true;
            ResultGrid.AllowUserToAddRows = false;
            ResultGrid.AllowUserToDeleteRows = false;
            ResultGrid.RowHeadersVisible = false;
            ResultGrid.MultiSelect = false;
            ResultGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ResultGrid.Columns.Add("Name", "Name");
            ResultGrid.Columns.Add("Description", "Description");
            ResultGrid.Columns[0].Width = 180;
            ResultGrid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Double-clicking a data row acts like OK; header clicks have row index -1 and are
            // ignored.
            ResultGrid.CellDoubleClick += (sender, e) => { if (e.RowIndex >= 0) Ok.PerformClick(); };

            Ok.Text = "Ok";
            Ok.Location = new Point(286, 310);
            Ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Ok.Click += OnOkClick;
            Cancel.Text = "Cancel";
            Cancel.Location = new Point(367, 310);
            Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(454, 345);
            Controls.AddRange(new Control[] { label, SearchText, Search, ResultGrid, Ok, Cancel });
            // Enter starts a search rather than accepting, so typing a pattern and pressing Enter
            // never closes the dialog.
            AcceptButton = Search;
            CancelButton = Cancel;
            FormBorderStyle = FormBorderStyle.Sizable;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // The title and the starting pattern are chosen on Load, so Type must be set before
            // the form is shown: a function search starts at BAPI*, a table search at *.
            Load += (sender, e) =>
            {
                Text = Type == SearchTypes.Function ? "Search Function Module" : "Search Table";
                SearchText.Text = Type == SearchTypes.Function ? "BAPI*" : "*";
            };
        }

        private void OnSearchClick(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // Old results are cleared first, so a failed search leaves an empty grid rather
                // than stale rows.
                ResultGrid.Rows.Clear();
                // The connection is opened only when a ping fails, so an already open connection
                // is reused.
                if (!Connection.Ping())
                {
                    Connection.Open();
                }

                DataTable result;
                if (Type == SearchTypes.Function)
                {
                    RFCFunction function = Connection.CreateFunction("RFC_FUNCTION_SEARCH");
                    // The function search takes * as its wildcard, so a % typed by the user is
                    // turned into *: BAPI% becomes BAPI*.
                    function.Exports["FUNCNAME"].ParamValue = SearchText.Text.Replace("%", "*");
                    function.Execute();
                    result = function.Tables["FUNCTIONS"].ToADOTable();
                    foreach (DataRow row in result.Rows)
                    {
                        ResultGrid.Rows.Add(row["FUNCNAME"], row["STEXT"]);
                    }
                }
                else
                {
                    ReadTable table = new ReadTable(Connection);
                    table.TableName = "DD02V";
                    table.AddField("TABNAME");
                    table.AddField("DDTEXT");
                    // The table read uses SQL-style LIKE, so * becomes % and single quotes are
                    // dropped so the pattern stays inside its quotes; MARA* gives TABNAME LIKE
                    // 'MARA%'. Only rows with these four table classes and with a text in the
                    // connection's language are matched.
                    table.WhereClause = string.Format("TABNAME LIKE '{0}' AND ( TABCLASS = 'VIEW' OR TABCLASS = 'TRANSP' OR TABCLASS = 'POOL' OR TABCLASS = 'CLUSTER') AND DDLANGUAGE = '{1}'",
                        SearchText.Text.Replace("*", "%").Replace("'", ""), Connection.Language);
                    table.Run();
                    foreach (DataRow row in table.Result.Rows)
                    {
                        // The columns come back in the order they were added: name, then
                        // description.
                        ResultGrid.Rows.Add(row[0], row[1]);
                    }
                }
                Connection.Close();

                if (ResultGrid.Rows.Count == 0)
                {
                    MessageBox.Show("No objects found.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has occurred during the search:\n\n" + ex.Message, "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // OK without a selected row keeps the dialog open, because the Ok button carries no
            // DialogResult of its own.
            if (ResultGrid.SelectedRows.Count == 0)
            {
                MessageBox.Show("Please select an object first.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // A null cell becomes an empty string, so the caller never receives null after OK.
            ObjectName = (ResultGrid.SelectedRows[0].Cells[0].Value ?? string.Empty).ToString();
            ObjectDescription = (ResultGrid.SelectedRows[0].Cells[1].Value ?? string.Empty).ToString();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
