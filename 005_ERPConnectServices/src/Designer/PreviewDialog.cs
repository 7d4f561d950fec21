/*
 * Builds a read-only grid form around a DataTable, with a single Close button that also answers
 * Escape.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Shows the rows a table read returns, read-only.
    /// </summary>
    internal class PreviewDialog : Form
    {
        public PreviewDialog(DataTable dataTable)
        {
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.DataSource = dataTable;
            Button close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };

            // A null table shows an empty grid and is counted as 0 rows in the title, so callers
            // may pass null without a check.
            Text = string.Format("Preview ({0} rows)", dataTable == null ? 0 : dataTable.Rows.Count);
            ClientSize = new Size(700, 400);
            Controls.Add(grid);
            Controls.Add(close);
            CancelButton = close;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
