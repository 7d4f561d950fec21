namespace BCSConnector.ViewModels
{
    using BCSConnector.Core;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides properties and methods for the NewExternalListDialog
    /// </summary>
    internal class NewExternalListDialogViewModel : ViewModelBase
    {
        SharePointExternalListDefinition _externalList;
        List<SharePointExternalListDefinition> _externalLists;

        /// <summary>
        /// Gets or sets the active external list definition
        /// </summary>
        public SharePointExternalListDefinition ExternalList
        {
            get { return _externalList; }
            set { SetProperty(value, ref _externalList); }
        }

        /// <summary>
        /// Gets or sets all external list definitions
        /// </summary>
        public List<SharePointExternalListDefinition> ExternalLists
        {
            get { return _externalLists; }
            set { SetProperty(value, ref _externalLists); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="externalLists"></param>
        public NewExternalListDialogViewModel(List<SharePointExternalListDefinition> externalLists)
        {
            // A null list is rejected here, while an empty list is accepted and leaves
            // ExternalList null.
            if (externalLists == null)
                throw new ArgumentNullException("externalLists");

            // set all external list definition properties
            this.ExternalLists = externalLists;

            // sets the first external list definition as active list definition:
            if (externalLists.Count > 0)
                this.ExternalList = externalLists[0];
        }

        /// <summary>
        /// Validates the selected SharePoint external list definition.
        /// </summary>
        /// <param name="message">Returns a message if validation failed.</param>
        /// <returns>Returns true if valid, otherwise false.</returns>
        public bool Validate(ref string message)
        {
            // ExternalList is only assigned when the list passed to the constructor was non-empty,
            // so a missing list definition is treated as invalid.
            if (this.ExternalList == null || String.IsNullOrWhiteSpace(this.ExternalList.Title))
            {
                // The message is only written on failure; on success the caller's string keeps
                // whatever it held before.
                message = "Name of external list must be defined.";
                return false;
            }
            else
                return true;
        }
    }
}
