using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Provices functions for access and detect informations of the global assembly cache (GAC).
    /// </summary>
    internal static class GACHelper
    {
        /// <summary>
        /// Gets the file path of the libarary that is stored in the GAC.
        /// </summary>
        /// <param name="assemblyName">The name of the assembly.</param>
        /// <returns>The file path of the library.</returns>
        public static string GetAssemblyPath(string assemblyName)
        {
            // A null, empty or whitespace name is rejected up front, so the native cache is never
            // queried with it.
            if (string.IsNullOrWhiteSpace(assemblyName)) throw new ArgumentNullException("assemblyName");
            ASSEMBLY_INFO assemblyInfo = default(ASSEMBLY_INFO);
            // The buffer length is given in characters; the fusion API writes the path into the
            // preallocated string, so length and buffer must agree.
            assemblyInfo.CCHBuf = 512;
            assemblyInfo.CurrentAssemblyPath = new String('\0', assemblyInfo.CCHBuf);
            IAssemblyCache ppAsmCache = null;
            IntPtr hr = NativeMethods.CreateAssemblyCache(out ppAsmCache, 0);

            if (hr == IntPtr.Zero)
            {
                // Flag 1 asks the cache to validate the assembly. A failing HRESULT becomes a
                // managed exception, so a missing assembly surfaces as FileNotFoundException.
                hr = ppAsmCache.QueryAssemblyInfo(1, assemblyName, ref assemblyInfo);
                if (hr != IntPtr.Zero) Marshal.ThrowExceptionForHR(hr.ToInt32());
            }
            else
                Marshal.ThrowExceptionForHR(hr.ToInt32());

            // The returned string keeps the full 512-character buffer, so it carries trailing null
            // characters after the path.
            return assemblyInfo.CurrentAssemblyPath;
        }

        /// <summary>
        /// Trues to get the the file path of the libarary that is stored in the GAC.
        /// </summary>
        /// <param name="assemblyName">The name of the assembly.</param>
        /// <param name="assemblyPath">Returns the file path of the library or null if the library does not exist.</param>
        /// <returns>True if the assembly path was succesfully determined.</returns>
        public static bool TryGetAssemblyPath(string assemblyName, out string assemblyPath)
        {
            // Only FileNotFoundException maps to false. Any other failure, including an empty
            // name, still propagates to the caller.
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

        /// <summary>
        /// Determines if an assembly is stored in the GAC.
        /// </summary>
        /// <param name="assemblyName">The name of the assembly.</param>
        /// <returns>True if the assembly is stored in the GAC.</returns>
        public static bool ExistsAssembly(string assemblyName)
        {
            string assemblyPath;
            return TryGetAssemblyPath(assemblyName, out assemblyPath);
        }
    }
}
