/*
 * Lets the user build an expression for one target, shown as its name and data type. The user can
 * type or double-click items from tabs of fields, properties, function parameters, table
 * parameters and loop variables. A tab whose collection is empty is collapsed, so callers choose
 * which sources to offer by what they pass in. A double-click inserts the selected item's value at
 * the caret. OK validates, commits with UpdateExpression and closes, after which the caller reads
 * ViewModel.Expression.
 */
using System.Windows;
using System.Windows.Controls;


using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    /// <summary>
    /// Interaction logic for MappingExpressionDialog.xaml
    /// </summary>
    public partial class MappingExpressionDialog
    {
        internal MappingExpressionDialogViewModel ViewModel
        {
            get
            {
                return (MappingExpressionDialogViewModel)DataContext;
            }
        }
        /// <summary>
        /// Lets a caller relabel the expression box after construction.
        /// </summary>
        public string ExpressionBoxLabel
        {
            get
            {
                return MappingExpressionBoxLabel.Text;
            }
            set
            {
                MappingExpressionBoxLabel.Text = value;
            }
        }
        internal MappingExpressionDialog(string name, string dataType, string expression, MappingItemCollection fields = null, MappingItemCollection properties = null, MappingItemCollection functionParameters = null, MappingItemCollection tableParameters = null, MappingItemCollection loopVariables = null)
        {
            InitializeComponent();

            TargetLabel.Text = "{0} ({1})".ReplaceWith(name, dataType);

            DataContext = new MappingExpressionDialogViewModel(name, dataType, expression, fields, properties, functionParameters, tableParameters, loopVariables);

            if (ViewModel.Fields.Count == 0)
            {
                FieldsTabItem.Visibility = Visibility.Collapsed;
            }
            if (ViewModel.Properties.Count == 0)
            {
                PropertiesTabItem.Visibility = Visibility.Collapsed;
            }
            if (ViewModel.FunctionParameters.Count == 0)
            {
                FunctionParametersTabItem.Visibility = Visibility.Collapsed;
            }
            if (ViewModel.TableParameters.Count == 0)
            {
                TableParametersTabItem.Visibility = Visibility.Collapsed;
            }
            if (ViewModel.LoopVariables.Count == 0)
            {
                LoopVariablesTabItem.Visibility = Visibility.Collapsed;
            }

            MappingExpressionBox.Focus();
        }

        /// <summary>
        /// The item grids share this handler, and the sender tells which grid was double-clicked.
        /// </summary>
        private void OnGridMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Execute(() =>
            {
                UpdateExpression(sender as DataGrid);
            });
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                string error;
                // An invalid expression keeps the dialog open with the error shown.
                if (!ViewModel.Validate(out error))
                {
                    MessageBoxHelper.ShowError(error);
                    return;
                }

                // The expression is committed before DialogResult closes the window, so the caller
                // can read it afterwards.
                ViewModel.UpdateExpression();

                DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Inserts the selected item's value at the caret position of the expression box. For the
        /// expression "A+B" with the caret at 2 and the value "X", the middle branch builds "A" +
        /// "X" + "+B", which gives "A+X+B". A caret at 0 prepends the value and a caret at or past
        /// the end appends it, which keeps Substring within range.
        /// </summary>
        private void UpdateExpression(DataGrid dataGrid)
        {
            // Without a selected row the double-click does nothing.
            if (dataGrid.SelectedIndex > -1)
            {
                MappingItem mappingItem = dataGrid.SelectedItem as MappingItem;
                string expression = ViewModel.Expression;

                int selectionStart = MappingExpressionBox.SelectionStart;
                if (selectionStart < 1)
                {
                    ViewModel.Expression = mappingItem.Value + expression;
                }
                else
                {
                    if (selectionStart >= expression.Length)
                    {
                        ViewModel.Expression = expression + mappingItem.Value;
                    }
                    else
                    {
                        ViewModel.Expression = expression.Substring(0, selectionStart) + mappingItem.Value + expression.Substring(selectionStart);
                    }
                }
            }
        }
    }
}
