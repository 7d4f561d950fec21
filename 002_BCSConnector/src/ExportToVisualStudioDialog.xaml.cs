/*
 * Dialog that exports a model to a Visual Studio 2012 or 2010 solution. Its state lives in an
 * ExportToVisualStudioDialogViewModel, which the internal constructor sets as DataContext. When
 * the user asks to pick a folder, the view model raises an event, and the window answers with a
 * WinForms folder browser and writes the choice back. OK first runs the view model's validation,
 * then asks before reusing a non-empty folder. Only then does it set DialogResult to true, which
 * closes the dialog.
 */
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace BCSConnector
{
    /// <summary>
    /// Interaction logic for ExportToVisualStudioDialog.xaml
    /// </summary>
    public partial class ExportToVisualStudioDialog : Window
    {
        /// <summary>
        /// Casts the DataContext, so it yields null when only the parameterless constructor has
        /// run.
        /// </summary>
        internal ExportToVisualStudioDialogViewModel ViewModel
        {
            get { return (ExportToVisualStudioDialogViewModel)this.DataContext; }
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the XAML and the language list exist before
        /// the view model and the title suffix are applied.
        /// </summary>
        internal ExportToVisualStudioDialog(Objects.ModelInfo modelInfo, bool exportToVS2012)
            : this()
        {
            this.DataContext = new ExportToVisualStudioDialogViewModel(modelInfo, exportToVS2012);
            this.Title = this.Title + " " + (exportToVS2012 ? "2012" : "2010");
            this.ViewModel.SelectSolutionDirectoryCommandExecuted += this.OnSelectSolutionDirectoryCommandExecuted;
        }

        private void OnSelectSolutionDirectoryCommandExecuted(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = FileDialogHelper.GetFileDialogPath();
            folderBrowserDialog.Description = "Please select the root folder for the Visual Studio solution:";

            // Cancelling the browser leaves SolutionDirectory unchanged.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.ViewModel.SolutionDirectory = folderBrowserDialog.SelectedPath;
            }
        }

        public ExportToVisualStudioDialog()
        {
            this.InitializeComponent();

            List<string> languages = new List<string>();
            languages.Add("CSharp");
            languages.Add("VisualBasic");
            this.LanguageComboBox.ItemsSource = languages;
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            ValidationInfoCollection messages = new ValidationInfoCollection();
            if (!this.ViewModel.Validate(messages))
            {
                MessagesDialog messagesDialog = new MessagesDialog(messages);
                messagesDialog.Owner = this;
                messagesDialog.ShowDialog();

                return;
            }

            // Any file or subfolder counts; declining the prompt keeps the dialog open for another
            // choice.
            if (Directory.EnumerateFileSystemEntries(this.ViewModel.SolutionDirectory).Any())
            {
                if (!MessageBoxHelper.Confirm("The selected solution folder is not empty.\n\nDo you really want to use this folder and override existing files?"))
                {
                    return;
                }
            }

            this.DialogResult = true;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
