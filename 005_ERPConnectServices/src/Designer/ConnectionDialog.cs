namespace ERPConnectServices.Designer
{
    using System.Windows.Forms;

    /// <summary>
    /// Edits the SAP connection of the model.
    /// Only the members its callers use; the dialog's content is still to be written (issue 11).
    /// </summary>
    internal class ConnectionDialog : Form
    {
        public Connection Connection { get; set; }
    }
}
