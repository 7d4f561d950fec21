/*
 * Converts a GDI+ Bitmap into a WPF BitmapSource by way of a GDI bitmap handle. The finally block
 * deletes that handle even when the conversion throws.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using WebServiceDesigner.Core;

namespace WebServiceDesigner
{
	internal static class BitmapExtensions
	{
		public static BitmapSource ToBitmapSource(this Bitmap bitmap)
		{
			var handle = bitmap.GetHbitmap();

			try
			{
				return Imaging.CreateBitmapSourceFromHBitmap(handle, System.IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			finally
			{
				NativeMethods.DeleteObject(handle);
			}
		}
	}
}
