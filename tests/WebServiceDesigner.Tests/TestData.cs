using System;
using System.IO;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Tests
{
    /// <summary>
    /// The sample package (Data/Orders.wcsm: one operation with an assignment, a do-while loop
    /// with an add-item, a for-each with code, a condition with a stop and a switch) and temporary
    /// folders.
    /// </summary>
    internal static class TestData
    {
        public static string Folder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"); }
        }

        public static string OrdersFile
        {
            get { return Path.Combine(Folder, "Orders.wcsm"); }
        }

        public static PackageInfo LoadOrders(string targetPlatform = null)
        {
            var package = PackageInfo.CreateFromXml(File.ReadAllText(OrdersFile));
            if (targetPlatform != null)
                package.TargetPlatform = targetPlatform;
            return package;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wsd-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
