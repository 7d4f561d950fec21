/*
 * Shows a list of models and lets the user pick one; the caller reads the choice from the view
 * model's SelectedModel once the dialog returns true. The view model, built from the given list,
 * is the window's DataContext, and an empty list closes the window right after its first render.
 */
using BCSConnector.Helper;
using BCSConnector.ViewModels;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using System.Collections.Generic;
using System.Windows;

namespace BCSConnector
{
    public partial class OpenModelDialog : Window
    {
        /// <summary>
        /// Casts the DataContext that the list constructor sets.
        /// </summary>
        internal OpenModelDialogViewModel ViewModel
        {
            get { return (OpenModelDialogViewModel)DataContext; }
        }

        public OpenModelDialog()
        {
            InitializeComponent();
        }

        internal OpenModelDialog(List<Model> models)
            : this()
        {
            DataContext = new OpenModelDialogViewModel(models);
        }

        private void OnContentRendered(object sender, System.EventArgs e)
        {
            // An empty list leaves nothing to choose, so the user is told and the window closes.
            if (ViewModel.Models.Count == 0)
            {
                MessageBoxHelper.Show(BCSConnector.Resources.StringTable.ModelSelectDialogNoModelAvailable);
                IsEnabled = false;
                this.Close();
            }
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            // OK without a selection keeps the dialog open; only a selection sets DialogResult,
            // which closes it.
            if (ViewModel.SelectedModel == null)
            {
                MessageBoxHelper.Show(BCSConnector.Resources.StringTable.ModelSelectDialogNoItemSelected);
            }
            else
            {
                DialogResult = true;
            }
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
