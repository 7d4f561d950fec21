namespace BCSConnector.ViewModels
{
    using BCSConnector.Core;
    using BCSConnector.Objects;
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// Provides properties and methods for the NewMethodDialog
    /// </summary>
    internal class NewMethodDialogViewModel : ViewModelBase
    {
        string _searchText;
        List<RecentUsedObject> _recentUsedObjects;

        /// <summary>
        /// Gets the SearchCommand
        /// </summary>
        public ICommand SearchCommand { get; private set; }

        /// <summary>
        /// Gets the ClearCommand
        /// </summary>
        public ICommand ClearCommand { get; private set; }

        /// <summary>
        /// Occurs if the SearchCommand was executed
        /// </summary>
        public EventHandler SearchCommandExecuted;

        /// <summary>
        /// Occurs if the ClearCommand command executed
        /// </summary>
        public EventHandler ClearCommandExecuted;

        /// <summary>
        /// Gets the active SAP connection for the entity
        /// </summary>
        public SAPConnection SAPConnection { get; private set; }

        /// <summary>
        /// Gets the active entity
        /// </summary>
        public EntityInfo EntityInfo { get; set; }

        /// <summary>
        /// Gets or sets the selected method info object
        /// </summary>
        public MethodInfo MethodInfo { get; set; }

        /// <summary>
        /// Gets or sets the text for search
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(value, ref _searchText); }
        }

        /// <summary>
		/// Get or sets a list of recent used functions
		/// </summary>
		public List<RecentUsedObject> RecentUsedObjects
		{
			get { return _recentUsedObjects; }
			set { SetProperty(value, ref _recentUsedObjects); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sapConnection">Current SAP connection</param>
        /// <param name="entityInfo">Current entity info</param>
        public NewMethodDialogViewModel(SAPConnection sapConnection, EntityInfo entityInfo)
        {
            this.SAPConnection = sapConnection;
            this.EntityInfo = entityInfo;
            // A fresh MethodInfo is created for each dialog so the entity's existing methods are
            // left untouched until the caller adds this one.
            this.MethodInfo = new MethodInfo();
            // The dialog shares the main window's list of recent functions rather than a copy, so
            // changes made through this view model show up there too.
            this.RecentUsedObjects = App.MainWindowViewModel.RecentUsedObjects.Functions;

            // Both commands only raise events; the dialog code subscribes to them and does the
            // actual search and clearing.
            this.SearchCommand = new RelayCommand(
                (p) => { RaiseEventHandler(this.SearchCommandExecuted); });
            this.ClearCommand = new RelayCommand(
                (p) => { RaiseEventHandler(this.ClearCommandExecuted); });
        }
    }
}
