/*
 * Wraps an AddItemActivityInfo in a view model for a modal dialog and reloads the variables
 * whenever the collection selection changes. OK closes the dialog with a true result only after
 * the view model validates, and Cancel closes it with false.
 */
namespace WebServiceDesigner
{
    using System.Windows;
    using System.Windows.Controls;
    using DataModels;
    using ViewModels;
    using Core;
    using Helpers;

    public partial class AddItemActivityDialog
    {
        internal AddItemActivityDialog(AddItemActivityInfo addItem)
        {
            // The item goes into ObjectContext before the XAML and the view model are built, so it
            // can already be read from there while they are created.
            ObjectContext.Set(addItem);
            InitializeComponent();
            DataContext = new AddItemActivityDialogViewModel(addItem);
        }

        internal AddItemActivityDialogViewModel ViewModel
        {
            get
            {
                return (AddItemActivityDialogViewModel)DataContext;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ResizeAndCenterActivityDialog();
        }

        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            this.ExecuteHelp();
        }

        private void OnCollectionsComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Execute(() =>
            {
                ViewModel.UpdateVariables();
            });
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                string message;
                // When validation fails, the error is shown and DialogResult is left unset, so the
                // window stays open for the user to correct the input.
                if (!ViewModel.Validate(out message))
                {
                    MessageBoxHelper.ShowError(message);
                    return;
                }
                DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
