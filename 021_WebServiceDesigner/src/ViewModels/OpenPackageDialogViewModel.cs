/*
 * Backs the dialog for choosing a package to open: it holds the list of candidates and the chosen
 * one, and raises change notification when the choice changes.
 */
using System.Collections.Generic;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for the open package dialog.
    /// </summary>
    internal class OpenPackageDialogViewModel : ViewModelBase
    {
        #region Member Variables

        private PackageInfo _selectedPackage;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a list of packages.
        /// </summary>
        public IList<PackageInfo> Packages { get; private set; }

        /// <summary>
        /// Gets or sets the selected package.
        /// </summary>
        public PackageInfo SelectedPackage
        {
            get
            {
                return _selectedPackage;
            }

            set
            {
                SetProperty(value, ref _selectedPackage, "SelectedPackage");
            }
        }

        #endregion

        #region Constructor

        public OpenPackageDialogViewModel()
        {
            // The parameterless form starts with an empty list and nothing selected.
            Packages = new List<PackageInfo>();
        }

        /// <summary>
        /// Uses the given list itself, not a copy. A null list becomes empty, and when entries
        /// exist the first is preselected through the property so bindings see the choice.
        /// </summary>
        public OpenPackageDialogViewModel(IList<PackageInfo> packages) : this()
        {
            if (packages != null)
            {
                Packages = packages;
            }
            else
            {
                Packages = new List<PackageInfo>();
            }

            if (Packages.Count > 0)
            {
                SelectedPackage = Packages[0];
            }
        }

        #endregion
    }
}
