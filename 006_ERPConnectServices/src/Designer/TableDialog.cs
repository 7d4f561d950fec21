namespace ERPConnectServices.Designer {
  #region Using Directives

  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.IO;
  using System.Windows.Forms;
  using System.Xml.Serialization;

  using ERPConnect.Utils;

  #endregion

  #region TableDialog

  /// <summary>
  /// Dialog to maintain table definitions.
  /// </summary>
  internal partial class TableDialog : Form {

    #region Class Member Declarations

    private Microsoft.VisualStudio.Modeling.Store _store;

    private Guid _id;

    private bool _reuseClasses;

    private Definitions _definitions;

    private ERPConnect.R3Connection _connection;

    private String _internalXML;

    private TableDefinition _tableDefinition;

    #endregion

    #region Public Properties

    public Microsoft.VisualStudio.Modeling.Store Store {
      get {
        return _store;
      }
    }

    public Guid Id {
      get {
        return _id;
      }
    }

    public bool ReuseClasses {
      get {
        return _reuseClasses;
      }
    }

    public Definitions Definitions {
      get {
        // The definitions are loaded on first use from Store and Id. The constructor must have set
        // both before this runs.
        if (_definitions == null) _definitions = DesignHelper.GetDefinitions(Store, Id);

        return _definitions;
      }
    }

    public ERPConnect.R3Connection Connection {
      get {
        return _connection;
      }
      set {
        _connection = value;
      }
    }

    public String InternalXML {
      get {
        return _internalXML;
      }
      set {
        _internalXML = value;
      }
    }

    public TableDefinition TableDefinition {
      get {
        return _tableDefinition;
      }
      set {
        _tableDefinition = value;
      }
    }

    #endregion

    #region TableDialog

    /// <summary>
    /// Initializes a new instance of the <see cref="TableDialog"/> class.
    /// </summary>
    /// <param name="store">Store.</param>
    /// <param name="id">Element id.</param>
    /// <param name="reuseClasses">Reuse classes.</param>
    public TableDialog(Microsoft.VisualStudio.Modeling.Store store, Guid id, bool reuseClasses) {
      // Store values.
      _store = store;
      _id = id;
      _reuseClasses = reuseClasses;

      // Initialize components.
      InitializeComponent();
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Handles the Load event of the TableDialog control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnTableDialogLoad(object sender, EventArgs e) {
      // Without stored XML the dialog starts by searching for a table. Otherwise it restores the
      // saved definition.
      if (String.IsNullOrEmpty(InternalXML)) {
        // Index 0 is "Public", which matches the modifier that CreateTableDefinition assigns.
        AccessModifier.SelectedIndex = 0;

        SearchDialog dialog = new SearchDialog();
        dialog.Type = SearchDialog.SearchTypes.Table;
        dialog.Connection = this.Connection;

        // If the search is cancelled, the dialog closes before it is shown. No definition is
        // created in that case.
        if (dialog.ShowDialog() != DialogResult.OK)
          Close();
        else
          CreateTableDefinition(dialog.ObjectName, dialog.ObjectDescription);
      }
      else {
        // The saved names are converted again on restore, so the boxes hold valid identifiers.
        this.TableDefinition = ERPConnectServices.Designer.TableDefinition.Create(InternalXML);

        this.Table.Text = this.TableDefinition.Name;
        ClassName.Text = DesignHelper.ConvertNameToValidIdentifier(this.TableDefinition.ClassName);
        AccessModifier.Text = this.TableDefinition.AccessModifier;
        CustomFunction.Text = DesignHelper.ConvertNameToValidIdentifier(this.TableDefinition.CustomFunction);

        FieldGrid.SuspendLayout();
        FieldGrid.Rows.Clear();

        foreach (TableFieldDefinition f in this.TableDefinition.Fields) {
          int row = FieldGrid.Rows.Add();
          // Selected is kept as a string, so it is converted back to a bool for the checkbox
          // column.
          FieldGrid[0, row].Value = Convert.ToBoolean(f.Selected);
          FieldGrid[1, row].Value = f.Name;
          FieldGrid[2, row].Value = f.MemberName;
          FieldGrid[3, row].Value = f.DataType;
          FieldGrid[4, row].Value = f.Description;
        }

        FieldGrid.ResumeLayout();

        ClassName.SelectionStart = 0;
        ClassName.Focus();
      }
    }

    /// <summary>
    /// Called when [basic data text changed].
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnBasicDataTextChanged(object sender, EventArgs e) {
      TextBox textBox = sender as TextBox;

      if (textBox != null && !String.IsNullOrEmpty(textBox.Text)) {
        // Setting Text raises TextChanged again. The converted text passes IsValidIdentifier, so
        // it does not loop.
        if (!DesignHelper.IsValidIdentifier(textBox.Text)) textBox.Text = DesignHelper.ConvertNameToValidIdentifier(textBox.Text);
      }
    }

    /// <summary>
    /// Handles the Click event of the SearchClick control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnSearchClick(object sender, EventArgs e) {
      SearchDialog dialog = new SearchDialog();
      dialog.Type = SearchDialog.SearchTypes.Table;
      dialog.Connection = this.Connection;

      if (dialog.ShowDialog() == DialogResult.OK) CreateTableDefinition(dialog.ObjectName, dialog.ObjectDescription);
    }

    /// <summary>
    /// Handles the Click event of the PreviewClick control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnPreviewClick(object sender, EventArgs e) {
      try {
        this.Cursor = Cursors.WaitCursor;

        // The preview reads the current unsaved grid state, not the last stored XML.
        UpdateTableDefinition();

        // The connection is opened only when Ping fails, which reuses an open one.
        if (!this.Connection.Ping()) this.Connection.Open();

        ReadTable read = new ERPConnect.Utils.ReadTable(this.Connection);
        read.TableName = this.TableDefinition.Name;
        // The preview is limited to 100 rows.
        read.RowCount = 100;

        // Set the custom function name if defined.
        if (!String.IsNullOrEmpty(this.TableDefinition.CustomFunction)) read.SetCustomFunctionName(this.TableDefinition.CustomFunction);

        read.RetrieveAllFieldsOfTable();

        int fieldLength = 0;

        foreach (TableFieldDefinition tableField in this.TableDefinition.Fields) {
          if (Convert.ToBoolean(tableField.Selected)) {
            // With a custom function, every selected field is added without the lookup or the 512
            // limit.
            if (String.IsNullOrEmpty(this.TableDefinition.CustomFunction)) {
              ReadTableField readField = null;

              foreach (ReadTableField check in read.Fields) {
                if (check.FieldName == tableField.Name) {
                  readField = check;
                  break;
                }
              }

              // A selected field that the table no longer has aborts the preview through the catch
              // below.
              if (readField == null) throw new ApplicationException("Table field " + tableField.Name + " is not available");

              // The sum only grows while it is still at or below 512, so the check fires once, on
              // the field that crosses the limit. For example, lengths 300, 200 and 50 give 300,
              // then 500, then 550, which is over 512. The loop then breaks before AddField, so
              // the crossing field and all later ones are left out of the preview. This limit
              // applies only when no custom function is set.
              if (fieldLength < 512 && (fieldLength += readField.Length) > 512) {
                MessageBox.Show("Not all fields can be displayed in preview mode. Please provide a custom function in the dialog to display all fields in preview mode.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                break;
              }
            }

            read.AddField(tableField.Name);
          }
        }

        read.Run();

        System.Data.DataTable result = read.Result;

        this.Connection.Close();

        PreviewDialog dialog = new PreviewDialog(result);
        dialog.ShowDialog();
      }
      catch (Exception ex) {
        MessageBox.Show("An error has occurred during the preview execution:\n\n" + ex.Message, "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Handles the CellValueChanged event of the FieldGridGrid control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data.</param>
    private void OnFieldGridCellValueChanged(object sender, DataGridViewCellEventArgs e) {
      // A negative row index means a header cell, which has no field.
      if (e.RowIndex < 0) return;

      // Update captions when necessary.
      if (e.ColumnIndex == 2) {
        string value = (FieldGrid[e.ColumnIndex, e.RowIndex].Value ?? String.Empty).ToString();

        if (String.IsNullOrEmpty(value)) return;

        if (!DesignHelper.IsValidIdentifier(value)) {
          // Fields is indexed by grid row, so both must keep the same order. UpdateTableDefinition
          // rebuilds Fields in grid row order to keep them aligned.
          TableFieldDefinition field = this.TableDefinition.Fields[e.RowIndex];
          value = DesignHelper.ConvertNameToValidIdentifier(value);
          field.MemberName = value;

          // Writing the cell raises CellValueChanged again. The converted value is a valid
          // identifier, so the second call does nothing more.
          FieldGrid[e.ColumnIndex, e.RowIndex].Value = value;
        }
      }
    }

    /// <summary>
    /// Handles the Click event of the OkClick control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnOkClick(object sender, EventArgs e) {
      // The grid and text boxes are copied into the definition first, so validation and the XML
      // reflect the current edits.
      UpdateTableDefinition();

      // The Ok button's DialogResult is OK, which would close the form. Setting None keeps it open
      // so the user can correct the input.
      if (!ValidateInput())
        DialogResult = DialogResult.None;
      else {    
        // Serialize settings.
        InternalXML = this.TableDefinition.ToXml();

        DialogResult = DialogResult.OK;
        Close();
      }
    }

    /// <summary>
    /// Validates the input fields.
    /// </summary>
    /// <returns></returns>
    private bool ValidateInput() {
      string name = String.Empty;

      if (!DesignHelper.IsValidIdentifier(this.TableDefinition.ClassName) ||
          DesignHelper.IsReservedName(this.TableDefinition.ClassName)) {
        MessageBox.Show("Class name is not a valid identifier.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
        ClassName.Focus();

        return false;
      }
      else if (this.Definitions.ExistsObjectWithIdenticalName(this.TableDefinition.ClassName)) {
        MessageBox.Show("Class name is not a unique name within the context of the ECS file.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
        ClassName.Focus();

        return false;
      }
      else if (!String.IsNullOrEmpty(this.TableDefinition.CustomFunction) &&
               (!DesignHelper.IsValidIdentifier(this.TableDefinition.CustomFunction) ||
                DesignHelper.IsReservedName(this.TableDefinition.CustomFunction))) {
        MessageBox.Show("Custom function name is defined but not a valid identifier.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        return false;
      }
      else if (this.TableDefinition.Fields.Exists(delegate(TableFieldDefinition f) {
        // Exists stops at the first match, so name holds the field that failed. On the later
        // checks it is only read when this test succeeds.
        name = f.Name;
        return Convert.ToBoolean(f.Selected) && (!DesignHelper.IsValidIdentifier(f.MemberName) || DesignHelper.IsReservedName(f.MemberName)); })) {
        MessageBox.Show(String.Format("Field {0} is marked but member name is not valid.", name), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        return false;
      }
      else if (!this.TableDefinition.Fields.Exists(delegate(TableFieldDefinition f) { return Convert.ToBoolean(f.Selected); })) {
        MessageBox.Show("At least one field must be selected for output as class property.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        return false;
      }
      else {
        List<string> memberNames = new List<string>();

        try {
          this.TableDefinition.Fields.ForEach(
          delegate(TableFieldDefinition f) {
            // Only selected fields must have unique member names. The exception message is shown
            // as the duplicate name.
            if (Convert.ToBoolean(f.Selected)) DesignHelper.ValidateForUniqueNameInObject(memberNames, f.MemberName);
          });
        }
        catch (Exception ex) {
          MessageBox.Show(String.Format("Member name {0} is more than once defined.\n\nPlease provide an unique value as member names.", ex.Message), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

          return false;
        }

        return true;
      }
    }

    /// <summary>
    /// Handles the Click event of the SelectAll control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnSelectAllClick(object sender, EventArgs e) {
      SelectFieldGridRows(true);
    }

    /// <summary>
    /// Handles the Click event of the SelectNone control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnSelectNoneClick(object sender, EventArgs e) {
      SelectFieldGridRows(false);
    }
    #endregion

    #region Helper Methods

    /// <summary>
    /// Selects all field grid entries.
    /// </summary>
    /// <param name="selected">If set to <c>true</c> all entries are selected.</param>
    private void SelectFieldGridRows(bool selected) {
      FieldGrid.SuspendLayout();

      // Column 0 is the "Out" checkbox column, which decides whether a field becomes a property.
      foreach (DataGridViewRow row in FieldGrid.Rows) row.Cells[0].Value = selected;

      FieldGrid.ResumeLayout();
    }

    /// <summary>
    /// Creates a table definition.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="description">Read table description.</param>
    private void CreateTableDefinition(String tableName, string description) {
      int classNameCount = this.Definitions.GetNumberOfWithIdenticalTableName(tableName);

      // The first class for a table keeps the converted table name. If one class already uses that
      // table, the suffix "_2" is added. If two already do, "_3" is added.
      string className = DesignHelper.ConvertNameToValidIdentifier(tableName + (classNameCount > 0 ? "_" + (classNameCount + 1).ToString() : String.Empty));

      TableDefinition tableDefinition = new TableDefinition();
      tableDefinition.Name = tableName;
      tableDefinition.ClassName = className;
      // "Public" matches the first entry of the AccessModifier list.
      tableDefinition.AccessModifier = "Public";
      tableDefinition.CustomFunction = String.Empty;
      tableDefinition.Description = description;

      try {
        if (!this.Connection.Ping()) this.Connection.Open();

        ReadTable read = new ERPConnect.Utils.ReadTable(this.Connection);
        read.TableName = tableName;
        read.RetrieveAllFieldsOfTable();

        int fieldLength = 0;
        bool selected = true, inconsistence = false;

        foreach (ReadTableField tableField in read.Fields) {
          // This uses the same 512 running sum as the preview. The field that crosses the limit
          // and every field after it get selected = false, because selected is never reset. After
          // the limit is crossed the sum stops growing. With lengths 300, 200 and 50, the first
          // two are selected and the third is not.
          if (fieldLength < 512 && (fieldLength += tableField.Length) > 512) selected = false;

          try {
            // Prevent compile problems with reserved words
            string customMemberName = tableField.FieldName + (DesignHelper.IsReservedName(tableField.FieldName) ? "1" : String.Empty);

            tableDefinition.Fields.Add(new TableFieldDefinition(tableField.FieldName, customMemberName, DesignHelper.GetTypeName(tableField.ABAPType), selected.ToString(), tableField.FieldText));
          }
          catch {
            inconsistence = true;
            break;
          }
        }

        this.Connection.Close();

        if (inconsistence) {
          MessageBox.Show("The table structure contains invaild data types. The table cannot be used with ERPConnect Services.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
          // Closing here ends the dialog without storing a definition, even when it was opened
          // through Search.
          Close();

          return;
        }

        // Store table definition before the grid raises CellValueChanged.
        this.TableDefinition = tableDefinition;

        // Create user interface.
        this.Table.Text = tableDefinition.Name;
        ClassName.Text = tableDefinition.ClassName;
        AccessModifier.Text = tableDefinition.AccessModifier;
        CustomFunction.Text = tableDefinition.CustomFunction;

        FieldGrid.SuspendLayout();
        FieldGrid.Rows.Clear();

        foreach (TableFieldDefinition f in tableDefinition.Fields) {
          int row = FieldGrid.Rows.Add();
          FieldGrid[0, row].Value = Convert.ToBoolean(f.Selected);
          FieldGrid[1, row].Value = f.Name;
          FieldGrid[2, row].Value = f.MemberName;
          FieldGrid[3, row].Value = f.DataType;
          FieldGrid[4, row].Value = f.Description;
        }

        FieldGrid.ResumeLayout();

        ClassName.SelectionStart = 0;
        ClassName.Focus();

        // Store table definition.
        this.TableDefinition = tableDefinition;
      }
      catch (Exception ex) {
        MessageBox.Show("The application could not read structure of the table.\n\n" + ex.Message, "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);

        // Without any definition the dialog cannot continue.
        if (this.TableDefinition == null) Close();
      }
    }

    /// <summary>
    /// Updates the table definition.
    /// </summary>
    private void UpdateTableDefinition() {
      this.TableDefinition.Name = this.Table.Text;
      // The converted name is written back to the text box, so what the user sees matches what
      // gets validated and saved.
      this.TableDefinition.ClassName = ClassName.Text = DesignHelper.ConvertNameToValidIdentifier(ClassName.Text);
      this.TableDefinition.AccessModifier = AccessModifier.Text;
      // An empty custom function stays meaningful. Preview and validation treat an empty value as
      // "none set".
      this.TableDefinition.CustomFunction = CustomFunction.Text = DesignHelper.ConvertNameToValidIdentifier(CustomFunction.Text);
 
      // The field list is rebuilt from the grid. Cells are passed in constructor order: name (1),
      // member (2), type (3), selected (0), description (4). Selected is stored as the checkbox
      // value's string form, and an empty cell becomes an empty string.
      this.TableDefinition.Fields.Clear();

      foreach (DataGridViewRow row in FieldGrid.Rows) {
        this.TableDefinition.Fields.Add(new TableFieldDefinition(
          (row.Cells[1].Value ?? String.Empty).ToString(),
          (row.Cells[2].Value ?? String.Empty).ToString(),
          (row.Cells[3].Value ?? String.Empty).ToString(),
          (row.Cells[0].Value ?? String.Empty).ToString(),
          (row.Cells[4].Value ?? String.Empty).ToString()));
      }
    }

    /// <summary>
    /// Handles the LinkClicked event of the AboutLink control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
    private void OnAboutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      new AboutDialog().ShowDialog();
    }
    #endregion
  }

  #endregion
}
