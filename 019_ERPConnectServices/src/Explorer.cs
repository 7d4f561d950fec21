/*
 * Implements the XtractQL Explorer main window, where a statement typed in the query box is run
 * against a Connection and its output parameters and tables are shown. On load the last saved
 * statement is restored and a Connection is created; on close the statement is saved back to
 * settings. Execute (button or F5) runs the selection or the whole text inside a ProgressDialog,
 * fills the parameter list from the returned collection, and binds the @RETVAL table to the grid.
 * Selecting another table row in the parameter list looks it up in that same stored collection, so
 * the list and _data must come from the same run. Template menu items append settings-stored
 * statements as comment lines.
 */
namespace ERPConnectServices
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    public class Explorer : Form
    {
        #region Declarations

        /// <summary>
        /// Created in OnExplorerLoad and handed to ConnectionForm, which edits this same object;
        /// Execute validates it before every run.
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// Output parameters of the most recent run, filled through the out argument of
        /// XtractQLHelper.Execute and read again by the parameter list's selection handler to find
        /// tables by name.
        /// </summary>
        private XQLParameterCollection _data;

        private IContainer components;
        protected DataGridView ResultGrid;
        protected StatusStrip StatusBar;
        protected SplitContainer Splitter;
        protected SplitContainer Splitter2;
        protected TextBox QueryBox;
        protected ListView ParameterList;
        protected ColumnHeader KeyColumnHeader;
        protected ColumnHeader TypeColumnHeader;
        protected ColumnHeader ValueColumnHeader;
        protected Button Execute;
        protected MenuStrip MenuBar;
        protected ToolStripMenuItem FileMenuItem;
        protected ToolStripMenuItem ConnectionMenuItem;
        protected ToolStripMenuItem ExitMenuItem;
        protected ToolStripMenuItem HelpMenuItem;
        protected ToolStripMenuItem AboutMenuItem;
        protected ToolStripMenuItem ParametersMenuItem;
        protected ToolStripStatusLabel StatusLabel;
        protected Button Clear;
        protected ToolStripMenuItem TemplateMenuItem;
        protected ToolStripMenuItem TemplateSelectMenuItem;
        protected ToolStripMenuItem TemplateExecuteMenuItem;
        protected ToolStripMenuItem TemplateDescribeMenuItem;
        protected ToolStripMenuItem TemplateSelectTableMenuItem;
        protected ToolStripMenuItem TemplateSelectQueryMenuItem;
        protected ToolStripMenuItem TemplateExecuteFunctionMenuItem;
        protected ToolStripMenuItem TemplateDescribeTableMenuItem;
        protected ToolStripMenuItem TemplateDescribeQueryMenuItem;
        protected ToolStripMenuItem TemplateDescribeFunctionMenuItem;
        protected ToolStripMenuItem TemplateDescribeStructureMenuItem;
        private ToolStripMenuItem bWQUERYToolStripMenuItem;
        private ToolStripMenuItem bWQUERYToolStripMenuItem1;
        private ToolStripMenuItem mDXToolStripMenuItem;

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiation of Explorer Form Object
        /// </summary>
        public Explorer()
        {
            this.InitializeComponent();
            // StartPosition is Manual in the designer, so the placement set here is not overridden
            // by Windows.
            Program.ResizeForm(this, 0.9, 0.9);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Restores the last query and instantiates a new Connection object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnExplorerLoad(object sender, EventArgs e)
        {
            this.QueryBox.Text = Settings.Default.Command;
            // Leaves the caret at the start with nothing selected, which matters because Execute
            // runs only the selected text when a selection exists.
            this.QueryBox.SelectionStart = 0;
            this.QueryBox.SelectionLength = 0;
            this._connection = new Connection();
        }

        /// <summary>
        /// Persists the statement query before closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnExplorerFormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, including the Exit menu item, so the box's current text is what
            // the next session restores.
            Settings.Default.Command = this.QueryBox.Text;
            Settings.Default.Save();
        }

        /// <summary>
        /// Handles custom F5 key as hotkey for executing the current statement.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnExplorerKeyDown(object sender, KeyEventArgs e)
        {
            // The form has KeyPreview set, so F5 works whichever control has focus. Handled on key
            // down, where the modifiers are certain: Ctrl+F5 is a template shortcut.
            if (e.KeyData == Keys.F5)
            {
                // Going through PerformClick reuses the Execute handler, including the empty-box
                // check and connection prompt.
                this.Execute.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Executes the XtractQL query and returns all parameters.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnExecuteClick(object sender, EventArgs e)
        {
            // An empty box does nothing; no status change or dialog.
            if (this.QueryBox.Text.Length <= 0)
            {
                return;
            }

            // Validates connection object states
            if (this._connection == null || !this._connection.Validate())
            {
                // The dialog edits the current connection; cancelling aborts the run, any other
                // result continues with the connection as left by the dialog.
                var form = new ConnectionForm { Connection = this._connection };
                if (form.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }

            // Display state before execution
            this.StatusLabel.Text = "Executing...";
            // Both buttons stay disabled while the query runs so Execute cannot be started again
            // or the box cleared mid-run.
            this.Execute.Enabled = this.Clear.Enabled = false;
            // Old results are removed before running so a failed run leaves the list and grid
            // empty instead of showing the previous results.
            this.ParameterList.Items.Clear();
            this.ParameterList.Refresh();
            this.ResultGrid.DataSource = null;
            this.ResultGrid.Refresh();
            DataTable dt = null;

            // Retrieves selected text or whole query text
            string query = this.QueryBox.SelectedText.Length > 0 ? this.QueryBox.SelectedText : this.QueryBox.Text;

            // Execute the query
            var result = ProgressDialog.Execute(
                this,
                "Executing XtractQL statement...",
                () => { dt = XtractQLHelper.Execute(this._connection, query, out this._data); });

            // Handle process errors
            if (result.OperationFailed)
            {
                // After the message the method still falls through to reset the status to "Done."
                // and re-enable the buttons.
                MessageBox.Show(
                    $"The program could not successfully execute the query, because the following error occurred:\n\n{result.Error.Message}",
                    "XtractQL Explorer",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else if (this._data != null)
            {
                foreach (XQLParameter parameter in this._data)
                {
                    // Each row carries key, type and value; the type text "DataTable" is the
                    // marker the selection handler later checks.
                    var item = new ListViewItem(parameter.ParameterName);
                    if (parameter.Value is DataTable)
                    {
                        item.SubItems.Add("DataTable");
                        item.SubItems.Add("Click here to view...");
                        // The item is added to the list before it is selected below, so the
                        // selection applies to an item that is in the list.
                        this.ParameterList.Items.Add(item);

                        // Only the table named @RETVAL is bound automatically; other tables are
                        // bound when their row is selected.
                        if (parameter.ParameterName == "@RETVAL")
                        {
                            item.Selected = true;
                            var bs = new BindingSource { DataSource = (DataTable)parameter.Value };
                            this.ResultGrid.DataSource = bs;
                        }
                    }
                    else
                    {
                        // Non-table values show their runtime type name, for example Int32, and
                        // their ToString text.
                        item.SubItems.Add(parameter.Value.GetType().Name);
                        item.SubItems.Add(parameter.Value.ToString());
                        this.ParameterList.Items.Add(item);
                    }
                }
            }

            // Display result
            this.StatusLabel.Text = "Done.";
            this.Execute.Enabled = this.Clear.Enabled = true;
            // Focus returns to Execute, so Enter or F5 can rerun the statement.
            this.Execute.Focus();
        }

        /// <summary>
        /// Clears the query box, the parameter list and the result grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClearClick(object sender, EventArgs e)
        {
            this.QueryBox.Text = string.Empty;
            // Clearing the text also raises TextChanged, which disables both buttons.
            this.QueryBox.Refresh();
            this.ParameterList.Items.Clear();
            this.ParameterList.Refresh();
            this.ResultGrid.DataSource = null;
            this.ResultGrid.Refresh();
        }

        /// <summary>
        /// Binds selected table to result grid and displays the result when clicking on the DataTable field.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnParameterListItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Skips the blank placeholder row the designer adds, and any selection before a run
            // has produced _data.
            if (e.Item.Text == string.Empty || this._data == null)
            {
                return;
            }

            // Selecting a scalar parameter clears the grid rather than leaving an unrelated table
            // shown.
            if (e.Item.SubItems[1].Text != "DataTable")
            {
                this.ResultGrid.DataSource = null;
                return;
            }

            // The key column text is used as the lookup name in _data, matching the ParameterName
            // written when the list was filled.
            var bs = new BindingSource { DataSource = (DataTable)this._data[e.Item.SubItems[0].Text].Value };
            this.ResultGrid.DataSource = bs;
        }

        /// <summary>
        /// Enables or disables toolstrip buttons depending on whether there is text in the querybox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnQueryBoxTextChanged(object sender, EventArgs e)
        {
            // Keeps both buttons disabled whenever the box is empty, including at start-up because
            // the designer also sets them disabled.
            this.Execute.Enabled = this.Clear.Enabled = this.QueryBox.Text.Length > 0;
        }

        /// <summary>
        /// Handles CTRL+A (select all) key combination for querybox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnQueryBoxPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (!e.Control || e.KeyCode != Keys.A)
            {
                return;
            }

            // Selects the whole text; the key press is not consumed, so the text box still
            // receives it.
            this.QueryBox.SelectionStart = 0;
            this.QueryBox.SelectionLength = this.QueryBox.Text.Length;
        }

        /// <summary>
        /// Display connection dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuItemConnectionClick(object sender, EventArgs e)
        {
            var form = new ConnectionForm { Connection = this._connection };
            form.ShowDialog();
        }

        /// <summary>
        /// Display parameters dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuItemParametersClick(object sender, EventArgs e)
        {
            // The dialog is given Parameter.List.
            var form = new ParametersForm { List = Parameter.List };
            form.ShowDialog();
        }

        /// <summary>
        /// Closes the Application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuItemExitClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Displays about dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuItemAboutClick(object sender, EventArgs e)
        {
            MessageBox.Show(
                "The XtractQL Explorer is part of the ERPConnect Services product from Wellano Software GmbH.\n\nhttp://www.wellano-software.example",
                "XtractQL Explorer",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        #endregion

        #region Templates

        /// <summary>
        /// Each template handler passes one settings string to WriteTemplateToQueryBox; the
        /// designer binds them to Ctrl+F1 through Ctrl+F10.
        /// </summary>
        private void OnTemplateSelectTableMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateSelectTable);
        }

        private void OnTemplateSelectQueryMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateSelectQuery);
        }

        private void OnTemplateSelectBWQueryMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateSelectBWQuery);
        }

        private void OnTemplateExecuteFunctionMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateExecuteFunction);
        }

        private void OnTemplateExecuteMDXMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateExecuteMDX);
        }

        private void OnTemplateDescribeTableMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateDescribeTable);
        }

        private void OnTemplateDescribeQueryMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateDescribeQuery);
        }

        private void OnTemplateDescribeBWQueryMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateDescribeBWQuery);
        }

        private void OnTemplateDescribeFunctionMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateDescribeFunction);
        }

        private void OnTemplateDescribeStructureMenuItemClick(object sender, EventArgs e)
        {
            this.WriteTemplateToQueryBox(Settings.Default.TemplateDescribeStructure);
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Writes template SQL from app.config to Query Box.
        /// </summary>
        /// <param name="template"></param>
        private void WriteTemplateToQueryBox(string template)
        {
            // A missing or empty template setting leaves the box unchanged.
            if (string.IsNullOrEmpty(template))
            {
                return;
            }

            // Every line of the template becomes a comment line: for a template "SELECT * FROM
            // T$NEWLINE$$TAB$WHERE X" the statement is "SELECT * FROM T", a newline, then "//
            // WHERE X".
            string statement = template.Replace("$NEWLINE$", Environment.NewLine + "// ")
                .Replace("$TAB$", "  ");

            // A leading newline is added only when the box already has text, so the first template
            // in an empty box starts on the first line; each insert ends with a newline.
            this.QueryBox.AppendText(string.Format(
                "{0}// {1}{2}",
                this.QueryBox.Text.Length > 0 ? Environment.NewLine : string.Empty,
                statement,
                Environment.NewLine));
            this.QueryBox.Refresh();

            // Puts the caret after the inserted text so the next typing or template follows it.
            this.QueryBox.SelectionStart = this.QueryBox.Text.Length;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only when called from Dispose, not from
            // a finalizer.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: an outer horizontal splitter holds an inner splitter (query box
        /// above; Execute, Clear and the parameter list below) over the result grid. The parameter
        /// list starts with one blank three-column row, which the selection handler skips.
        /// KeyPreview is set so the form sees F5 first, and the menus carry the template shortcuts
        /// Ctrl+F1 to Ctrl+F10, with Ctrl+F5 on the MDX template, separate from plain F5.
        /// </summary>
        private void InitializeComponent()
        {
            ListViewItem listViewItem1 = new ListViewItem(new string[] { "", "", "" }, -1, SystemColors.WindowText, SystemColors.Window, new Font("Microsoft Sans Serif", 8.25F));
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Explorer));
            this.ResultGrid = new DataGridView();
            this.StatusBar = new StatusStrip();
            this.StatusLabel = new ToolStripStatusLabel();
            this.MenuBar = new MenuStrip();
            this.FileMenuItem = new ToolStripMenuItem();
            this.ConnectionMenuItem = new ToolStripMenuItem();
            this.ParametersMenuItem = new ToolStripMenuItem();
            this.ExitMenuItem = new ToolStripMenuItem();
            this.TemplateMenuItem = new ToolStripMenuItem();
            this.TemplateSelectMenuItem = new ToolStripMenuItem();
            this.TemplateSelectTableMenuItem = new ToolStripMenuItem();
            this.TemplateSelectQueryMenuItem = new ToolStripMenuItem();
            this.bWQUERYToolStripMenuItem1 = new ToolStripMenuItem();
            this.TemplateExecuteMenuItem = new ToolStripMenuItem();
            this.TemplateExecuteFunctionMenuItem = new ToolStripMenuItem();
            this.mDXToolStripMenuItem = new ToolStripMenuItem();
            this.TemplateDescribeMenuItem = new ToolStripMenuItem();
            this.TemplateDescribeTableMenuItem = new ToolStripMenuItem();
            this.TemplateDescribeQueryMenuItem = new ToolStripMenuItem();
            this.bWQUERYToolStripMenuItem = new ToolStripMenuItem();
            this.TemplateDescribeFunctionMenuItem = new ToolStripMenuItem();
            this.TemplateDescribeStructureMenuItem = new ToolStripMenuItem();
            this.HelpMenuItem = new ToolStripMenuItem();
            this.AboutMenuItem = new ToolStripMenuItem();
            this.Splitter = new SplitContainer();
            this.Splitter2 = new SplitContainer();
            this.QueryBox = new TextBox();
            this.ParameterList = new ListView();
            this.KeyColumnHeader = new ColumnHeader();
            this.TypeColumnHeader = new ColumnHeader();
            this.ValueColumnHeader = new ColumnHeader();
            this.Clear = new Button();
            this.Execute = new Button();
            ((ISupportInitialize)this.ResultGrid).BeginInit();
            this.StatusBar.SuspendLayout();
            this.MenuBar.SuspendLayout();
            ((ISupportInitialize)this.Splitter).BeginInit();
            this.Splitter.Panel1.SuspendLayout();
            this.Splitter.Panel2.SuspendLayout();
            this.Splitter.SuspendLayout();
            ((ISupportInitialize)this.Splitter2).BeginInit();
            this.Splitter2.Panel1.SuspendLayout();
            this.Splitter2.Panel2.SuspendLayout();
            this.Splitter2.SuspendLayout();
            this.SuspendLayout();
            //
            // ResultGrid
            //
            this.ResultGrid.BorderStyle = BorderStyle.Fixed3D;
            this.ResultGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ResultGrid.Dock = DockStyle.Fill;
            this.ResultGrid.Location = new Point(0, 0);
            this.ResultGrid.Name = "ResultGrid";
            this.ResultGrid.Size = new Size(694, 263);
            this.ResultGrid.TabIndex = 0;
            //
            // StatusBar
            //
            this.StatusBar.Items.AddRange(new ToolStripItem[] { this.StatusLabel });
            this.StatusBar.Location = new Point(0, 549);
            this.StatusBar.Name = "StatusBar";
            this.StatusBar.Size = new Size(702, 22);
            this.StatusBar.TabIndex = 1;
            this.StatusBar.Text = "statusStrip1";
            //
            // StatusLabel
            //
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new Size(38, 17);
            this.StatusLabel.Text = "Done.";
            //
            // MenuBar
            //
            this.MenuBar.GripStyle = ToolStripGripStyle.Visible;
            this.MenuBar.Items.AddRange(new ToolStripItem[] { this.FileMenuItem, this.TemplateMenuItem, this.HelpMenuItem });
            this.MenuBar.Location = new Point(0, 0);
            this.MenuBar.Name = "MenuBar";
            this.MenuBar.Size = new Size(702, 24);
            this.MenuBar.TabIndex = 0;
            this.MenuBar.Text = "menuStrip1";
            //
            // FileMenuItem
            //
            this.FileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.ConnectionMenuItem, this.ParametersMenuItem, this.ExitMenuItem });
            this.FileMenuItem.Name = "FileMenuItem";
            this.FileMenuItem.Size = new Size(37, 20);
            this.FileMenuItem.Text = "File";
            //
            // ConnectionMenuItem
            //
            this.ConnectionMenuItem.Name = "ConnectionMenuItem";
            this.ConnectionMenuItem.Size = new Size(145, 22);
            this.ConnectionMenuItem.Text = "Connection...";
            this.ConnectionMenuItem.Click += new EventHandler(this.OnMenuItemConnectionClick);
            //
            // ParametersMenuItem
            //
            this.ParametersMenuItem.Name = "ParametersMenuItem";
            this.ParametersMenuItem.Size = new Size(145, 22);
            this.ParametersMenuItem.Text = "Parameter...";
            this.ParametersMenuItem.Click += new EventHandler(this.OnMenuItemParametersClick);
            //
            // ExitMenuItem
            //
            this.ExitMenuItem.Name = "ExitMenuItem";
            this.ExitMenuItem.Size = new Size(145, 22);
            this.ExitMenuItem.Text = "Exit";
            this.ExitMenuItem.Click += new EventHandler(this.OnMenuItemExitClick);
            //
            // TemplateMenuItem
            //
            this.TemplateMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.TemplateSelectMenuItem, this.TemplateExecuteMenuItem, this.TemplateDescribeMenuItem });
            this.TemplateMenuItem.Name = "TemplateMenuItem";
            this.TemplateMenuItem.Size = new Size(69, 20);
            this.TemplateMenuItem.Text = "Template";
            //
            // TemplateSelectMenuItem
            //
            this.TemplateSelectMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.TemplateSelectTableMenuItem, this.TemplateSelectQueryMenuItem, this.bWQUERYToolStripMenuItem1 });
            this.TemplateSelectMenuItem.Name = "TemplateSelectMenuItem";
            this.TemplateSelectMenuItem.Size = new Size(157, 22);
            this.TemplateSelectMenuItem.Text = "Insert SELECT";
            //
            // TemplateSelectTableMenuItem
            //
            this.TemplateSelectTableMenuItem.Name = "TemplateSelectTableMenuItem";
            this.TemplateSelectTableMenuItem.ShortcutKeys = Keys.Control | Keys.F1;
            this.TemplateSelectTableMenuItem.Size = new Size(175, 22);
            this.TemplateSelectTableMenuItem.Text = "TABLE";
            this.TemplateSelectTableMenuItem.Click += new EventHandler(this.OnTemplateSelectTableMenuItemClick);
            //
            // TemplateSelectQueryMenuItem
            //
            this.TemplateSelectQueryMenuItem.Name = "TemplateSelectQueryMenuItem";
            this.TemplateSelectQueryMenuItem.ShortcutKeys = Keys.Control | Keys.F2;
            this.TemplateSelectQueryMenuItem.Size = new Size(175, 22);
            this.TemplateSelectQueryMenuItem.Text = "QUERY";
            this.TemplateSelectQueryMenuItem.Click += new EventHandler(this.OnTemplateSelectQueryMenuItemClick);
            //
            // bWQUERYToolStripMenuItem1
            //
            this.bWQUERYToolStripMenuItem1.Name = "bWQUERYToolStripMenuItem1";
            this.bWQUERYToolStripMenuItem1.ShortcutKeys = Keys.Control | Keys.F3;
            this.bWQUERYToolStripMenuItem1.Size = new Size(175, 22);
            this.bWQUERYToolStripMenuItem1.Text = "BWQUERY";
            this.bWQUERYToolStripMenuItem1.Click += new EventHandler(this.OnTemplateSelectBWQueryMenuItemClick);
            //
            // TemplateExecuteMenuItem
            //
            this.TemplateExecuteMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.TemplateExecuteFunctionMenuItem, this.mDXToolStripMenuItem });
            this.TemplateExecuteMenuItem.Name = "TemplateExecuteMenuItem";
            this.TemplateExecuteMenuItem.Size = new Size(157, 22);
            this.TemplateExecuteMenuItem.Text = "Insert EXECUTE";
            //
            // TemplateExecuteFunctionMenuItem
            //
            this.TemplateExecuteFunctionMenuItem.Name = "TemplateExecuteFunctionMenuItem";
            this.TemplateExecuteFunctionMenuItem.ShortcutKeys = Keys.Control | Keys.F4;
            this.TemplateExecuteFunctionMenuItem.Size = new Size(179, 22);
            this.TemplateExecuteFunctionMenuItem.Text = "FUNCTION";
            this.TemplateExecuteFunctionMenuItem.Click += new EventHandler(this.OnTemplateExecuteFunctionMenuItemClick);
            //
            // mDXToolStripMenuItem
            //
            this.mDXToolStripMenuItem.Name = "mDXToolStripMenuItem";
            this.mDXToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.F5;
            this.mDXToolStripMenuItem.Size = new Size(179, 22);
            this.mDXToolStripMenuItem.Text = "MDX";
            this.mDXToolStripMenuItem.Click += new EventHandler(this.OnTemplateExecuteMDXMenuItemClick);
            //
            // TemplateDescribeMenuItem
            //
            this.TemplateDescribeMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.TemplateDescribeTableMenuItem, this.TemplateDescribeQueryMenuItem, this.bWQUERYToolStripMenuItem, this.TemplateDescribeFunctionMenuItem, this.TemplateDescribeStructureMenuItem });
            this.TemplateDescribeMenuItem.Name = "TemplateDescribeMenuItem";
            this.TemplateDescribeMenuItem.Size = new Size(157, 22);
            this.TemplateDescribeMenuItem.Text = "Insert DESCRIBE";
            //
            // TemplateDescribeTableMenuItem
            //
            this.TemplateDescribeTableMenuItem.Name = "TemplateDescribeTableMenuItem";
            this.TemplateDescribeTableMenuItem.ShortcutKeys = Keys.Control | Keys.F6;
            this.TemplateDescribeTableMenuItem.Size = new Size(190, 22);
            this.TemplateDescribeTableMenuItem.Text = "TABLE";
            this.TemplateDescribeTableMenuItem.Click += new EventHandler(this.OnTemplateDescribeTableMenuItemClick);
            //
            // TemplateDescribeQueryMenuItem
            //
            this.TemplateDescribeQueryMenuItem.Name = "TemplateDescribeQueryMenuItem";
            this.TemplateDescribeQueryMenuItem.ShortcutKeys = Keys.Control | Keys.F7;
            this.TemplateDescribeQueryMenuItem.Size = new Size(190, 22);
            this.TemplateDescribeQueryMenuItem.Text = "QUERY";
            this.TemplateDescribeQueryMenuItem.Click += new EventHandler(this.OnTemplateDescribeQueryMenuItemClick);
            //
            // bWQUERYToolStripMenuItem
            //
            this.bWQUERYToolStripMenuItem.Name = "bWQUERYToolStripMenuItem";
            this.bWQUERYToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.F8;
            this.bWQUERYToolStripMenuItem.Size = new Size(190, 22);
            this.bWQUERYToolStripMenuItem.Text = "BWQUERY";
            this.bWQUERYToolStripMenuItem.Click += new EventHandler(this.OnTemplateDescribeBWQueryMenuItemClick);
            //
            // TemplateDescribeFunctionMenuItem
            //
            this.TemplateDescribeFunctionMenuItem.Name = "TemplateDescribeFunctionMenuItem";
            this.TemplateDescribeFunctionMenuItem.ShortcutKeys = Keys.Control | Keys.F9;
            this.TemplateDescribeFunctionMenuItem.Size = new Size(190, 22);
            this.TemplateDescribeFunctionMenuItem.Text = "FUNCTION";
            this.TemplateDescribeFunctionMenuItem.Click += new EventHandler(this.OnTemplateDescribeFunctionMenuItemClick);
            //
            // TemplateDescribeStructureMenuItem
            //
            this.TemplateDescribeStructureMenuItem.Name = "TemplateDescribeStructureMenuItem";
            this.TemplateDescribeStructureMenuItem.ShortcutKeys = Keys.Control | Keys.F10;
            this.TemplateDescribeStructureMenuItem.Size = new Size(190, 22);
            this.TemplateDescribeStructureMenuItem.Text = "STRUCTURE";
            this.TemplateDescribeStructureMenuItem.Click += new EventHandler(this.OnTemplateDescribeStructureMenuItemClick);
            //
            // HelpMenuItem
            //
            this.HelpMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.AboutMenuItem });
            this.HelpMenuItem.Name = "HelpMenuItem";
            this.HelpMenuItem.Size = new Size(44, 20);
            this.HelpMenuItem.Text = "Help";
            //
            // AboutMenuItem
            //
            this.AboutMenuItem.Name = "AboutMenuItem";
            this.AboutMenuItem.Size = new Size(107, 22);
            this.AboutMenuItem.Text = "About";
            this.AboutMenuItem.Click += new EventHandler(this.OnMenuItemAboutClick);
            //
            // Splitter
            //
            this.Splitter.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Splitter.BackColor = SystemColors.Control;
            this.Splitter.Location = new Point(4, 27);
            this.Splitter.Name = "Splitter";
            this.Splitter.Orientation = Orientation.Horizontal;
            this.Splitter.Panel1.Controls.Add(this.Splitter2);
            this.Splitter.Panel1MinSize = 170;
            this.Splitter.Panel2.Controls.Add(this.ResultGrid);
            this.Splitter.Panel2MinSize = 100;
            this.Splitter.Size = new Size(694, 519);
            this.Splitter.SplitterDistance = 252;
            this.Splitter.TabIndex = 12;
            //
            // Splitter2
            //
            this.Splitter2.Dock = DockStyle.Fill;
            this.Splitter2.Location = new Point(0, 0);
            this.Splitter2.Name = "Splitter2";
            this.Splitter2.Orientation = Orientation.Horizontal;
            this.Splitter2.Panel1.Controls.Add(this.QueryBox);
            this.Splitter2.Panel1MinSize = 50;
            this.Splitter2.Panel2.Controls.Add(this.ParameterList);
            this.Splitter2.Panel2.Controls.Add(this.Clear);
            this.Splitter2.Panel2.Controls.Add(this.Execute);
            this.Splitter2.Panel2MinSize = 65;
            this.Splitter2.Size = new Size(694, 252);
            this.Splitter2.SplitterDistance = 126;
            this.Splitter2.TabIndex = 0;
            //
            // QueryBox
            //
            this.QueryBox.AcceptsTab = true;
            this.QueryBox.Dock = DockStyle.Fill;
            this.QueryBox.Font = new Font("Courier New", 9F);
            this.QueryBox.Location = new Point(0, 0);
            this.QueryBox.Multiline = true;
            this.QueryBox.Name = "QueryBox";
            this.QueryBox.ScrollBars = ScrollBars.Both;
            this.QueryBox.Size = new Size(694, 126);
            this.QueryBox.TabIndex = 0;
            this.QueryBox.WordWrap = false;
            this.QueryBox.TextChanged += new EventHandler(this.OnQueryBoxTextChanged);
            this.QueryBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.OnQueryBoxPreviewKeyDown);
            //
            // ParameterList
            //
            this.ParameterList.Activation = ItemActivation.OneClick;
            this.ParameterList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ParameterList.Columns.AddRange(new ColumnHeader[] { this.KeyColumnHeader, this.TypeColumnHeader, this.ValueColumnHeader });
            this.ParameterList.FullRowSelect = true;
            this.ParameterList.GridLines = true;
            this.ParameterList.HideSelection = false;
            this.ParameterList.Items.AddRange(new ListViewItem[] { listViewItem1 });
            this.ParameterList.Location = new Point(0, 31);
            this.ParameterList.MultiSelect = false;
            this.ParameterList.Name = "ParameterList";
            this.ParameterList.Size = new Size(694, 91);
            this.ParameterList.TabIndex = 2;
            this.ParameterList.UseCompatibleStateImageBehavior = false;
            this.ParameterList.View = View.Details;
            this.ParameterList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.OnParameterListItemSelectionChanged);
            //
            // KeyColumnHeader
            //
            this.KeyColumnHeader.Text = "Key";
            this.KeyColumnHeader.Width = 158;
            //
            // TypeColumnHeader
            //
            this.TypeColumnHeader.Text = "Type";
            this.TypeColumnHeader.Width = 119;
            //
            // ValueColumnHeader
            //
            this.ValueColumnHeader.Text = "Value";
            this.ValueColumnHeader.Width = 484;
            //
            // Clear
            //
            this.Clear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Clear.Enabled = false;
            this.Clear.Location = new Point(602, 2);
            this.Clear.Name = "Clear";
            this.Clear.Size = new Size(92, 23);
            this.Clear.TabIndex = 1;
            this.Clear.Text = "Clear";
            this.Clear.UseVisualStyleBackColor = true;
            this.Clear.Click += new EventHandler(this.OnClearClick);
            //
            // Execute
            //
            this.Execute.Enabled = false;
            this.Execute.Location = new Point(0, 3);
            this.Execute.Name = "Execute";
            this.Execute.Size = new Size(92, 23);
            this.Execute.TabIndex = 0;
            this.Execute.Text = "Execute";
            this.Execute.UseVisualStyleBackColor = true;
            this.Execute.Click += new EventHandler(this.OnExecuteClick);
            //
            // Explorer
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(702, 571);
            this.Controls.Add(this.Splitter);
            this.Controls.Add(this.StatusBar);
            this.Controls.Add(this.MenuBar);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.MenuBar;
            this.Name = "Explorer";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "XtractQL Explorer";
            this.FormClosing += new FormClosingEventHandler(this.OnExplorerFormClosing);
            this.Load += new EventHandler(this.OnExplorerLoad);
            this.KeyDown += new KeyEventHandler(this.OnExplorerKeyDown);
            ((ISupportInitialize)this.ResultGrid).EndInit();
            this.StatusBar.ResumeLayout(false);
            this.StatusBar.PerformLayout();
            this.MenuBar.ResumeLayout(false);
            this.MenuBar.PerformLayout();
            this.Splitter.Panel1.ResumeLayout(false);
            this.Splitter.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.Splitter).EndInit();
            this.Splitter.ResumeLayout(false);
            this.Splitter2.Panel1.ResumeLayout(false);
            this.Splitter2.Panel1.PerformLayout();
            this.Splitter2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.Splitter2).EndInit();
            this.Splitter2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
