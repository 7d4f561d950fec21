/*
 * Declares the native CreateAssemblyCache entry point in fusion.dll, which returns an
 * IAssemblyCache through its out parameter.
 */
using System.Runtime.InteropServices;

namespace ERPConnectServices.Designer
{
	internal class NativeMethods
	{
		// From fusion.h
		[DllImport("fusion.dll", EntryPoint = "CreateAssemblyCache")]
		internal static extern System.IntPtr CreateAssemblyCache(out IAssemblyCache ppAsmCache, int reserved);
	}
}
