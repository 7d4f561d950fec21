/*
 * Edits an assignment activity. The constructor registers the AssignmentActivityInfo with
 * ObjectContext and binds a view model built from it. Two buttons open a MappingExpressionDialog,
 * one for the whole target and one for a single property row, and the result is written back only
 * when that dialog returns true. OK validates through the view model; on failure it shows the
 * error text and stays open, otherwise it calls UpdateAssignment before closing with a true
 * result.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    public partial class AssignmentActivityDialog
    {
        internal AssignmentActivityDialogViewModel ViewModel
        {
            get { return (AssignmentActivityDialogViewModel)DataContext; }
        }

        internal AssignmentActivityDialog(AssignmentActivityInfo assignment)
        {
            // Runs before InitializeComponent, so the object is registered before the XAML is
            // loaded and before the view model exists.
            ObjectContext.Set(assignment);
            InitializeComponent();
            DataContext = new AssignmentActivityDialogViewModel(assignment);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ResizeAndCenterActivityDialog();
        }

        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            this.ExecuteHelp();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Possible analyzer bug")]
        private void OnInstanceAssignmentExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                var target = ViewModel.Assignment.Target;

                // Without a selected target there is no name or data type to pass to the
                // expression dialog, so the user is told and nothing opens.
                if (target.IsNullOrWhiteSpace())
                {
                    MessageBoxHelper.ShowError("The target, a parameter or variable, must be selected before assignment expression dialog can be executed.");
                    return;
                }

                var targetType = ViewModel.GetTargetDataType(target);

                // A null data type ends the click without opening a dialog or showing a message
                // here.
                if (targetType == null)
                    return;

                var dialog = new MappingExpressionDialog(target, targetType, ViewModel.Assignment.Expression)
                {
                    // Configure ExpressionBox dialog
                    Owner = this,
                    Title = "Assignment Expression Dialog",
                    ExpressionBoxLabel = "Assignment Expression:"
                };

                // Cancelling the expression dialog leaves the existing expression untouched.
                if (dialog.ShowDialog() == true)
                    ViewModel.Assignment.Expression = dialog.ViewModel.Expression;
            });
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Possible analyzer bug")]
        private void OnPropertyAssignmentExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // The "..." button sits inside a row, so its data context is the property of the
                // clicked row, whichever row is currently selected.
                var target = ((FrameworkElement)sender).DataContext as AssignmentTargetPropertyInfo;

                // Rows without a data type cannot open the expression dialog, and the click is
                // ignored without a message.
                if (target.DataType.IsNullOrWhiteSpace())
                    return;

                var dialog = new MappingExpressionDialog(target.Name, target.DataType, target.Expression)
                {
                    // Configure ExpressionBox dialog
                    Owner = this,
                    Title = "Assignment Expression Dialog",
                    ExpressionBoxLabel = "Assignment Expression:"
                };

                // The result goes straight to the row's property object rather than through a view
                // model method.
                if (dialog.ShowDialog() == true)
                    target.Expression = dialog.ViewModel.Expression;
            });
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Possible analyzer bug")]
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                if (!ViewModel.Validate(out var error))
                {
                    MessageBoxHelper.ShowError(error);
                    return;
                }

                // UpdateAssignment runs only after validation passes, and before DialogResult is
                // set, because setting DialogResult closes the modal dialog.
                ViewModel.UpdateAssignment();
                DialogResult = true;
            });
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Possible analyzer bug")]
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
