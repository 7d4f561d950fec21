/*
 * Gives other code access to the main window's view model, and reports an unhandled dispatcher
 * exception by showing it, logging it and ending the process.
 */
using System;
using System.Windows;
using BCSConnector.Resources;

namespace BCSConnector
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Null when there is no current application or its main window is not a MainWindow.
        /// </summary>
        internal static ViewModels.MainWindowViewModel MainWindowViewModel
        {
            get
            {
                if (App.Current != null && App.Current.MainWindow is MainWindow)
                {
                    MainWindow mainWindow = App.Current.MainWindow as MainWindow;

                    if (mainWindow != null) return mainWindow.ViewModel;
                }

                return null;
            }
        }


        private void OnApplicationDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Exception exception = e.Exception;

                if (exception is System.Windows.Markup.XamlParseException)
                {
                    // The empty loop walks down to the innermost exception, so a XAML parse error
                    // shows its root cause.
                    for (; exception.InnerException != null; exception = exception.InnerException)
                    {

                    }
                }

                string stackTrace = exception.StackTrace;

                // Caps the shown trace: a 1200-character trace becomes its first 500 characters
                // plus " ...".
                if (!string.IsNullOrEmpty(stackTrace) && stackTrace.Length > 500)
                {
                    stackTrace = stackTrace.Substring(0, 500) + " ...";
                }

                Helper.MessageBoxHelper.ShowError(StringTable.DispatcherUnhandledExceptionMessageFormat, exception.Message, stackTrace);
                // Logs the full outer exception, not the innermost one that was shown.
                Helper.LogHelper.Error(e.Exception.ToString());

                e.Handled = true;

                // Ends the process with code -1; the catch below swallows any exception thrown
                // while reporting.
                Environment.Exit(-1);
            }
            catch
            {

            }
        }
    }
}
