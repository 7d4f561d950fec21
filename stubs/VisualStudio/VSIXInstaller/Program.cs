// Stand-in for Visual Studio's VSIXInstaller.exe, which the designer setup (011) starts from the
// Visual Studio installation folder. It records each call (its arguments) in VSIXInstaller.log beside
// itself, installs a .vsix into Extensions\<publisher>\<name>\<version> beside itself, as /admin does
// under the IDE folder, and /uninstall:<id> removes the installed extension of that identity.
// Exit code 0 on success; 1 when the package or the extension is not there, 2 on wrong arguments.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace VSIXInstaller
{
    internal static class Program
    {
        private static readonly XNamespace Vsx = "http://schemas.microsoft.com/developer/vsx-schema/2011";

        private static int Main(string[] args)
        {
            // The setup starts it by a path with backslashes, which Mono keeps in the assembly's location.
            string home = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', Path.DirectorySeparatorChar));
            File.AppendAllText(Path.Combine(home, "VSIXInstaller.log"), string.Join(" ", args) + Environment.NewLine);
            string extensions = Path.Combine(home, "Extensions");

            string uninstall = args.FirstOrDefault(a => a.StartsWith("/uninstall:", StringComparison.OrdinalIgnoreCase));
            if (uninstall != null)
            {
                string id = uninstall.Substring("/uninstall:".Length);
                string installed = Directory.Exists(extensions)
                    ? Directory.GetFiles(extensions, "extension.vsixmanifest", SearchOption.AllDirectories).FirstOrDefault(m => Identity(XDocument.Load(m)).Attribute("Id").Value == id)
                    : null;
                if (installed == null)
                {
                    Console.Error.WriteLine("Extension '{0}' is not installed.", id);
                    return 1;
                }
                Directory.Delete(Path.GetDirectoryName(installed), true);
                Console.WriteLine("Extension '{0}' uninstalled.", id);
                return 0;
            }

            string package = args.LastOrDefault(a => a.Trim('"').EndsWith(".vsix", StringComparison.OrdinalIgnoreCase));
            if (package == null)
            {
                Console.Error.WriteLine("usage: VSIXInstaller.exe [/admin] [/ownerhwnd:<handle>] <package.vsix> | /uninstall:<id>");
                return 2;
            }
            package = package.Trim('"').Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(package))
            {
                Console.Error.WriteLine("Package '{0}' not found.", package);
                return 1;
            }
            using (ZipArchive archive = ZipFile.OpenRead(package))
            {
                XDocument manifest;
                using (Stream stream = archive.GetEntry("extension.vsixmanifest").Open())
                    manifest = XDocument.Load(stream);
                XElement identity = Identity(manifest);
                string target = Path.Combine(extensions, identity.Attribute("Publisher").Value, manifest.Descendants(Vsx + "DisplayName").First().Value, identity.Attribute("Version").Value);
                if (Directory.Exists(target))
                    Directory.Delete(target, true);
                archive.ExtractToDirectory(target);
                Console.WriteLine("Extension '{0}' installed into {1}.", identity.Attribute("Id").Value, target);
            }
            return 0;
        }

        private static XElement Identity(XDocument manifest)
        {
            return manifest.Descendants(Vsx + "Identity").First();
        }
    }
}
