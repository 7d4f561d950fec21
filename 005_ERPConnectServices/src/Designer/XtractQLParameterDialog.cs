/*
 * Modal dialog in which the user edits the values of XtractQL parameters in a two-column grid with
 * read-only names. A list passed in is used by reference: on a successful Apply its contents are
 * cleared and refilled from the grid, so the caller sees the edited values in that same list.
 * Loading fills one row per parameter, or disables Apply when there are none. Apply checks every
 * name first and only then rebuilds the list and sets DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ERPConnectServices.Designer
{
    public partial class XtractQLParameterDialog : Form
    {
        public List<XtractQLParameter> Parameters { get; set; }

        public XtractQLParameterDialog()
        {
            InitializeComponent();

            Parameters = new List<XtractQLParameter>();
        }

        /// <summary>
        /// A null list is ignored, leaving the empty list created by the default constructor.
        /// </summary>
        public XtractQLParameterDialog(List<XtractQLParameter> parameters) : this()
        {
            if (parameters != null)
                Parameters = parameters;
        }

        private void OnParametersFormLoad(object sender, EventArgs e)
        {
            if (Parameters.Count == 0)
            {
                Apply.Enabled = false;
                return;
            }

            DataGridViewRow row;
            foreach (XtractQLParameter parameter in Parameters)
            {
                row = new DataGridViewRow();
                row.CreateCells(ParameterList);
                row.Cells[0].Value = parameter.Name;
                row.Cells[1].Value = parameter.Value;
                ParameterList.Rows.Add(row);
            }
        }

        private void OnApplyClick(object sender, EventArgs e)
        {
            if (!ValidateInput())
            {
                // Apply carries no DialogResult (Mono closes a modal form as soon as a button sets
                // one), so the dialog stays open after a failed check; OK is set below.
                DialogResult = DialogResult.None;
                return;
            }

            Parameters.Clear();
            foreach (DataGridViewRow row in ParameterList.Rows)
            {
                // The name cell is read without a null check because ValidateInput has rejected
                // empty names; an empty value cell becomes an empty string.
                Parameters.Add(new XtractQLParameter(row.Cells[0].Value.ToString(), (row.Cells[1].Value ?? string.Empty).ToString()));
            }

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Stops at the first bad name, shows one message for it and leaves the parameter list
        /// unchanged.
        /// </summary>
        private bool ValidateInput()
        {
            // validates if name is a valid identifier and name is not a
            // reserved word, do not validate value
            foreach (DataGridViewRow row in ParameterList.Rows)
            {
                string name = (string)row.Cells[0].Value;

                if (string.IsNullOrEmpty(name) || !DesignHelper.IsValidIdentifier(name) || DesignHelper.IsReservedName(name))
                {
                    MessageBox.Show(string.Format("Parameter name '{0}' is not a valid identifier or a reserved name.", name), 
                        "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return false;
                }
            }

            return true;
        }
    }
}
