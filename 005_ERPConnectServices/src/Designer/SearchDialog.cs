namespace ERPConnectServices.Designer
{
    using System.Windows.Forms;
    using ERPConnect;

    /// <summary>
    /// Finds a function module or table in SAP and returns the chosen name and description.
    /// Only the members its callers use; the dialog's content is still to be written (issue 11).
    /// </summary>
    internal class SearchDialog : Form
    {
        public enum SearchTypes { Function, Table }

        public SearchTypes Type { get; set; }

        public R3Connection Connection { get; set; }

        public string ObjectName { get; set; }

        public string ObjectDescription { get; set; }
    }
}
