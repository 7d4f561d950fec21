/*
 * Edits a shared parameter dictionary in a grid. On load, each entry becomes a row of name, type
 * and value. Apply rebuilds the entries from the rows, replaces List's contents, saves them
 * through Parameter.SaveList and closes with OK, while Cancel closes without touching List. List
 * must be set before the form loads, because Load enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ERPConnectServices
{
    /// <summary>
    /// Edits the saved query parameters (name, type STRING or INT32, value). Apply writes the rows
    /// back into List and saves it to the settings; the next execution passes them to the script.
    /// </summary>
    internal class ParametersForm : Form
    {
        protected DataGridView Grid;
        protected DataGridViewTextBoxColumn KeyColumn;
        protected DataGridViewTextBoxColumn TypeColumn;
        protected DataGridViewTextBoxColumn ValueColumn;
        protected Button Apply;
        protected Button Cancel;

        public Dictionary<string, Parameter> List { get; set; }

        public ParametersForm()
        {
            InitializeComponent();
        }

        private void OnParametersFormLoad(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, Parameter> parameter in List)
            {
                Grid.Rows.Add(parameter.Key, parameter.Value.Type, parameter.Value.Value);
            }
        }

        private void OnApplyClick(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so its text is in the row that is read
            // below.
            Grid.EndEdit();
            // Collects the rows into a new dictionary first, so a rejected row leaves List
            // unchanged.
            Dictionary<string, Parameter> list = new Dictionary<string, Parameter>();
            foreach (DataGridViewRow row in Grid.Rows)
            {
                // Skips the grid's empty placeholder row for new entries.
                if (row.IsNewRow)
                {
                    continue;
                }
                string key = Convert.ToString(row.Cells[0].Value);
                string type = Convert.ToString(row.Cells[1].Value);
                string value = Convert.ToString(row.Cells[2].Value);
                // Convert.ToString turns an empty cell (null) into "". A row without a name or
                // type, or with a name already seen, stops Apply and leaves the form open.
                if (key.Length == 0 || type.Length == 0 || list.ContainsKey(key))
                {
                    MessageBox.Show("Each parameter needs a name of its own and a type.", "XtractQL Explorer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                list.Add(key, new Parameter(type, value));
            }

            // Clears and refills List in place, so every holder of the same dictionary sees the
            // new entries.
            List.Clear();
            foreach (KeyValuePair<string, Parameter> parameter in list)
            {
                List.Add(parameter.Key, parameter.Value);
            }
            Parameter.SaveList();
            // Setting DialogResult closes the modal form.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            Grid = new DataGridView();
            KeyColumn = new DataGridViewTextBoxColumn { HeaderText = "Name", Width = 130 };
            TypeColumn = new DataGridViewTextBoxColumn { HeaderText = "Type (STRING or INT32)", Width = 140 };
            ValueColumn = new DataGridViewTextBoxColumn { HeaderText = "Value", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            Apply = new Button();
            Cancel = new Button();

            Grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Grid.Columns.AddRange(new DataGridViewColumn[] { KeyColumn, TypeColumn, ValueColumn });
            Grid.Location = new Point(12, 12);
            Grid.Size = new Size(456, 200);
            Grid.Name = "Grid";

            Apply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Apply.Location = new Point(312, 222);
            Apply.Size = new Size(75, 23);
            Apply.Name = "Apply";
            Apply.Text = "Apply";
            Apply.Click += new EventHandler(OnApplyClick);

            Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel.DialogResult = DialogResult.Cancel;
            Cancel.Location = new Point(393, 222);
            Cancel.Size = new Size(75, 23);
            Cancel.Name = "Cancel";
            Cancel.Text = "Cancel";

            AcceptButton = Apply;
            CancelButton = Cancel;
            ClientSize = new Size(480, 257);
            Controls.Add(Grid);
            Controls.Add(Apply);
            Controls.Add(Cancel);
            Font = new Font("Tahoma", 8.25F);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ParametersForm";
            Text = "Parameters";
            Load += new EventHandler(OnParametersFormLoad);
        }
    }
}
