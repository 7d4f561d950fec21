/*
 * The caller sets ObjectName and StructureFields before showing the form. Load copies each field
 * into _fields and adds one grid row for it, so row index and list index match. Edits stay in the
 * grid until OK, which writes the Skip, Property and Structure Name cells into the copies and
 * publishes them as StructureFields. The Edit link of a nested structure opens another instance of
 * this dialog on that structure's fields and, on OK, stores the result in the copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Edits the fields of a structure or table parameter: which fields are skipped, the property
    /// name of each and, for a nested structure, its class name and own fields. The caller's list
    /// is left as it is; OK hands back an edited copy in StructureFields.
    /// </summary>
    internal class StructureFieldDialog : Form
    {
        private readonly DataGridView FieldGrid = new DataGridView();
        private readonly Button Ok = new Button();
        private readonly Button Cancel = new Button();
        /// <summary>
        /// Working copies, one per grid row at the same index; filled only on Load.
        /// </summary>
        private List<StructureFieldDefinition> _fields;

        public string ObjectName { get; set; }

        /// <summary>
        /// Input before the form is shown, output after OK; after Cancel it still holds the
        /// caller's list.
        /// </summary>
        public List<StructureFieldDefinition> StructureFields { get; set; }

        public StructureFieldDialog()
        {
            FieldGrid.Location = new Point(12, 12);
            FieldGrid.Size = new Size(610, 300);
            FieldGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            FieldGrid.AllowUserToAddRows = false;
            FieldGrid.AllowUserToDeleteRows = false;
            FieldGrid.RowHeadersVisible = false;
            // Columns: 0 Skip, 1 Name, 2 Property, 3 Type, 4 Length, 5 Structure Name, 6 Edit.
            FieldGrid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Skip", Width = 40 });
            FieldGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Name", ReadOnly = true });
            FieldGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Property", Width = 140 });
            FieldGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Type", ReadOnly = true, Width = 80 });
            FieldGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Length", ReadOnly = true, Width = 50 });
            FieldGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Structure Name" });
            DataGridViewLinkColumn edit = new DataGridViewLinkColumn { HeaderText = "", Width = 40 };
            FieldGrid.Columns.Add(edit);
            // With UseColumnTextForLinkValue, every row shows the column's Edit text, including
            // rows that are not structures; the click handler rejects those rows.
            edit.Text = "Edit";
            edit.UseColumnTextForLinkValue = true;
            FieldGrid.CellValueChanged += OnFieldGridCellValueChanged;
            FieldGrid.CellClick += OnFieldGridCellClick;

            Ok.Text = "Ok";
            Ok.Location = new Point(466, 322);
            Ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Ok.Click += OnOkClick;
            Cancel.Text = "Cancel";
            Cancel.Location = new Point(547, 322);
            Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(634, 357);
            Controls.AddRange(new Control[] { FieldGrid, Ok, Cancel });
            AcceptButton = Ok;
            CancelButton = Cancel;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // Rows are built on Load rather than in the constructor, so properties set after
            // construction are used.
            Load += OnStructureFieldDialogLoad;
        }

        private void OnStructureFieldDialogLoad(object sender, EventArgs e)
        {
            Text = string.IsNullOrEmpty(ObjectName) ? "Structure Fields" : "Structure Fields of " + ObjectName;

            // Each row edits a copy of its field, so that Cancel leaves the caller's list unchanged.
            _fields = new List<StructureFieldDefinition>();
            // A null list is treated as empty, which gives a grid with no rows and an empty result
            // on OK.
            foreach (StructureFieldDefinition field in StructureFields ?? new List<StructureFieldDefinition>())
            {
                _fields.Add(new StructureFieldDefinition(field.Name, field.Skip, field.Property, field.DataType, field.RFCType, field.Length, field.Decimals, field.Offset)
                {
                    StructureName = field.StructureName,
                    FixedLength = field.FixedLength,
                    ABAPStructureName = field.ABAPStructureName,
                    StructureFields = field.StructureFields
                });
                int index = FieldGrid.Rows.Add();
                // Skip is kept as text; Convert.ToBoolean reads "True" or "False" in any letter
                // case and turns null into false.
                FieldGrid[0, index].Value = Convert.ToBoolean(field.Skip);
                FieldGrid[1, index].Value = field.Name;
                FieldGrid[2, index].Value = field.Property;
                FieldGrid[3, index].Value = field.DataType;
                FieldGrid[4, index].Value = field.Length;
                FieldGrid[5, index].Value = field.StructureName;
                // Structure Name can be edited only for fields that have nested fields.
                FieldGrid[5, index].ReadOnly = field.StructureFields == null || field.StructureFields.Count == 0;
            }
        }

        /// <summary>
        /// Property and structure names are converted to valid identifiers as they are typed, as in
        /// the grids of the function dialog. Writing the cell raises this event again, and that pass
        /// finds a valid identifier.
        /// </summary>
        private void OnFieldGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || (e.ColumnIndex != 2 && e.ColumnIndex != 5))
            {
                return;
            }

            // A null cell counts as empty, and empty values are left unconverted.
            string value = (FieldGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
            if (!string.IsNullOrEmpty(value) && !DesignHelper.IsValidIdentifier(value))
            {
                FieldGrid[e.ColumnIndex, e.RowIndex].Value = DesignHelper.ConvertNameToValidIdentifier(value);
            }
        }

        /// <summary>
        /// The Edit link of a nested structure opens the same dialog for its fields.
        /// </summary>
        private void OnFieldGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only the Edit column reacts; clicks on the header give row index -1.
            if (e.ColumnIndex != 6 || e.RowIndex < 0)
            {
                return;
            }

            // The row index is used directly as the list index: rows are added in list order on
            // Load, and the user cannot add or delete rows.
            StructureFieldDefinition field = _fields[e.RowIndex];
            if (field.StructureFields == null || field.StructureFields.Count == 0)
            {
                MessageBox.Show("The current field is not a structure.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The nested dialog copies its own input, so cancelling it leaves this copy's nested
            // list as it was.
            StructureFieldDialog dialog = new StructureFieldDialog();
            dialog.ObjectName = field.Name;
            dialog.StructureFields = field.StructureFields;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Only the working copy receives the new nested list; the caller sees it only
                // after this dialog's OK.
                field.StructureFields = dialog.StructureFields;
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so its value, already converted by the
            // value-changed handler, is the one read below.
            FieldGrid.EndEdit();
            for (int index = 0; index < _fields.Count; index++)
            {
                DataGridViewRow row = FieldGrid.Rows[index];
                // Stored back as the text "True" or "False", the same form that Load parses.
                _fields[index].Skip = Convert.ToBoolean(row.Cells[0].Value).ToString();
                _fields[index].Property = (row.Cells[2].Value ?? string.Empty).ToString();
                _fields[index].StructureName = (row.Cells[5].Value ?? string.Empty).ToString();
            }

            // The working list replaces the input, so the caller's original list object is not
            // modified.
            StructureFields = _fields;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
