/*
 * COM interop declarations for the single-file generator contract. A generator implements
 * IVsSingleFileGenerator. IVsGeneratorProgress is the host callback through which Generate reports
 * errors and progress.
 */
using System;
using System.Runtime.InteropServices;

namespace ERPConnectServices.Designer
{
    [ComImport]
    [Guid("BED89B98-6EC9-43CB-B0A8-41D6E2D6669D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVsGeneratorProgress
    {
        /// <summary>
        /// The level, line and column are declared as int but marshaled as unsigned 32-bit values.
        /// </summary>
        void GeneratorError([MarshalAs(UnmanagedType.Bool)] bool fWarning, [MarshalAs(UnmanagedType.U4)] int dwLevel, [MarshalAs(UnmanagedType.BStr)] string bstrError, [MarshalAs(UnmanagedType.U4)] int dwLine, [MarshalAs(UnmanagedType.U4)] int dwColumn);
        void Progress([MarshalAs(UnmanagedType.U4)] int nComplete, [MarshalAs(UnmanagedType.U4)] int nTotal);
    }

    // Defines our Code Generator Interface
    [ComImport]
    [Guid("3634494C-492F-4F91-8009-4541234E4E99")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVsSingleFileGenerator
    {
        /// <summary>
        /// Returned to the host as a BSTR. The value gives the file extension of the generated
        /// output.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDefaultExtension();
        /// <summary>
        /// Output is handed back as a raw buffer pointer plus a byte count rather than as a string.
        /// By the usual COM rule the buffer is allocated with CoTaskMemAlloc so that the caller can
        /// free it, and pcbOutput must equal its length in bytes.
        /// </summary>
        void Generate([MarshalAs(UnmanagedType.LPWStr)] string wszInputFilePath,
            [MarshalAs(UnmanagedType.BStr)] string bstrInputFileContent,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDefaultNamespace,
            out IntPtr rgbOutputFileContent,
            [MarshalAs(UnmanagedType.U4)] out int pcbOutput,
            IVsGeneratorProgress pGenerateProgress);
    }
}
