/*
 * Backs a connection dialog. It edits a clone of the given ECSCoreConnection, or a new one when
 * null is passed, and keeps the argument in ECSCoreConnectionOriginal. TestCommand only raises
 * TestCommandExecuted and is enabled while a base address is set. Validate checks the address and
 * the credential pair.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.ViewModels
{
    internal class ECSCoreConnectionDialogViewModel : ViewModelBase
    {
        private ECSCoreConnection _connection;

        public EventHandler TestCommandExecuted;
        public ICommand TestCommand { get; private set; }

        public ECSCoreConnection ECSCoreConnectionOriginal { get; private set; }

        public ECSCoreConnection ECSCoreConnection
        {
            get { return _connection; }
            set { SetProperty(value, ref _connection); }
        }

        public ECSCoreConnectionDialogViewModel(ECSCoreConnection connection)
        {
            // When null is passed, the dialog edits a fresh connection and
            // ECSCoreConnectionOriginal stays null.
            ECSCoreConnection = connection != null ? connection.Clone() as ECSCoreConnection : new ECSCoreConnection();
            ECSCoreConnectionOriginal = connection;

            TestCommand = new RelayCommand(
                (p) =>
                {
                    RaiseEventHandler(TestCommandExecuted);
                },
                (c) =>
                {
                    return !ECSCoreConnection.BaseAddress.IsNullOrWhiteSpace();
                });
        }

        public bool Validate(out string message)
        {
            message = null;

            if (ECSCoreConnection.BaseAddress.IsNullOrWhiteSpace())
            {
                message = "Base URL must be defined.";
            }
            else
            {
                Uri uri;
                // UriKind.Absolute rejects a relative path, so the address must carry a scheme to
                // pass.
                if (!Uri.TryCreate(ECSCoreConnection.BaseAddress, UriKind.Absolute, out uri))
                {
                    message = "Base URL is not a valid URL.";
                }
            }

            // This check runs after the address checks and overwrites their message, so when both
            // fail only the password message is reported.
            if (!ECSCoreConnection.UserName.IsNullOrWhiteSpace() && ECSCoreConnection.Password.IsNullOrWhiteSpace())
            {
                message = "Specify a password or remove username.";
            }

            return message == null;
        }
    }
}
