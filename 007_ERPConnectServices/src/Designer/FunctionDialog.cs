/*
 * Lets the user pick an RFC function module through SearchDialog, reads its import, export,
 * changing and table parameters over the SAP connection, and shows them in four grids where each
 * parameter is mapped to C# variable, structure and table names. The dialog starts in one of two
 * modes: with an empty InternalXML it searches and builds a new FunctionDefinition, otherwise it
 * rebuilds the stored definition from that XML. Cell handlers keep typed names valid identifiers
 * and allow one Return tick across the Imports and Tables grids. On Ok, grid values are copied
 * back into FunctionDefinition by row index, ValidateInput checks names against each other and
 * against the objects in Definitions, and the result is written back to InternalXML.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Modeling;

#endregion

namespace ERPConnectServices.Designer
{
	internal partial class FunctionDialog : Form
	{
		#region Member Variables
		
		/// <summary>
		/// Modeling store passed with _id to DesignHelper.GetDefinitions when Definitions is first
		/// read.
		/// </summary>
		private Store _store;
		
		/// <summary>
		/// Identifier passed with _store to DesignHelper.GetDefinitions to load the surrounding
		/// definitions.
		/// </summary>
		private Guid _id;
		
		/// <summary>
		/// When false, ValidateInput also rejects structure and table names already used by other
		/// objects in Definitions; when true those lookups are skipped.
		/// </summary>
		private bool _reuseClasses;
		
		/// <summary>
		/// Cache for the Definitions property, filled on first access.
		/// </summary>
		private Definitions _definitions;

        /// <summary>
        /// Connection shared by SearchDialog and CreateFunctionDefinition; the dialog does not
        /// create it.
        /// </summary>
        private ERPConnect.R3Connection _connection;

        /// <summary>
        /// Serialized FunctionDefinition: read on Load to choose between new and edit mode, and
        /// overwritten on Ok.
        /// </summary>
        private string _internalXML;

        /// <summary>
        /// Model edited through the grids; the list index of each parameter equals its row index in
        /// the matching grid.
        /// </summary>
        private FunctionDefinition _functionDefinition;
		#endregion
		#region Constructors

		/// <summary>
		/// Only stores the context; Connection and, for editing, InternalXML must be set through
		/// their properties before the form is shown, because the Load handler reads both.
		/// </summary>
		public FunctionDialog(Store store, Guid id, bool reuseClasses)
		{
			_store = store;
			_id = id;
			_reuseClasses = reuseClasses;
			
			// Builds the controls and wires the event handlers shown in the designer part of this
			// class.
			InitializeComponent();
		}
		#endregion
		#region Properties
		
		public Store Store
		{ 
			get
			{
				return _store;
			}
		}
		
		public Guid Id
		{ 
			get
			{
				return _id;
			}
		}
		
		public bool ReuseClasses
		{ 
			get
			{
				return _reuseClasses;
			}
		}
		
		/// <summary>
		/// Object collection used for uniqueness checks and name numbering in ValidateInput and
		/// CreateFunctionDefinition.
		/// </summary>
		public Definitions Definitions
		{ 
			get
			{
				// The helper is called while the cache is null, so a non-null result is loaded
				// once and reused for later reads.
				if(_definitions == null)
				{
					_definitions = DesignHelper.GetDefinitions(Store, Id);
				}
				
				return _definitions;				
			}
		}
		
        /// <summary>
        /// Needed before the dialog is shown when InternalXML is empty, since Load immediately
        /// opens SearchDialog with it and CreateFunctionDefinition pings, opens and closes it.
        /// </summary>
        public ERPConnect.R3Connection Connection 
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = value;
            }
        }

        /// <summary>
        /// Input and output: an empty value on Load means a new function; after a successful Ok it
        /// holds FunctionDefinition.ToXml().
        /// </summary>
        public string InternalXML 
        { 
            get
            {
                return _internalXML;
            } 
            set
            {
                _internalXML = value;
            } 
        }

        /// <summary>
        /// Replaced wholesale by CreateFunctionDefinition or by the XML parse on Load; grid
        /// handlers index its lists with grid row numbers.
        /// </summary>
        public FunctionDefinition FunctionDefinition 
        { 
            get
            {
                return _functionDefinition;
            } 
            set
            {
                _functionDefinition = value;
            } 
        }
		#endregion
		#region Event Handler

        /// <summary>
        /// Runs before the form is visible, so closing here ends the dialog without ever showing
        /// the grids.
        /// </summary>
        private void OnFunctionDialogLoad(object sender, EventArgs e)
        {
            // An empty InternalXML means no function has been chosen yet, so the user must search
            // for one first.
            if (string.IsNullOrEmpty(InternalXML) == true)
            {
                // Index 0 is "Public" in the designer item list, the same modifier
                // CreateFunctionDefinition writes into the new definition.
                AccessModifier.SelectedIndex = 0;

                SearchDialog dialog = new SearchDialog();
                dialog.Type = SearchDialog.SearchTypes.Function;
                dialog.Connection = this.Connection;
                // Cancelling the search leaves nothing to edit, so the dialog closes; the caller
                // sees the DialogResult left by Close, not OK.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    Close();
                    return;
                }

                // Builds the definition from the SAP metadata and fills the text boxes and grids.
                CreateFunctionDefinition(dialog.ObjectName, dialog.ObjectDescription);
            }
            else
            {
                // Edit mode: the parsed definition is assigned before the grids are filled, so
                // cell handlers raised during filling index a live model.
                this.FunctionDefinition = FunctionDefinition.Create(InternalXML);

                this.Function.Text = this.FunctionDefinition.Name;
                // Stored method names are passed through the converter again so the text box
                // starts with a valid identifier.
                this.MethodName.Text = DesignHelper.ConvertNameToValidIdentifier(this.FunctionDefinition.MethodName);
                this.AccessModifier.Text = this.FunctionDefinition.AccessModifier;

                // Each grid is rebuilt from its list in list order, which keeps row index and list
                // index equal.
                this.UpdateImportsGrid(this.FunctionDefinition.Imports);
                this.UpdateExportsGrid(this.FunctionDefinition.Exports);
                this.UpdateChangingGrid(this.FunctionDefinition.Changings);
                this.UpdateTablesGrid(this.FunctionDefinition.Tables);

                // Puts the caret at the start of the method name and focuses it, since that is the
                // first field a user usually edits.
                this.MethodName.SelectionStart = 0;
                this.MethodName.Focus();
            }
        }

        /// <summary>
        /// Shared TextChanged handler; in the designer it is wired only to MethodName.
        /// </summary>
        private void OnBasicDataTextChanged(object sender, EventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null)
            {
                // Empty text is left alone so the user can clear the box; only a non-empty invalid
                // name is rewritten.
                if ((string.IsNullOrEmpty(textbox.Text) == false) && (DesignHelper.IsValidIdentifier(textbox.Text) == false))
                {
                    // Assigning Text raises TextChanged again; the nested call finds the converted
                    // text and, once it passes IsValidIdentifier, changes nothing more.
                    textbox.Text = DesignHelper.ConvertNameToValidIdentifier(textbox.Text);
                }
            }
        }

        /// <summary>
        /// Lets the user switch to another function while the dialog is open.
        /// </summary>
        private void OnSearchClick(object sender, EventArgs e)
        {
            SearchDialog dialog = new SearchDialog();
            dialog.Type = SearchDialog.SearchTypes.Function;
            dialog.Connection = this.Connection;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Builds a fresh definition and refills every grid, so edits made for the previous
                // function are discarded.
                CreateFunctionDefinition(dialog.ObjectName, dialog.ObjectDescription);
            }
        }

        /// <summary>
        /// The Ok button has no DialogResult of its own in the designer, so this handler decides
        /// whether the dialog ends.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            // Grid and text box values must be copied into the model first, because ValidateInput
            // reads only FunctionDefinition.
            this.UpdateFunctionDefinition();

            if (this.ValidateInput() == false)
            {
                // DialogResult.None keeps the modal dialog open so the user can correct the input
                // that ValidateInput reported.
                this.DialogResult = DialogResult.None;
                return;
            }

            // The caller reads the edited definition back from InternalXML.
            this.InternalXML = this.FunctionDefinition.ToXml();
            this.DialogResult = DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// Column 6 of ImportsGrid is the "Edit" link column; header clicks arrive with RowIndex -1
        /// and are ignored.
        /// </summary>
        private void OnImportsGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.ColumnIndex == 6) && (e.RowIndex >= 0))
            {
                ImportDefinition parameter = this.FunctionDefinition.Imports[e.RowIndex];
                // Only structure and internal-table parameters carry field lists, so the field
                // editor is refused for scalar types.
                if ((parameter.DataType != "STRUCTURE") && (parameter.DataType != "ITAB"))
                {
                    MessageBox.Show("The current data type is not of type STRUCTURE or ITAB.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                StructureFieldDialog dialog = new StructureFieldDialog();
                dialog.ObjectName = parameter.Name;
                // The editor receives the parameter's own field list and its result is stored back
                // only when the user confirms with OK.
                dialog.StructureFields = parameter.StructureFields;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    parameter.StructureFields = dialog.StructureFields;
                }
            }
        }

        /// <summary>
        /// Keeps the Return tick exclusive and normalises Variable and Structure Name cells; column
        /// numbers follow the designer order Return, Pass, Type, Name, Variable, Structure Name,
        /// Edit.
        /// </summary>
        private void OnImportsGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) // header
            {
                return;
            }
            else if (e.ColumnIndex == 0) // Returned
            {
                // Ticking Return clears every other Return tick in both ImportsGrid and
                // TablesGrid, so at most one parameter is returned; unticking needs no work.
                if ((bool)this.ImportsGrid[0, e.RowIndex].Value)
                {
                    for (int rowIndex = 0; rowIndex < this.ImportsGrid.Rows.Count; rowIndex++)
                    {
                        if ((rowIndex != e.RowIndex) && ((bool)this.ImportsGrid[0, rowIndex].Value))
                        {
                            // This assignment raises CellValueChanged again for that row, but the
                            // value is now false, so the nested call returns without looping.
                            this.ImportsGrid[0, rowIndex].Value = false;
                        }
                    }

                    // TablesGrid column 0 is also a Return column, making the exclusive choice
                    // span both grids.
                    for (int rowIndex = 0; rowIndex < this.TablesGrid.Rows.Count; rowIndex++)
                    {
                        if ((bool)this.TablesGrid[0, rowIndex].Value)
                        {
                            this.TablesGrid[0, rowIndex].Value = false;
                        }
                    }
                }
            }
            else if (e.ColumnIndex == 4) // Variable
            {
                string value = (this.ImportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                // An empty cell is kept as-is; UpdateFunctionDefinition later stores it as an
                // empty string.
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    // Only a corrected name is written to the model here; valid names reach the
                    // model in UpdateFunctionDefinition on Ok.
                    ImportDefinition parameter = this.FunctionDefinition.Imports[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    parameter.Variable = value;
                    // Writing the converted value re-raises this event; the nested call sees a
                    // valid identifier and stops.
                    this.ImportsGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
            else if (e.ColumnIndex == 5) // StructureName
            {
                string value = (this.ImportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    ImportDefinition parameter = this.FunctionDefinition.Imports[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    parameter.StructureName = value;
                    this.ImportsGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
        }

        /// <summary>
        /// A checkbox click stays a pending edit until committed; committing on the dirty flag
        /// makes CellValueChanged fire at once, so the Return exclusivity applies immediately.
        /// </summary>
        private void OnImportsGridCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.ImportsGrid.IsCurrentCellDirty == true)
            {
                this.ImportsGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Same "Edit" link handling as the Imports grid; column 6 is also the Edit column in
        /// ExportsGrid.
        /// </summary>
        private void OnExportsGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.ColumnIndex == 6) && (e.RowIndex >= 0))
            {
                ExportDefinition parameter = this.FunctionDefinition.Exports[e.RowIndex];
                if ((parameter.DataType != "STRUCTURE") && (parameter.DataType != "ITAB"))
                {
                    MessageBox.Show("The current data type is not of type STRUCTURE or ITAB.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                StructureFieldDialog dialog = new StructureFieldDialog();
                dialog.ObjectName = parameter.Name;
                dialog.StructureFields = parameter.StructureFields;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    parameter.StructureFields = dialog.StructureFields;
                }
            }
        }

        /// <summary>
        /// ExportsGrid has no Return column: its order is Pass, Type, Name, Variable, Value,
        /// Structure Name, Edit, so Variable is column 3 and Structure Name column 5.
        /// </summary>
        private void OnExportsGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) // header
            {
                return;
            }
            else if (e.ColumnIndex == 3) // Variable
            {
                string value = (this.ExportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    ExportDefinition parameter = this.FunctionDefinition.Exports[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    parameter.Variable = value;
                    this.ExportsGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
            else if (e.ColumnIndex == 5) // StructureName
            {
                // The Value column (4) is not normalised here; it is copied unchanged in
                // UpdateFunctionDefinition.
                string value = (this.ExportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    ExportDefinition parameter = this.FunctionDefinition.Exports[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    parameter.StructureName = value;
                    this.ExportsGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
        }

        /// <summary>
        /// ChangingGrid has one column fewer than the others, so its "Edit" link is column 5.
        /// </summary>
        private void OnChangingGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.ColumnIndex == 5) && (e.RowIndex >= 0))
            {
                ChangingDefinition parameter = this.FunctionDefinition.Changings[e.RowIndex];
                if ((parameter.DataType != "STRUCTURE") && (parameter.DataType != "ITAB"))
                {
                    MessageBox.Show("The current data type is not of type STRUCTURE or ITAB.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                StructureFieldDialog dialog = new StructureFieldDialog();
                dialog.ObjectName = parameter.Name;
                dialog.StructureFields = parameter.StructureFields;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    parameter.StructureFields = dialog.StructureFields;
                }
            }
        }

        /// <summary>
        /// ChangingGrid order is Pass, Type, Name, Variable, Structure Name, Edit, so Variable is
        /// column 3 and Structure Name column 4.
        /// </summary>
        private void OnChangingGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) // header
            {
                return;
            }
            else if (e.ColumnIndex == 3) // Variable
            {
                string value = (this.ChangingGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    ChangingDefinition parameter = this.FunctionDefinition.Changings[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    parameter.Variable = value;
                    this.ChangingGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
            else if (e.ColumnIndex == 4) // StructureName
            {
                string value = (this.ChangingGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    ChangingDefinition parameter = this.FunctionDefinition.Changings[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    parameter.StructureName = value;
                    this.ChangingGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
        }

        /// <summary>
        /// Table parameters always have columns, so no data type check precedes the field editor
        /// here.
        /// </summary>
        private void OnTablesGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.ColumnIndex == 6) && (e.RowIndex >= 0))
            {
                // Unlike the other grids, ObjectName is not assigned before the editor is shown.
                StructureFieldDialog dialog = new StructureFieldDialog();
                dialog.StructureFields = this.FunctionDefinition.Tables[e.RowIndex].StructureFields;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.FunctionDefinition.Tables[e.RowIndex].StructureFields = dialog.StructureFields;
                }
            }
        }

        /// <summary>
        /// TablesGrid order is Return, Pass, Name, Variable, Table Name, Structure Name, Edit;
        /// there is no Type column.
        /// </summary>
        private void OnTablesGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) // header
            {
                return;
            }
            else if (e.ColumnIndex == 0) // Returned
            {
                // Mirror of the Imports handler: a new Return tick here clears all other ticks in
                // TablesGrid and ImportsGrid.
                if ((bool)this.TablesGrid[0, e.RowIndex].Value)
                {
                    for (int rowIndex = 0; rowIndex < this.TablesGrid.Rows.Count; rowIndex++)
                    {
                        if ((rowIndex != e.RowIndex) && ((bool)this.TablesGrid[0, rowIndex].Value))
                        {
                            this.TablesGrid[0, rowIndex].Value = false;
                        }
                    }

                    for (int rowIndex = 0; rowIndex < this.ImportsGrid.Rows.Count; rowIndex++)
                    {
                        if ((bool)this.ImportsGrid[0, rowIndex].Value)
                        {
                            this.ImportsGrid[0, rowIndex].Value = false;
                        }
                    }
                }
            }
            else if (e.ColumnIndex == 3) // Variable
            {
                string value = (this.TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    FTableDefinition table = this.FunctionDefinition.Tables[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    table.Variable = value;
                    this.TablesGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
            else if (e.ColumnIndex == 4) // TableName
            {
                // Table Name gets the same identifier correction as Variable and Structure Name,
                // stored in FTableDefinition.TableName.
                string value = (this.TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    FTableDefinition table = this.FunctionDefinition.Tables[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    table.TableName = value;
                    this.TablesGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
            else if (e.ColumnIndex == 5) // StructureName
            {
                string value = (this.TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value) == true)
                {
                    return;
                }
                else if (DesignHelper.IsValidIdentifier(value) == false)
                {
                    FTableDefinition table = this.FunctionDefinition.Tables[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    table.StructureName = value;
                    this.TablesGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
        }

        /// <summary>
        /// Commits checkbox edits immediately so the Return exclusivity in
        /// OnTablesGridCellValueChanged runs on the click itself.
        /// </summary>
        private void OnTablesGridCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.TablesGrid.IsCurrentCellDirty == true)
            {
                this.TablesGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Checks the model in stages and stops at the first failure, showing one message and often
        /// switching to the offending tab: method name, one return value, field uniqueness per
        /// parameter, name uniqueness across parameters, then per-parameter validity and clashes
        /// with other objects.
        /// </summary>
        private bool ValidateInput()
        {
            // Set by the Exists lambdas below to the name of the parameter being checked; since
            // Exists stops at the first match it ends up naming the failing parameter.
            string name = string.Empty;
            // Filled through ref by ExistsStructureWithIdenticalNameRecursive or set directly in
            // the Tables check, and used to choose the error message text.
            string type = string.Empty;

            // The method name must be both a valid identifier and not a reserved name.
            if ((DesignHelper.IsValidIdentifier(this.FunctionDefinition.MethodName) == false) ||
                (DesignHelper.IsReservedName(this.FunctionDefinition.MethodName) == true))
            {
                MessageBox.Show("Method name is not a valid identifier.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.MethodName.Focus();
                return false;
            }
            else if (this.Definitions.ExistsObjectWithIdenticalName(this.FunctionDefinition.MethodName) == true)
            {
                // Reached when the method name is valid but another object in Definitions already
                // uses it.
                MessageBox.Show("Method name is not an unique name within the context of the ECS file.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.MethodName.Focus();
                return false;
            }
            else if (((this.FunctionDefinition.Tables.Count(e => Convert.ToBoolean(e.Returned)) + this.FunctionDefinition.Imports.Count(e => Convert.ToBoolean(e.Returned))) > 1))
            {
                // Counts Return ticks over the model rather than the grids; for example one ticked
                // table plus one ticked import gives 2, which is rejected.
                MessageBox.Show("Just one return value is allowed to be selected.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Throwing inside the ForEach lambdas is how the loop is left early; the single catch
            // below turns any exception into the error message.
            try
            {
                // Only passed exports are checked, and only structure or internal-table types have
                // field lists to compare.
                this.FunctionDefinition.Exports.ForEach(e =>
                    {
                        if (Convert.ToBoolean(e.Passed) == true)
                        {
                            if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                            {
                                if (e.StructureFields != null && DesignHelper.ValidateForUniqueNameInFields(e.StructureFields) == false )
                                {
                                    this.TabControl.SelectedTab = this.ExportsTab;
                                    throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
                                }
                            }
                        }
                    });

                // Imports count as used when either Return or Pass is ticked.
                this.FunctionDefinition.Imports.ForEach(e =>
                {
                    if ((Convert.ToBoolean(e.Returned) == true) || (Convert.ToBoolean(e.Passed) == true))
                    {
                        if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                        {
                            if (e.StructureFields != null && DesignHelper.ValidateForUniqueNameInFields(e.StructureFields) == false)
                            {
                                this.TabControl.SelectedTab = this.ImportsTab;
                                throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
                            }
                        }
                    }
                });

                // Changing parameters are checked only for STRUCTURE, not ITAB, here and in the
                // later stages.
                this.FunctionDefinition.Changings.ForEach(e =>
                    {
                        if (Convert.ToBoolean(e.Passed) == true)
                        {
                            if (e.DataType == "STRUCTURE")
                            {
                                if (e.StructureFields != null && DesignHelper.ValidateForUniqueNameInFields(e.StructureFields) == false)
                                {
                                    this.TabControl.SelectedTab = this.ChangingTab;
                                    throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
                                }
                            }
                        }
                    });

                // Every used table is checked, with no data type condition, because each table
                // carries a column list.
                this.FunctionDefinition.Tables.ForEach(e =>
                    {
                        if ((Convert.ToBoolean(e.Returned) == true) || (Convert.ToBoolean(e.Passed) == true))
                        {
                            if (e.StructureFields != null && DesignHelper.ValidateForUniqueNameInFields(e.StructureFields) == false)
                            {
                                this.TabControl.SelectedTab = this.TablesTab;
                                throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
                            }
                        }
                    });
            }
            catch (Exception e)
            {
                // The exception message already reads "Name '...' is not unique" and is inserted
                // into this text.
                MessageBox.Show(string.Format("Structure fields for parameter {0} are not unique or using reserved names.\n\nPlease provide an unique value as property names.", e.Message), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // These lists are shared across all four parameter kinds, so a variable or structure
            // name used by an export and by a table is caught as a duplicate.
            List<string> structureNames = new List<string>();
            List<string> variableNames = new List<string>();
            List<string> tableNames = new List<string>();
            try
            {
                this.FunctionDefinition.Exports.ForEach(e =>
                    {
                        if (Convert.ToBoolean(e.Passed) == true)
                        {
                            // Each call checks the name against the list; any exception from these
                            // helpers ends the stage in the catch below.
                            DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
                            DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);

                            if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                            {
                                // Structure names inside nested field lists join the same
                                // structureNames list as the top-level structure names.
                                DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
                            }
                        }
                    });

                this.FunctionDefinition.Imports.ForEach(e =>
                {
                    if ((Convert.ToBoolean(e.Returned) == true) || (Convert.ToBoolean(e.Passed) == true))
                    {
                        DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
                        DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);

                        if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                        {
                            DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
                        }
                    }
                });

                this.FunctionDefinition.Changings.ForEach(e =>
                    {
                        if (Convert.ToBoolean(e.Passed) == true)
                        {
                            DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
                            DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);

                            if (e.DataType == "STRUCTURE")
                            {
                                DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
                            }
                        }
                    });

                this.FunctionDefinition.Tables.ForEach(e =>
                    {
                        if ((Convert.ToBoolean(e.Returned) == true) || (Convert.ToBoolean(e.Passed) == true))
                        {
                            DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
                            // Only tables contribute to tableNames; they share variableNames and
                            // structureNames with the other kinds.
                            DesignHelper.ValidateForUniqueNameInObject(tableNames, e.TableName);
                            DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);
                        }
                    });
            }
            catch (Exception e)
            {
                // Any exception here is reported as a repeated name, using the exception message
                // as the name text.
                MessageBox.Show(String.Format("Name {0} is more than once defined.\n\nPlease provide an unique value as variable, structure and table names.", e.Message), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Exists returns true for the first passed export whose names would produce invalid or
            // clashing code; that parameter's name is left in name.
            if (this.FunctionDefinition.Exports.Exists(e =>
                {
                    name = e.Name;

                    if (Convert.ToBoolean(e.Passed) == true)
                    {
                        // When the SAP name itself is not a valid identifier, the user must supply
                        // a valid Variable and a valid Structure Name, even for scalar types.
                        if (DesignHelper.IsValidIdentifier(e.Name) == false)
                        {
                            if ((string.IsNullOrEmpty(e.Variable) == true) || (DesignHelper.IsValidIdentifier(e.Variable) == false))
                            {
                                return true;
                            }
                            else if ((string.IsNullOrEmpty(e.StructureName) == true) || (DesignHelper.IsValidIdentifier(e.StructureName) == false))
                            {
                                return true;
                            }
                        }

                        // An empty Variable means the SAP name is used, so a reserved SAP name
                        // fails; a reserved explicit Variable or Structure Name fails in the next
                        // branch.
                        if (string.IsNullOrEmpty(e.Variable) == true && DesignHelper.IsReservedName(e.Name) == true)
                        {
                            return true;
                        }
                        else if ((DesignHelper.IsReservedName(e.Variable) == true) || (DesignHelper.IsReservedName(e.StructureName) == true))
                        {
                            return true;
                        }

                        if (this.ReuseClasses == false)
                        {
                            if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                            {
                                // With class reuse off, the helper walks the field tree and
                                // reports, through type, a structure name already taken in
                                // Definitions.
                                if (DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, this.Definitions, ref type) == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    return false;
                }))
            {
                this.TabControl.SelectedTab = this.ExportsTab;

                // Only the structure clash sets type to this value; every other failure falls
                // through to the generic message.
                if (type == "STRUCTUREALREADYINUSE")
                {
                    MessageBox.Show(string.Format("Structure name for selected export parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as structure name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(string.Format("Selected export parameter {0} will generate invalid or reserved names as variable or structure name in context code.\n\nPlease provide unique values as variable and structure name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return false;
            }

            // Same rules as for exports, applied to imports marked either Return or Pass.
            if (this.FunctionDefinition.Imports.Exists(e =>
                {
                    name = e.Name;

                    if ((Convert.ToBoolean(e.Returned) == true) || (Convert.ToBoolean(e.Passed) == true))
                    {
                        if (DesignHelper.IsValidIdentifier(e.Name) == false)
                        {
                            if ((string.IsNullOrEmpty(e.Variable) == true) || (DesignHelper.IsValidIdentifier(e.Variable) == false))
                            {
                                return true;
                            }
                            else if ((string.IsNullOrEmpty(e.StructureName) == true) || (DesignHelper.IsValidIdentifier(e.StructureName) == false))
                            {
                                return true;
                            }
                        }

                        if (string.IsNullOrEmpty(e.Variable) == true && DesignHelper.IsReservedName(e.Name) == true)
                        {
                            return true;
                        }
                        else if ((DesignHelper.IsReservedName(e.Variable) == true) || (DesignHelper.IsReservedName(e.StructureName) == true))
                        {
                            return true;
                        }

                        if (this.ReuseClasses == false)
                        {
                            if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                            {
                                if (DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, this.Definitions, ref type) == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    return false;
                }))
            {
                this.TabControl.SelectedTab = this.ImportsTab;

                if (type == "STRUCTUREALREADYINUSE")
                {
                    MessageBox.Show(string.Format("Structure name for selected import parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as structure name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(string.Format("Selected import parameter {0} will generate invalid or reserved names as variable or structure name in context code.\n\nPlease provide unique values as variable and structure name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return false;
            }

            // Same rules for passed changing parameters, plus a structure field validity check.
            if (this.FunctionDefinition.Changings.Exists(e =>
                {
                    name = e.Name;

                    if (Convert.ToBoolean(e.Passed) == true)
                    {
                        if (DesignHelper.IsValidIdentifier(e.Name) == false)
                        {
                            if ((string.IsNullOrEmpty(e.Variable) == true) || (DesignHelper.IsValidIdentifier(e.Variable) == false))
                            {
                                return true;
                            }
                            else if ((string.IsNullOrEmpty(e.StructureName) == true) || (DesignHelper.IsValidIdentifier(e.StructureName) == false))
                            {
                                return true;
                            }
                        }

                        if (string.IsNullOrEmpty(e.Variable) == true && DesignHelper.IsReservedName(e.Name) == true)
                        {
                            return true;
                        }
                        else if ((DesignHelper.IsReservedName(e.Variable) == true) || (DesignHelper.IsReservedName(e.StructureName) == true))
                        {
                            return true;
                        }

                        // Changing and table parameters also require their field lists to pass
                        // ValidateForValidStructureFields.
                        if (DesignHelper.ValidateForValidStructureFields(e.StructureFields) == false)
                        {
                            return true;
                        }

                        if (this.ReuseClasses == false)
                        {
                            if (e.DataType == "STRUCTURE")
                            {
                                if (DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, this.Definitions, ref type) == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    return false;
                }))
            {
                this.TabControl.SelectedTab = this.ChangingTab;

                if (type == "STRUCTUREALREADYINUSE")
                {
                    MessageBox.Show(string.Format("Structure name for selected changing parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as structure name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(string.Format("Selected changing parameter {0} will generate invalid or reserved names as variable or structure name in context code.\n\nPlease provide unique values as variable and structure name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return false;
            }

            // Table parameters check Table Name alongside Variable and Structure Name, and their
            // clash checks are written out here instead of using the recursive helper.
            if (this.FunctionDefinition.Tables.Exists(e =>
                {
                    name = e.Name;

                    if ((Convert.ToBoolean(e.Returned) == true) || (Convert.ToBoolean(e.Passed) == true))
                    {
                        if (DesignHelper.IsValidIdentifier(e.Name) == false)
                        {
                            if ((string.IsNullOrEmpty(e.Variable) == true) || (DesignHelper.IsValidIdentifier(e.Variable) == false))
                            {
                                return true;
                            }
                            else if ((string.IsNullOrEmpty(e.TableName) == true) || (DesignHelper.IsValidIdentifier(e.TableName) == false))
                            {
                                return true;
                            }
                            else if ((string.IsNullOrEmpty(e.StructureName) == true) || (DesignHelper.IsValidIdentifier(e.StructureName) == false))
                            {
                                return true;
                            }
                        }

                        // Unlike the other kinds, a reserved table name is not excused by an empty
                        // Variable; only reserved explicit names fail here.
                        if ((DesignHelper.IsReservedName(e.Variable) == true) || (DesignHelper.IsReservedName(e.TableName) == true) || (DesignHelper.IsReservedName(e.StructureName) == true))
                        {
                            return true;
                        }

                        if (DesignHelper.ValidateForValidStructureFields(e.StructureFields) == false)
                        {
                            return true;
                        }

                        if (this.ReuseClasses == false)
                        {
                            // An empty Table Name falls back to the SAP name plus "Table"; for
                            // table "ITEMS" the lookup is for "ITEMSTable".
                            if (string.IsNullOrEmpty(e.TableName))
                            {
                                if (this.Definitions.ExistsObjectWithIdenticalName(e.Name + "Table"))
                                {
                                    type = "TABLEALREADYINUSE";
                                    return true;
                                }
                            }
                            else
                            {
                                if (this.Definitions.ExistsObjectWithIdenticalName(e.TableName))
                                {
                                    type = "TABLEALREADYINUSE";
                                    return true;
                                }
                            }

                            // The structure fallback works the same way, e.g. "ITEMSStructure" for
                            // table "ITEMS".
                            if (string.IsNullOrEmpty(e.StructureName))
                            {
                                if (this.Definitions.ExistsObjectWithIdenticalName(e.Name + "Structure"))
                                {
                                    type = "STRUCTUREALREADYINUSE";
                                    return true;
                                }
                            }
                            else
                            {
                                if (this.Definitions.ExistsObjectWithIdenticalName(e.StructureName))
                                {
                                    type = "STRUCTUREALREADYINUSE";
                                    return true;
                                }
                            }
                        }
                    }

                    return false;
                }))
            {
                this.TabControl.SelectedTab = this.TablesTab;

                // type selects the message: TABLEALREADYINUSE and STRUCTUREALREADYINUSE are set
                // just above, any other failure gets the generic text.
                if (type == "TABLEALREADYINUSE")
                {
                    MessageBox.Show(string.Format("Table name for selected table parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as table name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (type == "STRUCTUREALREADYINUSE")
                {
                    MessageBox.Show(string.Format("Structure name for selected table parameter {0} is already in use by another object definition.\n\nPlease provide an unique value as structure name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(string.Format("Selected table parameter {0} will generate invalid or reserved names as variable, table or structure name in context code.\n\nPlease provide unique values as variable, table and structure name.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return false;
            }

            // All stages passed; OnOkClick may now serialize and close.
            return true;
        }

        /// <summary>
        /// Reads the function's metadata from SAP and builds a FunctionDefinition whose names avoid
        /// clashes with existing definitions, then shows it; on any failure it reports an error and
        /// closes the dialog.
        /// </summary>
        private void CreateFunctionDefinition(string functionName, string description)
        {
            int numberOfFunctionsWithIdenticalName = this.Definitions.GetNumberOfWithIdenticalFunctionName(functionName);
            // Functions already present get a numbered suffix: if the count is 2, "BAPI_X" becomes
            // "BAPI_X_3" before conversion; with a count of 0 the plain name is used.
            string identifier = DesignHelper.ConvertNameToValidIdentifier(functionName + ((numberOfFunctionsWithIdenticalName > 0) ? ("_" + (numberOfFunctionsWithIdenticalName + 1)) : string.Empty));

            FunctionDefinition functionDefinition = new FunctionDefinition();
            functionDefinition.Name = functionName;
            functionDefinition.MethodName = identifier;
            functionDefinition.AccessModifier = "Public";
            functionDefinition.Description = description;

            // Any exception in the block below, from connecting to filling the grids, goes to the
            // single catch, and FunctionDefinition keeps its previous value.
            try
            {
                // Opens the connection only when a ping fails, so an already-working connection is
                // reused.
                if (this.Connection.Ping() == false)
                {
                    this.Connection.Open();
                }

                ERPConnect.RFCFunction function = this.Connection.CreateFunction(functionName);

                // The raw function metadata is kept as XML in the definition alongside the edited
                // mapping.
                functionDefinition.ERPFunctionXml = DataContractSerializerHelper.SerializeNamespaceOptimized(function.ToERPFunction(), null, int.MaxValue, false, false, false);

                // Counts structure names already assigned in this function, so repeated structures
                // get distinct numbers; it is passed to each field-building call, and import
                // structures also read and update it directly.
                Dictionary<string, int> structureCache = new Dictionary<string, int>();

                foreach (ERPConnect.RFCParameter imp in function.Imports)
                {
                    // Return and Pass start as "False" strings; empty Variable and Structure Name
                    // mean the SAP name will be used.
                    ImportDefinition parameter = new ImportDefinition(imp.Name, DesignHelper.GetTypeNameFromRFCTYPE(imp.Type), false.ToString(), false.ToString(), string.Empty, string.Empty, string.Empty);
                    functionDefinition.Imports.Add(parameter);

                    // variable starts as the SAP name and becomes the converted identifier only
                    // when the SAP name is invalid.
                    string variable = parameter.Name;
                    if (DesignHelper.IsValidIdentifier(variable) == false)
                    {
                        variable = DesignHelper.ConvertNameToValidIdentifier(variable);
                        parameter.Variable = variable;
                        // An invalid SAP name gets an explicit Variable and a Structure Name made
                        // from the converted name plus "Structure".
                        parameter.StructureName = variable + "Structure";
                    }

                    if (imp.IsStructure() == true)
                    {
                        int number = this.Definitions.GetNumberOfStructuresWithIdenticalName(parameter.Name);
                        // Import structures add the count from the in-function cache to the count
                        // from Definitions.
                        number += DesignHelper.GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(parameter.Name, structureCache);
                        // Any clash or a reserved name appends count + 1: with one existing
                        // "ADDRESS" structure, Variable is "ADDRESS2" and Structure Name
                        // "ADDRESSStructure2".
                        if ((number > 0) || DesignHelper.IsReservedName(parameter.Name))
                        {
                            number += 1;
                            parameter.Variable = variable + number;
                            parameter.StructureName = variable + "Structure" + number;
                        }

                        // Length and ABAP structure name come from the column collection, and
                        // nested fields are built recursively into StructureFields.
                        ERPConnect.RFCTableColumnCollection columns = imp.ToStructure().Columns;
                        parameter.FixedLength = columns.FixedLength.ToString();
                        parameter.ABAPStructureName = columns.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(columns, parameter.StructureFields, this.Definitions, structureCache);
                    }
                    else if (imp.IsTable() == true)
                    {
                        // Import tables use only the Definitions count, not the in-function cache.
                        int number = this.Definitions.GetNumberOfStructuresWithIdenticalName(parameter.Name);
                        if ((number > 0) || DesignHelper.IsReservedName(parameter.Name))
                        {
                            number += 1;
                            parameter.Variable = variable + number;
                            parameter.StructureName = variable + "Structure" + number;
                        }

                        ERPConnect.RFCTableColumnCollection columns = imp.ToTable().Columns;
                        parameter.FixedLength = columns.FixedLength.ToString();
                        parameter.ABAPStructureName = columns.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(columns, parameter.StructureFields, this.Definitions, structureCache);
                    }
                    else
                    {
                        // Reserved scalar names get a "1" suffix on the variable; no structure
                        // name is needed for scalars.
                        if (DesignHelper.IsReservedName(parameter.Name))
                        {
                            parameter.Variable = variable + "1";
                        }
                    }
                }

                foreach (ERPConnect.RFCParameter exp in function.Exports)
                {
                    // Exports follow the import rules but have one flag (Pass) and a Value field,
                    // both starting empty or "False".
                    ExportDefinition parameter = new ExportDefinition(exp.Name, DesignHelper.GetTypeNameFromRFCTYPE(exp.Type), false.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
                    functionDefinition.Exports.Add(parameter);

                    string variable = parameter.Name;
                    if (DesignHelper.IsValidIdentifier(variable) == false)
                    {
                        variable = DesignHelper.ConvertNameToValidIdentifier(variable);
                        parameter.Variable = variable;
                        parameter.StructureName = variable + "Structure";
                    }

                    if (exp.IsStructure() == true)
                    {
                        // Export and changing structures number by the Definitions count only,
                        // without adding the cache count.
                        int number = this.Definitions.GetNumberOfStructuresWithIdenticalName(parameter.Name);
                        if ((number > 0) || DesignHelper.IsReservedName(parameter.Name))
                        {
                            number += 1;
                            parameter.Variable = variable + number;
                            parameter.StructureName = variable + "Structure" + number;
                        }

                        ERPConnect.RFCTableColumnCollection columns = exp.ToStructure().Columns;
                        parameter.FixedLength = columns.FixedLength.ToString();
                        parameter.ABAPStructureName = columns.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(columns, parameter.StructureFields, this.Definitions, structureCache);
                    }
                    else if (exp.IsTable() == true)
                    {
                        int number = this.Definitions.GetNumberOfStructuresWithIdenticalName(parameter.Name);
                        if ((number > 0) || DesignHelper.IsReservedName(parameter.Name))
                        {
                            number += 1;
                            parameter.Variable = variable + number;
                            parameter.StructureName = variable + "Structure" + number;
                        }

                        ERPConnect.RFCTableColumnCollection columns = exp.ToTable().Columns;
                        parameter.FixedLength = columns.FixedLength.ToString();
                        parameter.ABAPStructureName = columns.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(columns, parameter.StructureFields, this.Definitions, structureCache);
                    }
                    else
                    {
                        if (DesignHelper.IsReservedName(parameter.Name))
                        {
                            parameter.Variable = variable + "1";
                        }
                    }
                }

                foreach (ERPConnect.RFCParameter chg in function.Changings)
                {
                    // Changing parameters have Pass but no Return or Value fields.
                    ChangingDefinition parameter = new ChangingDefinition(chg.Name, DesignHelper.GetTypeNameFromRFCTYPE(chg.Type), false.ToString(), string.Empty, string.Empty);
                    functionDefinition.Changings.Add(parameter);

                    string variable = parameter.Name;
                    if (DesignHelper.IsValidIdentifier(variable) == false)
                    {
                        variable = DesignHelper.ConvertNameToValidIdentifier(variable);
                        parameter.Variable = variable;
                        parameter.StructureName = variable + "Structure";
                    }

                    if (chg.IsStructure() == true)
                    {
                        int number = this.Definitions.GetNumberOfStructuresWithIdenticalName(parameter.Name);
                        if ((number > 0) || DesignHelper.IsReservedName(parameter.Name))
                        {
                            number += 1;
                            parameter.Variable = variable + number;
                            parameter.StructureName = variable + "Structure" + number;
                        }

                        ERPConnect.RFCTableColumnCollection columns = chg.ToStructure().Columns;
                        parameter.FixedLength = columns.FixedLength.ToString();
                        parameter.ABAPStructureName = columns.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(columns, parameter.StructureFields, this.Definitions, structureCache);
                    }
                    else if (chg.IsTable() == true)
                    {
                        int number = this.Definitions.GetNumberOfStructuresWithIdenticalName(parameter.Name);
                        if ((number > 0) || DesignHelper.IsReservedName(parameter.Name))
                        {
                            number += 1;
                            parameter.Variable = variable + number;
                            parameter.StructureName = variable + "Structure" + number;
                        }

                        ERPConnect.RFCTableColumnCollection columns = chg.ToTable().Columns;
                        parameter.FixedLength = columns.FixedLength.ToString();
                        parameter.ABAPStructureName = columns.ABAPStructureName;
                        DesignHelper.CreateStructureFieldDefinitionRecursive(columns, parameter.StructureFields, this.Definitions, structureCache);
                    }
                    else
                    {
                        if (DesignHelper.IsReservedName(parameter.Name))
                        {
                            // For a reserved scalar changing parameter the suffix is appended to
                            // the raw SAP name, not to the converted variable.
                            parameter.Variable = parameter.Name + "1";
                        }
                    }
                }

                foreach (ERPConnect.RFCTable tab in function.Tables)
                {
                    // Tables have no data type; they always start unticked with empty names.
                    FTableDefinition parameter = new FTableDefinition(tab.Name, false.ToString(), false.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
                    functionDefinition.Tables.Add(parameter);

                    // Table numbering uses the SAP name directly: with 1 clashing structure, table
                    // "ITEMS" gets "ITEMS2", "ITEMSTable2" and "ITEMSStructure2".
                    int number = this.Definitions.GetNumberOfStructuresWithIdenticalName(parameter.Name);
                    if ((number > 0) || DesignHelper.IsReservedName(parameter.Name))
                    {
                        number += 1;
                        parameter.Variable = parameter.Name + number;
                        parameter.TableName = parameter.Name + "Table" + number;
                        parameter.StructureName = parameter.Name + "Structure" + number;
                    }

                    ERPConnect.RFCTableColumnCollection columns = tab.Columns;
                    parameter.FixedLength = columns.FixedLength.ToString();
                    parameter.ABAPStructureName = columns.ABAPStructureName;
                    // Table columns are added one level deep here instead of through the recursive
                    // builder.
                    foreach (ERPConnect.RFCTableColumn field in columns)
                    {
                        // Keeps both the mapped type name and the raw RFC type text, with length,
                        // decimals and offset as strings.
                        StructureFieldDefinition structureFieldDefinition = new StructureFieldDefinition(field.Name, false.ToString(), string.Empty, DesignHelper.GetTypeNameFromRFCTYPE(field.Type), field.Type.ToString(), field.Length.ToString(), field.Decimals.ToString(), field.Offset.ToString());
                        parameter.StructureFields.Add(structureFieldDefinition);

                        // Applied to each field right after it is added, so each field's naming is
                        // adjusted as soon as it exists.
                        DesignHelper.CheckFieldNaming(structureFieldDefinition);
                    }
                }

                // The connection is closed once the metadata has been read; the grids no longer
                // need it.
                this.Connection.Close();

                // Setting MethodName.Text fires OnBasicDataTextChanged, which leaves the already
                // converted identifier unchanged.
                this.Function.Text = functionDefinition.Name;
                this.MethodName.Text = functionDefinition.MethodName;
                this.AccessModifier.Text = functionDefinition.AccessModifier;

                this.UpdateImportsGrid(functionDefinition.Imports);
                this.UpdateExportsGrid(functionDefinition.Exports);
                this.UpdateChangingGrid(functionDefinition.Changings);
                this.UpdateTablesGrid(functionDefinition.Tables);

                this.MethodName.SelectionStart = 0;
                this.MethodName.Focus();

                // Assigned last, after the grids are filled, so a failure earlier in the block
                // leaves the previous definition in place.
                this.FunctionDefinition = functionDefinition;
            }
            catch
            {
                // Reached for any failure in the block, including connection or lookup errors, and
                // closes the dialog.
                MessageBox.Show("The application could not read structure of the table.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        /// <summary>
        /// Rebuilds the grid so row i shows imports[i]; handlers and UpdateFunctionDefinition rely
        /// on this one-to-one order.
        /// </summary>
        private void UpdateImportsGrid(List<ImportDefinition> imports)
        {
            this.ImportsGrid.SuspendLayout();
            // Old rows are removed first, so switching functions through Search leaves no stale
            // rows.
            this.ImportsGrid.Rows.Clear();

            foreach (ImportDefinition import in imports)
            {
                int rowIndex = this.ImportsGrid.Rows.Add();
                // Return and Pass are stored as strings and turned into booleans here; the
                // checkbox handlers cast these cell values back to bool.
                this.ImportsGrid[0, rowIndex].Value = Convert.ToBoolean(import.Returned);
                this.ImportsGrid[1, rowIndex].Value = Convert.ToBoolean(import.Passed);
                this.ImportsGrid[2, rowIndex].Value = import.DataType;
                this.ImportsGrid[3, rowIndex].Value = import.Name;
                this.ImportsGrid[4, rowIndex].Value = import.Variable;
                this.ImportsGrid[5, rowIndex].Value = import.StructureName;
            }

            this.ImportsGrid.ResumeLayout();
        }

        /// <summary>
        /// Same rebuild for exports; column 4 holds the free Value text that only exports have.
        /// </summary>
        private void UpdateExportsGrid(List<ExportDefinition> exports)
        {
            this.ExportsGrid.SuspendLayout();
            this.ExportsGrid.Rows.Clear();

            foreach (ExportDefinition export in exports)
            {
                int rowIndex = this.ExportsGrid.Rows.Add();
                this.ExportsGrid[0, rowIndex].Value = Convert.ToBoolean(export.Passed);
                this.ExportsGrid[1, rowIndex].Value = export.DataType;
                this.ExportsGrid[2, rowIndex].Value = export.Name;
                this.ExportsGrid[3, rowIndex].Value = export.Variable;
                this.ExportsGrid[4, rowIndex].Value = export.Value;
                this.ExportsGrid[5, rowIndex].Value = export.StructureName;
            }

            this.ExportsGrid.ResumeLayout();
        }

        /// <summary>
        /// Same rebuild for changing parameters, which use five data columns.
        /// </summary>
        private void UpdateChangingGrid(List<ChangingDefinition> changings)
        {
            this.ChangingGrid.SuspendLayout();
            this.ChangingGrid.Rows.Clear();

            foreach (ChangingDefinition changing in changings)
            {
                int rowIndex = this.ChangingGrid.Rows.Add();
                this.ChangingGrid[0, rowIndex].Value = Convert.ToBoolean(changing.Passed);
                this.ChangingGrid[1, rowIndex].Value = changing.DataType;
                this.ChangingGrid[2, rowIndex].Value = changing.Name;
                this.ChangingGrid[3, rowIndex].Value = changing.Variable;
                this.ChangingGrid[4, rowIndex].Value = changing.StructureName;
            }

            this.ChangingGrid.ResumeLayout();
        }

        /// <summary>
        /// Same rebuild for tables; there is no Type column, so Name is column 2.
        /// </summary>
        private void UpdateTablesGrid(List<FTableDefinition> tables)
        {
            this.TablesGrid.SuspendLayout();
            this.TablesGrid.Rows.Clear();

            foreach (FTableDefinition table in tables)
            {
                int rowIndex = this.TablesGrid.Rows.Add();
                this.TablesGrid[0, rowIndex].Value = Convert.ToBoolean(table.Returned);
                this.TablesGrid[1, rowIndex].Value = Convert.ToBoolean(table.Passed);
                this.TablesGrid[2, rowIndex].Value = table.Name;
                this.TablesGrid[3, rowIndex].Value = table.Variable;
                this.TablesGrid[4, rowIndex].Value = table.TableName;
                this.TablesGrid[5, rowIndex].Value = table.StructureName;
            }

            this.TablesGrid.ResumeLayout();
        }

        /// <summary>
        /// Copies text box and grid values into FunctionDefinition by row index; it assumes each
        /// grid still has one row per list entry in the same order.
        /// </summary>
        private void UpdateFunctionDefinition()
        {
            this.FunctionDefinition.Name = this.Function.Text;
            // The converted method name is written to both the model and the text box, so what is
            // validated is also what the user sees.
            this.FunctionDefinition.MethodName = this.MethodName.Text = DesignHelper.ConvertNameToValidIdentifier(this.MethodName.Text);
            this.FunctionDefinition.AccessModifier = this.AccessModifier.Text;

            for (int rowIndex = 0; rowIndex < this.FunctionDefinition.Imports.Count; rowIndex++)
            {
                ImportDefinition parameter = this.FunctionDefinition.Imports[rowIndex];
                DataGridViewRow row = this.ImportsGrid.Rows[rowIndex];

                // Checkbox cells were filled with booleans, so ToString gives "True" or "False",
                // which Convert.ToBoolean reads back during validation.
                parameter.Returned = row.Cells[0].Value.ToString();
                parameter.Passed = row.Cells[1].Value.ToString();
                // Empty text cells may hold null; they become empty strings so the model never
                // stores null names.
                parameter.Variable = (row.Cells[4].Value ?? string.Empty).ToString();
                parameter.StructureName = (row.Cells[5].Value ?? string.Empty).ToString();
            }

            for (int rowIndex = 0; rowIndex < this.FunctionDefinition.Exports.Count; rowIndex++)
            {
                ExportDefinition parameter = this.FunctionDefinition.Exports[rowIndex];
                DataGridViewRow row = this.ExportsGrid.Rows[rowIndex];

                parameter.Passed = row.Cells[0].Value.ToString();
                parameter.Variable = (row.Cells[3].Value ?? string.Empty).ToString();
                // The export Value column reaches the model only here; no cell handler touches it.
                parameter.Value = (row.Cells[4].Value ?? string.Empty).ToString();
                parameter.StructureName = (row.Cells[5].Value ?? string.Empty).ToString();
            }

            for (int rowIndex = 0; rowIndex < this.FunctionDefinition.Changings.Count; rowIndex++)
            {
                ChangingDefinition parameter = this.FunctionDefinition.Changings[rowIndex];
                DataGridViewRow row = this.ChangingGrid.Rows[rowIndex];

                parameter.Passed = row.Cells[0].Value.ToString();
                parameter.Variable = (row.Cells[3].Value ?? string.Empty).ToString();
                parameter.StructureName = (row.Cells[4].Value ?? string.Empty).ToString();
            }

            for (int rowIndex = 0; rowIndex < this.FunctionDefinition.Tables.Count; rowIndex++)
            {
                FTableDefinition parameter = this.FunctionDefinition.Tables[rowIndex];
                DataGridViewRow row = this.TablesGrid.Rows[rowIndex];

                parameter.Returned = row.Cells[0].Value.ToString();
                parameter.Passed = row.Cells[1].Value.ToString();
                parameter.Variable = (row.Cells[3].Value ?? string.Empty).ToString();
                parameter.TableName = (row.Cells[4].Value ?? string.Empty).ToString();
                parameter.StructureName = (row.Cells[5].Value ?? string.Empty).ToString();
            }
        }
        #endregion

        /// <summary>
        /// Shows AboutDialog modally and ignores its result.
        /// </summary>
        private void OnAboutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            new AboutDialog().ShowDialog();
        }
    }
}
