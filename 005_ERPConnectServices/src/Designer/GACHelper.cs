/*
 * Resolves an assembly's file path in the global assembly cache through the native assembly-cache
 * interface and turns failing HRESULTs into exceptions, while the Try and Exists variants report a
 * not-found failure as false.
 */
using System;
using System.Runtime.InteropServices;

namespace ERPConnectServices.Designer
{
    static class GACHelper
    {
        public static string GetAssemblyPath(string assemblyName)
        {
            if (string.IsNullOrWhiteSpace(assemblyName)) throw new ArgumentNullException("assemblyName");

            var info = new ASSEMBLY_INFO();
            // The 512-character buffer is pre-filled with nulls, and CCHBuf tells the native query
            // how large it is.
            info.CCHBuf = 512;
            info.CurrentAssemblyPath = new string('\0', info.CCHBuf);

            IAssemblyCache ac = null;
            var res = NativeMethods.CreateAssemblyCache(out ac, 0);
            // Zero means success; any other result, from creating the cache or from the query, is
            // rethrown as the matching exception.
            if (res == IntPtr.Zero)
            {
                res = ac.QueryAssemblyInfo(1, assemblyName, ref info);
                if (res != IntPtr.Zero) Marshal.ThrowExceptionForHR(res.ToInt32());
            }
            else
                Marshal.ThrowExceptionForHR(res.ToInt32());

            return info.CurrentAssemblyPath;
        }

        public static bool TryGetAssemblyPath(string assemblyName, out string assemblyPath)
        {
            try
            {
                assemblyPath = GACHelper.GetAssemblyPath(assemblyName);
                return true;
            }
            catch (System.IO.FileNotFoundException)
            {
                assemblyPath = null;
                return false;
            }
        }

        public static bool ExistsAssembly(string assemblyName)
        {
            string assemblyPath;
            return GACHelper.TryGetAssemblyPath(assemblyName, out assemblyPath);
        }
    }
}
