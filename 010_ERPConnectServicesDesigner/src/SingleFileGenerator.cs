using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using System.ComponentModel;
using EnvDTE;
using System.Windows.Forms;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Managed declaration of the Visual Studio COM interface. The GUID and method order must match
    /// the native vtable exactly; reordering members breaks the calls.
    /// </summary>
    [ComImport, Guid("3634494C-492F-4F91-8009-4541234E4E99"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVsSingleFileGenerator
    {
        /// <summary>
        /// Returns the output file extension, for example ".cs", returned as a BSTR.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)] string GetDefaultExtension();
        // For CodeDom based generators, wszInputFilePath is the input file path and
        // bstrInputFileContents is the contents of the file to run the generator
        // against.  wszDefaultNamespace is the namespace to use if the generator
        // wants to specify a namespace for types in the outputted file content
        //
        // *pbstrOutputFileContents must be allocated by the single file generator using
        // the CoTaskMemAlloc and will be freed by the caller.
        void Generate([MarshalAs(UnmanagedType.LPWStr)]string wszInputFilePath,
            [MarshalAs(UnmanagedType.BStr)]string bstrInputFileContent, [MarshalAs(UnmanagedType.LPWStr)]
            string wszDefaultNamespace, 
            out IntPtr rgbOutputFileContent, [MarshalAs(UnmanagedType.U4)]
            out int pcbOutput, IVsGeneratorProgress pGenerateProgress);
    }

    /// <summary>
    /// Callback the host passes to Generate for reporting errors and progress.
    /// </summary>
    [ComImport, Guid("BED89B98-6EC9-43CB-B0A8-41D6E2D6669D"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVsGeneratorProgress
    {
        /// <summary>
        /// Line and column are unsigned 32-bit values on the native side; a negative int is
        /// reinterpreted as a very large number.
        /// </summary>
        void GeneratorError([MarshalAs(UnmanagedType.Bool)]bool fWarning,
            [MarshalAs(UnmanagedType.U4)]int dwLevel,
            [MarshalAs(UnmanagedType.BStr)] string bstrError, [MarshalAs(UnmanagedType.U4)]
            int dwLine, [MarshalAs(UnmanagedType.U4)] int dwColumn);
        /// <summary>
        /// Reports progress as nComplete out of nTotal, for example 3 of 10.
        /// </summary>
        void Progress([MarshalAs(UnmanagedType.U4)]int nComplete,
            [MarshalAs(UnmanagedType.U4)]int nTotal);
    }

}
