namespace ERPConnectServices.Designer
{
    using System.Data;
    using System.Windows.Forms;

    /// <summary>
    /// Shows the rows a table read returns.
    /// Only the members its callers use; the dialog's content is still to be written (issue 11).
    /// </summary>
    internal class PreviewDialog : Form
    {
        public PreviewDialog(DataTable dataTable)
        {
            this.DataTable = dataTable;
        }

        public DataTable DataTable { get; private set; }
    }
}
