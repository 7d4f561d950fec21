/*
 * Shows a list of XtractQL parameters in a two-column grid where only the values can be edited,
 * and writes the edited values back into that list when Apply is clicked. The Load handler fills
 * one row per entry of Parameters. The Apply handler first runs ValidateInput over all rows and
 * rebuilds Parameters from the grid only if every name passes. Rows can't be added or deleted, so
 * the grid keeps the names and order it was filled with.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Dialog to edit parameters.
    /// </summary>
    public class XtractQLParameterDialog : Form
    {
        #region Private Members

        private System.ComponentModel.IContainer components;

        #endregion

        #region Properties

        /// <summary>
        /// List of parameters. Pre-fills the dialog.
        /// </summary>
        public List<XtractQLParameter> Parameters
        {
            get;
            set;
        }

        #endregion

        #region Protected Controls

        protected DataGridView ParameterList;
        protected Button Apply;
        protected Button Cancel;
        #endregion

        #region Private Controls
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewTextBoxColumn ValueColumn;
        #endregion
        #region Constructors and Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public XtractQLParameterDialog()
        {
            InitializeComponent();
            // Set after InitializeComponent, so Parameters is never null when Load runs; the other
            // constructor replaces it only with a non-null list.
            Parameters = new List<XtractQLParameter>();
        }

        /// <summary>
        /// Alternat Constructor.
        /// </summary>
        /// <param name="parameters">List of parameters.</param>
        public XtractQLParameterDialog(List<XtractQLParameter> parameters) : this()
        {
            if (parameters != null)
            {
                // The caller's list is kept, not copied, so Apply's Clear and Add change that same
                // list in place.
                Parameters = parameters;
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Content is loaded.
        /// </summary>
        private void OnParametersFormLoad(object sender, EventArgs e)
        {
            if (Parameters.Count == 0)
            {
                // With no rows there is nothing to apply, so Apply stays disabled and only Cancel
                // closes the dialog.
                Apply.Enabled = false;
                return;
            }

            foreach (XtractQLParameter param in Parameters)
            {
                var row = new DataGridViewRow();
                row.CreateCells(ParameterList);
                row.Cells[0].Value = param.Name;
                row.Cells[1].Value = param.Value;
                ParameterList.Rows.Add(row);
            }
        }

        /// <summary>
        /// Apply clicked.
        /// </summary>
        private void OnApplyClick(object sender, EventArgs e)
        {
            if (!ValidateInput())
            {
                // Apply's DialogResult is OK, so clicking it would close the form; resetting to
                // None keeps the dialog open for correction.
                DialogResult = DialogResult.None;
                return;
            }

            // Clear drops the original entries together with those ValidateInput just appended,
            // leaving exactly one entry per grid row.
            Parameters.Clear();

            foreach (DataGridViewRow row in ParameterList.Rows)
            {
                Parameters.Add(new XtractQLParameter(row.Cells[0].Value.ToString(), (row.Cells[1].Value ?? string.Empty).ToString()));
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Validate the current input and add valid parameters to the
        /// parameter list.
        /// </summary>
        private bool ValidateInput()
        {
            // Entries appended below start at index count, so a failure can cut them off and leave
            // the list as it was.
            int count = Parameters.Count;
            foreach (DataGridViewRow row in ParameterList.Rows)
            {
                string name = (string) row.Cells[0].Value;
                string value = (string) row.Cells[1].Value ?? string.Empty;
                if (string.IsNullOrEmpty(name) || !DesignHelper.IsValidIdentifier(name) || DesignHelper.IsReservedName(name))
                {
                    MessageBox.Show(
                        String.Format("Parameter name '{0}' is not a valid identifier or a reserved name.", name),
                        "ERPConnect Services",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    // For example, with count 2 and three rows where the third name is invalid,
                    // two entries were appended, Count is 4, and RemoveRange(2, 2) restores the
                    // original two.
                    Parameters.RemoveRange(count, Parameters.Count - count);
                    return false;
                }
                Parameters.Add(new XtractQLParameter(name, value));
            }
            return true;
        }

        #endregion

        #region Designer Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required by designer.
        /// </summary>
        private void InitializeComponent()
        {
            this.ParameterList = new System.Windows.Forms.DataGridView();
            this.Apply = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.ParameterList)).BeginInit();
            this.SuspendLayout();
            // 
            // ParameterList
            // 
            this.ParameterList.AllowUserToAddRows = false;
            this.ParameterList.AllowUserToDeleteRows = false;
            this.ParameterList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ParameterList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ParameterList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NameColumn,
            this.ValueColumn});
            this.ParameterList.Location = new System.Drawing.Point(12, 12);
            this.ParameterList.MultiSelect = false;
            this.ParameterList.Name = "ParameterList";
            this.ParameterList.RowHeadersVisible = false;
            this.ParameterList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ParameterList.Size = new System.Drawing.Size(598, 294);
            this.ParameterList.TabIndex = 2;
            // 
            // Apply
            // 
            this.Apply.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Apply.Location = new System.Drawing.Point(535, 312);
            this.Apply.Name = "Apply";
            this.Apply.Size = new System.Drawing.Size(75, 23);
            this.Apply.TabIndex = 0;
            this.Apply.Text = "Apply";
            this.Apply.UseVisualStyleBackColor = true;
            this.Apply.Click += new System.EventHandler(this.OnApplyClick);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(454, 312);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 1;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            // 
            // NameColumn
            // 
            this.NameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.MaxInputLength = 100;
            this.NameColumn.MinimumWidth = 50;
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            // 
            // ValueColumn
            // 
            this.ValueColumn.HeaderText = "Value";
            this.ValueColumn.MinimumWidth = 150;
            this.ValueColumn.Name = "ValueColumn";
            this.ValueColumn.Width = 303;
            // 
            // XtractQLParameterDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(621, 346);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Apply);
            this.Controls.Add(this.ParameterList);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XtractQLParameterDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "XtractQL Parameters for Execution";
            this.Load += new System.EventHandler(this.OnParametersFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.ParameterList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
