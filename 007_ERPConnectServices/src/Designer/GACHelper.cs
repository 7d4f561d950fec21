/*
 * Looks up where an assembly lives in the Global Assembly Cache through the IAssemblyCache COM
 * interface. GetAssemblyPath creates the cache, queries into a preallocated 512-character buffer
 * and throws for any failing HRESULT. TryGetAssemblyPath and ExistsAssembly wrap it, treating
 * FileNotFoundException as "not found".
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace ERPConnectServices.Designer
{
    internal static class GACHelper
    {
        #region Methods

        public static string GetAssemblyPath(string assemblyName)
        {
            if (string.IsNullOrWhiteSpace(assemblyName))
                throw new ArgumentNullException("assemblyName");
            ASSEMBLY_INFO assemblyInfo = new ASSEMBLY_INFO();
            assemblyInfo.CCHBuf = 512;
            assemblyInfo.CurrentAssemblyPath = new string('\0', assemblyInfo.CCHBuf);
            IAssemblyCache cache = null;
            // A zero HRESULT means success; any other value is turned into an exception by
            // Marshal.ThrowExceptionForHR.
            IntPtr hr = NativeMethods.CreateAssemblyCache(out cache, 0);
            if (hr == IntPtr.Zero)
            {
                hr = cache.QueryAssemblyInfo(1, assemblyName, ref assemblyInfo);
                if (hr != IntPtr.Zero)
                    Marshal.ThrowExceptionForHR(hr.ToInt32());
            }
            else
            {
                Marshal.ThrowExceptionForHR(hr.ToInt32());
            }
            return assemblyInfo.CurrentAssemblyPath;
        }

        /// <summary>
        /// Only FileNotFoundException is turned into false. Blank names throw
        /// ArgumentNullException, and other COM failures propagate to the caller.
        /// </summary>
        public static bool TryGetAssemblyPath(string assemblyName, out string assemblyPath)
        {
            try
            {
                assemblyPath = GetAssemblyPath(assemblyName);
                return true;
            }
            catch (FileNotFoundException)
            {
                assemblyPath = null;
                return false;
            }
        }

        public static bool ExistsAssembly(string assemblyName)
        {
            string assemblyPath;
            return TryGetAssemblyPath(assemblyName, out assemblyPath);
        }

        #endregion
    }
}
