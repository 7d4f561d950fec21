/*
 * Exposes the GDI DeleteObject call from gdi32.dll, which frees a GDI object handle.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...

    using System;
    using System.Runtime.InteropServices;

    #endregion

    internal static class NativeMethods
    {
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject); 
    }
}
