/*
 * Backs the dialog that collects a solution name, target directory and namespace for exporting a
 * package. The constructor pre-fills all three from the package name, a default folder and
 * SourceCodeHelper. The view later calls Validate, which appends error messages to a collection
 * the caller supplies. The folder command only raises SelectSolutionDirectoryCommandExecuted and
 * leaves the choosing to its subscriber.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the view model for the export to Visual Studio dialog.
    /// </summary>
    internal class ExportToVisualStudioDialogViewModel : ViewModelBase
    {
        #region Member Variables

        /// <summary>
        /// Package being exported. It may be null; Validate then skips the comparisons against its
        /// name and custom data types.
        /// </summary>
        private PackageInfo _package;
        private string _solutionName;
        private string _solutionDirectory;
        private string _namespace;

        #endregion

        #region Commands

        public ICommand SelectSolutionDirectoryCommand { get; private set; }

        #endregion

        #region Command Handlers

        /// <summary>
        /// Public delegate field rather than an event. SelectSolutionDirectoryCommand does nothing
        /// but pass it to RaiseEventHandler, so whatever is assigned here performs the selection.
        /// </summary>
        public EventHandler SelectSolutionDirectoryCommandExecuted;

        #endregion

        #region Properties

        public string SolutionName
        {
            get { return _solutionName; }
            set
            {
                SetProperty(value, ref _solutionName, "SolutionName");
            }
        }

        public string SolutionDirectory
        {
            get { return _solutionDirectory; }
            set
            {
                SetProperty(value, ref _solutionDirectory, "SolutionDirectory");
            }
        }

        public string Namespace
        {
            get { return _namespace; }
            set
            {
                SetProperty(value, ref _namespace, "Namespace");
            }
        }

        #endregion

        #region Constructor

        public ExportToVisualStudioDialogViewModel(PackageInfo package)
        {
            _package = package;
            // Fields are assigned directly, bypassing SetProperty, so no change notifications fire
            // during construction. A null package leaves the solution name null, which Validate
            // then reports.
            _solutionName = package != null ? ConvertHelper.ConvertNameToValidIdentifier(package.Name) : null;
            // Uses C:\Temp when that folder exists, otherwise the drive root C:\.
            _solutionDirectory = System.IO.Directory.Exists(@"C:\Temp") ? @"C:\Temp" : @"C:\";
            _namespace = SourceCodeHelper.GetNamespace();

            // Create commands.
            SelectSolutionDirectoryCommand = new RelayCommand(p => RaiseEventHandler(SelectSolutionDirectoryCommandExecuted));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends errors to messages instead of replacing it. The result reflects the whole
        /// collection, so errors already present before the call also make it return false.
        /// </summary>
        public bool Validate(ValidationInfoCollection messages)
        {
            // Validate solution name.
            if (string.IsNullOrWhiteSpace(SolutionName) || !ConvertHelper.IsValidIdentifier(SolutionName))
            {
                messages.AddError("Solution name must be defined or is not a valid identifier.");
            }
            else if (ConvertHelper.IsReservedName(SolutionName))
            {
                messages.AddError("Solution name is a reserved name.");
            }

            // Validate solution directory.
            if (string.IsNullOrWhiteSpace(SolutionDirectory) || !System.IO.Directory.Exists(SolutionDirectory))
            {
                messages.AddError("Solution folder must be defined or directory not found.");
            }

            // Validate namespace.
            if (string.IsNullOrWhiteSpace(Namespace) || !ConvertHelper.IsValidNamespace(Namespace))
            {
                messages.AddError("Namespace name must be defined or is not a valid identifier.");
            }
            else if (ConvertHelper.IsReservedName(Namespace))
            {
                messages.AddError("Namespace name is a reserved name.");
            }
            else
            {
                // Only reached when the namespace is valid and not reserved. Only its last segment
                // is compared: for namespace A.Orders and package name Orders, the segment Orders
                // equals the package name and an error is added.
                var lastNamespacePart = SourceCodeHelper.GetLastNamespacePart(Namespace);
                if (!lastNamespacePart.IsNullOrWhiteSpace() && _package != null)
                {
                    if (lastNamespacePart == _package.Name)
                    {
                        messages.AddError("Namespace name cannot be the same as the web service name.");
                    }
                    else
                    {
                        // One error is added per matching custom data type, so several types that
                        // share the matching name add the same message several times.
                        foreach (var cdt in _package.WebService.CustomDataTypes)
                        {
                            if (lastNamespacePart == cdt.Name)
                            {
                                messages.AddError("Namespace name cannot be the same as one of the custom data type names.");
                            }
                        }
                    }
                }
            }

            return messages.Errors.Count == 0;
        }

        #endregion
    }
}
