using System;
using System.Collections.Generic;
using System.Windows;

using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Resources;
using WebServiceDesigner.ViewModels;

using StringTable = WebServiceDesigner.Resources.StringTable;

namespace WebServiceDesigner
{
    /// <summary>
    /// Interaction logic for OpenPackageDialog.xaml
    /// </summary>
    public partial class OpenPackageDialog : Window
    {
        #region Public properties

        /// <summary>
        /// Gets the view model for the dialog.
        /// </summary>
        /// <value>
        /// The view model for the dialog.
        /// </value>
        internal OpenPackageDialogViewModel ViewModel
        {
            // DataContext must hold an OpenPackageDialogViewModel; both constructors set one
            // before the dialog can be shown.
            get { return (OpenPackageDialogViewModel)DataContext; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenPackageDialog"/> class.
        /// </summary>
        public OpenPackageDialog()
        {
            InitializeComponent();

            // An empty view model keeps ViewModel usable from the parameterless constructor. With
            // an empty list, OnContentRendered reports that nothing is available and closes the
            // dialog.
            DataContext = new OpenPackageDialogViewModel(new List<PackageInfo>());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenPackageDialog"/> class with the specified list of packages.
        /// </summary>
        /// <param name="packages">The list of packages.</param>
        internal OpenPackageDialog(IList<PackageInfo> packages)
            : this()
        {
            // This replaces the empty view model set by this(), so the bindings re-evaluate
            // against the supplied packages.
            DataContext = new OpenPackageDialogViewModel(packages);
        }

        #endregion

        #region Event handling methods

        /// <summary>
        /// Handles the ContentRendered event of the OpenPackageDialog control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        private void OnContentRendered(object sender, EventArgs e)
        {
            // ContentRendered fires after the window is first drawn, so the message box appears
            // over a visible dialog instead of before it.
            this.Execute(() =>
            {
                if (ViewModel.Packages.Count == 0)
                {
                    MessageBoxHelper.Show(StringTable.OpenPackageDialogNoPackageAvailable);

                    this.IsEnabled = false;

                    // The window closes without DialogResult being set to true, so the caller
                    // never receives a confirmed result when there are no packages.
                    this.Close();
                }
            });
        }

        /// <summary>
        /// Handles the Click event of the OkButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The RoutedEventArgs instance containing the event data.</param>
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // A missing selection keeps the dialog open. DialogResult becomes true only with a
                // package selected, so callers can rely on SelectedPackage being non-null after a
                // true result.
                if (ViewModel.SelectedPackage == null)
                {
                    MessageBoxHelper.Show(StringTable.OpenPackageDialogNoPackageSelected);
                }
                else
                {
                    DialogResult = true;
                }
            });
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The RoutedEventArgs instance containing the event data.</param>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion
    }
}
