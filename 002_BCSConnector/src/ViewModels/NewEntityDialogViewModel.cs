/*
 * Holds the state of the dialog for choosing the SAP object behind a new entity: a search text, a
 * function name, and a recently used list filtered by the entity's object type. The search and
 * clear commands only raise events for the view to handle.
 */
using ERPConnect;
using BCSConnector.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BCSConnector.Objects;

namespace BCSConnector.ViewModels
{
    internal class NewEntityDialogViewModel : ViewModelBase
    {
        #region Private Members

        private string _functionName;
        private string _searchText;
        private List<RecentUsedObject> _recentUsedObjects;

        #endregion

        #region Public Members

        public EventHandler SearchCommandExecuted;
        public EventHandler ClearCommandExecuted;

        #endregion

        #region Properties
        public System.Windows.Input.ICommand SearchCommand { get; private set; }
        public System.Windows.Input.ICommand ClearCommand { get; private set; }

        public SAPConnection SAPConnection { get; private set; }
        public EntityInfo EntityInfo { get; set; }
        public string FunctionName
        {
            get { return _functionName; }
            set { SetProperty(value, ref _functionName, "FunctionName"); }
        }
        public string SearchText
        {
            get { return _searchText; }
            // Stored upper-cased, and null becomes an empty string.
            set { SetProperty((value ?? string.Empty).ToUpperInvariant(), ref _searchText, "SearchText"); }
        }
        public List<RecentUsedObject> RecentUsedObjects
        {
            get { return _recentUsedObjects; }
            set { SetProperty(value, ref _recentUsedObjects, "RecentUsedObjects"); }
        }

        #endregion

        #region Constructors

        public NewEntityDialogViewModel(SAPConnection sapConnection)
        {
            SAPConnection = sapConnection;

            // A new entity starts as a Table; the handler subscribed here refills
            // RecentUsedObjects whenever the entity's ObjectType changes.
            EntityInfo = new EntityInfo();
            EntityInfo.ObjectType = ObjectTypes.Table;
            EntityInfo.PropertyChanged += OnEntityInfoPropertyChanged;

            RecentUsedObjects = App.MainWindowViewModel.RecentUsedObjects.GetByObjectType(EntityInfo.ObjectType);

            SearchCommand = new RelayCommand(p => RaiseEventHandler(SearchCommandExecuted));
            ClearCommand = new RelayCommand(p => RaiseEventHandler(ClearCommandExecuted));
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Only ObjectType changes refill the list, which is read each time from the main window's
        /// shared collection.
        /// </summary>
        void OnEntityInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ObjectType")
                RecentUsedObjects = App.MainWindowViewModel.RecentUsedObjects.GetByObjectType(EntityInfo.ObjectType);
        }
        #endregion
    }
}
