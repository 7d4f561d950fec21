using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for a mapping fix value table dialog.
    /// </summary>
    internal class MappingFixValueTableDialogViewModel : ViewModelBase
    {
        #region Public Properties

        /// <summary>
        /// Gets the new fix value structure command.
        /// </summary>
        /// <value>
        /// The new fix value structure command.
        /// </value>
        public ICommand NewFixValueStructureCommand { get; private set; }

        /// <summary>
        /// Gets the edit fix value structure command.
        /// </summary>
        /// <value>
        /// The edit fix value structure command.
        /// </value>
        public ICommand EditFixValueStructureCommand { get; private set; }

        /// <summary>
        /// Gets the delete fix value structure command.
        /// </summary>
        /// <value>
        /// The delete fix value structure command.
        /// </value>
        public ICommand DeleteFixValueStructureCommand { get; private set; }

        /// <summary>
        /// Gets the collection of used fields.
        /// </summary>
        /// <value>
        /// The collection of used fields.
        /// </value>
        public FieldInfoCollection Fields { get; private set; }

        /// <summary>
        /// Gets the collection of fix-value rows.
        /// </summary>
        /// <value>
        /// The collection of fix-value rows.
        /// </value>
        public MappingRowInfoCollection Rows { get; private set; }

        /// <summary>
        /// Gets the selected fix value structure.
        /// </summary>
        /// <value>
        /// The selected fix value structure.
        /// </value>
        public MappingFixValueStructure SelectedFixValueStructure { get; set; }

        /// <summary>
        /// Gets the collection of available fix value structures. 
        /// </summary>
        /// <value>
        /// The collection of available fix value structures.
        /// </value>
        public MappingFixValueStructureCollection FixValueStructures { get; set; }

        #endregion

        #region Event Handler

        /// <summary>
        /// Occurs when the new fix value structure command is executed.
        /// </summary>
        public System.EventHandler NewFixValueStructureCommandExecuted;

        /// <summary>
        /// Occurs when the edit fix value structure command is executed.
        /// </summary>
        public System.EventHandler EditFixValueStructureCommandExecuted;

        /// <summary>
        /// Occurs when the delete fix value structure command is executed.
        /// </summary>
        public System.EventHandler DeleteFixValueStructureCommandExecuted;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingFixValueTableDialogViewModel"/> class with the specified collection of fields and rows.
        /// </summary>
        /// <param name="fields">The collection of used fields.</param>
        /// <param name="rows">The collection of fix-value rows.</param>
        public MappingFixValueTableDialogViewModel(FieldInfoCollection fields, MappingRowInfoCollection rows)
        {
            // Create a clone of the rows
            Fields = fields;
            // Edits go to a clone so cancelling the dialog leaves the caller's rows unchanged;
            // UpdateRows writes into the clone only.
            Rows = rows.Clone() as MappingRowInfoCollection;

            // Create all corresponding fix value structures
            CreateFixValueCollection();

            // Initialize all commands
            NewFixValueStructureCommand = new RelayCommand(p => RaiseEventHandler(NewFixValueStructureCommandExecuted));
            // Edit and delete require a selected structure; nothing here notifies the command when
            // the selection changes, so re-evaluation depends on the command implementation.
            EditFixValueStructureCommand = new RelayCommand(p => RaiseEventHandler(EditFixValueStructureCommandExecuted), c => SelectedFixValueStructure != null);
            DeleteFixValueStructureCommand = new RelayCommand(p => RaiseEventHandler(DeleteFixValueStructureCommandExecuted), c => SelectedFixValueStructure != null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Validates the form.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        /// 	<c>True</c> if the form is valid, otherwise <c>False</c>.
        /// </returns>
        public bool Validate(out string message)
        {
            message = null;
            return message == null;
        }

        /// <summary>
        /// Updates the rows.
        /// </summary>
        public void UpdateRows()
        {
            // Rows is rebuilt from FixValueStructures, so its order and contents follow whatever
            // the dialog left in that collection.
            Rows.Clear();

            // Store available fix value structures
            foreach (MappingFixValueStructure fixValueStructure in FixValueStructures)
                Rows.Add(fixValueStructure.Row);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the fix value collection.
        /// </summary>
        private void CreateFixValueCollection()
        {
            // Create a list of fix value structures
            MappingFixValueStructureCollection fixValueStructures = new MappingFixValueStructureCollection(Fields);
            // Each row is wrapped with the shared field list so every structure exposes the same
            // columns.
            foreach (MappingRowInfo row in Rows)
                fixValueStructures.Add(row);

            // Assigned after filling so bindings see the complete collection at once.
            FixValueStructures = fixValueStructures;
        }

        #endregion
    }
}
