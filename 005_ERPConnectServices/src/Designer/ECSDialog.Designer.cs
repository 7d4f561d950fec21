using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ERPConnectServices.Designer
{
    internal partial class ECSDialog : Form
    {
        protected Button Search;
        protected Label Label;
        protected TextBox SiteURL;
        protected Button Ok;
        protected Button Cancel;

        protected DataGridView ObjectGrid;
        private DataGridViewTextBoxColumn ObjectGridNameColumnHeader;
        private DataGridViewTextBoxColumn ObjectGridTypeColumnHeader;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ECSDialog));
            Search = new Button();
            Label = new Label();
            SiteURL = new TextBox();
            Ok = new Button();
            Cancel = new Button();
            ObjectGrid = new DataGridView();
            ObjectGridNameColumnHeader = new DataGridViewTextBoxColumn();
            ObjectGridTypeColumnHeader = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(ObjectGrid)).BeginInit();
            SuspendLayout();
            Search.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            Search.Enabled = false;
            Search.Image = (Image) resources.GetObject("Search.Image");
            Search.Location = new Point(381, 12);
            Search.Name = "Search";
            Search.Size = new Size(75, 23);
            Search.TabIndex = 2;
            Search.UseVisualStyleBackColor = true;
            Search.Click += OnSearchClick;
            Label.AutoSize = true;
            Label.Location = new Point(12, 15);
            Label.Name = "Label";
            Label.Size = new Size(51, 13);
            Label.TabIndex = 0;
            Label.Text = "Site URL:";
            SiteURL.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            SiteURL.Location = new Point(79, 12);
            SiteURL.Name = "SiteURL";
            SiteURL.Size = new Size(296, 21);
            SiteURL.TabIndex = 1;
            SiteURL.Text = "http://";
            SiteURL.TextChanged += OnSearchTextChanged;
            Ok.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            Ok.Location = new Point(347, 239);
            Ok.Name = "Ok";
            Ok.Size = new Size(109, 31);
            Ok.TabIndex = 5;
            Ok.Text = "Ok";
            Ok.UseVisualStyleBackColor = true;
            Ok.Click += OnOkClick;
            Cancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            Cancel.DialogResult = DialogResult.Cancel;
            Cancel.Location = new Point(232, 239);
            Cancel.Name = "Cancel";
            Cancel.Size = new Size(109, 31);
            Cancel.TabIndex = 4;
            Cancel.Text = "Cancel";
            Cancel.UseVisualStyleBackColor = true;
            ObjectGrid.AllowUserToAddRows = false;
            ObjectGrid.AllowUserToDeleteRows = false;
            ObjectGrid.AllowUserToResizeRows = false;
            ObjectGrid.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            ObjectGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            ObjectGrid.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            ObjectGrid.ColumnHeadersHeight = 25;
            ObjectGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            ObjectGrid.Columns.AddRange(ObjectGridNameColumnHeader, ObjectGridTypeColumnHeader);
            ObjectGrid.GridColor = SystemColors.ActiveCaptionText;
            ObjectGrid.Location = new Point(15, 41);
            ObjectGrid.MultiSelect = false;
            ObjectGrid.Name = "ObjectGrid";
            ObjectGrid.ReadOnly = true;
            ObjectGrid.RowHeadersVisible = false;
            ObjectGrid.RowHeadersWidth = 10;
            ObjectGrid.ScrollBars = ScrollBars.Vertical;
            ObjectGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ObjectGrid.Size = new Size(441, 192);
            ObjectGrid.TabIndex = 6;
            ObjectGrid.CellDoubleClick += OnObjectGridDoubleClick;
            ObjectGridNameColumnHeader.HeaderText = "Service Application";
            ObjectGridNameColumnHeader.MinimumWidth = 20;
            ObjectGridNameColumnHeader.Name = "ObjectGridNameColumnHeader";
            ObjectGridNameColumnHeader.ReadOnly = true;
            ObjectGridNameColumnHeader.Width = 300;
            ObjectGridTypeColumnHeader.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ObjectGridTypeColumnHeader.HeaderText = "Type";
            ObjectGridTypeColumnHeader.Name = "ObjectGridTypeColumnHeader";
            ObjectGridTypeColumnHeader.ReadOnly = true;
            AcceptButton = Search;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(468, 282);
            ControlBox = false;
            Controls.Add(ObjectGrid);
            Controls.Add(Cancel);
            Controls.Add(Ok);
            Controls.Add(SiteURL);
            Controls.Add(Label);
            Controls.Add(Search);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            MinimumSize = new Size(400, 200);
            Name = "ECSDialog";
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Select Service Application";
            Load += OnECSDialogLoad;
            ((ISupportInitialize)(ObjectGrid)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
