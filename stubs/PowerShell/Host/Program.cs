// Cmdlet runner: the part of the PowerShell shell that runs one command line, and no more. It adds
// the snap-ins of the assembly named first (as Add-PSSnapin does; the assembly is loaded by name,
// so its folder must be on MONO_PATH or beside this program), runs the cmdlet named next with the
// arguments after it through CommandInvoker, and prints what the cmdlet wrote: strings as they are,
// other objects as lists of their simple properties (as Format-List does). Warnings and errors go
// to standard error. Start: ERPConnectServices.PowerShellHost.exe <snap-in assembly> <cmdlet>
// [-Name value | -Switch | -Switch:$false | value]...
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;

namespace ERPConnectServices.PowerShellHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: ERPConnectServices.PowerShellHost.exe <snap-in assembly> <cmdlet> [-Name value | -Switch | value]...");
                return 2;
            }
            var cmdlets = new List<CmdletConfigurationEntry>();
            foreach (Type type in Assembly.Load(args[0]).GetExportedTypes().Where(t => typeof(CustomPSSnapIn).IsAssignableFrom(t) && !t.IsAbstract))
                cmdlets.AddRange(((CustomPSSnapIn)Activator.CreateInstance(type)).Cmdlets);
            var invoker = new CommandInvoker(cmdlets, Console.Error);
            try
            {
                foreach (object output in invoker.Invoke(args[1], args.Skip(2).ToArray()))
                    Print(output);
                return invoker.Errors.Count == 0 ? 0 : 1;
            }
            catch (Exception exception) when (exception is CmdletInvocationException || exception is ParameterBindingException)
            {
                Console.Error.WriteLine(args[1] + " : " + exception.Message);
                return 1;
            }
        }

        private static void Print(object output)
        {
            if (output == null || IsSimple(output.GetType()))
            {
                Console.WriteLine(output);
                return;
            }
            PropertyInfo[] properties = output.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType)).ToArray();
            int width = properties.Max(p => p.Name.Length);
            foreach (PropertyInfo property in properties)
                Console.WriteLine(property.Name.PadRight(width) + " : " + property.GetValue(output, null));
            Console.WriteLine();
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(Uri);
        }
    }
}
