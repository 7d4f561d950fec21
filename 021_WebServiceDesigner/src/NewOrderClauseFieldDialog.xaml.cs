using System.Windows;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    /// <summary>
    /// Adds a field with its sorting to a table activity's order clause. The fields come from the
    /// ObjectContext (the table's fields and the order clause fields already chosen).
    /// </summary>
    public partial class NewOrderClauseFieldDialog : Window
    {
        internal NewOrderClauseFieldDialogViewModel ViewModel => (NewOrderClauseFieldDialogViewModel)DataContext;

        internal NewOrderClauseFieldDialog()
        {
            InitializeComponent();
            DataContext = new NewOrderClauseFieldDialogViewModel();
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                if (!ViewModel.Validate(out string message))
                {
                    MessageBoxHelper.ShowError(message);
                    return;
                }

                DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
