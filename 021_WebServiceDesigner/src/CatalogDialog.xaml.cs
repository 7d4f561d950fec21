/*
 * Lets the user choose from a catalog for a given web service type. On load the catalog is fetched
 * inside a ProgressDialog and handed to the view model only if the operation did not fail. A
 * failure shows the error and leaves the view model's Catalog unset. OK validates, then calls
 * UpdateRequiredCustomDataTypes before closing with a true result; Cancel closes with false.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    public partial class CatalogDialog
    {
        internal CatalogDialogViewModel ViewModel
        {
            get { return (CatalogDialogViewModel)DataContext; }
        }

        internal CatalogDialog(WebServiceTypes webServiceType)
        {
            InitializeComponent();
            DataContext = new CatalogDialogViewModel(webServiceType);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Possible analyzer bug")]
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The type and the catalog are kept in locals because the load runs in the lambda
            // passed to ProgressDialog.Execute, which assigns catalog for use after the call
            // returns.
            var webServiceType = ViewModel.WebServiceType;
            CatalogItemCollection catalog = null;
            ProgressDialogResult result = ProgressDialog.Execute(this, "Loading catalog...", () =>
            {
                // The load runs inside the disposable scope returned by Timeout.Wait(700), which
                // ends when the using block exits.
                using (Timeout.Wait(700))
                    catalog = CatalogHelper.Load(webServiceType);
            }, ProgressDialogSettings.WithLabelOnly);

            if (result.OperationFailed)
            {
                MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                return;
            }

            ViewModel.Catalog = catalog;
        }

        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            this.ExecuteHelp();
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

                ViewModel.UpdateRequiredCustomDataTypes();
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
