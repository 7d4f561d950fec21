/*
 * Edits a condition activity. The constructor registers the ConditionActivityInfo with
 * ObjectContext, binds a view model over it and puts keyboard focus in ExpressionBox. The
 * expression button opens a MappingExpressionDialog fixed to a target named Condition of type
 * Boolean, and the result is written back only when that dialog returns true. OK validates and
 * closes with true, or it shows the error text and stays open.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    public partial class ConditionActivityDialog
    {
        internal ConditionActivityDialogViewModel ViewModel
        {
            get { return (ConditionActivityDialogViewModel)DataContext; }
        }

        internal ConditionActivityDialog(ConditionActivityInfo condition)
        {
            ObjectContext.Set(condition);
            InitializeComponent();
            DataContext = new ConditionActivityDialogViewModel(condition);
            // Called in the constructor, after InitializeComponent has created ExpressionBox.
            ExpressionBox.Focus();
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
        private void OnConditionExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                var expression = ViewModel.Condition.Expression;
                // A condition has no target for the user to choose, so the name and data type
                // passed here are fixed.
                var dialog = new MappingExpressionDialog("Condition", "Boolean", expression)
                {
                    // Configure ExpressionBox dialog
                    Owner = this,
                    Title = "Condition Expression Dialog",
                    ExpressionBoxLabel = "Condition Expression:"
                };

                // Cancelling leaves ViewModel.Condition.Expression as it was.
                if (dialog.ShowDialog() == true)
                    ViewModel.Condition.Expression = dialog.ViewModel.Expression;
            });
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // Validation alone decides whether the dialog closes, and no update call follows
                // it.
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
    }
}
