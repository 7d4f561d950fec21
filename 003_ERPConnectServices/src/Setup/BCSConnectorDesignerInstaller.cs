/*
 * Registers the connector assemblies from the install directory in the GAC, or removes only the
 * runtime assembly. Install throws on the first missing or failed assembly, so its info message is
 * written only on success, while uninstall failures are ignored and its message is always written.
 */
namespace ERPConnectServices.Setup
{
    internal static class BCSConnectorDesignerInstaller
    {
        public static void Install(string installDir)
        {
            GACHelper.Install(installDir, new string[] {
                "ERPConnect45.dll",
                "BCSConnector.Runtime.dll"
            });
            Program.WriteInfo(Program.Types.BCSConnectorDesigner, "Component assemblies installed into GAC");
        }
        public static void Uninstall(string installDir)
        {
            GACHelper.Uninstall(installDir, new string[] {
                "BCSConnector.Runtime.dll"
            });
            Program.WriteInfo(Program.Types.BCSConnectorDesigner, "Component assemblies uninstalled");
        }
    }
}
