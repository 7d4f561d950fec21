using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Controls
{
    /// <summary>
    /// Shows its content scaled by ContentScale inside the scroll viewer around it. Zooming about a
    /// point of the content keeps that point where it is on the screen; the point last zoomed
    /// about is the zoom focus.
    /// </summary>
    public class ZoomAndPanControl : ContentControl
    {
        public const double MinContentScale = 0.1;
        public const double MaxContentScale = 10.0;
        private const double AnimationDurationSeconds = 0.2;

        public static readonly DependencyProperty ContentScaleProperty =
            DependencyProperty.Register("ContentScale", typeof(double), typeof(ZoomAndPanControl),
                new FrameworkPropertyMetadata(1.0, OnContentScaleChanged, CoerceContentScale));

        private readonly ScaleTransform _scaleTransform = new ScaleTransform(1.0, 1.0);

        public ZoomAndPanControl()
        {
            LayoutTransform = _scaleTransform;
        }

        public double ContentScale
        {
            get { return (double)GetValue(ContentScaleProperty); }
            set { SetValue(ContentScaleProperty, value); }
        }

        /// <summary>
        /// The zoom focus in content coordinates.
        /// </summary>
        public double ContentZoomFocusX { get; set; }

        public double ContentZoomFocusY { get; set; }

        /// <summary>
        /// Sets the scale at once and scrolls so that the content point stays where it is.
        /// </summary>
        public void ZoomAboutPoint(double newContentScale, Point contentZoomFocus)
        {
            double oldContentScale = ContentScale;
            ContentScale = newContentScale;
            ContentZoomFocusX = contentZoomFocus.X;
            ContentZoomFocusY = contentZoomFocus.Y;

            ScrollViewer scrollViewer = this.GetParent<ScrollViewer>();
            if (scrollViewer != null)
            {
                double scaleChange = ContentScale - oldContentScale;
                scrollViewer.UpdateLayout();
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + contentZoomFocus.X * scaleChange);
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + contentZoomFocus.Y * scaleChange);
            }
        }

        public void AnimatedZoomTo(double newContentScale)
        {
            AnimationHelper.StartAnimation(this, ContentScaleProperty, (double)CoerceContentScale(this, newContentScale), AnimationDurationSeconds);
        }

        /// <summary>
        /// Zooms so that the whole content fits the visible area of the scroll viewer around it.
        /// </summary>
        public void AnimatedScaleToFit()
        {
            var content = Content as FrameworkElement;
            ScrollViewer scrollViewer = this.GetParent<ScrollViewer>();
            if (content == null || scrollViewer == null || content.ActualWidth <= 0 || content.ActualHeight <= 0)
            {
                return;
            }

            AnimatedZoomTo(Math.Min(scrollViewer.ViewportWidth / content.ActualWidth, scrollViewer.ViewportHeight / content.ActualHeight));
        }

        private static object CoerceContentScale(DependencyObject d, object value)
        {
            return Math.Max(MinContentScale, Math.Min(MaxContentScale, (double)value));
        }

        private static void OnContentScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ZoomAndPanControl)d;
            control._scaleTransform.ScaleX = control._scaleTransform.ScaleY = (double)e.NewValue;
        }
    }
}
