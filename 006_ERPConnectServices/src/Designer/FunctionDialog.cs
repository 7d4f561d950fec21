/*
 * Builds or edits the description of one remote function for the ECS designer, in a modal Windows
 * Forms dialog. On load it either lets the user pick a function through SearchDialog and reads
 * that function's parameters over the R3Connection, or rebuilds an existing FunctionDefinition
 * from InternalXML. The definition's four lists (imports, exports, changings, tables) are shown in
 * four grids whose row index equals the list index. Cell edits are turned into valid identifiers,
 * and Edit links open StructureFieldDialog on a row's fields. On Ok, grid values are copied back,
 * ValidateInput checks naming and uniqueness against the diagram's Definitions, and only a passing
 * definition is serialised into InternalXML with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ERPConnect;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    internal class FunctionDialog : Form
    {
        private readonly Store _store;
        private readonly Guid _id;
        /// <summary>
        /// When true, ValidateInput skips the checks that compare generated structure and table
        /// names with objects already in Definitions.
        /// </summary>
        private readonly bool _reuseClasses;
        /// <summary>
        /// Cache for the Definitions property; stays null until the property is first read.
        /// </summary>
        private Definitions _definitions;
        private R3Connection _connection;
        /// <summary>
        /// Serves as both input and output: a non-empty value on load means edit mode, and after a
        /// successful Ok it holds the serialised definition for the caller to read.
        /// </summary>
        private string _internalXML;
        /// <summary>
        /// The definition the grids are bound to by index; it is assigned on load from XML or at
        /// the end of a successful CreateFunctionDefinition.
        /// </summary>
        private FunctionDefinition _functionDefinition;
        protected Button Search;
        protected TextBox Function;
        protected Label FunctionLabel;
        protected Panel panel1;
        protected Button Ok;
        protected Button Cancel;
        protected DataGridView ImportsGrid;
        protected ComboBox AccessModifier;
        protected Label AccessModifierLabel;
        protected TextBox MethodName;
        protected Label MethodNameLabel;
        protected TabControl TabControl;
        protected TabPage ImportsTab;
        protected TabPage ExportsTab;
        protected TabPage ChangingTab;
        protected TabPage TablesTab;
        protected DataGridView ExportsGrid;
        protected DataGridView TablesGrid;
        protected System.Windows.Forms.Label label1;
        protected PictureBox pictureBox1;
        protected DataGridViewCheckBoxColumn TablesGridReturnedColumnHeader;
        protected DataGridViewCheckBoxColumn TablesGridPassedColumnHeader;
        protected DataGridViewTextBoxColumn TablesGridNameColumnHeader;
        protected DataGridViewTextBoxColumn TablesGridVariableColumnHeader;
        protected DataGridViewTextBoxColumn TablesGridTableNameColumnHeader;
        protected DataGridViewTextBoxColumn TablesGridStructureNameColumnHeader;
        protected DataGridViewLinkColumn TablesGridEditColumnHeader;
        protected DataGridView ChangingGrid;
        protected DataGridViewCheckBoxColumn ChangingGridPassedColumnHeader;
        protected DataGridViewTextBoxColumn ChangingGridDataTypeColumnHeader;
        protected DataGridViewTextBoxColumn ChangingGridNameColumHeader;
        protected DataGridViewTextBoxColumn ChangingGridVariableColumnHeader;
        protected DataGridViewTextBoxColumn ChangingGridStructureNameColumnHeader;
        protected DataGridViewLinkColumn ChangingGridEditColumnHeader;
        private DataGridViewCheckBoxColumn ExportsGridPassedColumnHeader;
        private DataGridViewTextBoxColumn ExportsGridDataTypeColumnHeader;
        private DataGridViewTextBoxColumn ExportsGridNameColumHeader;
        private DataGridViewTextBoxColumn ExportsGridVariableColumnHeader;
        private DataGridViewTextBoxColumn ExportsGridValueColumnHeader;
        private DataGridViewTextBoxColumn ExportsGridStructureNameColumnHeader;
        private DataGridViewLinkColumn ExportsGridEditColumnHeader;
        private DataGridViewCheckBoxColumn ImportsGridReturnedColumnHeader;
        private DataGridViewCheckBoxColumn ImportsGridPassedColumnHeader;
        private DataGridViewTextBoxColumn ImportsGridDataTypeColumnHeader;
        private DataGridViewTextBoxColumn ImportsGridNameColumnHeader;
        private DataGridViewTextBoxColumn ImportsGridVariableColumnHeader;
        private DataGridViewTextBoxColumn ImportsGridStructureNameColumnHeader;
        private DataGridViewLinkColumn ImportsGridEditColumnHeader;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn3;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn4;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn5;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn6;

        /// <summary>
        /// ECS Designer Store
        /// </summary>
        public Store Store
        {
            get { return _store; }
        }

        /// <summary>
        /// Id of diagram
        /// </summary>
        public Guid Id
        {
            get { return _id; }
        }

        public bool ReuseClasses
        {
            get { return _reuseClasses; }
        }

        /// <summary>
        /// Gives ValidateInput and CreateFunctionDefinition the objects already defined for this
        /// diagram, so names can be checked for clashes and numbered.
        /// </summary>
        public Definitions Definitions
        {
            get
            {
                // Fetched from Store for diagram Id on first access and reused afterwards; a null
                // result is fetched again on the next access.
                if (_definitions == null) _definitions = DesignHelper.GetDefinitions(Store, Id);
                return _definitions;
            }
        }

        /// <summary>
        /// Must be set before the dialog is shown in create mode, because both the search dialog
        /// and CreateFunctionDefinition read from it.
        /// </summary>
        public R3Connection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        /// <summary>
        /// Set this before showing the dialog to edit an existing function; leave it null or empty
        /// to start with a search.
        /// </summary>
        public string InternalXML
        {
            get { return _internalXML; }
            set { _internalXML = value; }
        }

        public FunctionDefinition FunctionDefinition
        {
            get { return _functionDefinition; }
            set { _functionDefinition = value; }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor for FunctionDialog
        /// </summary>
        public FunctionDialog(Store store, Guid id, bool reuseClasses)
        {
            // Fields are stored before InitializeComponent, which only builds controls and wires
            // handlers; nothing reads these values until the Load event fires.
            _store = store;
            _id = id;
            _reuseClasses = reuseClasses;
            InitializeComponent();
        }

        #region Control Events

        /// <summary>
        /// Runs once when the form loads and picks a path based on whether InternalXML is empty
        /// (create) or not (edit).
        /// </summary>
        private void OnFunctionDialogLoad(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(InternalXML))
            {
                // Index 0 of the AccessModifier items is "Public", which matches the default
                // CreateFunctionDefinition also writes.
                AccessModifier.SelectedIndex = 0;

                var dialog = new SearchDialog();
                dialog.Type = SearchDialog.SearchTypes.Function;
                dialog.Connection = Connection;
                // Cancelling the initial search closes the dialog straight away, so the caller
                // never gets OK and InternalXML stays empty.
                if (dialog.ShowDialog() != DialogResult.OK)
                    Close();
                else
                    CreateFunctionDefinition(dialog.ObjectName, dialog.ObjectDescription);
            }
            else
            {
                // The type name is fully qualified because the FunctionDefinition property on this
                // form has the same name as the type.
                FunctionDefinition = ERPConnectServices.Designer.FunctionDefinition.Create(InternalXML);

                Function.Text = FunctionDefinition.Name;
                // The stored method name is normalised again before display, so the text box
                // starts with a valid identifier.
                MethodName.Text = DesignHelper.ConvertNameToValidIdentifier(FunctionDefinition.MethodName);
                AccessModifier.Text = FunctionDefinition.AccessModifier;

                // Each grid is rebuilt from its list in list order; the index-based handlers and
                // UpdateFunctionDefinition rely on this order.
                UpdateImportsGrid(FunctionDefinition.Imports);
                UpdateExportsGrid(FunctionDefinition.Exports);
                UpdateChangingGrid(FunctionDefinition.Changings);
                UpdateTablesGrid(FunctionDefinition.Tables);

                // The caret is put at the start of the method name and focus moved there, so the
                // user can rename straight away.
                MethodName.SelectionStart = 0;
                MethodName.Focus();
            }
        }

        /// <summary>
        /// Wired to MethodName.TextChanged. An invalid identifier is replaced at once by its
        /// converted form. Assigning Text raises this handler again, and the new text is normally
        /// valid so that pass changes nothing. Empty text is allowed here; ValidateInput rejects an
        /// empty method name later.
        /// </summary>
        private void OnBasicDataTextChanged(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                var data = textBox.Text;
                if (!string.IsNullOrEmpty(data))
                {
                    if (!DesignHelper.IsValidIdentifier(data))
                    {
                        textBox.Text = DesignHelper.ConvertNameToValidIdentifier(data);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick another function. Only an OK result replaces the current definition
        /// and grids. A cancel keeps everything as it was.
        /// </summary>
        private void OnSearchClick(object sender, EventArgs e)
        {
            var dialog = new SearchDialog();
            dialog.Type = SearchDialog.SearchTypes.Function;
            dialog.Connection = Connection;
            if (dialog.ShowDialog() == DialogResult.OK) CreateFunctionDefinition(dialog.ObjectName, dialog.ObjectDescription);
        }

        /// <summary>
        /// UpdateFunctionDefinition must run first so that ValidateInput checks what the grids show
        /// now, not the values from the last load.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            UpdateFunctionDefinition();
            if (!ValidateInput())
            {
                // The Ok button has no DialogResult of its own, and None keeps the modal dialog
                // open so the user can fix the reported field.
                DialogResult = DialogResult.None;
            }
            else
            {
                // The XML is written before DialogResult becomes OK, so the caller reading
                // InternalXML after ShowDialog returns gets the validated definition.
                InternalXML = FunctionDefinition.ToXml();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Column 6 is the Edit link (columns: Return, Pass, Type, Name, Variable, Structure Name,
        /// Edit). RowIndex -1 is the header row and is ignored. Rows map to Imports by position
        /// because users cannot add or delete rows.
        /// </summary>
        private void OnImportsGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 6 && e.RowIndex >= 0)
            {
                var importDefinition = FunctionDefinition.Imports[e.RowIndex];
                // Only STRUCTURE and ITAB parameters have fields to edit; any other type gets an
                // information box and nothing opens.
                if (importDefinition.DataType != "STRUCTURE" && importDefinition.DataType != "ITAB")
                {
                    MessageBox.Show(@"The current data type is not of type STRUCTURE or ITAB.", @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                var dialog = new StructureFieldDialog();
                dialog.ObjectName = importDefinition.Name;
                dialog.StructureFields = importDefinition.StructureFields;
                // The parameter's fields are replaced only when the field dialog ends with OK;
                // Cancel leaves them untouched.
                if (dialog.ShowDialog() == DialogResult.OK) importDefinition.StructureFields = dialog.StructureFields;
            }
        }

        /// <summary>
        /// Keeps the Import grid's edits consistent as they are committed. Column 0 (Return) is
        /// exclusive across both the imports and tables grids. Columns 4 and 5 are normalised to
        /// valid identifiers in both the grid and the definition.
        /// </summary>
        private void OnImportsGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex == 0)
            {
                // Only a box being ticked starts the clearing; the cascaded events from setting
                // other boxes to false fail this test and stop.
                if (Convert.ToBoolean(ImportsGrid[0, e.RowIndex].Value))
                {
                    // Set returned to false in all other
                    var index = 0;
                    // Unticks every other import Return, so at most one import is returned.
                    // Example: ticking row 2 while row 0 is ticked clears row 0.
                    for (; index < ImportsGrid.Rows.Count; index++)
                    {
                        if (index != e.RowIndex && Convert.ToBoolean(ImportsGrid[0, index].Value)) ImportsGrid[0, index].Value = false;
                    }

                    // Set returned to false in tables
                    index = 0;
                    // Also clears every table Return, because imports and tables share a single
                    // return slot; ValidateInput checks the same rule.
                    for (; index < TablesGrid.Rows.Count; index++)
                    {
                        if (Convert.ToBoolean(TablesGrid[0, index].Value)) TablesGrid[0, index].Value = false;
                    }
                }
            }
            else if (e.ColumnIndex == 4)
            {
                // A null cell is read as empty, and empty values are left as they are, so an empty
                // variable is allowed here.
                var variable = (ImportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(variable)) return;
                if (!DesignHelper.IsValidIdentifier(variable))
                {
                    var import = FunctionDefinition.Imports[e.RowIndex];
                    variable = DesignHelper.ConvertNameToValidIdentifier(variable);
                    import.Variable = variable;
                    // The corrected value is written to both the model and the cell. Writing the
                    // cell raises this handler again, and the now valid value stops at the
                    // identifier check.
                    ImportsGrid[e.ColumnIndex, e.RowIndex].Value = variable;
                }
            }
            else if (e.ColumnIndex == 5)
            {
                // Same treatment as the variable column, but for the structure name stored on the
                // import.
                var structureName = (ImportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(structureName)) return;
                if (!DesignHelper.IsValidIdentifier(structureName))
                {
                    var import = FunctionDefinition.Imports[e.RowIndex];
                    structureName = DesignHelper.ConvertNameToValidIdentifier(structureName);
                    import.StructureName = structureName;
                    ImportsGrid[e.ColumnIndex, e.RowIndex].Value = structureName;
                }
            }
        }

        /// <summary>
        /// A checkbox edit is normally committed only when the cell loses focus. Committing on the
        /// dirty state makes CellValueChanged fire on the click itself, so the Return exclusivity
        /// applies at once.
        /// </summary>
        private void OnImportsGridCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (ImportsGrid.IsCurrentCellDirty)
            {
                ImportsGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Column 6 is the Edit link in the exports grid too (columns: Pass, Type, Name, Variable,
        /// Value, Structure Name, Edit).
        /// </summary>
        private void OnExportsGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 6 && e.RowIndex >= 0)
            {
                var exportDefinition = FunctionDefinition.Exports[e.RowIndex];
                // As with imports, only STRUCTURE and ITAB exports have fields to edit.
                if (exportDefinition.DataType != "STRUCTURE" && exportDefinition.DataType != "ITAB")
                {
                    MessageBox.Show(@"The current data type is not of type STRUCTURE or ITAB.", @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                var dialog = new StructureFieldDialog();
                dialog.ObjectName = exportDefinition.Name;
                dialog.StructureFields = exportDefinition.StructureFields;
                if (dialog.ShowDialog() == DialogResult.OK) exportDefinition.StructureFields = dialog.StructureFields;
            }
        }

        /// <summary>
        /// Normalises the Variable (column 3) and Structure Name (column 5) cells. The Value column
        /// (4) is taken as typed.
        /// </summary>
        private void OnExportsGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex == 3)
            {
                var variable = (ExportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(variable)) return;
                if (!DesignHelper.IsValidIdentifier(variable))
                {
                    // The export at the same index as the row is updated so the model matches the
                    // corrected cell.
                    var export = FunctionDefinition.Exports[e.RowIndex];
                    variable = DesignHelper.ConvertNameToValidIdentifier(variable);
                    export.Variable = variable;
                    ExportsGrid[e.ColumnIndex, e.RowIndex].Value = variable;
                }
            }
            else if (e.ColumnIndex == 5)
            {
                var structureName = (ExportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(structureName)) return;
                if (!DesignHelper.IsValidIdentifier(structureName))
                {
                    var export = FunctionDefinition.Exports[e.RowIndex];
                    structureName = DesignHelper.ConvertNameToValidIdentifier(structureName);
                    export.StructureName = structureName;
                    ExportsGrid[e.ColumnIndex, e.RowIndex].Value = structureName;
                }
            }
        }

        /// <summary>
        /// In the changing grid the Edit link is column 5, because this grid has only six columns
        /// (Pass, Type, Name, Variable, Structure Name, Edit).
        /// </summary>
        private void OnChangingGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 5 && e.RowIndex >= 0)
            {
                var changingDefinition = FunctionDefinition.Changings[e.RowIndex];
                // Changing parameters follow the same STRUCTURE or ITAB rule before the field
                // dialog opens.
                if (changingDefinition.DataType != "STRUCTURE" && changingDefinition.DataType != "ITAB")
                {
                    MessageBox.Show(@"The current data type is not of type STRUCTURE or ITAB.", @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                var dialog = new StructureFieldDialog();
                dialog.ObjectName = changingDefinition.Name;
                dialog.StructureFields = changingDefinition.StructureFields;
                if (dialog.ShowDialog() == DialogResult.OK) changingDefinition.StructureFields = dialog.StructureFields;
            }
        }

        /// <summary>
        /// Normalises the Variable (column 3) and Structure Name (column 4) cells of a changing
        /// parameter.
        /// </summary>
        private void OnChangingGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex == 3)
            {
                var variable = (ChangingGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(variable)) return;
                if (!DesignHelper.IsValidIdentifier(variable))
                {
                    var changing = FunctionDefinition.Changings[e.RowIndex];
                    variable = DesignHelper.ConvertNameToValidIdentifier(variable);
                    changing.Variable = variable;
                    ChangingGrid[e.ColumnIndex, e.RowIndex].Value = variable;
                }
            }
            else if (e.ColumnIndex == 4)
            {
                var structureName = (ChangingGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(structureName)) return;
                if (!DesignHelper.IsValidIdentifier(structureName))
                {
                    var changing = FunctionDefinition.Changings[e.RowIndex];
                    structureName = DesignHelper.ConvertNameToValidIdentifier(structureName);
                    changing.StructureName = structureName;
                    ChangingGrid[e.ColumnIndex, e.RowIndex].Value = structureName;
                }
            }
        }

        /// <summary>
        /// For tables the Edit link (column 6) opens the field dialog without any data type check.
        /// No ObjectName is passed to it.
        /// </summary>
        private void OnTablesGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 6 && e.RowIndex >= 0)
            {
                var structureDialog = new StructureFieldDialog();
                structureDialog.StructureFields = FunctionDefinition.Tables[e.RowIndex].StructureFields;
                if (structureDialog.ShowDialog() == DialogResult.OK) FunctionDefinition.Tables[e.RowIndex].StructureFields = structureDialog.StructureFields;
            }
        }

        /// <summary>
        /// Mirrors the imports handler. Column 0 is Return and shares the single return slot with
        /// imports. Columns 3, 4 and 5 (Variable, Table Name, Structure Name) are normalised.
        /// </summary>
        private void OnTablesGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex == 0)
            {
                // Only a newly ticked Return box unticks the others; the cascaded false values end
                // the chain.
                if (Convert.ToBoolean(TablesGrid[0, e.RowIndex].Value))
                {
                    // Set returned to false in all others
                    var index = 0;
                    for (; index < TablesGrid.Rows.Count; index++)
                    {
                        if (index != e.RowIndex && Convert.ToBoolean(TablesGrid[0, index].Value)) TablesGrid[0, index].Value = false;
                    }

                    // Set returned to false in imports
                    index = 0;
                    // Clears import Returns, so a table and an import can never both stay marked
                    // as the return value.
                    for (; index < ImportsGrid.Rows.Count; index++)
                    {
                        if (Convert.ToBoolean(ImportsGrid[0, index].Value)) ImportsGrid[0, index].Value = false;
                    }
                }
            }
            else if (e.ColumnIndex == 3)
            {
                // Empty variable text is kept; any other text is replaced by its valid identifier
                // form in both the cell and the table definition.
                var variable = (TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(variable)) return;
                if (!DesignHelper.IsValidIdentifier(variable))
                {
                    var itab = FunctionDefinition.Tables[e.RowIndex];
                    variable = DesignHelper.ConvertNameToValidIdentifier(variable);
                    itab.Variable = variable;
                    TablesGrid[e.ColumnIndex, e.RowIndex].Value = variable;
                }
            }
            else if (e.ColumnIndex == 4)
            {
                // The table name is normalised the same way; ValidateInput later derives Name +
                // "Table" when it is left empty.
                var tableName = (TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(tableName)) return;
                if (!DesignHelper.IsValidIdentifier(tableName))
                {
                    var itab = FunctionDefinition.Tables[e.RowIndex];
                    tableName = DesignHelper.ConvertNameToValidIdentifier(tableName);
                    itab.TableName = tableName;
                    TablesGrid[e.ColumnIndex, e.RowIndex].Value = tableName;
                }
            }
            else if (e.ColumnIndex == 5)
            {
                var structureName = (TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(structureName)) return;
                if (!DesignHelper.IsValidIdentifier(structureName))
                {
                    var itab = FunctionDefinition.Tables[e.RowIndex];
                    structureName = DesignHelper.ConvertNameToValidIdentifier(structureName);
                    itab.StructureName = structureName;
                    TablesGrid[e.ColumnIndex, e.RowIndex].Value = structureName;
                }
            }
        }

        /// <summary>
        /// Commits checkbox edits as soon as they dirty the cell, so the Return exclusivity above
        /// runs on the click itself.
        /// </summary>
        private void OnTablesGridCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (TablesGrid.IsCurrentCellDirty)
            {
                TablesGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Runs a fixed series of checks and stops at the first failure, showing a message, often
        /// switching to the tab that holds the fault, and returning false. Order: method name is a
        /// valid, non-reserved identifier; method name is unique among existing objects; at most
        /// one Return; field names unique within each structure; variable, structure and table
        /// names unique across parameters; then per-parameter naming and clash rules.
        /// </summary>
        private bool ValidateInput()
        {
            // Both are captured by the Exists lambdas below. name ends up holding the parameter
            // that made Exists return true. type, set by ref or directly, chooses which message is
            // shown.
            var name = string.Empty;
            var type = string.Empty;

            // Validate MethodName
            if (!DesignHelper.IsValidIdentifier(FunctionDefinition.MethodName) || DesignHelper.IsReservedName(FunctionDefinition.MethodName))
            {
                MessageBox.Show(@"Method name is not a valid identifier.", @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                MethodName.Focus();
                return false;
            }

            // Definitions decides whether another object already uses this name; if one does, the
            // generated method would clash.
            if (Definitions.ExistsObjectWithIdenticalName(FunctionDefinition.MethodName))
            {
                MessageBox.Show(@"Method name is not an unique name within the context of the ECS file.", @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                MethodName.Focus();
                return false;
            }

            // Validate returning tables
            if (FunctionDefinition.Tables.Count(e => Convert.ToBoolean(e.Returned)) + FunctionDefinition.Imports.Count(e => Convert.ToBoolean(e.Returned)) > 1)
            {
                MessageBox.Show(@"Just one return value is allowed to be selected.", @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Check structure fields for unique names
            try
            {
                FunctionDefinition.Exports.ForEach(delegate(ExportDefinition e)
                {
                    // Only exports marked Pass are checked, because unpassed parameters generate
                    // no code.
                    if (Convert.ToBoolean(e.Passed))
                    {
                        if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                        {
                            if (e.StructureFields != null)
                            {
                                if (!DesignHelper.ValidateForUniqueNameInFields(e.StructureFields))
                                {
                                    // The Exports tab is brought to the front before throwing, so
                                    // the user sees the grid the message refers to.
                                    TabControl.SelectedTab = ExportsTab;
                                    throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
                                }
                            }
                        }
                    }
                });

                // Imports count if they are either returned or passed.
                FunctionDefinition.Imports.ForEach(delegate(ImportDefinition e)
                {
                    if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
                    {
                        if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                        {
                            if (e.StructureFields != null)
                            {
                                if (!DesignHelper.ValidateForUniqueNameInFields(e.StructureFields))
                                {
                                    TabControl.SelectedTab = ImportsTab;
                                    throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
                                }
                            }
                        }
                    }
                });

                // For changings only STRUCTURE is checked here, not ITAB.
                FunctionDefinition.Changings.ForEach(delegate(ChangingDefinition e)
                {
                    if (Convert.ToBoolean(e.Passed))
                    {
                        if (e.DataType == "STRUCTURE")
                        {
                            if (e.StructureFields != null)
                            {
                                if (!DesignHelper.ValidateForUniqueNameInFields(e.StructureFields))
                                {
                                    TabControl.SelectedTab = ChangingTab;
                                    throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
                                }
                            }
                        }
                    }
                });

                // Table parameters always have fields, so no data type filter applies; returned or
                // passed tables are checked when they have fields.
                FunctionDefinition.Tables.ForEach(delegate(FTableDefinition e)
                {
                    if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
                    {
                        if (e.StructureFields != null)
                        {
                            if (!DesignHelper.ValidateForUniqueNameInFields(e.StructureFields))
                            {
                                TabControl.SelectedTab = TablesTab;
                                throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // ex.Message already reads "Name 'X' is not unique", so the shown text contains
                // that sentence in place of the parameter name.
                MessageBox.Show(string.Format("Structure fields for parameter {0} are not unique or using reserved names.\n\nPlease provide an unique value as property names.", ex.Message), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // These lists are shared by all four loops. A variable name used by an export and
            // again by an import is therefore caught as a duplicate, and structure names share one
            // pool with nested structure field names.
            var structureNames = new List<string>();
            var variableNames = new List<string>();
            var tableNames = new List<string>();

            try
            {
                FunctionDefinition.Exports.ForEach(delegate(ExportDefinition e)
                {
                    if (Convert.ToBoolean(e.Passed))
                    {
                        // Each used parameter adds its variable and structure name to the shared
                        // lists. Any exception thrown here ends the whole check and goes to the
                        // catch below.
                        DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
                        DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);
                        if (e.DataType == "STRUCTURE" || e.DataType == "ITAB") DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
                    }
                });

                FunctionDefinition.Imports.ForEach(delegate(ImportDefinition e)
                {
                    if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
                    {
                        DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
                        DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);
                        // For STRUCTURE and ITAB imports the nested field structures are added to
                        // the same structure-name pool.
                        if (e.DataType == "STRUCTURE" || e.DataType == "ITAB") DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
                    }
                });

                FunctionDefinition.Changings.ForEach(delegate(ChangingDefinition e)
                {
                    if (Convert.ToBoolean(e.Passed))
                    {
                        DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
                        DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);
                        // Changings add nested structures only for STRUCTURE, which matches the
                        // field check above.
                        if (e.DataType == "STRUCTURE") DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
                    }
                });

                FunctionDefinition.Tables.ForEach(delegate(FTableDefinition e)
                {
                    if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
                    {
                        DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
                        // Tables also register their table names, in a list of their own, so a
                        // table name is compared only with other table names.
                        DesignHelper.ValidateForUniqueNameInObject(tableNames, e.TableName);
                        DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);
                    }
                });
            }
            catch (Exception ex)
            {
                // Any exception from the uniqueness helpers ends up here, and its message is shown
                // as the duplicated name.
                MessageBox.Show(string.Format("Name {0} is more than once defined.\n\nPlease provide an unique value as variable, structure and table names.", ex.Message), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Exists stops at the first export that breaks a naming rule; the else-if chain means
            // only the first failing category is reported. If Name is not itself a valid
            // identifier, Variable and StructureName must both be given and valid, since nothing
            // usable can be generated from Name.
            if (FunctionDefinition.Exports.Exists(delegate(ExportDefinition e)
            {
                name = e.Name;
                if (Convert.ToBoolean(e.Passed))
                {
                    if (!DesignHelper.IsValidIdentifier(e.Name))
                    {
                        if (string.IsNullOrEmpty(e.Variable) || !DesignHelper.IsValidIdentifier(e.Variable)) return true;
                        if (string.IsNullOrEmpty(e.StructureName) || !DesignHelper.IsValidIdentifier(e.StructureName)) return true;
                    }

                    // An empty Variable means Name would be used directly, so a reserved Name is
                    // rejected in that case only.
                    if (string.IsNullOrEmpty(e.Variable) && DesignHelper.IsReservedName(e.Name)) return true;
                    if (DesignHelper.IsReservedName(e.Variable) || DesignHelper.IsReservedName(e.StructureName)) return true;
                    // Unless classes are reused, STRUCTURE and ITAB exports are checked for
                    // clashes with existing structures, recursively through their fields; the
                    // helper can set type to STRUCTUREALREADYINUSE.
                    if (!ReuseClasses && (e.DataType == "STRUCTURE" || e.DataType == "ITAB"))
                    {
                        if (DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, Definitions, ref type)) return true;
                    }
                }
                return false;
            }))
            {
                TabControl.SelectedTab = ExportsTab;
                // type picks between the "already in use" message and the general
                // invalid-or-reserved-name message.
                if (type == "STRUCTUREALREADYINUSE")
                    MessageBox.Show(string.Format("Structure name for selected export parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as structure name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show(string.Format("Selected export parameter {0} will generate invalid or reserved names as variable or structure name in context code.\n\nPlease provide unique values as variable and structure name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (FunctionDefinition.Imports.Exists(delegate(ImportDefinition e)
            {
                name = e.Name;
                if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
                {
                    if (!DesignHelper.IsValidIdentifier(e.Name))
                    {
                        if (string.IsNullOrEmpty(e.Variable) || !DesignHelper.IsValidIdentifier(e.Variable)) return true;
                        if (string.IsNullOrEmpty(e.StructureName) || !DesignHelper.IsValidIdentifier(e.StructureName)) return true;
                    }

                    if (string.IsNullOrEmpty(e.Variable) && DesignHelper.IsReservedName(e.Name)) return true;
                    if (DesignHelper.IsReservedName(e.Variable) || DesignHelper.IsReservedName(e.StructureName)) return true;
                    if (!ReuseClasses && (e.DataType == "STRUCTURE" || e.DataType == "ITAB"))
                    {
                        if (DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, Definitions, ref type)) return true;
                    }
                }
                return false;
            }))
            {
                TabControl.SelectedTab = ImportsTab;
                if (type == "STRUCTUREALREADYINUSE")
                    MessageBox.Show(string.Format("Structure name for selected import parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as structure name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show(string.Format("Selected import parameter {0} will generate invalid or reserved names as variable or structure name in context code.\n\nPlease provide unique values as variable and structure name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (FunctionDefinition.Changings.Exists(delegate(ChangingDefinition e)
            {
                name = e.Name;
                if (Convert.ToBoolean(e.Passed))
                {
                    if (!DesignHelper.IsValidIdentifier(e.Name))
                    {
                        if (string.IsNullOrEmpty(e.Variable) || !DesignHelper.IsValidIdentifier(e.Variable)) return true;
                        if (string.IsNullOrEmpty(e.StructureName) || !DesignHelper.IsValidIdentifier(e.StructureName)) return true;
                    }

                    if (string.IsNullOrEmpty(e.Variable) && DesignHelper.IsReservedName(e.Name)) return true;
                    if (DesignHelper.IsReservedName(e.Variable) || DesignHelper.IsReservedName(e.StructureName)) return true;
                    if (!DesignHelper.ValidateForValidStructureFields(e.StructureFields)) return true;
                    if (!ReuseClasses && e.DataType == "STRUCTURE")
                    {
                        if (DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, Definitions, ref type)) return true;
                    }
                }
                return false;
            }))
            {
                TabControl.SelectedTab = ChangingTab;
                if (type == "STRUCTUREALREADYINUSE")
                    MessageBox.Show(string.Format("Structure name for selected changing parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as structure name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show(string.Format("Selected changing parameter {0} will generate invalid or reserved names as variable or structure name in context code.\n\nPlease provide unique values as variable and structure name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (FunctionDefinition.Tables.Exists(delegate(FTableDefinition e)
            {
                name = e.Name;
                if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
                {
                    if (!DesignHelper.IsValidIdentifier(e.Name))
                    {
                        if (string.IsNullOrEmpty(e.Variable) || !DesignHelper.IsValidIdentifier(e.Variable)) return true;
                        if (string.IsNullOrEmpty(e.TableName) || !DesignHelper.IsValidIdentifier(e.TableName)) return true;
                        if (string.IsNullOrEmpty(e.StructureName) || !DesignHelper.IsValidIdentifier(e.StructureName)) return true;
                    }

                    // Unlike the other categories, there is no check here for an empty Variable
                    // combined with a reserved Name.
                    if (DesignHelper.IsReservedName(e.Variable) || DesignHelper.IsReservedName(e.TableName) || DesignHelper.IsReservedName(e.StructureName)) return true;
                    if (!DesignHelper.ValidateForValidStructureFields(e.StructureFields)) return true;
                    if (!ReuseClasses)
                    {
                        if (string.IsNullOrEmpty(e.TableName))
                        {
                            if (Definitions.ExistsObjectWithIdenticalName(e.Name + "Table"))
                            {
                                // type is set directly here so that the tables message can say
                                // which of the two generated names clashes.
                                type = "TABLEALREADYINUSE";
                                return true;
                            }
                        }
                        else if (Definitions.ExistsObjectWithIdenticalName(e.TableName))
                        {
                            type = "TABLEALREADYINUSE";
                            return true;
                        }

                        if (string.IsNullOrEmpty(e.StructureName))
                        {
                            if (Definitions.ExistsObjectWithIdenticalName(e.Name + "Structure"))
                            {
                                type = "STRUCTUREALREADYINUSE";
                                return true;
                            }
                        }
                        else if (Definitions.ExistsObjectWithIdenticalName(e.StructureName))
                        {
                            type = "STRUCTUREALREADYINUSE";
                            return true;
                        }
                    }
                }

                return false;
            }))
            {
                TabControl.SelectedTab = TablesTab;
                // Three messages are possible for tables: table name in use, structure name in
                // use, or invalid or reserved names.
                if (type == "TABLEALREADYINUSE")
                    MessageBox.Show(string.Format("Table name for selected table parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as table name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (type == "STRUCTUREALREADYINUSE")
                    MessageBox.Show(string.Format("Structure name for selected table parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as structure name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show(string.Format("Selected table parameter {0} will generate invalid or reserved names as variable, table or structure name in context code.\n\nPlease provide unique values as variable, table and structure name.", name), @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Reached only when every check above passed; OnOkClick then serialises the
            // definition.
            return true;
        }

        /// <summary>
        /// Reads the chosen function's interface through Connection and builds a new definition
        /// from it, choosing default names that avoid clashes and reserved words. Then it fills the
        /// header fields and all four grids, and only at the end makes the result the current
        /// FunctionDefinition. Any failure shows an error and closes the dialog.
        /// </summary>
        private void CreateFunctionDefinition(string functionName, string description)
        {
            var numberOfFunctionsWithIdenticalName = Definitions.GetNumberOfWithIdenticalFunctionName(functionName);
            // A repeated function gets a numeric suffix. Example: if two functions named F already
            // exist, the count is 2 and the method name becomes F_3, which is then made into a
            // valid identifier. The first use of F gets no suffix.
            var methodName = DesignHelper.ConvertNameToValidIdentifier(functionName + (numberOfFunctionsWithIdenticalName > 0 ? "_" + (numberOfFunctionsWithIdenticalName + 1) : string.Empty));

            var definition = new FunctionDefinition();
            definition.Name = functionName;
            definition.MethodName = methodName;
            definition.AccessModifier = "Public";
            definition.Description = description;

            RFCFunction function = null;

            try
            {
                // The connection is opened only when a ping fails, so an already working
                // connection is reused.
                if (!Connection.Ping()) Connection.Open();
                function = Connection.CreateFunction(functionName);
                // The whole function interface is also kept as serialised XML on the definition,
                // next to the per-parameter lists built below.
                definition.ERPFunctionXml = DataContractSerializerHelper.SerializeNamespaceOptimized(function.ToERPFunction(), null, int.MaxValue, false, false, false);

                // Counts structure names already handed out while building this one function. It
                // is shared with the recursive field builder, so nested structures inside
                // different parameters can be numbered apart.
                var objects = new Dictionary<string, int>();

                foreach (var rfcParameter in function.Imports)
                {
                    // Every import starts with Returned and Passed as the string "False" and empty
                    // Variable and StructureName; names are filled in below only when the raw name
                    // is invalid, reserved or already taken.
                    var import = new ImportDefinition(rfcParameter.Name, DesignHelper.GetTypeNameFromRFCTYPE(rfcParameter.Type), false.ToString(), false.ToString(), string.Empty, string.Empty, string.Empty);
                    definition.Imports.Add(import);
                    var baseName = import.Name;

                    var numberOfStructuresWithIdenticalName = 0;

                    // A raw name that is not a valid identifier gets a converted base name, with
                    // Variable and StructureName set from it explicitly.
                    if (!DesignHelper.IsValidIdentifier(baseName))
                    {
                        baseName = DesignHelper.ConvertNameToValidIdentifier(baseName);
                        import.Variable = baseName;
                        import.StructureName = baseName + "Structure";
                    }

                    // Structure imports are numbered by counting same-named structures in
                    // Definitions and in this function. Example: name ADDRESS with one existing
                    // structure and none here gives 1, incremented to 2: Variable ADDRESS2,
                    // StructureName ADDRESSStructure2. A reserved name with a count of 0 gets
                    // suffix 1.
                    if (rfcParameter.IsStructure())
                    {
                        numberOfStructuresWithIdenticalName = Definitions.GetNumberOfStructuresWithIdenticalName(import.Name);
                        numberOfStructuresWithIdenticalName += DesignHelper.GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(import.Name, objects);

                        if (numberOfStructuresWithIdenticalName > 0 || DesignHelper.IsReservedName(import.Name))
                        {
                            numberOfStructuresWithIdenticalName++;
                            import.Variable = baseName + numberOfStructuresWithIdenticalName;
                            import.StructureName = baseName + "Structure" + numberOfStructuresWithIdenticalName;
                        }

                        // The structure's fixed length and ABAP structure name are copied, then
                        // its columns become field definitions, recursing into nested structures.
                        var structure = rfcParameter.ToStructure().Columns;
                        import.FixedLength = structure.FixedLength.ToString();
                        import.ABAPStructureName = structure.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(structure, import.StructureFields, Definitions, objects);
                    }
                    else if (rfcParameter.IsTable())
                    {
                        // Table-typed imports are numbered only against Definitions; the
                        // per-function counter in objects is not consulted here.
                        numberOfStructuresWithIdenticalName = Definitions.GetNumberOfStructuresWithIdenticalName(import.Name);

                        if (numberOfStructuresWithIdenticalName > 0 || DesignHelper.IsReservedName(import.Name))
                        {
                            numberOfStructuresWithIdenticalName++;
                            import.Variable = baseName + numberOfStructuresWithIdenticalName;
                            import.StructureName = baseName + "Structure" + numberOfStructuresWithIdenticalName;
                        }

                        var table = rfcParameter.ToTable().Columns;
                        import.FixedLength = table.FixedLength.ToString();
                        import.ABAPStructureName = table.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(table, import.StructureFields, Definitions, objects);
                    }
                    else
                    {
                        // A scalar import needs no structure; only a reserved name is changed, by
                        // appending 1 to the variable.
                        if (DesignHelper.IsReservedName(import.Name)) import.Variable = baseName + "1";
                    }
                }

                foreach (var rfcParameter in function.Exports)
                {
                    // Exports start with Passed as "False" and every name field empty, and are
                    // named by the same rules as imports.
                    var export = new ExportDefinition(rfcParameter.Name, DesignHelper.GetTypeNameFromRFCTYPE(rfcParameter.Type), false.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
                    definition.Exports.Add(export);
                    var baseName = export.Name;

                    if (!DesignHelper.IsValidIdentifier(baseName))
                    {
                        baseName = DesignHelper.ConvertNameToValidIdentifier(baseName);
                        export.Variable = baseName;
                        export.StructureName = baseName + "Structure";
                    }

                    if (rfcParameter.IsStructure())
                    {
                        // Structure exports are numbered only against structures already in
                        // Definitions, plus one when a clash or reserved name occurs.
                        var numberOfStructuresWithIdenticalName = Definitions.GetNumberOfStructuresWithIdenticalName(export.Name);
                        
                        if (numberOfStructuresWithIdenticalName > 0 || DesignHelper.IsReservedName(export.Name))
                        {
                            numberOfStructuresWithIdenticalName++;
                            export.Variable = baseName + numberOfStructuresWithIdenticalName;
                            export.StructureName = baseName + "Structure" + numberOfStructuresWithIdenticalName;
                        }

                        // The nested field builder still receives the shared objects counter, so
                        // fields inside this export take part in per-function numbering.
                        var structure = rfcParameter.ToStructure().Columns;
                        export.FixedLength = structure.FixedLength.ToString();
                        export.ABAPStructureName = structure.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(structure, export.StructureFields, Definitions, objects);
                    }
                    else if (rfcParameter.IsTable())
                    {
                        var numberOfStructuresWithIdenticalName = Definitions.GetNumberOfStructuresWithIdenticalName(export.Name);

                        if (numberOfStructuresWithIdenticalName > 0 || DesignHelper.IsReservedName(export.Name))
                        {
                            numberOfStructuresWithIdenticalName++;
                            export.Variable = baseName + numberOfStructuresWithIdenticalName;
                            export.StructureName = baseName + "Structure" + numberOfStructuresWithIdenticalName;
                        }

                        var table = rfcParameter.ToTable().Columns;
                        export.FixedLength = table.FixedLength.ToString();
                        export.ABAPStructureName = table.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(table, export.StructureFields, Definitions, objects);
                    }
                    else
                    {
                        // A reserved scalar export name gets 1 appended to its variable.
                        if (DesignHelper.IsReservedName(export.Name)) export.Variable = baseName + "1";
                    }
                }

                foreach (var rfcParameter in function.Changings)
                {
                    // Changing parameters are built the same way as exports, with Passed set to
                    // "False".
                    var change = new ChangingDefinition(rfcParameter.Name, DesignHelper.GetTypeNameFromRFCTYPE(rfcParameter.Type), false.ToString(), string.Empty, string.Empty);
                    definition.Changings.Add(change);
                    var baseName = change.Name;

                    if (!DesignHelper.IsValidIdentifier(baseName))
                    {
                        baseName = DesignHelper.ConvertNameToValidIdentifier(baseName);
                        change.Variable = baseName;
                        change.StructureName = baseName + "Structure";
                    }

                    if (rfcParameter.IsStructure())
                    {
                        // The same numbering rule as for exports: the count of existing same-named
                        // structures, plus one if that count is non-zero or the name is reserved.
                        var numberOfStructuresWithIdenticalName = Definitions.GetNumberOfStructuresWithIdenticalName(change.Name);
                        
                        if (numberOfStructuresWithIdenticalName > 0 || DesignHelper.IsReservedName(change.Name))
                        {
                            numberOfStructuresWithIdenticalName++;
                            change.Variable = baseName + numberOfStructuresWithIdenticalName;
                            change.StructureName = baseName + "Structure" + numberOfStructuresWithIdenticalName;
                        }

                        var structure = rfcParameter.ToStructure().Columns;
                        change.FixedLength = structure.FixedLength.ToString();
                        change.ABAPStructureName = structure.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(structure, change.StructureFields, Definitions, objects);
                    }
                    else if (rfcParameter.IsTable())
                    {
                        var numberOfStructuresWithIdenticalName = Definitions.GetNumberOfStructuresWithIdenticalName(change.Name);

                        if (numberOfStructuresWithIdenticalName > 0 || DesignHelper.IsReservedName(change.Name))
                        {
                            numberOfStructuresWithIdenticalName++;
                            change.Variable = baseName + numberOfStructuresWithIdenticalName;
                            change.StructureName = baseName + "Structure" + numberOfStructuresWithIdenticalName;
                        }

                        var table = rfcParameter.ToTable().Columns;
                        change.FixedLength = table.FixedLength.ToString();
                        change.ABAPStructureName = table.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(table, change.StructureFields, Definitions, objects);
                    }
                    else
                    {
                        if (DesignHelper.IsReservedName(change.Name)) change.Variable = change.Name + "1";
                    }
                }

                // Table parameters have no data type; each gets Returned and Passed as "False" and
                // empty names unless numbering is needed.
                foreach (var rfcTable in function.Tables)
                {
                    var table = new FTableDefinition(rfcTable.Name, false.ToString(), false.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
                    definition.Tables.Add(table);

                    var numberOfStructuresWithIdenticalName = Definitions.GetNumberOfStructuresWithIdenticalName(table.Name);
                    // All three generated names take the same number. Example: Name ITEMS with one
                    // existing structure gives 2: Variable ITEMS2, TableName ITEMSTable2,
                    // StructureName ITEMSStructure2.
                    if (numberOfStructuresWithIdenticalName > 0 || DesignHelper.IsReservedName(table.Name))
                    {
                        numberOfStructuresWithIdenticalName++;
                        table.Variable = table.Name + numberOfStructuresWithIdenticalName;
                        table.TableName = table.Name + "Table" + numberOfStructuresWithIdenticalName;
                        table.StructureName = table.Name + "Structure" + numberOfStructuresWithIdenticalName;
                    }

                    var itab = rfcTable.Columns;
                    table.FixedLength = itab.FixedLength.ToString();
                    table.ABAPStructureName = itab.ABAPStructureName;
                    // Each column of the table row becomes a field definition, with type name, raw
                    // type, length, decimals and offset stored as strings, and Passed set to
                    // "False". CheckFieldNaming then adjusts the field's naming.
                    foreach (var rfcColumn in itab)
                    {
                        var field = new StructureFieldDefinition(rfcColumn.Name, false.ToString(), string.Empty, DesignHelper.GetTypeNameFromRFCTYPE(rfcColumn.Type), rfcColumn.Type.ToString(), rfcColumn.Length.ToString(), rfcColumn.Decimals.ToString(), rfcColumn.Offset.ToString());
                        table.StructureFields.Add(field);
                        DesignHelper.CheckFieldNaming(field);
                    }
                }

                // The connection is closed only after every parameter has been read successfully.
                Connection.Close();

                Function.Text = definition.Name;
                MethodName.Text = definition.MethodName;
                AccessModifier.Text = definition.AccessModifier;

                // The grids are filled from the new lists before FunctionDefinition is replaced.
                UpdateImportsGrid(definition.Imports);
                UpdateExportsGrid(definition.Exports);
                UpdateChangingGrid(definition.Changings);
                UpdateTablesGrid(definition.Tables);

                MethodName.SelectionStart = 0;
                MethodName.Focus();
                // The new definition becomes current only at the end, so a failure partway leaves
                // the previous FunctionDefinition in place.
                FunctionDefinition = definition;
            }
            catch
            {
                // Any failure during connect, read or build ends up here, including failures
                // unrelated to tables, and the dialog is closed.
                MessageBox.Show(@"The application could not read structure of the table.", @"ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        /// <summary>
        /// Rebuilds the imports grid from the list, so that row i shows Imports[i]. Setting cell
        /// values raises the CellValueChanged handler, so a stored Return of true also clears the
        /// other Return boxes.
        /// </summary>
        private void UpdateImportsGrid(List<ImportDefinition> imports)
        {
            ImportsGrid.SuspendLayout();
            ImportsGrid.Rows.Clear();
            foreach (var import in imports)
            {
                var indexer = ImportsGrid.Rows.Add();
                // Returned and Passed are stored as strings, and Convert.ToBoolean turns them into
                // checkbox values.
                ImportsGrid[0, indexer].Value = Convert.ToBoolean(import.Returned);
                ImportsGrid[1, indexer].Value = Convert.ToBoolean(import.Passed);
                ImportsGrid[2, indexer].Value = import.DataType;
                ImportsGrid[3, indexer].Value = import.Name;
                ImportsGrid[4, indexer].Value = import.Variable;
                ImportsGrid[5, indexer].Value = import.StructureName;
            }
            ImportsGrid.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds the exports grid in list order; column 4 shows the export's Value, which has no
        /// counterpart in the other grids.
        /// </summary>
        private void UpdateExportsGrid(List<ExportDefinition> exports)
        {
            ExportsGrid.SuspendLayout();
            ExportsGrid.Rows.Clear();
            foreach (var export in exports)
            {
                var indexer = ExportsGrid.Rows.Add();
                ExportsGrid[0, indexer].Value = Convert.ToBoolean(export.Passed);
                ExportsGrid[1, indexer].Value = export.DataType;
                ExportsGrid[2, indexer].Value = export.Name;
                ExportsGrid[3, indexer].Value = export.Variable;
                ExportsGrid[4, indexer].Value = export.Value;
                ExportsGrid[5, indexer].Value = export.StructureName;
            }
            ExportsGrid.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds the changing grid in list order with five data columns, matching the column
        /// indexes used by its handlers.
        /// </summary>
        private void UpdateChangingGrid(List<ChangingDefinition> changings)
        {
            ChangingGrid.SuspendLayout();
            ChangingGrid.Rows.Clear();
            foreach (var changing in changings)
            {
                var indexer = ChangingGrid.Rows.Add();
                ChangingGrid[0, indexer].Value = Convert.ToBoolean(changing.Passed);
                ChangingGrid[1, indexer].Value = changing.DataType;
                ChangingGrid[2, indexer].Value = changing.Name;
                ChangingGrid[3, indexer].Value = changing.Variable;
                ChangingGrid[4, indexer].Value = changing.StructureName;
            }
            ChangingGrid.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds the tables grid in list order; Return values set here also run the exclusivity
        /// logic in the tables handler.
        /// </summary>
        private void UpdateTablesGrid(List<FTableDefinition> tables)
        {
            TablesGrid.SuspendLayout();
            TablesGrid.Rows.Clear();
            foreach (var table in tables)
            {
                var indexer = TablesGrid.Rows.Add();
                TablesGrid[0, indexer].Value = Convert.ToBoolean(table.Returned);
                TablesGrid[1, indexer].Value = Convert.ToBoolean(table.Passed);
                TablesGrid[2, indexer].Value = table.Name;
                TablesGrid[3, indexer].Value = table.Variable;
                TablesGrid[4, indexer].Value = table.TableName;
                TablesGrid[5, indexer].Value = table.StructureName;
            }
            TablesGrid.ResumeLayout();
        }

        /// <summary>
        /// Copies user edits from the header controls and grids back into FunctionDefinition before
        /// validation. It relies on row i of each grid matching element i of its list. Read-only
        /// columns such as Type and Name are not copied back.
        /// </summary>
        private void UpdateFunctionDefinition()
        {
            FunctionDefinition.Name = Function.Text;
            // The method name is normalised and written to both the model and the text box;
            // setting Text raises OnBasicDataTextChanged, which finds it already valid.
            FunctionDefinition.MethodName = MethodName.Text = DesignHelper.ConvertNameToValidIdentifier(MethodName.Text);
            FunctionDefinition.AccessModifier = AccessModifier.Text;

            var index = 0;
            for (; index < FunctionDefinition.Imports.Count; index++)
            {
                var import = FunctionDefinition.Imports[index];
                // Checkbox values are stored with ToString, which gives "True" or "False",
                // matching how CreateFunctionDefinition initialises these strings.
                var row = ImportsGrid.Rows[index];
                import.Returned = row.Cells[0].Value.ToString();
                import.Passed = row.Cells[1].Value.ToString();
                import.Variable = (row.Cells[4].Value ?? string.Empty).ToString();
                import.StructureName = (row.Cells[5].Value ?? string.Empty).ToString();
            }

            index = 0;
            for (; index < FunctionDefinition.Exports.Count; index++)
            {
                var export = FunctionDefinition.Exports[index];
                var row = ExportsGrid.Rows[index];
                // Null cells in the text columns become empty strings, so later checks such as
                // string.IsNullOrEmpty treat them as unset.
                export.Passed = row.Cells[0].Value.ToString();
                export.Variable = (row.Cells[3].Value ?? string.Empty).ToString();
                export.Value = (row.Cells[4].Value ?? string.Empty).ToString();
                export.StructureName = (row.Cells[5].Value ?? string.Empty).ToString();
            }

            index = 0;
            for (; index < FunctionDefinition.Changings.Count; index++)
            {
                var @change = FunctionDefinition.Changings[index];
                var row = ChangingGrid.Rows[index];
                // Changing rows have no Return column, so only Passed, Variable and StructureName
                // are read back.
                @change.Passed = row.Cells[0].Value.ToString();
                @change.Variable = (row.Cells[3].Value ?? string.Empty).ToString();
                @change.StructureName = (row.Cells[4].Value ?? string.Empty).ToString();
            }

            index = 0;
            for (; index < FunctionDefinition.Tables.Count; index++)
            {
                var table = FunctionDefinition.Tables[index];
                var row = TablesGrid.Rows[index];
                // Table rows read back Returned and Passed, then the three editable names from
                // columns 3 to 5.
                table.Returned = row.Cells[0].Value.ToString();
                table.Passed = row.Cells[1].Value.ToString();
                table.Variable = (row.Cells[3].Value ?? string.Empty).ToString();
                table.TableName = (row.Cells[4].Value ?? string.Empty).ToString();
                table.StructureName = (row.Cells[5].Value ?? string.Empty).ToString();
            }
        }

        /// <summary>
        /// Shows the about box modally; it does not change any state of this dialog.
        /// </summary>
        private void OnAboutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var about = new AboutDialog();
            about.ShowDialog();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when disposing is true; the controls
            // themselves are released by the base Form dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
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
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ImportsGrid.DefaultCellStyle = dataGridViewCellStyle1;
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
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ExportsGrid.DefaultCellStyle = dataGridViewCellStyle2;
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
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ChangingGrid.DefaultCellStyle = dataGridViewCellStyle3;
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
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.TablesGrid.DefaultCellStyle = dataGridViewCellStyle4;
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
    }
}
