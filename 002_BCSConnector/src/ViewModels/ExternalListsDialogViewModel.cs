/*
 * Holds the external list definitions shown in a dialog and the one the user has selected. The
 * show and delete commands are enabled only while something is selected, and each only raises its
 * event. DeleteCurrentExternalList removes the selected item from the list and clears the
 * selection.
 */
using System.Collections.Generic;
using BCSConnector.Core;

namespace BCSConnector.ViewModels
{
    internal class ExternalListsDialogViewModel : ViewModelBase
    {
        #region Commands
        public System.Windows.Input.ICommand ShowExternalListCommand { get; private set; }
        public System.Windows.Input.ICommand DeleteExternalListCommand { get; private set; }
        #endregion

        #region Event handlers
        public System.EventHandler ShowExternalListCommandExecuted;
        public System.EventHandler DeleteExternalListCommandExecuted;
        #endregion

        #region Properties
        /// <summary>
        /// This is the same List instance the caller passed in, so a removal here also changes the
        /// caller's list.
        /// </summary>
        public List<SharePointExternalListDefinition> ExternalLists { get; private set; }
        private SharePointExternalListDefinition _externalList;
        public SharePointExternalListDefinition ExternalList
        {
            get { return _externalList; }
            set { SetProperty(value, ref _externalList, "ExternalList"); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ExternalListsDialogViewModel(List<SharePointExternalListDefinition> externalLists)
        {
            this.ExternalLists = externalLists;

            this.ShowExternalListCommand = new RelayCommand(p =>
            {
                this.RaiseEventHandler(this.ShowExternalListCommandExecuted);
            },
            c =>
            {
                // Enabled only while an item is selected; the delete command uses the same rule.
                return (this.ExternalList != null);
            });

            this.DeleteExternalListCommand = new RelayCommand(p =>
            {
                this.RaiseEventHandler(this.DeleteExternalListCommandExecuted);
            },
            c =>
            {
                return (this.ExternalList != null);
            });
        }
        #endregion

        #region public methods
        public void DeleteCurrentExternalList()
        {
            this.ExternalLists.Remove(this.ExternalList);
            this.ExternalList = null;
            // List<T> raises no change notifications itself, so this notification is raised by
            // hand to make bindings refresh the shown list.
            this.RaisePropertyChanged("ExternalLists");
        }
        #endregion
    }
}
