using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the TableOrderClauseDialog window.
    /// </summary>
    internal class TableOrderClauseDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the NewOrderClauseFieldCommand
        /// </summary>
        public ICommand NewOrderClauseFieldCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the NewOrderClauseFieldCommandExecuted event.
        /// </summary>
        public EventHandler NewOrderClauseFieldCommandExecuted;

        /// <summary>
        /// Gets the DeleteOrderClauseFieldCommand
        /// </summary>
        public ICommand DeleteOrderClauseFieldCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the DeleteOrderClauseFieldCommandExecuted event.
        /// </summary>
        public EventHandler DeleteOrderClauseFieldCommandExecuted;


        /// <summary>
        /// Gets the OrderClause
        /// </summary>
        public string OrderClause { get; private set; }

        /// <summary>
        /// Gets the SortingValues
        /// </summary>
        public List<string> SortingValues { get; private set; }

        /// <summary>
        /// Gets or sets the SelectedOrderClauseField
        /// </summary>
        public TableOrderClauseFieldBindingInfo SelectedOrderClauseField { get; set; }

        /// <summary>
        /// Gets or sets the OrderClauseFields
        /// </summary>
        public TableOrderClauseFieldBindingInfoCollection OrderClauseFields { get; set; }


        /// <summary>
        /// This is the default constructor of the TableOrderClauseDialogViewModel type to init the instance.
        /// </summary>
        public TableOrderClauseDialogViewModel(string orderClause)
        {
            // A null clause is treated as empty, so ParseOrderClause yields an empty list instead
            // of failing.
            OrderClause = orderClause ?? string.Empty;
            SortingValues = new List<string>() { "ASCENDING", "DESCENDING" };

            NewOrderClauseFieldCommand = new RelayCommand(c => RaiseEventHandler(NewOrderClauseFieldCommandExecuted));       
            // Delete is enabled only while a row is selected.
            DeleteOrderClauseFieldCommand= new RelayCommand(c => RaiseEventHandler(DeleteOrderClauseFieldCommandExecuted),
                                                            c => SelectedOrderClauseField != null);

            // Parsing throws InvalidOperationException on a malformed clause or an unknown field
            // name, so the constructor can fail on stored data.
            ParseOrderClause();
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


        /// <summary>
        /// Update the OrderClause value.
        /// </summary>

        public void UpdateOrderClause()
        {
            StringBuilder orderClause = new StringBuilder();
            foreach (TableOrderClauseFieldBindingInfo orderClauseField in OrderClauseFields)
            {
                // Ascending fields are written without a suffix. Example: A ascending and B
                // descending gives "A,B DESC".
                if (orderClauseField.Sorting == "ASCENDING")
                    orderClause.AppendFormat("{0},", orderClauseField.Name);
                else
                    orderClause.AppendFormat("{0} DESC,", orderClauseField.Name);
            }

            // Trimming the trailing comma leaves an empty string when there are no fields.
            OrderClause = orderClause.ToString().TrimEnd(',');
        }


        /// <summary>
        /// Parse the OrderClause of the table action.
        /// </summary>

        private void ParseOrderClause()
        {
            OrderClauseFields = new TableOrderClauseFieldBindingInfoCollection();

            if (!OrderClause.IsNullOrWhiteSpace())
            {
                FieldInfoCollection fields = ObjectContext.Get<FieldInfoCollection>();

                string[] fieldDefinitions = OrderClause.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (var fieldDefinition in fieldDefinitions)
                {
                    // Each entry must be "name" or "name direction"; a missing direction means
                    // ASC.
                    string[] fieldParts = fieldDefinition.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (fieldParts.Length != 1 && fieldParts.Length != 2)
                        throw new InvalidOperationException("Order clause definition is not valid.");
                    string fieldName = fieldParts[0].Trim();
                    string fieldSorting = fieldParts.Length == 1 ? "ASC" : fieldParts[1].Trim().ToUpper();
                    if (fieldSorting != "ASC" && fieldSorting != "DESC")
                        throw new InvalidOperationException("Order clause definition (sorting part) is not valid.");

                    // The name is taken from the field collection, so its stored spelling replaces
                    // the one written in the clause.
                    FieldInfo field = fields[fieldName];
                    if (field == null)
                        throw new InvalidOperationException("Order clause definition (field name part) is not valid.");

                    OrderClauseFields.Add(new TableOrderClauseFieldBindingInfo {
                        Name = field.Name,
                        Sorting = fieldSorting == "ASC" ? "ASCENDING" : "DESCENDING",
                    });
                }
            }
        }
    }
}
