namespace ERPConnectServices.Designer
{
    partial class XtractQLParameterDialog
    {
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.DataGridView ParameterList;
        protected System.Windows.Forms.Button Apply;
        protected System.Windows.Forms.Button Cancel;

        #region Component Designer generated code

        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValueColumn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
