/*
 * Edits a code activity. The constructor registers the CodeActivityInfo with ObjectContext and
 * binds a view model over it. Double-clicking a row of the mapping grid inserts that row's
 * MappingItem value into the code text at the caret of CodeTextBox. OK only validates: it closes
 * with true, or it shows the error and stays open.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    public partial class CodeActivityDialog
    {
        internal CodeActivityDialogViewModel ViewModel
        {
            get { return (CodeActivityDialogViewModel)DataContext; }
        }

        internal CodeActivityDialog(CodeActivityInfo code)
        {
            ObjectContext.Set(code);
            InitializeComponent();
            DataContext = new CodeActivityDialogViewModel(code);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ResizeAndCenterActivityDialog();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Possible analyzer bug")]
        private void OnGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() => UpdateCodeText(sender as DataGrid));
        }

        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            this.ExecuteHelp();
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                if (ViewModel.Validate(out var error))
                    DialogResult = true;
                else
                    MessageBoxHelper.ShowError(error);
            });
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Possible analyzer bug")]
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Splices the selected value into ViewModel.Code.Text at CodeTextBox.SelectionStart; for
        /// example, text "abcd", caret 2 and value "X" give "abXcd".
        /// </summary>
        private void UpdateCodeText(DataGrid dataGrid)
        {
            // A SelectedIndex of -1 means no row is selected, so a double-click on empty grid
            // space changes nothing.
            if (dataGrid.SelectedIndex > -1)
            {
                var mappingItem = dataGrid.SelectedItem as MappingItem;
                var text = ViewModel.Code.Text;
                var selectionStart = CodeTextBox.SelectionStart;

                // A caret at 0 prepends and a caret at or past the end appends, which keeps both
                // Substring calls within range.
                if (selectionStart < 1)
                    ViewModel.Code.Text = mappingItem.Value + text;
                else if (selectionStart >= text.Length)
                    ViewModel.Code.Text = text + mappingItem.Value;
                else
                    ViewModel.Code.Text = text.Substring(0, selectionStart) + mappingItem.Value + text.Substring(selectionStart);
            }
        }
    }
}
