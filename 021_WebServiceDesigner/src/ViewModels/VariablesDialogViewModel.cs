/*
 * Backs the dialog that edits a list of variables on a clone of the caller's collection, so
 * changes stay local until the caller takes Variables back. New is always enabled, edit and delete
 * need a selected variable, and each command only raises its handler field.
 */
using System;
using System.Windows.Input;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for the variables dialog.
    /// </summary>
    internal class VariablesDialogViewModel : ViewModelBase
    {
        #region Commands

        public ICommand NewVariableCommand { get; private set; }
        public ICommand EditVariableCommand { get; private set; }
        public ICommand DeleteVariableCommand { get; private set; }

        #endregion

        #region Command Handlers

        public EventHandler NewVariableCommandExecuted;
        public EventHandler EditVariableCommandExecuted;
        public EventHandler DeleteVariableCommandExecuted;

        #endregion
        #region Properties

        /// <summary>
        /// A plain auto-property with no change notification of its own.
        /// </summary>
        public VariableInfo SelectedVariable { get; set; }

        public VariableInfoCollection Variables { get; set; }

        #endregion

        #region Constructor

        public VariablesDialogViewModel(VariableInfoCollection variables)
        {
            // Copy variables.
            Variables = variables.Clone() as VariableInfoCollection;

            // Create commands.
            NewVariableCommand = new RelayCommand(p => RaiseEventHandler(NewVariableCommandExecuted));
            EditVariableCommand = new RelayCommand(p => RaiseEventHandler(EditVariableCommandExecuted), c => (SelectedVariable != null));
            DeleteVariableCommand = new RelayCommand(p => RaiseEventHandler(DeleteVariableCommandExecuted), c => (SelectedVariable != null));
        }

        #endregion

        #region Methods

        public bool Validate(out string message)
        {
            message = null;

            // Check for duplicate variables.
            if (Variables.DuplicatesFound(variable => variable.Name) == true)
            {
                message = "At least one variable is defined more than once.";
            }

            return (message == null);
        }

        #endregion
    }
}
