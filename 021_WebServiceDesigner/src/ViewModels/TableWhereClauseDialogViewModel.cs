using System;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the TableWhereClauseDialog window.
    /// </summary>
    internal class TableWhereClauseDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the NewWhereClauseParameterCommand
        /// </summary>
        public ICommand NewWhereClauseParameterCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the NewWhereClauseParameterCommandExecuted event.
        /// </summary>
        public EventHandler NewWhereClauseParameterCommandExecuted;

        /// <summary>
        /// Gets the EditWhereClauseParameterCommand
        /// </summary>
        public ICommand EditWhereClauseParameterCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the EditWhereClauseParameterCommandExecuted event.
        /// </summary>
        public EventHandler EditWhereClauseParameterCommandExecuted;

        /// <summary>
        /// Gets the DeleteWhereClauseParameterCommand
        /// </summary>
        public ICommand DeleteWhereClauseParameterCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the DeleteWhereClauseParameterCommandExecuted event.
        /// </summary>
        public EventHandler DeleteWhereClauseParameterCommandExecuted;


        /// <summary>
        /// Gets or sets the WhereClause
        /// </summary>
        public string WhereClause { get; set; }

        /// <summary>
        /// Gets or sets the SelectedWhereClauseParameter
        /// </summary>
        public TableWhereClauseParameterInfo SelectedWhereClauseParameter { get; set; }

        /// <summary>
        /// Gets the WhereClauseParameters
        /// </summary>
        public TableWhereClauseParameterInfoCollection WhereClauseParameters { get; private set; }


        /// <summary>
        /// This is the default constructor of the TableWhereClauseDialogViewModel type to init the instance.
        /// </summary>
        public TableWhereClauseDialogViewModel(string whereClause, TableWhereClauseParameterInfoCollection whereClauseParameters)
        {
            WhereClause = whereClause ?? string.Empty;
            // The parameters are cloned, so edits stay local until the caller takes them back. A
            // null collection throws here.
            WhereClauseParameters = (TableWhereClauseParameterInfoCollection)whereClauseParameters.Clone();

            NewWhereClauseParameterCommand = new RelayCommand(c => RaiseEventHandler(NewWhereClauseParameterCommandExecuted));
            // Edit and delete are enabled only while a parameter is selected.
            EditWhereClauseParameterCommand = new RelayCommand(c => RaiseEventHandler(EditWhereClauseParameterCommandExecuted),
                                                               c => SelectedWhereClauseParameter != null);
            DeleteWhereClauseParameterCommand = new RelayCommand(c => RaiseEventHandler(DeleteWhereClauseParameterCommandExecuted),
                                                                 c => SelectedWhereClauseParameter != null);
        }


        /// <summary>
        /// Validate the ViewModel instance.
        /// </summary>

        public bool Validate(out string message)
        {
            // No rules are checked here yet; this always succeeds.
            message = null;
            return message == null;
        }
    }
}
