namespace ERPConnectServices.Designer
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fusion interface of the global assembly cache, as NativeMethods.CreateAssemblyCache returns it.
    /// Only the slots up to QueryAssemblyInfo are declared; the vtable order must match fusion.h.
    /// </summary>
    [ComImport, Guid("E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IAssemblyCache
    {
        [PreserveSig]
        IntPtr UninstallAssembly(int flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName, IntPtr referenceData, out int disposition);

        [PreserveSig]
        IntPtr QueryAssemblyInfo(int flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName, ref ASSEMBLY_INFO assemblyInfo);
    }
}
