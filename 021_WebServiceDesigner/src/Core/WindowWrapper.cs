using System;
using System.Windows;
using System.Windows.Interop;

namespace WebServiceDesigner.Core
{
    /// <summary>
    /// A WPF window as the owner of a Windows Forms dialog.
    /// </summary>
    internal class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        public WindowWrapper(Window window)
        {
            Handle = window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
