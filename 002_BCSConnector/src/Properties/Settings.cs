namespace BCSConnector.Properties
{
    /// <summary>
    /// The project's default settings; the designer keeps its user settings in
    /// BCSConnector.Resources.Settings.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }
    }
}
