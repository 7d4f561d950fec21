/*
 * Lets the user pick an RFC function module, reads its parameter metadata over the R3Connection,
 * and edits how that function becomes a generated method, keeping the result as XML in
 * InternalXML. On load, an empty InternalXML starts a new definition through SearchDialog and
 * CreateFunctionDefinition; otherwise the stored XML is parsed back into a FunctionDefinition. Its
 * Imports, Exports, Changings and Tables lists are shown in four grids, and row i of each grid
 * belongs to item i of the matching list. Cell handlers turn typed names into identifiers and keep
 * at most one Return box checked across the Imports and Tables grids. On Ok the grid values are
 * copied into the definition, ValidateInput checks every naming rule, and only then is InternalXML
 * overwritten.
 */
namespace ERPConnectServices.Designer
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Linq;
  using System.Windows.Forms;

  using Microsoft.VisualStudio.Modeling;

  using ERPConnect;

  internal partial class FunctionDialog : Form
  {

    #region Properties

    /// <summary>
    /// Modeling store passed to the constructor; Definitions reads it together with _id to find the
    /// other objects defined in the same file.
    /// </summary>
    private Store _store;
    public Store Store
    {
      get { return _store; }
    }

    private Guid _id;
    public Guid Id
    {
      get { return _id; }
    }

    private bool _reuseClasses;
    public bool ReuseClasses
    {
      get { return _reuseClasses; }
    }

    /// <summary>
    /// Null until Definitions is first read, then cached for the life of the dialog.
    /// </summary>
    private Definitions _definitions;
    public Definitions Definitions
    {
      // Lazy load: the first read calls DesignHelper.GetDefinitions(Store, Id) and later reads
      // return the cached instance. CreateFunctionDefinition and ValidateInput therefore query the
      // same object.
      get
      {
        if (_definitions == null)
        {
          _definitions = DesignHelper.GetDefinitions(this.Store, this.Id);
        }
        return _definitions;
      }
    }

    /// <summary>
    /// Must be set before the dialog is shown for a new function, because the Load handler hands it
    /// to SearchDialog and CreateFunctionDefinition opens and queries it.
    /// </summary>
    private R3Connection _connection;
    public R3Connection Connection
    {
      get { return _connection; }
      set { _connection = value; }
    }

    /// <summary>
    /// Used in both directions. A caller sets it to edit an existing function, or leaves it null or
    /// empty to create one. After a successful Ok it holds the serialized definition.
    /// </summary>
    private string _internalXML;
    public string InternalXML
    {
      get { return _internalXML; }
      set { _internalXML = value; }
    }

    /// <summary>
    /// Model edited by the dialog. It stays null until CreateFunctionDefinition succeeds or stored
    /// XML is parsed, and every grid handler indexes into its lists by row number.
    /// </summary>
    private FunctionDefinition _functionDefinition;
    public FunctionDefinition FunctionDefinition
    {
      get { return _functionDefinition; }
      set { _functionDefinition = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Only stores the arguments and builds the controls. No connection or store access happens
    /// until the Load event.
    /// </summary>
    public FunctionDialog(Store store, Guid id, bool reuseClasses)
    {
      _store = store;
      _id = id;
      _reuseClasses = reuseClasses;

      InitializeComponent();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Chooses between creating and editing from InternalXML. In both paths the grids are filled
    /// from the definition lists in the same order, so later row-index lookups line up.
    /// </summary>
    private void OnFunctionDialogLoad(object sender, EventArgs e)
    {
      if (string.IsNullOrEmpty(this.InternalXML))
      {
        // Index 0 is the first item the designer adds to AccessModifier, "Public".
        // CreateFunctionDefinition also sets the text to "Public" when it succeeds.
        this.AccessModifier.SelectedIndex = 0;

        // The user picks the function first, because a new definition cannot be built without a
        // function name.
        SearchDialog dialog = new SearchDialog();
        dialog.Type = SearchDialog.SearchTypes.Function;
        dialog.Connection = this.Connection;
        // Cancelling the search closes this dialog before any FunctionDefinition exists. The
        // return skips CreateFunctionDefinition, which would otherwise query the connection with
        // no name chosen.
        if (dialog.ShowDialog() != DialogResult.OK)
        {
          Close();

          return;
        }

        this.CreateFunctionDefinition(dialog.ObjectName, dialog.ObjectDescription);
      }
      else
      {
        // Rebuilds the whole definition from the stored XML, including the Returned, Passed,
        // Variable and StructureName values saved by an earlier Ok.
        this.FunctionDefinition = FunctionDefinition.Create(this.InternalXML);
        // The description is stored encoded (ToXml encodes it again), so it is decoded here.
        this.FunctionDefinition.Description = DesignHelper.DecodeXml(this.FunctionDefinition.Description);

        Function.Text = FunctionDefinition.Name;
        // The stored method name goes through the identifier conversion again before it is shown,
        // and OnBasicDataTextChanged also fires when the text is assigned.
        this.MethodName.Text = DesignHelper.ConvertNameToValidIdentifier(FunctionDefinition.MethodName);
        this.AccessModifier.Text = FunctionDefinition.AccessModifier;

        // Each grid is cleared and refilled, so row i of each grid matches item i of the
        // corresponding list from here on.
        this.UpdateImportsGrid(FunctionDefinition.Imports);
        this.UpdateExportsGrid(FunctionDefinition.Exports);
        this.UpdateChangingGrid(FunctionDefinition.Changings);
        this.UpdateTablesGrid(FunctionDefinition.Tables);
        this.MethodName.SelectionStart = 0; // that the textbox displays the start of the text
        this.MethodName.Focus();
      }
    }

    /// <summary>
    /// Wired to the MethodName TextChanged event. Assigning the converted text raises the event
    /// again, so the re-entry stops once IsValidIdentifier accepts the text. Typing characters that
    /// are invalid in an identifier replaces them immediately.
    /// </summary>
    private void OnBasicDataTextChanged(object sender, EventArgs e)
    {
      TextBox control = sender as TextBox;

      if (control != null)
      {
        // An empty box is left alone so the user can clear it. ValidateInput rejects the empty
        // name later on Ok.
        if (!string.IsNullOrEmpty(control.Text) && !DesignHelper.IsValidIdentifier(control.Text))
        {
          control.Text = DesignHelper.ConvertNameToValidIdentifier(control.Text);
        }
      }
    }

    #region Button

    /// <summary>
    /// Picking another function discards the current definition and every grid edit, because
    /// CreateFunctionDefinition rebuilds everything from the connection. Cancelling the search
    /// keeps the current state.
    /// </summary>
    private void OnSearchClick(object sender, EventArgs e)
    {
      SearchDialog dialog = new SearchDialog();
      dialog.Type = SearchDialog.SearchTypes.Function;
      dialog.Connection = this.Connection;
      if (dialog.ShowDialog() == DialogResult.OK)
      {
        this.CreateFunctionDefinition(dialog.ObjectName, dialog.ObjectDescription);
      }
    }

    /// <summary>
    /// UpdateFunctionDefinition must run first so that ValidateInput sees the values currently in
    /// the grids and text boxes. Running it in the other order would validate stale model data.
    /// </summary>
    private void OnOkClick(object sender, EventArgs e)
    {
      this.UpdateFunctionDefinition();

      if (!this.ValidateInput())
      {
        // Resetting DialogResult to None keeps the form open after a failed validation, so the
        // user can correct the value that the message box named.
        this.DialogResult = DialogResult.None;

        return;
      }

      // Serialization happens only after validation passes, so a rejected Ok never overwrites the
      // previous InternalXML.
      this.InternalXML = this.FunctionDefinition.ToXml();

      this.DialogResult = DialogResult.OK;
      Close();

      return;
    }

    #endregion

    #region DataGridView ImportsGrid

    /// <summary>
    /// Column 6 is the Edit link column, after Return, Pass, Type, Name, Variable and Structure
    /// Name. RowIndex is -1 for the header row, and the &gt;= 0 test excludes it.
    /// </summary>
    private void OnImportsGridCellClick(object sender, DataGridViewCellEventArgs e)
    {
      // click on the structure button
      if (e.ColumnIndex == 6 && e.RowIndex >= 0)
      {
        ImportDefinition import = FunctionDefinition.Imports[e.RowIndex];

        // Only STRUCTURE and ITAB parameters have a field list to edit. For a scalar type an
        // information box is shown and nothing changes.
        if (import.DataType != "STRUCTURE" && import.DataType != "ITAB")
        {
          MessageBox.Show("The current data type is not of type STRUCTURE or ITAB.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

          return;
        }

        // The current field list is passed in, and the parameter only takes the dialog's
        // StructureFields when the user confirms with OK.
        StructureFieldDialog dialog = new StructureFieldDialog();
        dialog.ObjectName = import.Name;
        dialog.StructureFields = import.StructureFields;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          import.StructureFields = dialog.StructureFields;
        }
      }
    }

    /// <summary>
    /// Column indexes follow the designer order: 0 is Return, 4 is Variable and 5 is Structure
    /// Name. Values written back here raise CellValueChanged again for the same cell.
    /// </summary>
    private void OnImportsGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      // Ignores header-row notifications, which carry row index -1 and would otherwise index
      // outside the definition lists.
      if (e.RowIndex < 0)
      {
        return;
      }

      // Return is exclusive across the Imports and Tables grids. Checking one box clears every
      // other Return box in both grids, for example checking import row 2 clears import row 0 and
      // table row 1. Unchecking a box changes nothing else.
      if (e.ColumnIndex == 0) // return
      {
        // The cast expects a bool in the cell. UpdateImportsGrid stores bools, and the dirty-state
        // handler commits each click straight away.
        if ((bool)this.ImportsGrid[0, e.RowIndex].Value)
        {
          for (int row = 0; row < this.ImportsGrid.Rows.Count; row++)
          {
            if (row != e.RowIndex && (bool)this.ImportsGrid[0, row].Value)
            {
              // Each write raises CellValueChanged for that row with false, which skips the
              // clearing loops, so the handlers do not keep re-entering.
              this.ImportsGrid[0, row].Value = false;
            }
          }

          // Clears column 0 of the Tables grid, which is also its Return column, so that
          // ValidateInput's one-return rule holds.
          for (int row = 0; row < this.TablesGrid.Rows.Count; row++)
          {
            if ((bool)this.TablesGrid[0, row].Value)
            {
              this.TablesGrid[0, row].Value = false;
            }
          }
        }
      }
      else if (e.ColumnIndex == 4) // Variable
      {
        // A null cell counts as an empty string. An empty value is accepted and later stored as
        // empty by UpdateFunctionDefinition.
        string value = (this.ImportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        // Only an invalid name is rewritten here. A valid name stays in the cell and reaches the
        // model only through UpdateFunctionDefinition on Ok.
        if (!DesignHelper.IsValidIdentifier(value))
        {
          ImportDefinition import = FunctionDefinition.Imports[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          import.Variable = value;
          // Writes the converted name back so the grid shows what the model now holds. The new
          // value passes IsValidIdentifier on the next event if the conversion produced a valid
          // identifier.
          this.ImportsGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
      else if (e.ColumnIndex == 5) // Structure Name
      {
        // Same rule as the Variable column, applied to the structure name typed for this import.
        string value = (this.ImportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        if (!DesignHelper.IsValidIdentifier(value))
        {
          ImportDefinition import = FunctionDefinition.Imports[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          import.StructureName = value;
          this.ImportsGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
    }

    /// <summary>
    /// Without this commit, a checkbox edit would stay pending until the cell lost focus, and
    /// CellValueChanged, which enforces the single Return, would fire late. Only the Imports and
    /// Tables grids, which have Return columns, hook this event.
    /// </summary>
    private void OnImportsGridCurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      if (this.ImportsGrid.IsCurrentCellDirty)
      {
        this.ImportsGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
      }
    }

    #endregion

    #region DataGridView ExportsGrid

    /// <summary>
    /// In the Exports grid the Edit link is also column 6: Pass, Type, Name, Variable, Value,
    /// Structure Name, Edit. The STRUCTURE and ITAB check matches the one in the Imports grid.
    /// </summary>
    private void OnExportsGridCellClick(object sender, DataGridViewCellEventArgs e)
    {
      // click on the structure button
      if (e.ColumnIndex == 6 && e.RowIndex >= 0)
      {
        ExportDefinition export = FunctionDefinition.Exports[e.RowIndex];

        if (export.DataType != "STRUCTURE" && export.DataType != "ITAB")
        {
          MessageBox.Show("The current data type is not of type STRUCTURE or ITAB.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

          return;
        }

        StructureFieldDialog dialog = new StructureFieldDialog();
        dialog.ObjectName = export.Name;
        dialog.StructureFields = export.StructureFields;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          export.StructureFields = dialog.StructureFields;
        }
      }
    }

    /// <summary>
    /// Exports have no Return column, so only Variable (column 3) and Structure Name (column 5) are
    /// converted. The Value column (4) is taken as typed and copied on Ok.
    /// </summary>
    private void OnExportsGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0)
      {
        return;
      }

      // Converts an invalid variable name and stores it in both the model and the cell. An empty
      // or already valid value is left for UpdateFunctionDefinition to copy.
      if (e.ColumnIndex == 3) // Variable
      {
        string value = (this.ExportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        if (!DesignHelper.IsValidIdentifier(value))
        {
          ExportDefinition export = FunctionDefinition.Exports[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          export.Variable = value;
          this.ExportsGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
      else if (e.ColumnIndex == 5) // Structure Name
      {
        // Same conversion for the structure name of this export parameter.
        string value = (this.ExportsGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        if (!DesignHelper.IsValidIdentifier(value))
        {
          ExportDefinition export = FunctionDefinition.Exports[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          export.StructureName = value;
          this.ExportsGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
    }

    #endregion

    #region DataGridView ChangingGrid

    /// <summary>
    /// The Changing grid has no Return column, so its Edit link sits at column 5: Pass, Type, Name,
    /// Variable, Structure Name, Edit.
    /// </summary>
    private void OnChangingGridCellClick(object sender, DataGridViewCellEventArgs e)
    {
      // click on the structure button
      if (e.ColumnIndex == 5 && e.RowIndex >= 0)
      {
        ChangingDefinition changing = FunctionDefinition.Changings[e.RowIndex];

        if (changing.DataType != "STRUCTURE" && changing.DataType != "ITAB")
        {
          MessageBox.Show("The current data type is not of type STRUCTURE or ITAB.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

          return;
        }

        StructureFieldDialog dialog = new StructureFieldDialog();
        dialog.ObjectName = changing.Name;
        dialog.StructureFields = changing.StructureFields;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          changing.StructureFields = dialog.StructureFields;
        }
      }
    }

    /// <summary>
    /// Here Variable is column 3 and Structure Name is column 4, one less than the Imports layout,
    /// because the Changing grid has no Return column.
    /// </summary>
    private void OnChangingGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0)
      {
        return;
      }

      if (e.ColumnIndex == 3) // Variable
      {
        string value = (this.ChangingGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        if (!DesignHelper.IsValidIdentifier(value))
        {
          ChangingDefinition changing = FunctionDefinition.Changings[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          changing.Variable = value;
          this.ChangingGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
      else if (e.ColumnIndex == 4) // Structure Name
      {
        // Same conversion for the structure name of this changing parameter.
        string value = (this.ChangingGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        if (!DesignHelper.IsValidIdentifier(value))
        {
          ChangingDefinition changing = FunctionDefinition.Changings[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          changing.StructureName = value;
          this.ChangingGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
    }

    #endregion

    #region DataGridView TablesGrid

    /// <summary>
    /// Column 6 is Edit: Return, Pass, Name, Variable, Table Name, Structure Name, Edit. Table
    /// parameters always have columns, so no data type check or object name is set before the
    /// dialog opens.
    /// </summary>
    private void OnTablesGridCellClick(object sender, DataGridViewCellEventArgs e)
    {
      // click on the structure button
      if (e.ColumnIndex == 6 && e.RowIndex >= 0)
      {
        StructureFieldDialog dialog = new StructureFieldDialog();
        dialog.StructureFields = FunctionDefinition.Tables[e.RowIndex].StructureFields;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          FunctionDefinition.Tables[e.RowIndex].StructureFields = dialog.StructureFields;
        }
      }
    }

    /// <summary>
    /// Mirrors the Imports handler. Column 0 is Return and is exclusive with the Imports grid's
    /// Return column, while columns 3, 4 and 5 (Variable, Table Name, Structure Name) are converted
    /// to identifiers.
    /// </summary>
    private void OnTablesGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0)
      {
        return;
      }

      if (e.ColumnIndex == 0) // return
      {
        if ((bool)this.TablesGrid[0, e.RowIndex].Value)
        {
          for (int row = 0; row < this.TablesGrid.Rows.Count; row++)
          {
            if (row != e.RowIndex && (bool)this.TablesGrid[0, row].Value)
            {
              this.TablesGrid[0, row].Value = false;
            }
          }

          // Clears every checked Return box in the Imports grid, so at most one parameter across
          // both grids stays marked as the return value.
          for (int row = 0; row < this.ImportsGrid.Rows.Count; row++)
          {
            if ((bool)this.ImportsGrid[0, row].Value)
            {
              this.ImportsGrid[0, row].Value = false;
            }
          }
        }
      }
      else if (e.ColumnIndex == 3) // Variable
      {
        string value = (this.TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        if (!DesignHelper.IsValidIdentifier(value))
        {
          FTableDefinition table = FunctionDefinition.Tables[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          table.Variable = value;
          this.TablesGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
      else if (e.ColumnIndex == 4) // Table Name
      {
        // The table name gets the same conversion as the variable and structure names.
        // ValidateInput keeps table names in their own uniqueness list.
        string value = (this.TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        if (!DesignHelper.IsValidIdentifier(value))
        {
          FTableDefinition table = FunctionDefinition.Tables[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          table.TableName = value;
          this.TablesGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
      else if (e.ColumnIndex == 5) // Structure Name
      {
        string value = (this.TablesGrid[e.ColumnIndex, e.RowIndex].Value ?? string.Empty).ToString();

        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        if (!DesignHelper.IsValidIdentifier(value))
        {
          FTableDefinition table = FunctionDefinition.Tables[e.RowIndex];

          value = DesignHelper.ConvertNameToValidIdentifier(value);

          table.StructureName = value;
          this.TablesGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
    }

    /// <summary>
    /// Commits checkbox clicks at once so the exclusive-Return logic in
    /// OnTablesGridCellValueChanged runs right after the click.
    /// </summary>
    private void OnTablesGridCurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      if (this.TablesGrid.IsCurrentCellDirty)
      {
        this.TablesGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
      }
    }

    #endregion

    /// <summary>
    /// Runs its checks in a fixed order and returns false at the first failure, after showing a
    /// message and often switching to the tab with the problem. The order is: method name validity,
    /// method name uniqueness in Definitions, a single return value, unique structure fields,
    /// unique names across all parameters, then per-parameter naming rules.
    /// </summary>
    private bool ValidateInput()
    {
      // Both variables are captured by the Exists lambdas below. name records the parameter being
      // checked and type records which collision was found, so the messages can name the culprit.
      string name = string.Empty;
      string type = string.Empty;

      // check if this function is valid
      if (!DesignHelper.IsValidIdentifier(FunctionDefinition.MethodName) || DesignHelper.IsReservedName(FunctionDefinition.MethodName))
      {
        MessageBox.Show("Method name is not a valid identifier.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        MethodName.Focus();
        return false;
      }

      // The method name must not match any other object name that Definitions already knows in
      // this file.
      if (Definitions.ExistsObjectWithIdenticalName(FunctionDefinition.MethodName))
      {
        MessageBox.Show("Method name is not an unique name within the context of the ECS file.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        MethodName.Focus();
        return false;
      }

      // check that just one return value is selected
      if (FunctionDefinition.Tables.Where(e => Convert.ToBoolean(e.Returned)).Count() + FunctionDefinition.Imports.Where(e => Convert.ToBoolean(e.Returned)).Count() > 1)
      {
        // Returned is stored as the string "True" or "False", and Convert.ToBoolean turns it back
        // into a bool. For example, one returned import plus one returned table gives 2, which
        // fails.
        MessageBox.Show("Just one return value is allowed to be selected.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        return false;
      }

      // check that in all structure definitions the field names are unique
      try
      {
        // ForEach cannot break early, so the first bad parameter throws with its name as the
        // message. The catch below then shows that name.
        FunctionDefinition.Exports.ForEach(e =>
        {
          if (Convert.ToBoolean(e.Passed))
          {
            if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
            {
              if (e.StructureFields != null && !DesignHelper.ValidateForUniqueNameInFields(e.StructureFields))
              {
                // The tab is switched before throwing so the user lands on the grid with the
                // offending parameter.
                TabControl.SelectedTab = ExportsTab;
                throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
              }
            }
          }
        });

        // Imports are checked when they are either returned or passed, because both cases put the
        // parameter into the generated code.
        FunctionDefinition.Imports.ForEach(e =>
        {
          if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
          {
            if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
            {
              if (e.StructureFields != null && !DesignHelper.ValidateForUniqueNameInFields(e.StructureFields))
              {
                TabControl.SelectedTab = ImportsTab;
                throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
              }
            }
          }
        });

        // For changing parameters only STRUCTURE is checked here. ITAB changings skip the
        // field-uniqueness test in this pass.
        FunctionDefinition.Changings.ForEach(e =>
        {
          if (Convert.ToBoolean(e.Passed))
          {
            if (e.DataType == "STRUCTURE")
            {
              if (e.StructureFields != null && !DesignHelper.ValidateForUniqueNameInFields(e.StructureFields))
              {
                TabControl.SelectedTab = ChangingTab;
                throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
              }
            }
          }
        });

        // Table parameters are checked regardless of data type, because each table row's
        // StructureFields come from its columns.
        FunctionDefinition.Tables.ForEach(e =>
        {
          if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
          {
            if (e.StructureFields != null && !DesignHelper.ValidateForUniqueNameInFields(e.StructureFields))
            {
              TabControl.SelectedTab = TablesTab;
              throw new InvalidOperationException(string.Format("Name '{0}' is not unique", e.Name));
            }
          }
        });
      }
      catch (Exception ex)
      {
        // Catches any exception from the four passes, including ones thrown inside DesignHelper,
        // and puts its message into the text.
        MessageBox.Show(string.Format("Structure fields for parameter {0} are not unique or using reserved names.\n\nPlease provide an unique value as property names.", ex.Message), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        return false;
      }

      // check that the names are unique
      List<string> structureNames = new List<string>();
      // The three name lists are shared by all four parameter kinds. A variable named in an export
      // therefore collides with the same variable in an import, changing or table.
      List<string> variableNames = new List<string>();
      List<string> tableNames = new List<string>();

      try
      {
        // Only passed exports take part. Each helper call checks one name against the list, and
        // any exception ends the pass with its message shown as the duplicated name.
        FunctionDefinition.Exports.ForEach(e =>
        {
          if (Convert.ToBoolean(e.Passed))
          {
            DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
            DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);
            if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
            {
              // Nested structure field names go into the same structureNames list, so a nested
              // structure cannot reuse a top-level structure name.
              DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
            }
          }
        });

        FunctionDefinition.Imports.ForEach(e =>
        {
          if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
          {
            DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
            DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);

            if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
            {
              DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
            }
          }
        });

        FunctionDefinition.Changings.ForEach(e =>
        {
          if (Convert.ToBoolean(e.Passed))
          {
            DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
            DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);

            if (e.DataType == "STRUCTURE")
            {
              DesignHelper.ValidateForUniqueNameInObjectRecursive(structureNames, e.StructureFields);
            }
          }
        });

        FunctionDefinition.Tables.ForEach(e =>
        {
          if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
          {
            DesignHelper.ValidateForUniqueNameInObject(variableNames, e.Variable);
            // Table names have their own list, so a table name only has to be unique among other
            // table names.
            DesignHelper.ValidateForUniqueNameInObject(tableNames, e.TableName);
            DesignHelper.ValidateForUniqueNameInObject(structureNames, e.StructureName);
          }
        });
      }
      catch (Exception ex)
      {
        // Any exception from the uniqueness helpers lands here, and its message is shown as the
        // name defined more than once.
        MessageBox.Show(string.Format("Name {0} is more than once defined.\n\nPlease provide an unique value as variable, structure and table names.", ex.Message), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        return false;
      }

      // for all already stored definitions in the file we have to check that the names are unique

      // check that the names are unique and that there are no naming conflicts
      if (FunctionDefinition.Exports.Exists(e =>
          {
            name = e.Name;

            // Unselected parameters are never generated, so their names are not checked.
            if (Convert.ToBoolean(e.Passed))
            {
              // when the name is not a valid identifier, then variable and structure name must be valid
              if (!DesignHelper.IsValidIdentifier(e.Name))
              {
                // A name that is not a valid identifier cannot be used directly, so a valid
                // explicit Variable and StructureName are both required.
                if (string.IsNullOrEmpty(e.Variable) || !DesignHelper.IsValidIdentifier(e.Variable))
                {
                  return true;
                }

                if (string.IsNullOrEmpty(e.StructureName) || !DesignHelper.IsValidIdentifier(e.StructureName))
                {
                  return true;
                }
              }

              // when variable is not set, then name must be a valid name
              if (string.IsNullOrEmpty(e.Variable) && DesignHelper.IsReservedName(e.Name))
              {
                // An empty Variable falls back to the parameter name, which must not be one of the
                // names DesignHelper.IsReservedName reserves.
                return true;
              }

              // check that variable and structure name have no conflicts with the naming in the base class
              if (DesignHelper.IsReservedName(e.Variable) || DesignHelper.IsReservedName(e.StructureName))
              {
                return true;
              }
              // When classes are not reused, a STRUCTURE or ITAB export must not produce a
              // structure name that another definition already uses. The helper reports the kind
              // of collision through type.
              if (!ReuseClasses)
              {
                if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                {
                  if (DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, this.Definitions, ref type))
                  {
                    return true;
                  }
                }
              }
            }

            return false;
          }))
      {
        // The tab switch happens before the message box, so the grid with the offending row is
        // visible when the box closes.
        TabControl.SelectedTab = ExportsTab;

        // "STRUCTUREALREADYINUSE" is the only type value with its own export message. Every other
        // failure gets the generic invalid or reserved names message.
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
      else if (FunctionDefinition.Imports.Exists(e =>
          {
            // Same rule set as the exports check, but a parameter counts as selected if it is
            // either returned or passed.
            name = e.Name;

            if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
            {
              // when the name is not a valid identifier, then variable and structure name must be valid
              if (!DesignHelper.IsValidIdentifier(e.Name))
              {
                if (string.IsNullOrEmpty(e.Variable) || !DesignHelper.IsValidIdentifier(e.Variable))
                {
                  return true;
                }

                if (string.IsNullOrEmpty(e.StructureName) || !DesignHelper.IsValidIdentifier(e.StructureName))
                {
                  return true;
                }
              }

              // when variable is not set, then name must be a valid name
              if (string.IsNullOrEmpty(e.Variable) && DesignHelper.IsReservedName(e.Name))
              {
                return true;
              }

              // check that variable and structure name have no conflicts with the naming in the base class
              if (DesignHelper.IsReservedName(e.Variable) || DesignHelper.IsReservedName(e.StructureName))
              {
                return true;
              }
              // The structure collision check runs only when classes are not reused, as for
              // exports.
              if (!ReuseClasses)
              {
                if (e.DataType == "STRUCTURE" || e.DataType == "ITAB")
                {
                  if (DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, this.Definitions, ref type))
                  {
                    return true;
                  }
                }
              }
            }

            return false;
          }))
      {
        TabControl.SelectedTab = ImportsTab;

        // A structure collision gets its own message for imports. Every other failure in the
        // lambda gets the generic text.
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
      else if (FunctionDefinition.Changings.Exists(e =>
          {
            // Same checks for changings, plus ValidateForValidStructureFields.
            name = e.Name;

            if (Convert.ToBoolean(e.Passed))
            {
              // when the name is not a valid identifier, then variable and structure name must be valid
              if (!DesignHelper.IsValidIdentifier(e.Name))
              {
                if (string.IsNullOrEmpty(e.Variable) || !DesignHelper.IsValidIdentifier(e.Variable))
                {
                  return true;
                }

                if (string.IsNullOrEmpty(e.StructureName) || !DesignHelper.IsValidIdentifier(e.StructureName))
                {
                  return true;
                }
              }

              // when variable is not set, then name must be a valid name
              if (string.IsNullOrEmpty(e.Variable) && DesignHelper.IsReservedName(e.Name))
              {
                return true;
              }

              // check that variable and structure name have no conflicts with the naming in the base class
              if (DesignHelper.IsReservedName(e.Variable) || DesignHelper.IsReservedName(e.StructureName))
              {
                return true;
              }
              // This field-validity check is applied to changings and tables only, not to exports
              // or imports.
              if (!DesignHelper.ValidateForValidStructureFields(e.StructureFields))
              {
                return true;
              }
              if (!ReuseClasses)
              {
                // As in the earlier field-uniqueness pass, only STRUCTURE changings take part in
                // the collision check. ITAB changings skip it.
                if (e.DataType == "STRUCTURE" && DesignHelper.ExistsStructureWithIdenticalNameRecursive(e.StructureFields, e.Name, e.StructureName, this.Definitions, ref type))
                {
                  return true;
                }
              }
            }

            return false;
          }))
      {
        TabControl.SelectedTab = ChangingTab;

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
      else if (FunctionDefinition.Tables.Exists(e =>
        {
          // Tables have a third generated name, TableName, so a table whose name is not an
          // identifier needs Variable, TableName and StructureName all valid.
          name = e.Name;

          if (Convert.ToBoolean(e.Returned) || Convert.ToBoolean(e.Passed))
          {
            // when the name is not a valid identifier, then variable and structure name must be valid
            if (!DesignHelper.IsValidIdentifier(e.Name))
            {
              if (string.IsNullOrEmpty(e.Variable) || !DesignHelper.IsValidIdentifier(e.Variable))
              {
                return true;
              }

              if (string.IsNullOrEmpty(e.TableName) || !DesignHelper.IsValidIdentifier(e.TableName))
              {
                return true;
              }

              if (string.IsNullOrEmpty(e.StructureName) || !DesignHelper.IsValidIdentifier(e.StructureName))
              {
                return true;
              }
            }

            // check that variable, table and structure name have no conflicts with the naming in the base class
            if (DesignHelper.IsReservedName(e.Variable) || DesignHelper.IsReservedName(e.TableName) || DesignHelper.IsReservedName(e.StructureName))
            {
              return true;
            }

            if (!DesignHelper.ValidateForValidStructureFields(e.StructureFields))
            {
              return true;
            }

            if (!ReuseClasses)
            {
              // An empty TableName means a default of Name plus "Table" is checked instead. For
              // example, a table ITEMS with no TableName is checked as "ITEMSTable".
              if (string.IsNullOrEmpty(e.TableName))
              {
                if (this.Definitions.ExistsObjectWithIdenticalName(string.Concat(e.Name, "Table")))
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
              // The same default applies to structures. An empty StructureName for ITEMS is
              // checked as "ITEMSStructure".
              if (string.IsNullOrEmpty(e.StructureName))
              {
                if (this.Definitions.ExistsObjectWithIdenticalName(string.Concat(e.Name, "Structure")))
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
        TabControl.SelectedTab = TablesTab;

        // Tables can fail for a table name or a structure name already in use, so there are three
        // possible messages here instead of two.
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

      // Reached only when every check above passed. OnOkClick then serializes the definition.
      return true;
    }

    /// <summary>
    /// Builds a fresh FunctionDefinition from live metadata and shows it in the grids. The method
    /// name gets a suffix when functions with the same name already exist: if 2 exist, number is 2
    /// and "_3" is appended before conversion, while 0 adds nothing.
    /// </summary>
    private void CreateFunctionDefinition(string functionName, string description)
    {
      int number = this.Definitions.GetNumberOfWithIdenticalFunctionName(functionName);
      string methodName = DesignHelper.ConvertNameToValidIdentifier(string.Concat(functionName, number > 0 ? "_" + (number + 1).ToString() : string.Empty));
      FunctionDefinition function = new FunctionDefinition();
      function.Name = functionName;
      function.MethodName = methodName;
      function.AccessModifier = "Public";
      function.Description = description;

      // Any failure while reading metadata shows one message and closes the dialog.
      // FunctionDefinition is assigned only as the last step, so after an exception it is still
      // whatever it was before.
      try
      {
        // Opens the connection only when Ping reports it is not usable. The success path closes it
        // again below.
        if (!this.Connection.Ping())
        {
          this.Connection.Open();
        }

        RFCFunction targetFunction = this.Connection.CreateFunction(functionName);

        // The complete function metadata is serialized and kept with the definition, next to the
        // per-parameter lists built below.
        function.ERPFunctionXml = DataContractSerializerHelper.SerializeNamespaceOptimized(targetFunction.ToERPFunction());

        // Counts structure names already used within this function. It is passed to every
        // recursive field build, so repeated nested structures are numbered too, but at top level
        // only structure-typed imports add to it directly.
        Dictionary<string, int> localStructures = new Dictionary<string, int>();

        // imports
        foreach (RFCParameter parameter in targetFunction.Imports)
        {
          // Each import starts with both flags "False" and empty text fields, so nothing is
          // generated until the user ticks Return or Pass.
          ImportDefinition import = new ImportDefinition(parameter.Name, DesignHelper.GetTypeNameFromRFCTYPE(parameter.Type), false.ToString(), false.ToString(), string.Empty, string.Empty, string.Empty);

          function.Imports.Add(import);

          string name = import.Name;
          // If the name is not a valid identifier, the converted name becomes the Variable and the
          // name plus "Structure" becomes the StructureName.
          if (!DesignHelper.IsValidIdentifier(name))
          {
            name = DesignHelper.ConvertNameToValidIdentifier(name);

            import.Variable = name;
            import.StructureName = string.Concat(name, "Structure");
          }

          // The count adds matches in Definitions to matches earlier in this function. If either
          // count is nonzero or the name is reserved, the number is raised by one and appended.
          // For example, 1 existing match gives the suffix 2, so the Variable is name+"2" and the
          // StructureName is name+"Structure2".
          if (parameter.IsStructure())
          {
            int identicalStructures = this.Definitions.GetNumberOfStructuresWithIdenticalName(import.Name);
            identicalStructures += DesignHelper.GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(import.Name, localStructures);
            if (identicalStructures > 0 || DesignHelper.IsReservedName(import.Name))
            {
              identicalStructures++;

              import.Variable = string.Concat(name, identicalStructures);
              import.StructureName = string.Concat(name, "Structure", identicalStructures);
            }

            // The fixed length, the ABAP structure name and a tree of field definitions are copied
            // from the RFC structure's columns.
            RFCStructure structure = parameter.ToStructure();
            RFCTableColumnCollection structureCollection = structure.Columns;

            import.FixedLength = structureCollection.FixedLength.ToString();
            import.ABAPStructureName = structureCollection.ABAPStructureName;

            // create tree from structure fields
            DesignHelper.CreateStructureFieldDefinitionRecursive(structureCollection, import.StructureFields, this.Definitions, localStructures);
          }
          else if (parameter.IsTable())
          {
            // The table-typed import branch counts matches in Definitions only. Unlike the
            // structure branch, it does not add localStructures.
            int identicalStructures = this.Definitions.GetNumberOfStructuresWithIdenticalName(import.Name);
            if (identicalStructures > 0 || DesignHelper.IsReservedName(import.Name))
            {
              identicalStructures++;

              import.Variable = string.Concat(name, identicalStructures);
              import.StructureName = string.Concat(name, "Structure", identicalStructures);
            }

            RFCTable table = parameter.ToTable();
            RFCTableColumnCollection tableCollection = table.Columns;

            import.FixedLength = tableCollection.FixedLength.ToString();
            import.ABAPStructureName = tableCollection.ABAPStructureName;

            // create tree from structure fields
            DesignHelper.CreateStructureFieldDefinitionRecursive(tableCollection, import.StructureFields, this.Definitions, localStructures);
          }
          else
          {
            // A scalar import whose name is reserved gets "1" appended to its variable name. It
            // keeps no structure name.
            if (DesignHelper.IsReservedName(import.Name))
            {
              import.Variable = name + "1";
            }
          }
        }

        // exports
        foreach (RFCParameter parameter in targetFunction.Exports)
        {
          // Exports start with Pass set to "False" and empty strings for the other text fields.
          ExportDefinition export = new ExportDefinition(parameter.Name, DesignHelper.GetTypeNameFromRFCTYPE(parameter.Type), false.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);

          function.Exports.Add(export);

          string name = export.Name;
          if (!DesignHelper.IsValidIdentifier(name))
          {
            name = DesignHelper.ConvertNameToValidIdentifier(name);

            export.Variable = name;
            export.StructureName = string.Concat(name, "Structure");
          }

          if (parameter.IsStructure())
          {
            // Exports use the same numbering rule as imports, but count only matches in
            // Definitions, without localStructures.
            int identicalStructures = this.Definitions.GetNumberOfStructuresWithIdenticalName(export.Name);
            if (identicalStructures > 0 || DesignHelper.IsReservedName(export.Name))
            {
              identicalStructures++;

              export.Variable = string.Concat(name, identicalStructures);
              export.StructureName = string.Concat(name, "Structure", identicalStructures);
            }

            RFCStructure structure = parameter.ToStructure();
            RFCTableColumnCollection structureCollection = structure.Columns;

            export.FixedLength = structureCollection.FixedLength.ToString();
            export.ABAPStructureName = structureCollection.ABAPStructureName;

            // create tree from structure fields
            DesignHelper.CreateStructureFieldDefinitionRecursive(structureCollection, export.StructureFields, this.Definitions, localStructures);
          }
          else if (parameter.IsTable())
          {
            int identicalStructures = this.Definitions.GetNumberOfStructuresWithIdenticalName(export.Name);
            if (identicalStructures > 0 || DesignHelper.IsReservedName(export.Name))
            {
              identicalStructures++;

              export.Variable = string.Concat(name, identicalStructures);
              export.StructureName = string.Concat(name, "Structure", identicalStructures);
            }

            RFCTable table = parameter.ToTable();
            RFCTableColumnCollection tableCollection = table.Columns;

            export.FixedLength = tableCollection.FixedLength.ToString();
            export.ABAPStructureName = tableCollection.ABAPStructureName;

            // create tree from structure fields
            DesignHelper.CreateStructureFieldDefinitionRecursive(tableCollection, export.StructureFields, this.Definitions, localStructures);
          }
          else
          {
            // A scalar export whose name is reserved gets "1" appended to its variable name.
            if (DesignHelper.IsReservedName(export.Name))
            {
              export.Variable = name + "1";
            }
          }
        }

        // changings
        foreach (RFCParameter parameter in targetFunction.Changings)
        {
          // Changings follow the same pattern, with a single "False" flag for Pass.
          ChangingDefinition changing = new ChangingDefinition(parameter.Name, DesignHelper.GetTypeNameFromRFCTYPE(parameter.Type), false.ToString(), string.Empty, string.Empty);

          function.Changings.Add(changing);

          string name = changing.Name;
          if (!DesignHelper.IsValidIdentifier(name))
          {
            name = DesignHelper.ConvertNameToValidIdentifier(name);

            changing.Variable = name;
            changing.StructureName = string.Concat(name, "Structure");
          }

          if (parameter.IsStructure())
          {
            int identicalStructures = this.Definitions.GetNumberOfStructuresWithIdenticalName(changing.Name);
            if (identicalStructures > 0 || DesignHelper.IsReservedName(changing.Name))
            {
              identicalStructures++;

              changing.Variable = string.Concat(name, identicalStructures);
              changing.StructureName = string.Concat(name, "Structure", identicalStructures);
            }

            RFCStructure structure = parameter.ToStructure();
            RFCTableColumnCollection structureCollection = structure.Columns;

            changing.FixedLength = structureCollection.FixedLength.ToString();
            changing.ABAPStructureName = structureCollection.ABAPStructureName;

            // create tree from structure fields
            DesignHelper.CreateStructureFieldDefinitionRecursive(structureCollection, changing.StructureFields, this.Definitions, localStructures);
          }
          else if (parameter.IsTable())
          {
            int identicalStructures = this.Definitions.GetNumberOfStructuresWithIdenticalName(changing.Name);
            if (identicalStructures > 0 || DesignHelper.IsReservedName(changing.Name))
            {
              identicalStructures++;

              changing.Variable = string.Concat(name, identicalStructures);
              changing.StructureName = string.Concat(name, "Structure", identicalStructures);
            }

            RFCTable table = parameter.ToTable();
            RFCTableColumnCollection tableCollection = table.Columns;

            changing.FixedLength = tableCollection.FixedLength.ToString();
            changing.ABAPStructureName = tableCollection.ABAPStructureName;

            // create tree from structure fields
            DesignHelper.CreateStructureFieldDefinitionRecursive(tableCollection, changing.StructureFields, this.Definitions, localStructures);
          }
          else
          {
            // Unlike imports and exports, this branch appends "1" to the raw parameter name rather
            // than to the converted name.
            if (DesignHelper.IsReservedName(changing.Name))
            {
              changing.Variable = changing.Name + "1";
            }
          }
        }

        // tables
        foreach (RFCTable parameter in targetFunction.Tables)
        {
          // Table parameters start with Returned and Passed both "False". No identifier conversion
          // is done here, so all suffixed names below are built from the raw table name.
          FTableDefinition table = new FTableDefinition(parameter.Name, false.ToString(), false.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);

          function.Tables.Add(table);

          int identicalStructures = this.Definitions.GetNumberOfStructuresWithIdenticalName(table.Name);
          // Numbering works as in the other branches but also sets a table name. For example, 1
          // existing match gives Variable name+"2", TableName name+"Table2" and StructureName
          // name+"Structure2".
          if (identicalStructures > 0 || DesignHelper.IsReservedName(table.Name))
          {
            identicalStructures++;

            table.Variable = string.Concat(table.Name, identicalStructures);
            table.TableName = string.Concat(table.Name, "Table", identicalStructures);
            table.StructureName = string.Concat(table.Name, "Structure", identicalStructures);
          }

          RFCTableColumnCollection tableCollection = parameter.Columns;

          table.FixedLength = tableCollection.FixedLength.ToString();
          table.ABAPStructureName = tableCollection.ABAPStructureName;

          // Table columns become a flat list of field definitions, one per column, holding its
          // type, length, decimals and offset. CheckFieldNaming then adjusts each field's naming.
          foreach (RFCTableColumn tableColumn in tableCollection)
          {
            StructureFieldDefinition structureField = new StructureFieldDefinition(tableColumn.Name, false.ToString(), string.Empty, DesignHelper.GetTypeNameFromRFCTYPE(tableColumn.Type), tableColumn.Type.ToString(), tableColumn.Length.ToString(), tableColumn.Decimals.ToString(), tableColumn.Offset.ToString());

            table.StructureFields.Add(structureField);

            DesignHelper.CheckFieldNaming(structureField);
          }
        }

        // Closed only on the success path. If an exception is thrown after Open, the catch closes
        // the form but does not close the connection.
        this.Connection.Close();

        // The controls are filled before FunctionDefinition is replaced. Grid writes raise the
        // cell handlers, which can index into FunctionDefinition.
        Function.Text = function.Name;
        MethodName.Text = function.MethodName;
        AccessModifier.Text = function.AccessModifier;

        UpdateImportsGrid(function.Imports);
        UpdateExportsGrid(function.Exports);
        UpdateChangingGrid(function.Changings);
        UpdateTablesGrid(function.Tables);
        MethodName.SelectionStart = 0; // that the textbox displays the start of the text
        MethodName.Focus();

        // From this point the four lists and the four grids line up row for row, which every
        // handler and UpdateFunctionDefinition depend on.
        this.FunctionDefinition = function;
      }
      catch
      {
        // One message covers every error in the try block, from opening the connection to filling
        // the grids, and the dialog then closes.
        MessageBox.Show("The application could not read structure of the table.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        Close();
      }
    }

    /// <summary>
    /// Clears and refills the Imports grid with one row per import, in list order, so row index
    /// equals list index. Column 6 needs no value because the link column shows its "Edit" text.
    /// </summary>
    private void UpdateImportsGrid(List<ImportDefinition> imports)
    {
      this.ImportsGrid.SuspendLayout();

      this.ImportsGrid.Rows.Clear();

      foreach (ImportDefinition import in imports)
      {
        int index = this.ImportsGrid.Rows.Add();
        // Returned and Passed are stored as strings. Convert.ToBoolean turns "True" and "False"
        // into the bools the checkbox cells and the Return handler's cast expect.
        this.ImportsGrid[0, index].Value = Convert.ToBoolean(import.Returned);
        this.ImportsGrid[1, index].Value = Convert.ToBoolean(import.Passed);
        this.ImportsGrid[2, index].Value = import.DataType;
        this.ImportsGrid[3, index].Value = import.Name;
        this.ImportsGrid[4, index].Value = import.Variable;
        this.ImportsGrid[5, index].Value = import.StructureName;
      }

      this.ImportsGrid.ResumeLayout();
    }

    /// <summary>
    /// Same refill for exports. Exports have no Return column, and Value goes in column 4.
    /// </summary>
    private void UpdateExportsGrid(List<ExportDefinition> exports)
    {
      this.ExportsGrid.SuspendLayout();

      this.ExportsGrid.Rows.Clear();

      foreach (ExportDefinition export in exports)
      {
        int index = this.ExportsGrid.Rows.Add();
        this.ExportsGrid[0, index].Value = Convert.ToBoolean(export.Passed);
        this.ExportsGrid[1, index].Value = export.DataType;
        this.ExportsGrid[2, index].Value = export.Name;
        this.ExportsGrid[3, index].Value = export.Variable;
        this.ExportsGrid[4, index].Value = export.Value;
        this.ExportsGrid[5, index].Value = export.StructureName;
      }

      this.ExportsGrid.ResumeLayout();
    }

    /// <summary>
    /// Same refill for changings. Its five value columns end with Structure Name at index 4.
    /// </summary>
    private void UpdateChangingGrid(List<ChangingDefinition> changings)
    {
      this.ChangingGrid.SuspendLayout();

      this.ChangingGrid.Rows.Clear();

      foreach (ChangingDefinition changing in changings)
      {
        int index = this.ChangingGrid.Rows.Add();
        this.ChangingGrid[0, index].Value = Convert.ToBoolean(changing.Passed);
        this.ChangingGrid[1, index].Value = changing.DataType;
        this.ChangingGrid[2, index].Value = changing.Name;
        this.ChangingGrid[3, index].Value = changing.Variable;
        this.ChangingGrid[4, index].Value = changing.StructureName;
      }

      this.ChangingGrid.ResumeLayout();
    }

    /// <summary>
    /// Same refill for tables. With no Type column, Name is at index 2 and Table Name takes index
    /// 4.
    /// </summary>
    private void UpdateTablesGrid(List<FTableDefinition> tables)
    {
      this.TablesGrid.SuspendLayout();

      this.TablesGrid.Rows.Clear();

      foreach (FTableDefinition table in tables)
      {
        int index = this.TablesGrid.Rows.Add();
        this.TablesGrid[0, index].Value = Convert.ToBoolean(table.Returned);
        this.TablesGrid[1, index].Value = Convert.ToBoolean(table.Passed);
        this.TablesGrid[2, index].Value = table.Name;
        this.TablesGrid[3, index].Value = table.Variable;
        this.TablesGrid[4, index].Value = table.TableName;
        this.TablesGrid[5, index].Value = table.StructureName;
      }

      this.TablesGrid.ResumeLayout();
    }

    /// <summary>
    /// Copies control values back into the model before validation. It walks each list by index and
    /// reads the same index from the matching grid, relying on UpdateImportsGrid and its siblings
    /// having created one row per item.
    /// </summary>
    private void UpdateFunctionDefinition()
    {
      this.FunctionDefinition.Name = Function.Text;
      // The converted method name goes both into the model and back into the text box, so the user
      // sees the name that will be validated and saved.
      this.FunctionDefinition.MethodName = this.MethodName.Text = DesignHelper.ConvertNameToValidIdentifier(this.MethodName.Text);
      this.FunctionDefinition.AccessModifier = AccessModifier.Text;

      for (int index = 0; index < this.FunctionDefinition.Imports.Count; index++)
      {
        ImportDefinition import = this.FunctionDefinition.Imports[index];
        DataGridViewRow gridRow = this.ImportsGrid.Rows[index];

        import.Returned = gridRow.Cells[0].Value.ToString();
        import.Passed = gridRow.Cells[1].Value.ToString();
        import.Variable = (gridRow.Cells[4].Value ?? string.Empty).ToString();
        import.StructureName = (gridRow.Cells[5].Value ?? string.Empty).ToString();
      }

      for (int index = 0; index < this.FunctionDefinition.Exports.Count; index++)
      {
        ExportDefinition export = this.FunctionDefinition.Exports[index];
        DataGridViewRow gridRow = this.ExportsGrid.Rows[index];

        // Text cells left empty are null, so they are stored as empty strings. The Pass checkbox
        // is converted with ToString like the other flags.
        export.Passed = gridRow.Cells[0].Value.ToString();
        export.Variable = (gridRow.Cells[3].Value ?? string.Empty).ToString();
        export.Value = (gridRow.Cells[4].Value ?? string.Empty).ToString();
        export.StructureName = (gridRow.Cells[5].Value ?? string.Empty).ToString();
      }

      for (int index = 0; index < this.FunctionDefinition.Changings.Count; index++)
      {
        ChangingDefinition changing = this.FunctionDefinition.Changings[index];
        DataGridViewRow gridRow = this.ChangingGrid.Rows[index];

        changing.Passed = gridRow.Cells[0].Value.ToString();
        changing.Variable = (gridRow.Cells[3].Value ?? string.Empty).ToString();
        changing.StructureName = (gridRow.Cells[4].Value ?? string.Empty).ToString();
      }

      for (int index = 0; index < this.FunctionDefinition.Tables.Count; index++)
      {
        FTableDefinition table = this.FunctionDefinition.Tables[index];
        DataGridViewRow gridRow = this.TablesGrid.Rows[index];

        // Tables keep both flags plus three names. The Name column is read-only and is not copied
        // back.
        table.Returned = gridRow.Cells[0].Value.ToString();
        table.Passed = gridRow.Cells[1].Value.ToString();
        table.Variable = (gridRow.Cells[3].Value ?? string.Empty).ToString();
        table.TableName = (gridRow.Cells[4].Value ?? string.Empty).ToString();
        table.StructureName = (gridRow.Cells[5].Value ?? string.Empty).ToString();
      }
    }

    /// <summary>
    /// Shows the about box modally. The function dialog's state is unchanged.
    /// </summary>
    private void OnAboutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      AboutDialog dialog = new AboutDialog();
      dialog.ShowDialog();
    }

    #endregion
  }
}
