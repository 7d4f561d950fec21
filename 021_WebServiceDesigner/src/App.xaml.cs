/*
 * Gives the rest of the application static access to the main window's view model, its package and
 * its two connections. OnStartup hands the Core data models a provider that looks up the current
 * package, and sets a flag from the command line. Every accessor returns null, and every check
 * returns false, when the main window is not a MainWindow.
 */
using System.Windows;
using WebServiceDesigner.ViewModels;
using WebServiceDesigner.DataModels;
using System.Windows.Threading;
using WebServiceDesigner.Core;

// The drawing surface's controls take their looks from Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace WebServiceDesigner
{
    public partial class App
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            // The data models, in the library WebServiceDesigner.Core, reach the open package
            // through this.
            DesignerContext.CurrentPackageProvider = () => CurrentPackage;
            try
            {
                // Only the first argument is compared, and only an exact match sets the flag; with
                // no arguments it stays false.
                if (e.Args.Length > 0)
                {
                    if ((e.Args[0] ?? string.Empty) == "18872")
                    {
                        Is18872 = true;
                    }
                }
            }
            catch
            {
            }
        }

        internal static MainWindowViewModel MainWindowViewModel
        {
            get
            {
                // This accessor alone also checks App.Current for null, so it can be read when no
                // Application object exists.
                if (App.Current != null && App.Current.MainWindow is MainWindow)
                {
                    var mainWindow = App.Current.MainWindow as MainWindow;
                    if (mainWindow != null)
                    {
                        return mainWindow.ViewModel;
                    }
                }
                return null;
            }
        }

        internal static PackageInfo CurrentPackage
        {
            get
            {
                MainWindow mainWindow = App.Current.MainWindow as MainWindow;
                // The view model may not be assigned yet, such as early in startup, so both parts
                // are checked before reading Package.
                if (mainWindow != null && mainWindow.ViewModel != null)
                {
                    return mainWindow.ViewModel.Package;
                }
                return null;
            }
        }

        internal static SAPConnection CurrentSAPConnection
        {
            get
            {
                MainWindow mainWindow = App.Current.MainWindow as MainWindow;
                if (mainWindow != null && mainWindow.ViewModel != null)
                {
                    return mainWindow.ViewModel.SAPConnection;
                }
                return null;
            }
        }

        internal static ECSCoreConnection CurrentECSCoreConnection
        {
            get
            {
                MainWindow mainWindow = App.Current.MainWindow as MainWindow;
                if (mainWindow != null && mainWindow.ViewModel != null)
                {
                    return mainWindow.ViewModel.ECSCoreConnection;
                }
                return null;
            }
        }

        internal static bool CheckSAPConnection()
        {
            var mainWindow = App.Current.MainWindow as MainWindow;

            // The && short-circuits, so the window's own check never runs when no MainWindow is
            // present.
            return mainWindow != null && mainWindow.CheckSAPConnection();
        }

        internal static bool CheckECSCoreConnection()
        {
            var mainWindow = App.Current.MainWindow as MainWindow;

            return mainWindow != null && mainWindow.CheckECSCoreConnection();
        }

        /// <summary>
        /// Set only from OnStartup; anything read before startup sees false.
        /// </summary>
        internal static bool Is18872 { get; private set; }

        internal static string[] Arguments { get; private set; }
    }
}
