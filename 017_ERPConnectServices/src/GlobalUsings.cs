// MainWindow calls these helpers by their short names; the classes are the ones the other WPF
// programs of the product use, linked into this assembly (see the project file).
global using ProgressDialog = BCSConnector.ProgressDialog;
global using ProgressDialogSettings = BCSConnector.ProgressDialogSettings;
global using Timeout = BCSConnector.Core.TimeoutHelper;
