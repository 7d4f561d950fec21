/*
 * Backs the dialog that edits a list of parameters. It works on a clone of the caller's
 * collection, so the caller's copy stays untouched until it takes Parameters back, and Validate
 * rejects duplicate names. The new, edit and delete commands only raise their handler fields, and
 * all three are disabled when the BlockParameterUpdates flag is set.
 */
using System;
using System.Windows.Input;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for the parameters dialog.
    /// </summary>
    internal class ParametersDialogViewModel : ViewModelBase
    {
        #region Commands

        public ICommand NewParameterCommand { get; private set; }
        public ICommand EditParameterCommand { get; private set; }
        public ICommand DeleteParameterCommand { get; private set; }

        #endregion

        #region Command Handlers

        public EventHandler NewParameterCommandExecuted;
        public EventHandler EditParameterCommandExecuted;
        public EventHandler DeleteParameterCommandExecuted;

        #endregion
        #region Properties

        public ParameterInfo SelectedParameter { get; set; }

        public ParameterInfoCollection Parameters { get; set; }

        #endregion

        #region Constructor

        public ParametersDialogViewModel(ParameterInfoCollection parameters)
        {
            // Copy parameters.
            Parameters = parameters.Clone() as ParameterInfoCollection;

            // Create commands.
            var blockParameterUpdates = ObjectContext.Get<bool>("BlockParameterUpdates", false);
            NewParameterCommand = new RelayCommand(p => RaiseEventHandler(NewParameterCommandExecuted), c => (blockParameterUpdates == false));
            EditParameterCommand = new RelayCommand(p => RaiseEventHandler(EditParameterCommandExecuted), c => (blockParameterUpdates == false && SelectedParameter != null));
            DeleteParameterCommand = new RelayCommand(p => RaiseEventHandler(DeleteParameterCommandExecuted), c => (blockParameterUpdates == false && SelectedParameter != null));
        }

        #endregion

        #region Methods

        public bool Validate(out string message)
        {
            message = null;

            // Check for duplicate parameters.
            if (Parameters.DuplicatesFound(parameter => parameter.Name) == true)
            {
                message = "At least one parameter is defined more than once.";
            }

            return (message == null);
        }

        #endregion
    }
}
