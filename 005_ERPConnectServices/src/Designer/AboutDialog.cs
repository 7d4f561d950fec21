/*
 * A fixed-size Windows Forms dialog that shows the product name and the version from
 * ProductVersionHistory.CurrentVersion, closed by its single Ok button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Shows the product and its current version.
    /// </summary>
    internal class AboutDialog : Form
    {
        public AboutDialog()
        {
            Label product = new Label { Text = "ERPConnect Services Designer", Font = new Font(Font, FontStyle.Bold), Location = new Point(12, 12), AutoSize = true };
            // The version is read once, when the dialog is constructed.
            Label version = new Label { Text = "Version " + ProductVersionHistory.CurrentVersion.Version, Location = new Point(12, 36), AutoSize = true };
            Button ok = new Button { Text = "Ok", Location = new Point(197, 68), DialogResult = DialogResult.OK };

            Text = "About";
            ClientSize = new Size(284, 103);
            Controls.AddRange(new Control[] { product, version, ok });
            AcceptButton = ok;
            // Ok is both the accept and the cancel button, so Enter and Esc both close the dialog
            // with DialogResult.OK.
            CancelButton = ok;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
