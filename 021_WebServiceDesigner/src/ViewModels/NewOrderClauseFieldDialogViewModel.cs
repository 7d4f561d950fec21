using System.Collections.Generic;
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the NewOrderClauseFieldDialog window.
    /// </summary>
    internal class NewOrderClauseFieldDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the Fields
        /// </summary>
        public List<string> Fields { get; set; }

        /// <summary>
        /// Gets or sets the FieldsComboBoxEnabled
        /// </summary>
        public bool FieldsComboBoxEnabled { get; set; }

        /// <summary>
        /// Gets or sets the SortingValues
        /// </summary>
        public List<string> SortingValues { get; set; }

        /// <summary>
        /// Gets or sets the OrderClauseField
        /// </summary>
        public TableOrderClauseFieldBindingInfo OrderClauseField { get; set; }


        /// <summary>
        /// This is the default constructor of the NewOrderClauseFieldDialogViewModel type to init the instance.
        /// </summary>
        public NewOrderClauseFieldDialogViewModel()
        {
            Fields = GetFields();
            // With no fields left to pick, the combo box is disabled and the default name below
            // stays null, which Validate then rejects.
            FieldsComboBoxEnabled = Fields.Count > 0;
            // These display values must match the strings that TableOrderClauseDialogViewModel
            // compares against when it builds the clause.
            SortingValues = new List<string>() { "ASCENDING", "DESCENDING" };
            OrderClauseField = new TableOrderClauseFieldBindingInfo()
            {
                Name = FieldsComboBoxEnabled ? Fields[0] : null,
                Sorting = "ASCENDING",
            };
        }


        /// <summary>
        /// Validate the ViewModel instance.
        /// </summary>

        public bool Validate(out string message)
        {
            message = null;
            // The sorting check runs only when a name is present, so at most one message is
            // returned.
            if (OrderClauseField.Name.IsNullOrWhiteSpace())
                message = "Order clause field must be selected.";
            else if (OrderClauseField.Sorting.IsNullOrWhiteSpace())
                message = "Order clause field sorting must be selected.";

            return message == null;
        }


        /// <summary>
        /// Gets all available fields.
        /// </summary>

        private List<string> GetFields()
        {
            FieldInfoCollection fields = ObjectContext.Get<FieldInfoCollection>();
            TableOrderClauseFieldBindingInfoCollection orderClauseFields = ObjectContext.Get<TableOrderClauseFieldBindingInfoCollection>();
            // Fields already used in the order clause are left out, so the same field cannot be
            // added twice. Example: fields A, B, C with A already ordered gives B, C.
            return fields.Select(f => f.Name).Except(orderClauseFields.Select(f => f.Name)).ToList();
        }
    }
}
