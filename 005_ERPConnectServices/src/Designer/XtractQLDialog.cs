/*
 * A modal form whose caller sets XtractQLDefinition before showing it. Load fills the three boxes
 * from that object, and OK runs the checks in order, stopping at the first failure with an error
 * box. On success the name is trimmed, the statement's lines are joined, and all three values are
 * written into the same definition object the caller passed in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Edits the name, method name and statement of an XtractQL definition. OK checks the method
    /// name as the function dialog does and writes the three into XtractQLDefinition; Cancel leaves
    /// it as it is.
    /// </summary>
    internal class XtractQLDialog : Form
    {
        private readonly TextBox QueryName = new TextBox();
        private readonly TextBox MethodName = new TextBox();
        private readonly TextBox Statement = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical };
        /// <summary>
        /// The store and the element id are kept only for the method-name uniqueness check on OK.
        /// </summary>
        private readonly Store _store;
        private readonly Guid _id;

        /// <summary>
        /// Must be set before the form loads, because the Load handler reads it without a null
        /// check.
        /// </summary>
        public XtractQLDefinition XtractQLDefinition { get; set; }

        public XtractQLDialog(Store store, Guid id)
        {
            _store = store;
            _id = id;

            Controls.Add(new Label { Text = "Name", Location = new Point(12, 15), AutoSize = true });
            QueryName.Location = new Point(110, 12);
            QueryName.Size = new Size(300, 20);
            Controls.Add(new Label { Text = "Method name", Location = new Point(12, 41), AutoSize = true });
            MethodName.Location = new Point(110, 38);
            MethodName.Size = new Size(300, 20);
            Controls.Add(new Label { Text = "Statement", Location = new Point(12, 67), AutoSize = true });
            Statement.Location = new Point(12, 86);
            Statement.Size = new Size(560, 200);
            Statement.Font = new Font(FontFamily.GenericMonospace, 9F);

            Button ok = new Button { Text = "Ok", Location = new Point(416, 297) };
            ok.Click += OnOkClick;
            Button cancel = new Button { Text = "Cancel", Location = new Point(497, 297), DialogResult = DialogResult.Cancel };

            Text = "XtractQL Statement";
            ClientSize = new Size(584, 332);
            Controls.AddRange(new Control[] { QueryName, MethodName, Statement, ok, cancel });
            CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Load += (sender, e) =>
            {
                QueryName.Text = XtractQLDefinition.Name;
                MethodName.Text = XtractQLDefinition.MethodName;
                Statement.Text = XtractQLDefinition.Statement;
            };
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            string message = null;
            // A name made only of whitespace counts as missing.
            if (QueryName.Text.Trim().Length == 0)
            {
                message = "Name is not defined.";
            }
            else if (!DesignHelper.IsValidIdentifier(MethodName.Text) || DesignHelper.IsReservedName(MethodName.Text))
            {
                message = "Method name is not a valid identifier.";
            }
            else if (DesignHelper.GetDefinitions(_store, _id).ExistsObjectWithIdenticalName(MethodName.Text))
            {
                message = "Method name is not an unique name within the context of the ECS file.";
            }
            else if (Statement.Text.Trim().Length == 0)
            {
                message = "Statement is not defined.";
            }

            if (message != null)
            {
                // The Ok button carries no DialogResult (Mono closes a modal form as soon as a
                // button sets one), so the dialog stays open.
                MessageBox.Show(message, "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The name is stored trimmed; the method name is stored exactly as typed, which is the
            // text that passed the checks.
            XtractQLDefinition.Name = QueryName.Text.Trim();
            XtractQLDefinition.MethodName = MethodName.Text;
            // The stored statement keeps no line breaks (DesignHelper.EncodeXml drops them), so
            // its lines are joined by spaces.
            XtractQLDefinition.Statement = string.Join(" ", Statement.Lines);
            // The result is set only after every check has passed and the definition has been
            // written, so Cancel or a failed check never changes it.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
