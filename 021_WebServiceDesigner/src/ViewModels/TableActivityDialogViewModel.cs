/*
 * Edits a clone of a table activity. It exposes output-mapping commands that only raise events for
 * the view to handle, and validates the title, order clause, selected-field list and where-clause
 * expressions. Selected fields are a comma-separated list, or "*" for all fields. The order clause
 * is a comma-separated list of "name [ASC|DESC]" entries, parsed by ParseOrderClause for both
 * Validate and UpdateTable. Because that parser throws InvalidOperationException on malformed
 * text, both methods can throw instead of returning a message. UpdateTable swaps in a new field
 * list and prunes both strings to the names that remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the TableActivityDialog window.
    /// </summary>
    internal class TableActivityDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for the selection that the Edit, Delete and Move command predicates read.
        /// </summary>
        private MappingInfo _selectedOutputMapping;


        /// <summary>
        /// Gets the NewOutputMappingCommand
        /// </summary>
        public ICommand NewOutputMappingCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the NewOutputMappingCommandExecuted event.
        /// </summary>
        public EventHandler NewOutputMappingCommandExecuted;

        /// <summary>
        /// Gets the EditOutputMappingCommand
        /// </summary>
        public ICommand EditOutputMappingCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the EditOutputMappingCommandExecuted event.
        /// </summary>
        public EventHandler EditOutputMappingCommandExecuted;

        /// <summary>
        /// Gets the DeleteOutputMappingCommand
        /// </summary>
        public ICommand DeleteOutputMappingCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the DeleteOutputMappingCommandExecuted event.
        /// </summary>
        public EventHandler DeleteOutputMappingCommandExecuted;

        /// <summary>
        /// Gets the MoveUpOutputMappingCommand
        /// </summary>
        public ICommand MoveUpOutputMappingCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the MoveUpOutputMappingCommandExecuted event.
        /// </summary>
        public EventHandler MoveUpOutputMappingCommandExecuted;

        /// <summary>
        /// Gets the MoveDownOutputMappingCommand
        /// </summary>
        public ICommand MoveDownOutputMappingCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the MoveDownOutputMappingCommandExecuted event.
        /// </summary>
        public EventHandler MoveDownOutputMappingCommandExecuted;


        /// <summary>
        /// Gets the Table
        /// </summary>
        public TableActivityInfo Table { get; private set; }

        /// <summary>
        /// Gets or sets the SelectedOutputMapping
        /// </summary>
        public MappingInfo SelectedOutputMapping
        {
            get
            {
                return _selectedOutputMapping;
            }
            set
            {
                SetProperty(value, ref _selectedOutputMapping, "SelectedOutputMapping");
            }
        }


        /// <summary>
        /// This is the default constructor of the TableActivityDialogViewModel type to init the instance.
        /// </summary>
        public TableActivityDialogViewModel(TableActivityInfo table)
        {
            // Working on a clone keeps the caller's activity unchanged until it takes Table back.
            Table = table.Clone() as TableActivityInfo;
            if (Table.Mappings != null && Table.Mappings.Count > 0)
            {
                // The guard checks the whole Mappings count, but the pick comes from Output, so
                // with no output mappings the selection stays null.
                SelectedOutputMapping = Table.Mappings.Output.FirstOrDefault();
            }

            NewOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(NewOutputMappingCommandExecuted));
            // Edit and Delete are enabled only while a mapping is selected.
            EditOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(EditOutputMappingCommandExecuted),
                                                        c => SelectedOutputMapping != null);
            DeleteOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(DeleteOutputMappingCommandExecuted),
                                                          c => SelectedOutputMapping != null);
            // Enabled only if more than one output mapping exists and the selection is not the
            // first. For outputs [A,B,C], selecting A disables MoveUp but leaves MoveDown enabled,
            // and a single output disables both.
            MoveUpOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(MoveUpOutputMappingCommandExecuted),
                                                          c => SelectedOutputMapping != null && Table.Mappings.Output.Count() > 1 && SelectedOutputMapping != Table.Mappings.Output.FirstOrDefault());
            MoveDownOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(MoveDownOutputMappingCommandExecuted),
                                                            c => SelectedOutputMapping != null && Table.Mappings.Output.Count() > 1 && SelectedOutputMapping != Table.Mappings.Output.LastOrDefault());
        }


        /// <summary>
        /// Validate the ViewModel instance.
        /// </summary>

        public bool Validate(out string message)
        {
            message = null;
            // Checks run in order and the first failure sets the message. A name that the Fields
            // lookup returns null for counts as no longer available.
            if (Table.Title.IsNullOrWhiteSpace())
                message = "Table title must be defined.";
            else if (!Table.OrderClause.IsNullOrWhiteSpace() && ParseOrderClause(Table.OrderClause).Any(f => Table.Fields[f.Name] == null))
                message = "Table order clause contains fields that are not available anymore.";
            else if (!Table.SelectedFields.IsNullOrWhiteSpace() && Table.SelectedFields != "*" && Table.SelectedFields.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Any(f => Table.Fields[f] == null))
                message = "Table selected field list contains fields that are not available anymore.";
            else if (Table.WhereClauseParameters != null && Table.WhereClauseParameters.Count > 0)
            {
                // Only parameters with a non-empty expression are collected, each typed as String.
                // They go to ExpressionHelper in one call, so a single message can report several
                // errors.
                List<ExpressionItem> validateItems = new List<ExpressionItem>();
                foreach (TableWhereClauseParameterInfo parameter in Table.WhereClauseParameters)
                {
                    if (!parameter.Expression.IsNullOrWhiteSpace())
                        validateItems.Add(new ExpressionItem() { Name = parameter.Name, Text = parameter.Expression, TypeName = "String" });
                }
                if (validateItems.Count > 0)
                {
                    string validateMessage = string.Empty;
                    // The helper's message is placed into the fixed text after a blank line.
                    if (!ExpressionHelper.Validate(validateItems, MappingItemHelper.GetItemCollectionForParametersAndVariables(), out validateMessage))
                        message = "There is at least one error within the defined where clause expression values:\n\n{0}".ReplaceWith(validateMessage);
                }
            }

            return message == null;
        }


        /// <summary>
        /// Update the Field and OrderClause properties of the instance.
        /// </summary>

        public void UpdateTable(TableActivityInfo table)
        {
            // The argument supplies only its Fields. Everything else stays as edited on the clone.
            table.ThrowIfNull("table");

            // The new field list is assigned first, so the pruning below checks names against it.
            Table.Fields = table.Fields;

            if (!Table.SelectedFields.IsNullOrWhiteSpace() && Table.SelectedFields != "*")
            {
                // For example, "A,B,C" with B no longer present becomes "A,C", and if no names
                // remain the list reverts to "*".
                List<string> selectedFieldList = Table.SelectedFields.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                // Iterates over an array copy because names are removed from the list inside the
                // loop.
                foreach (var fieldName in selectedFieldList.ToArray())
                {
                    if (Table.Fields[fieldName] == null)
                        selectedFieldList.Remove(fieldName);
                }

                if (selectedFieldList.Count == 0)
                    Table.SelectedFields = "*";
                else
                    Table.SelectedFields = string.Join(",", selectedFieldList.ToArray());
            }

            if (!Table.OrderClause.IsNullOrWhiteSpace())
            {
                FieldInfoCollection fields = Table.Fields;
                // Parsing drops duplicate names, keeping the first, and the filter drops unknown
                // fields. With X removed, "B DESC,X,B" becomes just "B DESC".
                var orderClauseFields = ParseOrderClause(Table.OrderClause).Where(f => fields[f.Name] != null).ToArray();

                StringBuilder orderClause = new StringBuilder();
                foreach (OrderClauseField orderClauseField in orderClauseFields)
                    orderClause.AppendFormat("{0},", orderClauseField.ToString());

                // Removes the trailing comma. If every field was dropped, the order clause becomes
                // an empty string.
                Table.OrderClause = orderClause.ToString().TrimEnd(',');
            }
        }


        /// <summary>
        /// Prase an order clause string and return the list of the fields with sorting infos.
        /// </summary>

        private List<OrderClauseField> ParseOrderClause(string orderClause)
        {
            List<OrderClauseField> orderClauseFields = new List<OrderClauseField>();

            if (!orderClause.IsNullOrWhiteSpace())
            {
                // Empty entries are skipped, so "A,,B" yields two definitions.
                string[] fieldDefinitions = orderClause.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (var fieldDefinition in fieldDefinitions)
                {
                    // Splits on spaces, giving "Name" or "Name desc"; any other part count, such
                    // as three words, throws.
                    string[] fieldParts = fieldDefinition.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (fieldParts.Length != 1 && fieldParts.Length != 2)
                        throw new InvalidOperationException("Order clause definition is not valid.");
                    string fieldName = fieldParts[0].Trim();
                    // The sort direction defaults to ASC and is upper-cased, so "desc" is accepted
                    // as DESC.
                    string fieldSorting = fieldParts.Length == 1 ? "ASC" : fieldParts[1].Trim().ToUpper();
                    if (fieldSorting != "ASC" && fieldSorting != "DESC")
                        throw new InvalidOperationException("Order clause definition (sorting part) is not valid.");

                    // Duplicate names, compared case-sensitively, keep only their first occurrence
                    // and its direction.
                    if (orderClauseFields.FirstOrDefault(p => p.Name == fieldName) == null)
                    {
                        orderClauseFields.Add(new OrderClauseField()
                        {
                            Name = fieldName,
                            Sorting = fieldSorting == "ASC" ? "ASC" : "DESC",
                        });
                    }
                }
            }

            // Blank input returns an empty list rather than null.
            return orderClauseFields;
        }


        /// <summary>
        /// This is the helper class for the OrderClause property of the Table action.
        /// </summary>

        private class OrderClauseField
        {
            /// <summary>
            /// Gets or sets the field Name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the field Sorting
            /// </summary>
            public string Sorting { get; set; }


            /// <summary>
            /// Override the ToString method of the OrderClauseField class.
            /// </summary>

            public override string ToString()
            {
                // A blank name renders as an empty string.
                if (!Name.IsNullOrWhiteSpace())
                {
                    // ASC or a blank direction renders as the bare name, since ascending is the
                    // default. Any other direction is appended upper-cased, e.g. "Price DESC".
                    if (Sorting.IsNullOrWhiteSpace() || Sorting.ToUpperInvariant() == "ASC")
                        return Name;
                    else
                        return "{0} {1}".ReplaceWith(Name, Sorting.ToUpperInvariant());
                }
                return string.Empty;
            }
        }
    }
}
