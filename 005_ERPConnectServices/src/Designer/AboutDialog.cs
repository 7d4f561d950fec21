namespace ERPConnectServices.Designer
{
    using System.Windows.Forms;

    /// <summary>
    /// Shows the product version.
    /// Only the members its callers use; the dialog's content is still to be written (issue 11).
    /// </summary>
    internal class AboutDialog : Form
    {
    }
}
