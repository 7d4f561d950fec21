// Starts the ECS Core stand-in: ECSCore.Server.exe <base address> <extensions folder> [<R/3
// connection string of the default service application>].
using System;
using ERPConnectServices.Controllers;

namespace ECSCore.Server
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: ECSCore.Server.exe <base address, e.g. http://localhost:8080/> <extensions folder> [<R/3 connection string of the service application ECS>]");
                return 1;
            }
            if (args.Length > 2)
                ECSClient.ConnectionStrings[ECSClient.DefaultServiceApplication] = args[2];
            using (var server = new EcsCoreServer(args[0], args[1]))
            {
                server.Start();
                Console.WriteLine("ECS Core stand-in listening on " + server.Prefix + "; press Enter to stop.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
