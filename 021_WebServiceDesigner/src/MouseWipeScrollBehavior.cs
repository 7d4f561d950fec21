/*
 * Lets the user scroll the drawing surface by dragging it with the left button. A plain single
 * click on the surface itself captures the mouse and records the start point, and any move while
 * active sets a flag. On release, the whole offset from start to end is applied once rather than
 * while dragging. The three flags describe a single drag and are cleared after release.
 */
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.Designer;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner
{
	internal class MouseWipeScrollBehavior : Behavior
	{
		protected bool ScrollingActive { get; set; }

		protected bool MouseMoving { get; set; }

		protected bool MouseUp { get; set; }

		protected Point DragStartPosition { get; set; }

		public MouseWipeScrollBehavior(DrawingSurfaceBox drawingSurfaceBox) : base(drawingSurfaceBox)
		{
		}

		public override void Register()
		{
			base.Register();
            DrawingSurface.MouseLeftButtonDown += OnDrawingSurfaceMouseLeftButtonDown;
            DrawingSurface.MouseMove += OnDrawingSurfaceMouseMove;
			DrawingSurface.MouseLeftButtonUp += OnDrawingSurfaceMouseLeftButtonUp;
		}

		public virtual void Reset()
		{
			if (ScrollingActive)
			{
				if (MouseUp)
				{
					ScrollingActive = false;
					MouseUp = false;
				}
			}
		}

		protected virtual void OnDrawingSurfaceMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// A modifier key, a double click, a click on a child element or a failed mouse
				// capture leaves scrolling inactive, and the event goes on to other handlers.
				if (!e.Handled && (e.ClickCount == 1) && (e.LeftButton == MouseButtonState.Pressed) && (e.Source == DrawingSurface)
					&& (Keyboard.Modifiers == ModifierKeys.None) && (sender as FrameworkElement).CaptureMouse())
				{
					ScrollingActive = true;
					MouseMoving = false;
					MouseUp = false;
					DragStartPosition = e.GetPosition(DrawingSurface);
					e.Handled = true;
				}
				else
				{
					ScrollingActive = false;
					MouseUp = false;
				}
			}
			catch
			{
			}
		}

		protected virtual void OnDrawingSurfaceMouseMove(object sender, MouseEventArgs e)
		{
			if (ScrollingActive)
			{
				MouseMoving = true;
			}
		}

		protected virtual void OnDrawingSurfaceMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (ScrollingActive)
			{
				// A click without movement scrolls nothing, but it still releases the capture
				// below.
				if (MouseMoving)
				{
					Point point = e.GetPosition(DrawingSurface);

					// Offsets are start minus end. Dragging from Y=200 up to Y=150 gives +50,
					// which is passed to ScrollToVerticalChange.
					double verticalChange = DragStartPosition.Y - point.Y;
					double horizontalChange = DragStartPosition.X - point.X;

					if (verticalChange != 0)
					{
						DrawingSurfaceBox.ScrollToVerticalChange(verticalChange);
					}

					if (horizontalChange != 0)
					{
						DrawingSurfaceBox.ScrollToHorizontalChange(horizontalChange);
					}
				}

			    (sender as FrameworkElement).ReleaseMouseCapture();
				MouseMoving = false;
				MouseUp = true;
				// MouseUp was set just above, so Reset clears ScrollingActive and MouseUp and ends
				// the drag.
				Reset();
			}
		}
	}
}
