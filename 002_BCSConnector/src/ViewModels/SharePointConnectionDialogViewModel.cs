namespace BCSConnector.ViewModels
{
    using BCSConnector.Core;
    using System.Windows.Input;

    /// <summary>
    /// Provides properties and methods for the SharePointConnectionDialog
    /// </summary>
    internal class SharePointConnectionDialogViewModel : ViewModelBase
    {
        SharePointConnection _sharePointConnection;

        /// <summary>
        /// Gets the TestConnectionCommand
        /// </summary>
        public ICommand TestConnectionCommand { get; private set; }

        /// <summary>
        /// Occurs if the TestConnectionCommand was executed
        /// </summary>
        public System.EventHandler TestConnectionCommandExecuted;

        /// <summary>
        /// Get or sets the SharePoint connection info object
        /// </summary>
        public SharePointConnection SharePointConnection
        {
            get { return _sharePointConnection; }
            set { SetProperty(value, ref _sharePointConnection); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sharePointConnection">active SharePointConnection instance.</param>
        public SharePointConnectionDialogViewModel(SharePointConnection sharePointConnection)
        {
            // The dialog edits a clone, so cancelling it leaves the caller's connection unchanged;
            // the caller has to read SharePointConnection back to keep the edits.
            if (sharePointConnection == null)
                _sharePointConnection = new SharePointConnection();
            else
                _sharePointConnection = sharePointConnection.Clone();

            // Test connection stays disabled until the edited connection passes its own
            // validation.
            this.TestConnectionCommand = new RelayCommand(
                (p) => { RaiseEventHandler(this.TestConnectionCommandExecuted); },
                (c) => { return (_sharePointConnection != null && _sharePointConnection.Validate()); } );
        }
    }
}
