/*
 * A Shift plus single left click directly on the drawing surface scrolls the designer to the top
 * and selects the first activity, then marks the event handled. Register must be called to attach
 * the handler. Any exception inside the handler is swallowed.
 */
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.Designer;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner
{
	internal class MouseTopScrollBehavior : Behavior
	{
		public MouseTopScrollBehavior(DrawingSurfaceBox drawingSurfaceBox) : base(drawingSurfaceBox)
		{
		}

		public override void Register()
		{
			base.Register();
            DrawingSurface.MouseLeftButtonDown += OnDrawingSurfaceMouseLeftButtonDown;
		}

		protected virtual void OnDrawingSurfaceMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if (!e.Handled && (e.ClickCount == 1) && (e.LeftButton == MouseButtonState.Pressed) && (e.Source == DrawingSurface))
                {
					if (Keyboard.Modifiers == ModifierKeys.Shift)
					{
						DrawingSurfaceBox.ScrollToTop();
						DrawingSurfaceBox.SelectFirstActivity();

						e.Handled = true;
					}
                }
			}
			catch
			{
			}
		}
	}
}
