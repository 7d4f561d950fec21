/*
 * Edits OpenAPIOptions through a view model built from the options passed in. OK closes with a
 * true result only when the view model validates; otherwise it shows the error and keeps the
 * dialog open. Cancel closes with false.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    public partial class OpenAPIOptionsDialog
    {
        internal OpenAPIOptionsDialogViewModel ViewModel
        {
            get { return (OpenAPIOptionsDialogViewModel)DataContext; }
        }

        internal OpenAPIOptionsDialog(OpenAPIOptions options)
        {
            InitializeComponent();
            DataContext = new OpenAPIOptionsDialogViewModel(options);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Possible analyzer bug")]
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // Nothing runs after validation except setting DialogResult, so any write-back of
                // the options is not done in this handler.
                if (!ViewModel.Validate(out var error))
                {
                    MessageBoxHelper.ShowError(error);
                    return;
                }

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
