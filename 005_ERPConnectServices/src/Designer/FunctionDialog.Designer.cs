namespace ERPConnectServices.Designer
{
    partial class FunctionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleImports = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleExports = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleChanging = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleTables = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.AboutLink = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.Search = new System.Windows.Forms.Button();
            this.Function = new System.Windows.Forms.TextBox();
            this.FunctionLabel = new System.Windows.Forms.Label();
            this.Ok = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.ImportsGrid = new System.Windows.Forms.DataGridView();
            this.ImportsGridReturnedColumnHeader = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ImportsGridPassedColumnHeader = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ImportsGridDataTypeColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ImportsGridNameColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ImportsGridVariableColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ImportsGridStructureNameColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ImportsGridEditColumnHeader = new System.Windows.Forms.DataGridViewLinkColumn();
            this.AccessModifier = new System.Windows.Forms.ComboBox();
            this.AccessModifierLabel = new System.Windows.Forms.Label();
            this.MethodName = new System.Windows.Forms.TextBox();
            this.MethodNameLabel = new System.Windows.Forms.Label();
            this.TabControl = new System.Windows.Forms.TabControl();
            this.ExportsTab = new System.Windows.Forms.TabPage();
            this.ExportsGrid = new System.Windows.Forms.DataGridView();
            this.ExportsGridPassedColumnHeader = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ExportsGridDataTypeColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExportsGridNameColumHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExportsGridVariableColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExportsGridValueColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExportsGridStructureNameColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExportsGridEditColumnHeader = new System.Windows.Forms.DataGridViewLinkColumn();
            this.ImportsTab = new System.Windows.Forms.TabPage();
            this.ChangingTab = new System.Windows.Forms.TabPage();
            this.ChangingGrid = new System.Windows.Forms.DataGridView();
            this.ChangingGridPassedColumnHeader = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ChangingGridDataTypeColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChangingGridNameColumHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChangingGridVariableColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChangingGridStructureNameColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChangingGridEditColumnHeader = new System.Windows.Forms.DataGridViewLinkColumn();
            this.TablesTab = new System.Windows.Forms.TabPage();
            this.TablesGrid = new System.Windows.Forms.DataGridView();
            this.TablesGridReturnedColumnHeader = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.TablesGridPassedColumnHeader = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.TablesGridNameColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TablesGridVariableColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TablesGridTableNameColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TablesGridStructureNameColumnHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TablesGridEditColumnHeader = new System.Windows.Forms.DataGridViewLinkColumn();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewCheckBoxColumn2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewCheckBoxColumn3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewCheckBoxColumn4 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewCheckBoxColumn5 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewCheckBoxColumn6 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImportsGrid)).BeginInit();
            this.TabControl.SuspendLayout();
            this.ExportsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ExportsGrid)).BeginInit();
            this.ImportsTab.SuspendLayout();
            this.ChangingTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ChangingGrid)).BeginInit();
            this.TablesTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TablesGrid)).BeginInit();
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
            this.AboutLink.Location = new System.Drawing.Point(624, 14);
            this.AboutLink.Name = "AboutLink";
            this.AboutLink.Text = "About";
            this.AboutLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnAboutLinkClicked);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(674, 80);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(105, 14);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(218, 16);
            this.label1.TabIndex = 15;
            this.label1.Text = "RFC Function Modules / BAPIs";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(14, 14);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(72, 49);
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // Search
            // 
            this.Search.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Search.Location = new System.Drawing.Point(282, 97);
            this.Search.Name = "Search";
            this.Search.Size = new System.Drawing.Size(61, 23);
            this.Search.TabIndex = 7;
            this.Search.Text = "...";
            this.Search.UseVisualStyleBackColor = true;
            this.Search.Click += new System.EventHandler(this.OnSearchClick);
            // 
            // Function
            // 
            this.Function.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Function.BackColor = System.Drawing.Color.Gainsboro;
            this.Function.Location = new System.Drawing.Point(89, 97);
            this.Function.Name = "Function";
            this.Function.ReadOnly = true;
            this.Function.Size = new System.Drawing.Size(186, 21);
            this.Function.TabIndex = 4;
            // 
            // FunctionLabel
            // 
            this.FunctionLabel.AutoSize = true;
            this.FunctionLabel.Location = new System.Drawing.Point(8, 100);
            this.FunctionLabel.Name = "FunctionLabel";
            this.FunctionLabel.Size = new System.Drawing.Size(48, 13);
            this.FunctionLabel.TabIndex = 1;
            this.FunctionLabel.Text = "Function";
            // 
            // Ok
            // 
            this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Ok.Location = new System.Drawing.Point(518, 517);
            this.Ok.Name = "Ok";
            this.Ok.Size = new System.Drawing.Size(144, 33);
            this.Ok.TabIndex = 10;
            this.Ok.Text = "Ok";
            this.Ok.UseVisualStyleBackColor = true;
            this.Ok.Click += new System.EventHandler(this.OnOkClick);
            // 
            // Cancel
            // 
            this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(357, 517);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(144, 33);
            this.Cancel.TabIndex = 9;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            // 
            // ImportsGrid
            // 
            this.ImportsGrid.AllowUserToAddRows = false;
            this.ImportsGrid.AllowUserToDeleteRows = false;
            this.ImportsGrid.AllowUserToResizeRows = false;
            this.ImportsGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.ImportsGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.ImportsGrid.ColumnHeadersHeight = 20;
            this.ImportsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.ImportsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ImportsGridReturnedColumnHeader,
            this.ImportsGridPassedColumnHeader,
            this.ImportsGridDataTypeColumnHeader,
            this.ImportsGridNameColumnHeader,
            this.ImportsGridVariableColumnHeader,
            this.ImportsGridStructureNameColumnHeader,
            this.ImportsGridEditColumnHeader});
            dataGridViewCellStyleImports.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyleImports.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyleImports.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyleImports.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyleImports.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyleImports.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyleImports.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ImportsGrid.DefaultCellStyle = dataGridViewCellStyleImports;
            this.ImportsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ImportsGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.ImportsGrid.GridColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ImportsGrid.Location = new System.Drawing.Point(3, 3);
            this.ImportsGrid.MultiSelect = false;
            this.ImportsGrid.Name = "ImportsGrid";
            this.ImportsGrid.RowHeadersVisible = false;
            this.ImportsGrid.RowHeadersWidth = 10;
            this.ImportsGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ImportsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ImportsGrid.Size = new System.Drawing.Size(635, 309);
            this.ImportsGrid.TabIndex = 8;
            this.ImportsGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnImportsGridCellClick);
            this.ImportsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnImportsGridCellValueChanged);
            this.ImportsGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnImportsGridCurrentCellDirtyStateChanged);
            // 
            // ImportsGridReturnedColumnHeader
            // 
            this.ImportsGridReturnedColumnHeader.HeaderText = "Return";
            this.ImportsGridReturnedColumnHeader.MinimumWidth = 60;
            this.ImportsGridReturnedColumnHeader.Name = "ImportsGridReturnedColumnHeader";
            this.ImportsGridReturnedColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ImportsGridReturnedColumnHeader.Width = 60;
            // 
            // ImportsGridPassedColumnHeader
            // 
            this.ImportsGridPassedColumnHeader.HeaderText = "Pass";
            this.ImportsGridPassedColumnHeader.MinimumWidth = 50;
            this.ImportsGridPassedColumnHeader.Name = "ImportsGridPassedColumnHeader";
            this.ImportsGridPassedColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ImportsGridPassedColumnHeader.Width = 50;
            // 
            // ImportsGridDataTypeColumnHeader
            // 
            this.ImportsGridDataTypeColumnHeader.HeaderText = "Type";
            this.ImportsGridDataTypeColumnHeader.Name = "ImportsGridDataTypeColumnHeader";
            this.ImportsGridDataTypeColumnHeader.ReadOnly = true;
            this.ImportsGridDataTypeColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ImportsGridNameColumnHeader
            // 
            this.ImportsGridNameColumnHeader.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ImportsGridNameColumnHeader.HeaderText = "Name";
            this.ImportsGridNameColumnHeader.MinimumWidth = 50;
            this.ImportsGridNameColumnHeader.Name = "ImportsGridNameColumnHeader";
            this.ImportsGridNameColumnHeader.ReadOnly = true;
            // 
            // ImportsGridVariableColumnHeader
            // 
            this.ImportsGridVariableColumnHeader.HeaderText = "Variable";
            this.ImportsGridVariableColumnHeader.Name = "ImportsGridVariableColumnHeader";
            // 
            // ImportsGridStructureNameColumnHeader
            // 
            this.ImportsGridStructureNameColumnHeader.HeaderText = "Structure Name";
            this.ImportsGridStructureNameColumnHeader.Name = "ImportsGridStructureNameColumnHeader";
            // 
            // ImportsGridEditColumnHeader
            // 
            this.ImportsGridEditColumnHeader.HeaderText = "Edit";
            this.ImportsGridEditColumnHeader.Name = "ImportsGridEditColumnHeader";
            this.ImportsGridEditColumnHeader.Text = "Edit";
            this.ImportsGridEditColumnHeader.UseColumnTextForLinkValue = true;
            this.ImportsGridEditColumnHeader.Width = 50;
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
            this.AccessModifier.Location = new System.Drawing.Point(456, 97);
            this.AccessModifier.Name = "AccessModifier";
            this.AccessModifier.Size = new System.Drawing.Size(121, 21);
            this.AccessModifier.TabIndex = 6;
            // 
            // AccessModifierLabel
            // 
            this.AccessModifierLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AccessModifierLabel.AutoSize = true;
            this.AccessModifierLabel.Location = new System.Drawing.Point(388, 100);
            this.AccessModifierLabel.Name = "AccessModifierLabel";
            this.AccessModifierLabel.Size = new System.Drawing.Size(45, 13);
            this.AccessModifierLabel.TabIndex = 3;
            this.AccessModifierLabel.Text = "Modifier";
            // 
            // MethodName
            // 
            this.MethodName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MethodName.Location = new System.Drawing.Point(89, 124);
            this.MethodName.Name = "MethodName";
            this.MethodName.Size = new System.Drawing.Size(186, 21);
            this.MethodName.TabIndex = 5;
            this.MethodName.TextChanged += new System.EventHandler(this.OnBasicDataTextChanged);
            // 
            // MethodNameLabel
            // 
            this.MethodNameLabel.AutoSize = true;
            this.MethodNameLabel.Location = new System.Drawing.Point(8, 123);
            this.MethodNameLabel.Name = "MethodNameLabel";
            this.MethodNameLabel.Size = new System.Drawing.Size(43, 13);
            this.MethodNameLabel.TabIndex = 2;
            this.MethodNameLabel.Text = "Method";
            // 
            // TabControl
            // 
            this.TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TabControl.Controls.Add(this.ExportsTab);
            this.TabControl.Controls.Add(this.ImportsTab);
            this.TabControl.Controls.Add(this.ChangingTab);
            this.TabControl.Controls.Add(this.TablesTab);
            this.TabControl.Location = new System.Drawing.Point(12, 170);
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Size = new System.Drawing.Size(649, 341);
            this.TabControl.TabIndex = 8;
            // 
            // ExportsTab
            // 
            this.ExportsTab.Controls.Add(this.ExportsGrid);
            this.ExportsTab.Location = new System.Drawing.Point(4, 22);
            this.ExportsTab.Name = "ExportsTab";
            this.ExportsTab.Padding = new System.Windows.Forms.Padding(3);
            this.ExportsTab.Size = new System.Drawing.Size(641, 315);
            this.ExportsTab.TabIndex = 1;
            this.ExportsTab.Text = "Exports";
            this.ExportsTab.UseVisualStyleBackColor = true;
            // 
            // ExportsGrid
            // 
            this.ExportsGrid.AllowUserToAddRows = false;
            this.ExportsGrid.AllowUserToDeleteRows = false;
            this.ExportsGrid.AllowUserToResizeRows = false;
            this.ExportsGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.ExportsGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.ExportsGrid.ColumnHeadersHeight = 20;
            this.ExportsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.ExportsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ExportsGridPassedColumnHeader,
            this.ExportsGridDataTypeColumnHeader,
            this.ExportsGridNameColumHeader,
            this.ExportsGridVariableColumnHeader,
            this.ExportsGridValueColumnHeader,
            this.ExportsGridStructureNameColumnHeader,
            this.ExportsGridEditColumnHeader});
            dataGridViewCellStyleExports.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyleExports.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyleExports.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyleExports.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyleExports.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyleExports.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyleExports.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ExportsGrid.DefaultCellStyle = dataGridViewCellStyleExports;
            this.ExportsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExportsGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.ExportsGrid.GridColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ExportsGrid.Location = new System.Drawing.Point(3, 3);
            this.ExportsGrid.MultiSelect = false;
            this.ExportsGrid.Name = "ExportsGrid";
            this.ExportsGrid.RowHeadersVisible = false;
            this.ExportsGrid.RowHeadersWidth = 10;
            this.ExportsGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ExportsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ExportsGrid.Size = new System.Drawing.Size(635, 309);
            this.ExportsGrid.TabIndex = 9;
            this.ExportsGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnExportsGridCellClick);
            this.ExportsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnExportsGridCellValueChanged);
            // 
            // ExportsGridPassedColumnHeader
            // 
            this.ExportsGridPassedColumnHeader.HeaderText = "Pass";
            this.ExportsGridPassedColumnHeader.MinimumWidth = 50;
            this.ExportsGridPassedColumnHeader.Name = "ExportsGridPassedColumnHeader";
            this.ExportsGridPassedColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ExportsGridPassedColumnHeader.Width = 50;
            // 
            // ExportsGridDataTypeColumnHeader
            // 
            this.ExportsGridDataTypeColumnHeader.HeaderText = "Type";
            this.ExportsGridDataTypeColumnHeader.Name = "ExportsGridDataTypeColumnHeader";
            this.ExportsGridDataTypeColumnHeader.ReadOnly = true;
            this.ExportsGridDataTypeColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ExportsGridNameColumHeader
            // 
            this.ExportsGridNameColumHeader.HeaderText = "Name";
            this.ExportsGridNameColumHeader.MinimumWidth = 50;
            this.ExportsGridNameColumHeader.Name = "ExportsGridNameColumHeader";
            this.ExportsGridNameColumHeader.ReadOnly = true;
            this.ExportsGridNameColumHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ExportsGridNameColumHeader.Width = 140;
            // 
            // ExportsGridVariableColumnHeader
            // 
            this.ExportsGridVariableColumnHeader.HeaderText = "Variable";
            this.ExportsGridVariableColumnHeader.Name = "ExportsGridVariableColumnHeader";
            this.ExportsGridVariableColumnHeader.Width = 120;
            // 
            // ExportsGridValueColumnHeader
            // 
            this.ExportsGridValueColumnHeader.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ExportsGridValueColumnHeader.HeaderText = "Value";
            this.ExportsGridValueColumnHeader.Name = "ExportsGridValueColumnHeader";
            // 
            // ExportsGridStructureNameColumnHeader
            // 
            this.ExportsGridStructureNameColumnHeader.HeaderText = "Structure Name";
            this.ExportsGridStructureNameColumnHeader.Name = "ExportsGridStructureNameColumnHeader";
            // 
            // ExportsGridEditColumnHeader
            // 
            this.ExportsGridEditColumnHeader.HeaderText = "Edit";
            this.ExportsGridEditColumnHeader.Name = "ExportsGridEditColumnHeader";
            this.ExportsGridEditColumnHeader.Text = "Edit";
            this.ExportsGridEditColumnHeader.UseColumnTextForLinkValue = true;
            this.ExportsGridEditColumnHeader.Width = 40;
            // 
            // ImportsTab
            // 
            this.ImportsTab.Controls.Add(this.ImportsGrid);
            this.ImportsTab.Location = new System.Drawing.Point(4, 22);
            this.ImportsTab.Name = "ImportsTab";
            this.ImportsTab.Padding = new System.Windows.Forms.Padding(3);
            this.ImportsTab.Size = new System.Drawing.Size(641, 315);
            this.ImportsTab.TabIndex = 0;
            this.ImportsTab.Text = "Imports";
            this.ImportsTab.UseVisualStyleBackColor = true;
            // 
            // ChangingTab
            // 
            this.ChangingTab.Controls.Add(this.ChangingGrid);
            this.ChangingTab.Location = new System.Drawing.Point(4, 22);
            this.ChangingTab.Name = "ChangingTab";
            this.ChangingTab.Padding = new System.Windows.Forms.Padding(3);
            this.ChangingTab.Size = new System.Drawing.Size(641, 315);
            this.ChangingTab.TabIndex = 2;
            this.ChangingTab.Text = "Changing";
            this.ChangingTab.UseVisualStyleBackColor = true;
            // 
            // ChangingGrid
            // 
            this.ChangingGrid.AllowUserToAddRows = false;
            this.ChangingGrid.AllowUserToDeleteRows = false;
            this.ChangingGrid.AllowUserToResizeRows = false;
            this.ChangingGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.ChangingGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.ChangingGrid.ColumnHeadersHeight = 20;
            this.ChangingGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.ChangingGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChangingGridPassedColumnHeader,
            this.ChangingGridDataTypeColumnHeader,
            this.ChangingGridNameColumHeader,
            this.ChangingGridVariableColumnHeader,
            this.ChangingGridStructureNameColumnHeader,
            this.ChangingGridEditColumnHeader});
            dataGridViewCellStyleChanging.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyleChanging.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyleChanging.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyleChanging.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyleChanging.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyleChanging.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyleChanging.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ChangingGrid.DefaultCellStyle = dataGridViewCellStyleChanging;
            this.ChangingGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ChangingGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.ChangingGrid.GridColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ChangingGrid.Location = new System.Drawing.Point(3, 3);
            this.ChangingGrid.MultiSelect = false;
            this.ChangingGrid.Name = "ChangingGrid";
            this.ChangingGrid.RowHeadersVisible = false;
            this.ChangingGrid.RowHeadersWidth = 10;
            this.ChangingGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ChangingGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ChangingGrid.Size = new System.Drawing.Size(635, 309);
            this.ChangingGrid.TabIndex = 10;
            this.ChangingGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnChangingGridCellClick);
            this.ChangingGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnChangingGridCellValueChanged);
            // 
            // ChangingGridPassedColumnHeader
            // 
            this.ChangingGridPassedColumnHeader.HeaderText = "Pass";
            this.ChangingGridPassedColumnHeader.MinimumWidth = 50;
            this.ChangingGridPassedColumnHeader.Name = "ChangingGridPassedColumnHeader";
            this.ChangingGridPassedColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ChangingGridPassedColumnHeader.Width = 50;
            // 
            // ChangingGridDataTypeColumnHeader
            // 
            this.ChangingGridDataTypeColumnHeader.HeaderText = "Type";
            this.ChangingGridDataTypeColumnHeader.Name = "ChangingGridDataTypeColumnHeader";
            this.ChangingGridDataTypeColumnHeader.ReadOnly = true;
            this.ChangingGridDataTypeColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ChangingGridNameColumHeader
            // 
            this.ChangingGridNameColumHeader.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ChangingGridNameColumHeader.HeaderText = "Name";
            this.ChangingGridNameColumHeader.MinimumWidth = 50;
            this.ChangingGridNameColumHeader.Name = "ChangingGridNameColumHeader";
            this.ChangingGridNameColumHeader.ReadOnly = true;
            this.ChangingGridNameColumHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ChangingGridVariableColumnHeader
            // 
            this.ChangingGridVariableColumnHeader.HeaderText = "Variable";
            this.ChangingGridVariableColumnHeader.Name = "ChangingGridVariableColumnHeader";
            this.ChangingGridVariableColumnHeader.Width = 150;
            // 
            // ChangingGridStructureNameColumnHeader
            // 
            this.ChangingGridStructureNameColumnHeader.HeaderText = "Structure Name";
            this.ChangingGridStructureNameColumnHeader.Name = "ChangingGridStructureNameColumnHeader";
            // 
            // ChangingGridEditColumnHeader
            // 
            this.ChangingGridEditColumnHeader.HeaderText = "Edit";
            this.ChangingGridEditColumnHeader.Name = "ChangingGridEditColumnHeader";
            this.ChangingGridEditColumnHeader.Text = "Edit";
            this.ChangingGridEditColumnHeader.UseColumnTextForLinkValue = true;
            this.ChangingGridEditColumnHeader.Width = 50;
            // 
            // TablesTab
            // 
            this.TablesTab.Controls.Add(this.TablesGrid);
            this.TablesTab.Location = new System.Drawing.Point(4, 22);
            this.TablesTab.Name = "TablesTab";
            this.TablesTab.Padding = new System.Windows.Forms.Padding(3);
            this.TablesTab.Size = new System.Drawing.Size(641, 315);
            this.TablesTab.TabIndex = 3;
            this.TablesTab.Text = "Tables";
            this.TablesTab.UseVisualStyleBackColor = true;
            // 
            // TablesGrid
            // 
            this.TablesGrid.AllowUserToAddRows = false;
            this.TablesGrid.AllowUserToDeleteRows = false;
            this.TablesGrid.AllowUserToResizeRows = false;
            this.TablesGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.TablesGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.TablesGrid.ColumnHeadersHeight = 20;
            this.TablesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.TablesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TablesGridReturnedColumnHeader,
            this.TablesGridPassedColumnHeader,
            this.TablesGridNameColumnHeader,
            this.TablesGridVariableColumnHeader,
            this.TablesGridTableNameColumnHeader,
            this.TablesGridStructureNameColumnHeader,
            this.TablesGridEditColumnHeader});
            dataGridViewCellStyleTables.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyleTables.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyleTables.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyleTables.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyleTables.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyleTables.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyleTables.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.TablesGrid.DefaultCellStyle = dataGridViewCellStyleTables;
            this.TablesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TablesGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.TablesGrid.GridColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.TablesGrid.Location = new System.Drawing.Point(3, 3);
            this.TablesGrid.MultiSelect = false;
            this.TablesGrid.Name = "TablesGrid";
            this.TablesGrid.RowHeadersVisible = false;
            this.TablesGrid.RowHeadersWidth = 10;
            this.TablesGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TablesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.TablesGrid.Size = new System.Drawing.Size(635, 309);
            this.TablesGrid.TabIndex = 10;
            this.TablesGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnTablesGridCellClick);
            this.TablesGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnTablesGridCellValueChanged);
            this.TablesGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnTablesGridCurrentCellDirtyStateChanged);
            // 
            // TablesGridReturnedColumnHeader
            // 
            this.TablesGridReturnedColumnHeader.HeaderText = "Return";
            this.TablesGridReturnedColumnHeader.MinimumWidth = 60;
            this.TablesGridReturnedColumnHeader.Name = "TablesGridReturnedColumnHeader";
            this.TablesGridReturnedColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.TablesGridReturnedColumnHeader.Width = 60;
            // 
            // TablesGridPassedColumnHeader
            // 
            this.TablesGridPassedColumnHeader.HeaderText = "Pass";
            this.TablesGridPassedColumnHeader.MinimumWidth = 50;
            this.TablesGridPassedColumnHeader.Name = "TablesGridPassedColumnHeader";
            this.TablesGridPassedColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.TablesGridPassedColumnHeader.Width = 50;
            // 
            // TablesGridNameColumnHeader
            // 
            this.TablesGridNameColumnHeader.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.TablesGridNameColumnHeader.HeaderText = "Name";
            this.TablesGridNameColumnHeader.MinimumWidth = 50;
            this.TablesGridNameColumnHeader.Name = "TablesGridNameColumnHeader";
            this.TablesGridNameColumnHeader.ReadOnly = true;
            this.TablesGridNameColumnHeader.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // TablesGridVariableColumnHeader
            // 
            this.TablesGridVariableColumnHeader.HeaderText = "Variable";
            this.TablesGridVariableColumnHeader.Name = "TablesGridVariableColumnHeader";
            // 
            // TablesGridTableNameColumnHeader
            // 
            this.TablesGridTableNameColumnHeader.HeaderText = "Table Name";
            this.TablesGridTableNameColumnHeader.Name = "TablesGridTableNameColumnHeader";
            // 
            // TablesGridStructureNameColumnHeader
            // 
            this.TablesGridStructureNameColumnHeader.HeaderText = "Structure Name";
            this.TablesGridStructureNameColumnHeader.Name = "TablesGridStructureNameColumnHeader";
            // 
            // TablesGridEditColumnHeader
            // 
            this.TablesGridEditColumnHeader.HeaderText = "Edit";
            this.TablesGridEditColumnHeader.Name = "TablesGridEditColumnHeader";
            this.TablesGridEditColumnHeader.Text = "Edit";
            this.TablesGridEditColumnHeader.UseColumnTextForLinkValue = true;
            this.TablesGridEditColumnHeader.Width = 50;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.HeaderText = "Pass";
            this.dataGridViewCheckBoxColumn1.MinimumWidth = 50;
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCheckBoxColumn1.Width = 50;
            // 
            // dataGridViewCheckBoxColumn2
            // 
            this.dataGridViewCheckBoxColumn2.HeaderText = "Return";
            this.dataGridViewCheckBoxColumn2.MinimumWidth = 60;
            this.dataGridViewCheckBoxColumn2.Name = "dataGridViewCheckBoxColumn2";
            this.dataGridViewCheckBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCheckBoxColumn2.Width = 60;
            // 
            // dataGridViewCheckBoxColumn3
            // 
            this.dataGridViewCheckBoxColumn3.HeaderText = "Pass (Out)";
            this.dataGridViewCheckBoxColumn3.MinimumWidth = 50;
            this.dataGridViewCheckBoxColumn3.Name = "dataGridViewCheckBoxColumn3";
            this.dataGridViewCheckBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCheckBoxColumn3.Width = 70;
            // 
            // dataGridViewCheckBoxColumn4
            // 
            this.dataGridViewCheckBoxColumn4.HeaderText = "Pass";
            this.dataGridViewCheckBoxColumn4.MinimumWidth = 50;
            this.dataGridViewCheckBoxColumn4.Name = "dataGridViewCheckBoxColumn4";
            this.dataGridViewCheckBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCheckBoxColumn4.Width = 50;
            // 
            // dataGridViewCheckBoxColumn5
            // 
            this.dataGridViewCheckBoxColumn5.HeaderText = "Return";
            this.dataGridViewCheckBoxColumn5.MinimumWidth = 60;
            this.dataGridViewCheckBoxColumn5.Name = "dataGridViewCheckBoxColumn5";
            this.dataGridViewCheckBoxColumn5.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCheckBoxColumn5.Width = 60;
            // 
            // dataGridViewCheckBoxColumn6
            // 
            this.dataGridViewCheckBoxColumn6.HeaderText = "Pass";
            this.dataGridViewCheckBoxColumn6.MinimumWidth = 50;
            this.dataGridViewCheckBoxColumn6.Name = "dataGridViewCheckBoxColumn6";
            this.dataGridViewCheckBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCheckBoxColumn6.Width = 50;
            // 
            // FunctionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(674, 562);
            this.ControlBox = false;
            this.Controls.Add(this.TabControl);
            this.Controls.Add(this.MethodNameLabel);
            this.Controls.Add(this.MethodName);
            this.Controls.Add(this.AccessModifierLabel);
            this.Controls.Add(this.AccessModifier);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Ok);
            this.Controls.Add(this.FunctionLabel);
            this.Controls.Add(this.Function);
            this.Controls.Add(this.Search);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(600, 450);
            this.Name = "FunctionDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RFC Function Modules / BAPIs";
            this.Load += new System.EventHandler(this.OnFunctionDialogLoad);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImportsGrid)).EndInit();
            this.TabControl.ResumeLayout(false);
            this.ExportsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ExportsGrid)).EndInit();
            this.ImportsTab.ResumeLayout(false);
            this.ChangingTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ChangingGrid)).EndInit();
            this.TablesTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TablesGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.Button Search;
        protected System.Windows.Forms.TextBox Function;
        protected System.Windows.Forms.Label FunctionLabel;
        protected System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.LinkLabel AboutLink;
        protected System.Windows.Forms.Button Ok;
        protected System.Windows.Forms.Button Cancel;
        protected System.Windows.Forms.DataGridView ImportsGrid;
        protected System.Windows.Forms.ComboBox AccessModifier;
        protected System.Windows.Forms.Label AccessModifierLabel;
        protected System.Windows.Forms.TextBox MethodName;
        protected System.Windows.Forms.Label MethodNameLabel;
        protected System.Windows.Forms.TabControl TabControl;
        protected System.Windows.Forms.TabPage ImportsTab;
        protected System.Windows.Forms.TabPage ExportsTab;
        protected System.Windows.Forms.TabPage ChangingTab;
        protected System.Windows.Forms.TabPage TablesTab;
        protected System.Windows.Forms.DataGridView ExportsGrid;
        protected System.Windows.Forms.DataGridView TablesGrid;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.PictureBox pictureBox1;
        protected System.Windows.Forms.DataGridViewCheckBoxColumn TablesGridReturnedColumnHeader;
        protected System.Windows.Forms.DataGridViewCheckBoxColumn TablesGridPassedColumnHeader;
        protected System.Windows.Forms.DataGridViewTextBoxColumn TablesGridNameColumnHeader;
        protected System.Windows.Forms.DataGridViewTextBoxColumn TablesGridVariableColumnHeader;
        protected System.Windows.Forms.DataGridViewTextBoxColumn TablesGridTableNameColumnHeader;
        protected System.Windows.Forms.DataGridViewTextBoxColumn TablesGridStructureNameColumnHeader;
        protected System.Windows.Forms.DataGridViewLinkColumn TablesGridEditColumnHeader;
        protected System.Windows.Forms.DataGridView ChangingGrid;
        protected System.Windows.Forms.DataGridViewCheckBoxColumn ChangingGridPassedColumnHeader;
        protected System.Windows.Forms.DataGridViewTextBoxColumn ChangingGridDataTypeColumnHeader;
        protected System.Windows.Forms.DataGridViewTextBoxColumn ChangingGridNameColumHeader;
        protected System.Windows.Forms.DataGridViewTextBoxColumn ChangingGridVariableColumnHeader;
        protected System.Windows.Forms.DataGridViewTextBoxColumn ChangingGridStructureNameColumnHeader;
        protected System.Windows.Forms.DataGridViewLinkColumn ChangingGridEditColumnHeader;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ExportsGridPassedColumnHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExportsGridDataTypeColumnHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExportsGridNameColumHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExportsGridVariableColumnHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExportsGridValueColumnHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExportsGridStructureNameColumnHeader;
        private System.Windows.Forms.DataGridViewLinkColumn ExportsGridEditColumnHeader;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ImportsGridReturnedColumnHeader;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ImportsGridPassedColumnHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ImportsGridDataTypeColumnHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ImportsGridNameColumnHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ImportsGridVariableColumnHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn ImportsGridStructureNameColumnHeader;
        private System.Windows.Forms.DataGridViewLinkColumn ImportsGridEditColumnHeader;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn4;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn5;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn6;
    }
}
