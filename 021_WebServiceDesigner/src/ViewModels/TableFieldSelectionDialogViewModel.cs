using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the TableFieldSelectionDialog window.
    /// </summary>
    internal class TableFieldSelectionDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the SelectedFields
        /// </summary>
        public string SelectedFields { get; private set; }

        /// <summary>
        /// Gets the Fields
        /// </summary>
        public List<FieldBindingInfo> Fields { get; private set; }


        /// <summary>
        /// This is the default constructor of the TableFieldSelectionDialogViewModel type to init the instance.
        /// </summary>
        public TableFieldSelectionDialogViewModel(FieldInfoCollection fields, string selectedFields)
        {
            // Both "*" and an empty value mean that every field is used, so no field starts
            // checked.
            List<string> selectedFieldList = !string.IsNullOrWhiteSpace(selectedFields) && selectedFields != "*" ? new List<string>(selectedFields.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) : new List<string>();                     
            Fields = new List<FieldBindingInfo>(fields.Select(f => new FieldBindingInfo() { IsSelected = selectedFieldList.Contains(f.Name), Name = f.Name } ));
        }


        /// <summary>
        /// Validate the ViewModel instance.
        /// </summary>

        public bool Validate(out string message)
        {
            message = null;
            return message == null;
        }


        /// <summary>
        /// Update the SelectedFields value.
        /// </summary>

        public void UpdateSelectedFields()
        {
            StringBuilder selectedFields = new StringBuilder();
            Fields.ForEach(field => { if (field.IsSelected) selectedFields.AppendFormat("{0},", field.Name); });

            // If nothing is selected the result falls back to "*" (all fields), never to an empty
            // list.
            SelectedFields = selectedFields.Length > 0 ? selectedFields.ToString().TrimEnd(',') : "*";
        }
    }
}
