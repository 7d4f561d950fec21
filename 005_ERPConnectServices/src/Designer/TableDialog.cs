using System.Collections.Generic;
using System;
using System.Data;
using System.Windows.Forms;
using ERPConnect;
using ERPConnect.Utils;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// The GUI for the configuration of a <see cref="TableDefinition"/> object.
    /// </summary>
    internal partial class TableDialog : Form
    {
        /// <summary>
        /// Store object instance.
        /// </summary>
        private Store _store;

        /// <summary>
        /// Identifier for the model.
        /// </summary>
        private Guid _id;

        /// <summary>
        /// Defines if the generation should reuse existing structures.
        /// </summary>
        private bool _reuseClasses;

        /// <summary>
        /// Definitions object.
        /// </summary>
        private Definitions _definitions;

        /// <summary>
        /// R/3 connection object.
        /// </summary>
        private R3Connection _connection;

        /// <summary>
        /// Object configuration as XML stream property.
        /// </summary>
        private string _internalXML;

        /// <summary>
        /// Table definition property.
        /// </summary>
        private TableDefinition _tableDefinition;

        /// <summary>
        /// Store object instance.
        /// </summary>
        public Store Store
        {
            get { return _store; }
        }

        /// <summary>
        /// Identifier for the model.
        /// </summary>
        public Guid Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets if existing generated structures should be re-used.
        /// </summary>
        public bool ReuseClasses
        {
            get { return _reuseClasses; }
        }

        /// <summary>
        /// Creates a Definitions instance if null and returns it.
        /// </summary>
        public Definitions Definitions
        {
            get
            {
                // Loaded once on first use and then reused for the life of the dialog.
                if (_definitions == null)
                {
                    _definitions = DesignHelper.GetDefinitions(Store, Id);
                }

                return _definitions;
            }
        }

        /// <summary>
        /// Gets or sets the R/3 connection object.
        /// </summary>
        public R3Connection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        /// <summary>
        /// Sets or gets the object configuration as XML stream.
        /// </summary>
        public string InternalXML
        {
            get { return _internalXML; }
            set { _internalXML = value; }
        }

        /// <summary>
        /// Gets or sets the table definition.
        /// </summary>
        public TableDefinition TableDefinition
        {
            get { return _tableDefinition; }
            set { _tableDefinition = value; }
        }

        /// <summary>
        /// Initializes a new instance of the dialog.
        /// </summary>
        public TableDialog(Store store, Guid id, bool reuseClasses)
        {
            _store = store;
            _id = id;
            _reuseClasses = reuseClasses;
            InitializeComponent();
        }

        /// <summary>
        /// This method is the event handler for the onLoad event of the dialog.
        /// Without a stored configuration the search dialog is shown to select a table;
        /// otherwise the stored table definition is loaded into the controls.
        /// </summary>
        private void OnTableDialogLoad(object sender, EventArgs e)
        {
            // An empty configuration means a new definition. A table must be picked first.
            if (string.IsNullOrEmpty(this.InternalXML))
            {
                // Index 0 is "Public", matching the default set in CreateTableDefinition.
                this.AccessModifier.SelectedIndex = 0;

                SearchDialog dialog = new SearchDialog();
                dialog.Type = SearchDialog.SearchTypes.Table;
                dialog.Connection = this.Connection;

                // Cancelling the search closes the whole dialog, since there is no table to
                // configure.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    this.Close();
                    return;
                }

                this.CreateTableDefinition(dialog.ObjectName, dialog.ObjectDescription);
            }
            else
            {
                // The stored XML is the source. Names are normalized again before being shown.
                this.TableDefinition = TableDefinition.Create(this.InternalXML);
                // Descriptions are stored encoded (ToXml encodes them again), so they are decoded
                // here, as the XtractQL statement is in InternalXMLPropertyEditor.
                this.TableDefinition.Description = DesignHelper.DecodeXml(this.TableDefinition.Description);
                this.Table.Text = this.TableDefinition.Name;
                this.ClassName.Text = DesignHelper.ConvertNameToValidIdentifier(this.TableDefinition.ClassName);
                this.AccessModifier.Text = this.TableDefinition.AccessModifier;
                this.CustomFunction.Text = DesignHelper.ConvertNameToValidIdentifier(this.TableDefinition.CustomFunction);

                this.FieldGrid.SuspendLayout();
                this.FieldGrid.Rows.Clear();
                foreach (TableFieldDefinition fd in this.TableDefinition.Fields)
                {
                    // Cells are filled by column index. See the column order noted for column 2.
                    int rowIndex = this.FieldGrid.Rows.Add();
                    this.FieldGrid[0,rowIndex].Value = Convert.ToBoolean(fd.Selected);
                    this.FieldGrid[1, rowIndex].Value = fd.Name;
                    this.FieldGrid[2, rowIndex].Value = fd.MemberName;
                    this.FieldGrid[3, rowIndex].Value = fd.DataType;
                    this.FieldGrid[4,rowIndex].Value = DesignHelper.DecodeXml(fd.Description);
                }
                this.FieldGrid.ResumeLayout();

                this.ClassName.SelectionStart = 0;
                this.ClassName.Focus();
            }
        }

        /// <summary>
        /// Checks if a text value is a valid identifier. If not the value is automatically replaced with _.
        /// </summary>
        private void OnBasicDataTextChanged(object sender, EventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box == null)
            {
                return;
            }

            // Empty text is left as is, so the box can be cleared. An empty custom function means
            // none is used.
            if (!string.IsNullOrEmpty(box.Text))
            {
                if (!DesignHelper.IsValidIdentifier(box.Text))
                {
                    // Setting Text raises TextChanged again. The handler rewrites only text that
                    // is not a valid identifier.
                    box.Text = DesignHelper.ConvertNameToValidIdentifier(box.Text);
                }
            }
        }

        /// <summary>
        /// Opens the search dialog (click on the "..."-button).
        /// </summary>
        private void OnSearchClick(object sender, EventArgs e)
        {
            SearchDialog dialog = new SearchDialog();
            dialog.Type = SearchDialog.SearchTypes.Table;
            dialog.Connection = this.Connection;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.CreateTableDefinition(dialog.ObjectName, dialog.ObjectDescription);
            }
        }

        /// <summary>
        /// Executes the show preview of the result set to display (click on the "Preview"-button).
        /// </summary>
        private void OnPreviewClick(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Copies the grid and text boxes into the definition first, so the preview uses
                // the current edits.
                this.UpdateTableDefinition();
                // Opens the connection only when Ping fails.
                if (!this.Connection.Ping())
                {
                    this.Connection.Open();
                }

                ReadTable table = new ReadTable(this.Connection);
                table.TableName = this.TableDefinition.Name;
                // Limits the preview to at most 100 rows.
                table.RowCount = 100;
                if (!string.IsNullOrEmpty(this.TableDefinition.CustomFunction))
                {
                    table.SetCustomFunctionName(this.TableDefinition.CustomFunction);
                }
                table.RetrieveAllFieldsOfTable();

                int resultLength = 0;
                foreach (TableFieldDefinition tfd in this.TableDefinition.Fields)
                {
                    if (Convert.ToBoolean(tfd.Selected))
                    {
                        if (string.IsNullOrEmpty(this.TableDefinition.CustomFunction))
                        {
                            ReadTableField field = null;
                            foreach (ReadTableField f in table.Fields)
                            {
                                if (f.FieldName == tfd.Name)
                                {
                                    field = f;
                                    break;
                                }
                            }

                            if (field == null)
                            {
                                // Caught below and shown in the preview error message.
                                throw new ApplicationException("Table field " + tfd.Name + " is not available");
                            }

                            // check if field would exceed the 512 max length. If yes stop adding
                            // further fields and present the information to the user.
                            if (resultLength < 512)
                            {
                                resultLength += field.Length;
                                if (resultLength > 512)
                                {
                                    MessageBox.Show("Not all fields can be displayed in preview mode. Please provide a custom function in the dialog to display all fields in preview mode.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    break;
                                }
                            }
                        }

                        table.AddField(tfd.Name);
                    }
                }

                table.Run();
                DataTable dataTable = table.Result;
                // The connection is closed before the preview dialog opens.
                this.Connection.Close();
                {
                    PreviewDialog dialog = new PreviewDialog(dataTable);
                    dialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has occurred during the preview execution:\n\n" + ex.Message, "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void OnFieldGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index means the header row.
            if (e.RowIndex < 0)
            {
                return;
            }

            // Column 2 is the Member column. The columns are 0 Out, 1 Name, 2 Member, 3 Type, 4
            // Description, as added in InitializeComponent.
            if (e.ColumnIndex == 2)
            {
                string value = (this.FieldGrid[e.ColumnIndex,e.RowIndex].Value ?? string.Empty).ToString();
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if (!DesignHelper.IsValidIdentifier(value))
                {
                    // The row index matches the index in Fields. Both lists are filled in grid
                    // order.
                    TableFieldDefinition fd = this.TableDefinition.Fields[e.RowIndex];
                    value = DesignHelper.ConvertNameToValidIdentifier(value);
                    fd.MemberName = value;
                    // Setting the cell raises CellValueChanged again. That pass finds a valid
                    // identifier and does nothing more.
                    this.FieldGrid[e.ColumnIndex, e.RowIndex].Value = value;
                }
            }
        }

        /// <summary>
        /// Validates the input and finishes the dialog if ok.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            // collect field value changes on UI
            this.UpdateTableDefinition();

            if (!this.ValidateInput())
            {
                // The Ok button carries no DialogResult (Mono closes a modal form as soon as a
                // button sets one), so the dialog stays open; OK is set below.
                DialogResult = DialogResult.None;
                return;
            }

            // build xml in memory with updated structure and provide it to caller via public property
            this.InternalXML = this.TableDefinition.ToXml();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Checks the input / definition structure for general issues which could cause problems in ERPConnect services like invalid class names or member names.
        /// </summary>
        private bool ValidateInput()
        {
            string fieldName = string.Empty;
            if (!DesignHelper.IsValidIdentifier(this.TableDefinition.ClassName) || DesignHelper.IsReservedName(this.TableDefinition.ClassName))
            {
                MessageBox.Show("Class name is not a valid identifier.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.ClassName.Focus();
                return false;
            }

            // Class names must be unique across all definitions returned by Definitions.
            if (this.Definitions.ExistsObjectWithIdenticalName(this.TableDefinition.ClassName))
            {
                MessageBox.Show("Class name is not a unique name within the context of the ECS file.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.ClassName.Focus();
                return false;
            }

            // The custom function is optional. It is checked only when one is given.
            if (!string.IsNullOrEmpty(this.TableDefinition.CustomFunction))
            {
                if (!DesignHelper.IsValidIdentifier(this.TableDefinition.CustomFunction) || DesignHelper.IsReservedName(this.TableDefinition.CustomFunction))
                {
                    MessageBox.Show("Custom function name is defined but not a valid identifier.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }

            // fieldName is set for each field visited. Exists stops at the first match, so it
            // names the offending field.
            if (this.TableDefinition.Fields.Exists(delegate(TableFieldDefinition f) { fieldName = f.Name; return Convert.ToBoolean(f.Selected) && (!DesignHelper.IsValidIdentifier(f.MemberName) || DesignHelper.IsReservedName(f.MemberName)); }))
            {
                MessageBox.Show(string.Format("Field {0} is marked but member name is not valid.", fieldName), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            if (!this.TableDefinition.Fields.Exists(delegate(TableFieldDefinition f) { return Convert.ToBoolean(f.Selected); }))
            {
                MessageBox.Show("At least one field must be selected for output as class property.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            List<string> memberNames = new List<string>();
            try
            {
                // Only selected fields must have unique member names.
                this.TableDefinition.Fields.ForEach(e =>
                {
                    if (Convert.ToBoolean(e.Selected))
                    {
                        DesignHelper.ValidateForUniqueNameInObject(memberNames, e.MemberName);
                    }
                });
            }
            catch (Exception ex)
            {
                // Any exception from the uniqueness check is reported as a duplicate, with its
                // message in place of the name.
                MessageBox.Show(string.Format("Member name {0} is more than once defined.\n\nPlease provide an unique value as member names.", ex.Message), "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Selects all rows of the field grid for output.
        /// </summary>
        private void OnSelectAllClick(object sender, EventArgs e)
        {
            this.SelectFieldGridRows(true);
        }

        /// <summary>
        /// Deselects all rows of the field grid for output.
        /// </summary>
        private void OnSelectNoneClick(object sender, EventArgs e)
        {
            this.SelectFieldGridRows(false);
        }

        private void SelectFieldGridRows(bool selected)
        {
            this.FieldGrid.SuspendLayout();
            foreach (DataGridViewRow row in this.FieldGrid.Rows)
            {
                // Only column 0 changes here, so OnFieldGridCellValueChanged ignores these
                // updates.
                row.Cells[0].Value = selected;
            }
            this.FieldGrid.ResumeLayout();
        }

        private void CreateTableDefinition(string tableName, string description)
        {
            int existingObjects = this.Definitions.GetNumberOfWithIdenticalTableName(tableName);
            // Builds a class name that does not clash with earlier definitions of the same table.
            // For example, with table "ORDERS" and two existing definitions, the name becomes
            // "ORDERS_3"; with none it stays "ORDERS".
            string className = DesignHelper.ConvertNameToValidIdentifier(tableName + ((existingObjects > 0) ? "_" + (existingObjects + 1) : string.Empty));
            TableDefinition td = new TableDefinition();
            td.Name = tableName;
            td.ClassName = className;
            td.AccessModifier = "Public";
            td.CustomFunction = string.Empty;
            td.Description = description;

            try
            {
                if (!this.Connection.Ping())
                {
                    this.Connection.Open();
                }

                ReadTable table = new ReadTable(this.Connection);
                table.TableName = tableName;
                table.RetrieveAllFieldsOfTable();

                int resultLength = 0;
                bool selected = true;
                bool error = false;
                foreach (ReadTableField field in table.Fields)
                {
                    // check if field would exceed the 512 max length. If yes stop selecting
                    // further fields
                    if (resultLength < 512)
                    {
                        resultLength += field.Length;
                        if (resultLength > 512)
                        {
                            selected = false;
                        }
                    }

                    try
                    {
                        // A reserved field name gets the suffix "1" as its member name. For
                        // example, if "X" is reserved, the member becomes "X1".
                        string memberName = field.FieldName + ((DesignHelper.IsReservedName(field.FieldName)) ? "1" : string.Empty);
                        // Selected is stored as text from bool.ToString(), so it holds "True" or
                        // "False". Convert.ToBoolean reads it back everywhere else.
                        td.Fields.Add(new TableFieldDefinition(field.FieldName, memberName, DesignHelper.GetTypeName(field.ABAPType), selected.ToString(), field.FieldText));
                    }
                    catch
                    {
                        // Any failure while mapping a field counts as an unsupported type. Mapping
                        // stops and the dialog closes after the message.
                        error = true;
                        break;
                    }
                }
                this.Connection.Close();

                if (error)
                {
                    MessageBox.Show("The table structure contains invaild data types. The table cannot be used with ERPConnect Services.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Close();
                    return;
                }

                // Stored before the grid is filled, as the grid's CellValueChanged handler reads it.
                this.TableDefinition = td;

                this.Table.Text = td.Name;
                this.ClassName.Text = td.ClassName;
                this.AccessModifier.Text = td.AccessModifier;
                this.CustomFunction.Text = td.CustomFunction;

                this.FieldGrid.SuspendLayout();
                this.FieldGrid.Rows.Clear();
                foreach (TableFieldDefinition fd in td.Fields)
                {
                    int rowIndex = this.FieldGrid.Rows.Add();
                    this.FieldGrid[0, rowIndex].Value = Convert.ToBoolean(fd.Selected);
                    this.FieldGrid[1, rowIndex].Value = fd.Name;
                    this.FieldGrid[2, rowIndex].Value = fd.MemberName;
                    this.FieldGrid[3, rowIndex].Value = fd.DataType;
                    this.FieldGrid[4, rowIndex].Value = fd.Description;
                }
                this.FieldGrid.ResumeLayout();

                this.ClassName.SelectionStart = 0;
                this.ClassName.Focus();
            }
            catch (Exception ex)
            {
                // On a read failure the dialog stays open with its previous state; without a
                // previous definition there is nothing to configure, so it closes.
                MessageBox.Show("The application could not read structure of the table.\n\n" + ex.Message, "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                if (this.TableDefinition == null)
                {
                    Close();
                }
            }
        }

        private void UpdateTableDefinition()
        {
            this.TableDefinition.Name = this.Table.Text;
            // The chained assignment writes the normalized name back into the text box, which
            // raises TextChanged.
            this.TableDefinition.ClassName = this.ClassName.Text = DesignHelper.ConvertNameToValidIdentifier(this.ClassName.Text);
            this.TableDefinition.AccessModifier = this.AccessModifier.Text;
            this.TableDefinition.CustomFunction = this.CustomFunction.Text = DesignHelper.ConvertNameToValidIdentifier(this.CustomFunction.Text);

            // Fields is rebuilt from the grid, so the grid is the source of truth. Field order
            // follows row order.
            this.TableDefinition.Fields.Clear();
            foreach (DataGridViewRow row in this.FieldGrid.Rows)
            {
                // A bool cell value gives "True" or "False" through ToString, the same form
                // written at creation.
                this.TableDefinition.Fields.Add(new TableFieldDefinition((row.Cells[1].Value ?? string.Empty).ToString(), (row.Cells[2].Value ?? string.Empty).ToString(), (row.Cells[3].Value ?? string.Empty).ToString(), (row.Cells[0].Value ?? string.Empty).ToString(), (row.Cells[4].Value ?? string.Empty).ToString()));
            }
        }

        /// <summary>
        /// Opens the about dialog.
        /// </summary>
        private void OnAboutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AboutDialog dialog = new AboutDialog();
            dialog.ShowDialog();
        }
   }
}
