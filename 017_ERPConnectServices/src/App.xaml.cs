namespace ERPConnectServices
{
    using System.Windows;

    /// <summary>
    /// The support tool's entry: opens MainWindow (StartupUri) after handing ProgressDialog its
    /// window, so that the tool's operations run off the window's thread behind a progress window.
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            ProgressDialog.View = ProgressDialogWindow.Show;
        }
    }
}
