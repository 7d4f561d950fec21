namespace ERPConnectServices.Designer
{
   using System;
   using System.Collections.Generic;
   using System.Drawing;
   using System.Windows.Forms;

   /// <summary>
   /// The GUI for the configuration of a <see cref="TableDefinition"/> object.
   /// </summary>
   internal partial class TableDialog
   {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Windows panel element.
        /// </summary>
        protected Panel panel1;
        private System.Windows.Forms.LinkLabel AboutLink;

        /// <summary>
        /// Windows bold label element.
        /// </summary>
        private Label label1;

        /// <summary>
        /// Windows picture box element.
        /// </summary>
        private PictureBox pictureBox1;

        /// <summary>
        /// Windows text box element.
        /// </summary>
        protected TextBox Table;

        /// <summary>
        /// Windows label element.
        /// </summary>
        protected Label TableLabel;

        /// <summary>
        /// Windows button element.
        /// </summary>
        protected Button Ok;

        /// <summary>
        /// Windows button element.
        /// </summary>
        protected Button Cancel;

        /// <summary>
        /// Windows data grid element.
        /// </summary>
        protected DataGridView FieldGrid;

        /// <summary>
        /// Windows combo box element.
        /// </summary>
        protected ComboBox AccessModifier;

        /// <summary>
        /// Windows label element.
        /// </summary>
        protected Label AccessModifierLabel;

        /// <summary>
        /// Windows text box element.
        /// </summary>
        protected TextBox ClassName;

        /// <summary>
        /// Windows label element.
        /// </summary>
        protected Label ClassNameLabel;

        /// <summary>
        /// Windows button element.
        /// </summary>
        private Button SelectNone;

        /// <summary>
        /// Windows button element.
        /// </summary>
        private Button SelectAll;

        /// <summary>
        /// Windows button element.
        /// </summary>
        private Button cmdSerach;

        /// <summary>
        /// The columns used in the data grid view for the table field definitions.
        /// </summary>
        private DataGridViewCheckBoxColumn OutputColumnHeader;
        private DataGridViewTextBoxColumn NameColumnHeader;
        private DataGridViewTextBoxColumn MemberColumnHeader;
        private DataGridViewTextBoxColumn DataTypeColumnHeader;
        private DataGridViewTextBoxColumn Description;

        /// <summary>
        /// Windows label element.
        /// </summary>
        protected Label CustomFunctionLabel;

        /// <summary>
        /// Windows text box element.
        /// </summary>
        protected TextBox CustomFunction;

        /// <summary>
        /// Windows button element.
        /// </summary>
        protected Button Preview;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;

        /// <summary>
        /// Cleanup any called used resources.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.AboutLink = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.Table = new System.Windows.Forms.TextBox();
            this.TableLabel = new System.Windows.Forms.Label();
            this.Ok = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.FieldGrid = new System.Windows.Forms.DataGridView();
            this.OutputColumnHeader = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.NameColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MemberColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataTypeColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AccessModifier = new System.Windows.Forms.ComboBox();
            this.AccessModifierLabel = new System.Windows.Forms.Label();
            this.ClassName = new System.Windows.Forms.TextBox();
            this.ClassNameLabel = new System.Windows.Forms.Label();
            this.SelectNone = new System.Windows.Forms.Button();
            this.SelectAll = new System.Windows.Forms.Button();
            this.cmdSerach = new System.Windows.Forms.Button();
            this.CustomFunctionLabel = new System.Windows.Forms.Label();
            this.CustomFunction = new System.Windows.Forms.TextBox();
            this.Preview = new System.Windows.Forms.Button();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FieldGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.AboutLink);
            // 
            // AboutLink
            // 
            this.AboutLink.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.AboutLink.AutoSize = true;
            this.AboutLink.Location = new System.Drawing.Point(671, 14);
            this.AboutLink.Name = "AboutLink";
            this.AboutLink.Text = "About";
            this.AboutLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnAboutLinkClicked);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(721, 80);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(102, 13);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 16);
            this.label1.TabIndex = 11;
            this.label1.Text = "Tables";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(11, 13);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(72, 49);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // Table
            // 
            this.Table.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.Table.BackColor = System.Drawing.Color.Gainsboro;
            this.Table.Enabled = false;
            this.Table.Location = new System.Drawing.Point(62, 97);
            this.Table.Name = "Table";
            this.Table.ReadOnly = true;
            this.Table.Size = new System.Drawing.Size(196, 21);
            this.Table.TabIndex = 4;
            // 
            // TableLabel
            // 
            this.TableLabel.AutoSize = true;
            this.TableLabel.Location = new System.Drawing.Point(8, 100);
            this.TableLabel.Name = "TableLabel";
            this.TableLabel.Size = new System.Drawing.Size(33, 13);
            this.TableLabel.TabIndex = 1;
            this.TableLabel.Text = "Table";
            // 
            // Ok
            // 
            this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Ok.Location = new System.Drawing.Point(564, 523);
            this.Ok.Name = "Ok";
            this.Ok.Size = new System.Drawing.Size(145, 33);
            this.Ok.TabIndex = 10;
            this.Ok.Text = "Ok";
            this.Ok.UseVisualStyleBackColor = true;
            this.Ok.Click += new System.EventHandler(this.OnOkClick);
            // 
            // Cancel
            // 
            this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(403, 523);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(145, 33);
            this.Cancel.TabIndex = 9;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            // 
            // FieldGrid
            // 
            this.FieldGrid.AllowUserToAddRows = false;
            this.FieldGrid.AllowUserToDeleteRows = false;
            this.FieldGrid.AllowUserToResizeRows = false;
            this.FieldGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FieldGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.FieldGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.FieldGrid.ColumnHeadersHeight = 20;
            this.FieldGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.FieldGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.OutputColumnHeader,
            this.NameColumnHeader,
            this.MemberColumnHeader,
            this.DataTypeColumnHeader,
            this.Description});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.FieldGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.FieldGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.FieldGrid.GridColor = System.Drawing.Color.White;
            this.FieldGrid.Location = new System.Drawing.Point(12, 181);
            this.FieldGrid.MultiSelect = false;
            this.FieldGrid.Name = "FieldGrid";
            this.FieldGrid.RowHeadersVisible = false;
            this.FieldGrid.RowHeadersWidth = 10;
            this.FieldGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.FieldGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.FieldGrid.Size = new System.Drawing.Size(697, 336);
            this.FieldGrid.TabIndex = 8;
            this.FieldGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnFieldGridCellValueChanged);
            // 
            // OutputColumnHeader
            // 
            this.OutputColumnHeader.HeaderText = "Out";
            this.OutputColumnHeader.MinimumWidth = 30;
            this.OutputColumnHeader.Name = "OutputColumnHeader";
            this.OutputColumnHeader.Width = 30;
            // 
            // NameColumnHeader
            // 
            this.NameColumnHeader.HeaderText = "Name";
            this.NameColumnHeader.MinimumWidth = 20;
            this.NameColumnHeader.Name = "NameColumnHeader";
            this.NameColumnHeader.ReadOnly = true;
            // 
            // MemberColumnHeader
            // 
            this.MemberColumnHeader.HeaderText = "Member";
            this.MemberColumnHeader.MinimumWidth = 20;
            this.MemberColumnHeader.Name = "MemberColumnHeader";
            this.MemberColumnHeader.Width = 120;
            // 
            // DataTypeColumnHeader
            // 
            this.DataTypeColumnHeader.HeaderText = "Type";
            this.DataTypeColumnHeader.Name = "DataTypeColumnHeader";
            this.DataTypeColumnHeader.ReadOnly = true;
            // 
            // Description
            // 
            this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Description.HeaderText = "Description";
            this.Description.MinimumWidth = 20;
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            // 
            // AccessModifier
            // 
            this.AccessModifier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AccessModifier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AccessModifier.FormattingEnabled = true;
            this.AccessModifier.Items.AddRange(new object[] {
            "Public",
            "Protected",
            "Protected Internal",
            "Internal",
            "Private"});
            this.AccessModifier.Location = new System.Drawing.Point(438, 97);
            this.AccessModifier.Name = "AccessModifier";
            this.AccessModifier.Size = new System.Drawing.Size(121, 21);
            this.AccessModifier.TabIndex = 6;
            // 
            // AccessModifierLabel
            // 
            this.AccessModifierLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AccessModifierLabel.AutoSize = true;
            this.AccessModifierLabel.Location = new System.Drawing.Point(345, 100);
            this.AccessModifierLabel.Name = "AccessModifierLabel";
            this.AccessModifierLabel.Size = new System.Drawing.Size(45, 13);
            this.AccessModifierLabel.TabIndex = 3;
            this.AccessModifierLabel.Text = "Modifier";
            // 
            // ClassName
            // 
            this.ClassName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.ClassName.Location = new System.Drawing.Point(62, 121);
            this.ClassName.Name = "ClassName";
            this.ClassName.Size = new System.Drawing.Size(196, 21);
            this.ClassName.TabIndex = 5;
            this.ClassName.TextChanged += new System.EventHandler(this.OnBasicDataTextChanged);
            // 
            // ClassNameLabel
            // 
            this.ClassNameLabel.AutoSize = true;
            this.ClassNameLabel.Location = new System.Drawing.Point(9, 124);
            this.ClassNameLabel.Name = "ClassNameLabel";
            this.ClassNameLabel.Size = new System.Drawing.Size(32, 13);
            this.ClassNameLabel.TabIndex = 2;
            this.ClassNameLabel.Text = "Class";
            // 
            // SelectNone
            // 
            this.SelectNone.Image = ((System.Drawing.Image)(resources.GetObject("SelectNone.Image")));
            this.SelectNone.Location = new System.Drawing.Point(138, 149);
            this.SelectNone.Margin = new System.Windows.Forms.Padding(4);
            this.SelectNone.Name = "SelectNone";
            this.SelectNone.Size = new System.Drawing.Size(120, 25);
            this.SelectNone.TabIndex = 26;
            this.SelectNone.Text = "Select None";
            this.SelectNone.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.SelectNone.UseVisualStyleBackColor = true;
            this.SelectNone.Click += new System.EventHandler(this.OnSelectNoneClick);
            // 
            // SelectAll
            // 
            this.SelectAll.Image = ((System.Drawing.Image)(resources.GetObject("SelectAll.Image")));
            this.SelectAll.Location = new System.Drawing.Point(11, 149);
            this.SelectAll.Margin = new System.Windows.Forms.Padding(4);
            this.SelectAll.Name = "SelectAll";
            this.SelectAll.Size = new System.Drawing.Size(120, 25);
            this.SelectAll.TabIndex = 25;
            this.SelectAll.Text = "Select All";
            this.SelectAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.SelectAll.UseVisualStyleBackColor = true;
            this.SelectAll.Click += new System.EventHandler(this.OnSelectAllClick);
            // 
            // cmdSerach
            // 
            this.cmdSerach.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSerach.Image = ((System.Drawing.Image)(resources.GetObject("cmdSerach.Image")));
            this.cmdSerach.Location = new System.Drawing.Point(265, 96);
            this.cmdSerach.Margin = new System.Windows.Forms.Padding(4);
            this.cmdSerach.Name = "cmdSerach";
            this.cmdSerach.Size = new System.Drawing.Size(48, 21);
            this.cmdSerach.TabIndex = 27;
            this.cmdSerach.UseVisualStyleBackColor = true;
            this.cmdSerach.Click += new System.EventHandler(this.OnSearchClick);
            // 
            // CustomFunctionLabel
            // 
            this.CustomFunctionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CustomFunctionLabel.AutoSize = true;
            this.CustomFunctionLabel.Location = new System.Drawing.Point(345, 127);
            this.CustomFunctionLabel.Name = "CustomFunctionLabel";
            this.CustomFunctionLabel.Size = new System.Drawing.Size(87, 13);
            this.CustomFunctionLabel.TabIndex = 28;
            this.CustomFunctionLabel.Text = "Custom Function";
            // 
            // CustomFunction
            // 
            this.CustomFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CustomFunction.Location = new System.Drawing.Point(438, 124);
            this.CustomFunction.Name = "CustomFunction";
            this.CustomFunction.Size = new System.Drawing.Size(196, 21);
            this.CustomFunction.TabIndex = 29;
            this.CustomFunction.TextChanged += new System.EventHandler(this.OnBasicDataTextChanged);
            // 
            // Preview
            // 
            this.Preview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Preview.Location = new System.Drawing.Point(11, 523);
            this.Preview.Name = "Preview";
            this.Preview.Size = new System.Drawing.Size(145, 33);
            this.Preview.TabIndex = 30;
            this.Preview.Text = "Preview";
            this.Preview.UseVisualStyleBackColor = true;
            this.Preview.Click += new System.EventHandler(this.OnPreviewClick);
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.HeaderText = "Out";
            this.dataGridViewCheckBoxColumn1.MinimumWidth = 30;
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Width = 30;
            // 
            // TableDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(721, 568);
            this.ControlBox = false;
            this.Controls.Add(this.Preview);
            this.Controls.Add(this.CustomFunctionLabel);
            this.Controls.Add(this.CustomFunction);
            this.Controls.Add(this.cmdSerach);
            this.Controls.Add(this.SelectNone);
            this.Controls.Add(this.SelectAll);
            this.Controls.Add(this.ClassNameLabel);
            this.Controls.Add(this.ClassName);
            this.Controls.Add(this.AccessModifierLabel);
            this.Controls.Add(this.AccessModifier);
            this.Controls.Add(this.FieldGrid);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Ok);
            this.Controls.Add(this.TableLabel);
            this.Controls.Add(this.Table);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(600, 450);
            this.Name = "TableDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tables";
            this.Load += new System.EventHandler(this.OnTableDialogLoad);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FieldGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
