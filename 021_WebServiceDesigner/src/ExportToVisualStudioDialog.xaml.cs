/*
 * A dialog that gathers export settings for a package, bound to a view model built from that
 * package. The view model raises an event when the user asks to choose the solution directory, and
 * the dialog answers it with a folder browser. OK validates through the view model, shows any
 * problems, and asks before using a non-empty folder; only then does it close with a true result,
 * while Cancel closes with false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    /// <summary>
    /// Interaction logic for ExportToVisualStudioDialog.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    public partial class ExportToVisualStudioDialog : Window
    {
        internal ExportToVisualStudioDialogViewModel ViewModel
        {
            // The cast yields null if DataContext is unset, which is the case after the
            // parameterless constructor, and throws if it holds another type.
            get { return (ExportToVisualStudioDialogViewModel)this.DataContext; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportToVisualStudioDialog"/> class.
        /// </summary>
        public ExportToVisualStudioDialog()
        {
            this.InitializeComponent();
        }

        internal ExportToVisualStudioDialog(PackageInfo package)
            : this()
        {
            // DataContext must be set before the event subscription below, because ViewModel reads
            // it.
            DataContext = new ExportToVisualStudioDialogViewModel(package);

            Title += " 2012";
            ViewModel.SelectSolutionDirectoryCommandExecuted += this.OnSelectSolutionDirectoryCommandExecuted;
            SharePointComboBox.Items.Add(new ComboBoxItem() {Content = "SharePoint 2010"});
            // Only this entry sets IsSelected, so the combo box opens on the middle item.
            SharePointComboBox.Items.Add(new ComboBoxItem() {Content = "SharePoint 2013", IsSelected = true});
            SharePointComboBox.Items.Add(new ComboBoxItem() {Content = "SharePoint 2016"});
        }

        private void OnSelectSolutionDirectoryCommandExecuted(object sender, EventArgs e)
        {
            WindowExtensions.Execute(this, () =>
            {
                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

                folderBrowserDialog.SelectedPath = FileDialogHelper.GetFileDialogPath();
                folderBrowserDialog.Description = "Please select the root folder for the Visual Studio solution:";

                // The directory changes only on OK; cancelling the browser keeps the previous
                // value.
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.ViewModel.SolutionDirectory = folderBrowserDialog.SelectedPath;
                }
            });
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            WindowExtensions.Execute(this, () =>
            {
                var validationMessageCollection = new ValidationInfoCollection();

                // Validate fills the collection with its messages; on failure they are shown
                // modally, and the method returns without closing so the user can correct them.
                if (!this.ViewModel.Validate(validationMessageCollection))
                {
                    var dialog = new MessagesDialog(validationMessageCollection) {Owner = this};
                    dialog.ShowDialog();

                    return;
                }

                // Any stops at the first entry, so a large folder is not listed in full.
                if (Directory.EnumerateFileSystemEntries(this.ViewModel.SolutionDirectory).Any())
                {
                    bool result = MessageBoxHelper.Confirm("The selected solution folder is not empty.\n\nDo you really want to use this folder and override existing files?");
                    if (!result)
                    {
                        return;
                    }
                }

                // Setting DialogResult closes the modal window and returns true to the caller of
                // ShowDialog.
                this.DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
