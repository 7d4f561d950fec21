/*
 * Base class for behaviors on the designer's drawing surface. The constructor rejects a null
 * DrawingSurfaceBox. Register must run before a subclass uses DrawingSurface, because Register is
 * what fetches the surface from the box.
 */
using System.Windows;
using WebServiceDesigner.Designer;

namespace WebServiceDesigner
{
	internal abstract class Behavior
	{
		protected DrawingSurfaceBox DrawingSurfaceBox { get; set; }

		protected FrameworkElement DrawingSurface { get; set; }

		public Behavior(DrawingSurfaceBox drawingSurfaceBox)
		{
			drawingSurfaceBox.ThrowIfNull("drawingSurfaceBox");
			DrawingSurfaceBox = drawingSurfaceBox;
		}

		public virtual void Register()
		{
			DrawingSurfaceBox.ThrowIfNull("DrawingSurfaceBox");
			DrawingSurface = DrawingSurfaceBox.GetDrawingSurface();
		}
	}
}
