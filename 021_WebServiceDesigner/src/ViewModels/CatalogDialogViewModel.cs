/*
 * Holds the state of a dialog that picks an operation from a catalog item and brings the custom
 * data types its parameters need into the current package. Selecting a catalog item publishes that
 * item's package through Core.ObjectContext, via a handler on the model's own PropertyChanged.
 * Validate refuses an operation whose user-defined parameter types already exist in
 * App.CurrentPackage, and UpdateRequiredCustomDataTypes copies those types from the catalog item's
 * package into both RequiredCustomDataTypes and the current package.
 */
using System.ComponentModel;
using System.Collections.Generic;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// Represents the Catalog dialog view state.
    /// </summary>
    internal class CatalogDialogViewModel : ViewModelBase
    {
        #region Private fields
        private CatalogItemCollection _catalog;
        private CatalogItem _selectedCatalogItem;
        private WebServiceOperationInfo _selectedOperation;
        #endregion Private fields

        #region Properties

        /// <summary>
        /// Gets or sets the Catalog.
        /// </summary>
        public CatalogItemCollection Catalog
        {
            get { return _catalog; }
            set
            {
                SetProperty(value, ref _catalog, "Catalog");
            }
        }
        /// <summary>
        /// Gets or sets the SelectedCatalogItem.
        /// </summary>
        public CatalogItem SelectedCatalogItem
        {
            get { return _selectedCatalogItem; }
            set
            {
                SetProperty(value, ref _selectedCatalogItem, "SelectedCatalogItem");
            }
        }
        /// <summary>
        /// Gets or sets the SelectedOperation.
        /// </summary>
        public WebServiceOperationInfo SelectedOperation
        {
            get { return _selectedOperation; }
            set
            {
                SetProperty(value, ref _selectedOperation, "SelectedOperation");
            }
        }
        /// <summary>
        /// Gets the WebServiceType.
        /// </summary>
        public WebServiceTypes WebServiceType { get; private set; }
        /// <summary>
        /// Gets the RequiredCustomDataTypes.
        /// </summary>
        public CustomDataTypeInfoCollection RequiredCustomDataTypes { get; private set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogDialogViewModel"/> class.
        /// </summary>
        public CatalogDialogViewModel(WebServiceTypes webServiceType)
        {
            WebServiceType = webServiceType;
            RequiredCustomDataTypes = new CustomDataTypeInfoCollection();
            // Subscribes to its own change notifications so that selecting a catalog item updates
            // the shared context.
            PropertyChanged += OnPropertyChanged;
        }

        #endregion Constructor

        /// <summary>
        /// Validates a value of the instance.
        /// </summary>
        /// <param name="message">The message to return to the caller.</param>
        public bool Validate(out string message)
        {
            message = null;

            // An operation must be chosen first, because the type check below reads its
            // parameters.
            if (SelectedOperation == null)
            {
                message = "Web service operation must be selected.";
            }
            else
            {
                var package = App.CurrentPackage;
                var customDataTypeNames = new List<string>();
                foreach (var parameter in SelectedOperation.Parameters)
                {
                    var type = DataTypeHelper.GetDataType(parameter.DataType);
                    // Only user-defined parameter types are collected; null results and built-in
                    // types are ignored. A name may appear more than once when several parameters
                    // share a type.
                    if (type != null && type.IsUserDefined)
                    {
                        customDataTypeNames.Add(type.Name);
                    }
                }

                // Stops at the first name already defined in the current package, so the message
                // names only that type; if types A and B are both present, only A is reported.
                foreach(var customDataTypeName in customDataTypeNames)
                {
                    if (package.WebService.CustomDataTypes[customDataTypeName] != null)
                    {
                        message = "Required custom data type '{0}' does already exist.".ReplaceWith(customDataTypeName);
                        break;
                    }
                }
            }

            return message == null;
        }
        /// <summary>
        /// Updates the required custom data types.
        /// </summary>
        public void UpdateRequiredCustomDataTypes()
        {
            // Needs SelectedCatalogItem and SelectedOperation to be set. Definitions are read from
            // the catalog item's package and added to App.CurrentPackage.
            var currentPackage = App.CurrentPackage;
            var package = SelectedCatalogItem.Package;
            // The required list is rebuilt from scratch on each call.
            RequiredCustomDataTypes.Clear();

            foreach (var parameter in SelectedOperation.Parameters)
            {
                var type = DataTypeHelper.GetDataType(parameter.DataType);
                if (type != null && type.IsUserDefined)
                {
                    var customDataType = package.WebService.CustomDataTypes[type.Name];
                    // The name check keeps a type shared by several parameters from being added
                    // twice, and a type missing from the catalog package is skipped; for example,
                    // two parameters of type Order add Order once.
                    if (customDataType != null && RequiredCustomDataTypes[type.Name] == null)
                    {
                        RequiredCustomDataTypes.Add(customDataType);
                        currentPackage.WebService.CustomDataTypes.Add(customDataType);
                    }
                }
            }
        }

        /// <summary>
        /// When the selection changes, the chosen item's package is stored in Core.ObjectContext,
        /// where other code can fetch it by type.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedCatalogItem")
                Core.ObjectContext.Set(SelectedCatalogItem.Package);
        }
    }
}
