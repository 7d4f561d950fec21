/*
 * Lays out visible children in one top-to-bottom column, with a gap between neighbours, a shared
 * horizontal alignment and a vertical placement for the whole block. MeasureOverride adds up the
 * children's heights and gaps and takes the widest child. ArrangeOverride then places each child
 * from those DesiredSize values, so it relies on measure having run first. Changing any of the
 * three dependency properties invalidates measure, and WPF then redoes both passes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WebServiceDesigner.Controls
{
    public class VerticalStackPanel : Panel
    {
        /// <summary>
        /// Every change goes through OnLayoutChanged, so a new alignment triggers a fresh measure
        /// and arrange.
        /// </summary>
        public static readonly DependencyProperty ElementAlignmentProperty =
            DependencyProperty.Register("ElementAlignment",
                                        typeof(HorizontalAlignment),
                                        typeof(VerticalStackPanel),
                                        new PropertyMetadata(OnLayoutChanged));

        public HorizontalAlignment ElementAlignment
        {
            get
            {
                object val = GetValue(ElementAlignmentProperty);
                if (val == null)
                return HorizontalAlignment.Stretch;
                return (HorizontalAlignment)val;
            }
            set { SetValue(ElementAlignmentProperty, value); }
        }

        public static readonly DependencyProperty ElementFlowProperty =
            DependencyProperty.Register("ElementFlow",
                                        typeof (VerticalFlow),
                                        typeof (VerticalStackPanel),
                                        new PropertyMetadata(OnLayoutChanged));

        public VerticalFlow ElementFlow
        {
            get
            {
                object val = GetValue(ElementFlowProperty);
                if (val == null)
                    return VerticalFlow.Top;
                return (VerticalFlow)val;
            }
            set { SetValue(ElementFlowProperty, value); }
        }

        /// <summary>
        /// The gap is added only between consecutive visible children, never before the first or
        /// after the last.
        /// </summary>
        public static readonly DependencyProperty ElementSpacingProperty =
            DependencyProperty.Register("ElementSpacing",
                typeof(double),
                typeof(VerticalStackPanel),
                new PropertyMetadata(OnLayoutChanged));

        public double ElementSpacing
        {
            get
            {
                object val = GetValue(ElementSpacingProperty);
                if (val == null)
                    return 0;
                return (double)val;
            }
            set { SetValue(ElementSpacingProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Children get unbounded space, so each reports its natural size whatever space the
            // panel itself is offered.
            Size childSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            Size panelSize = new Size(0, 0);
            bool firstItem = true;

            foreach (UIElement child in this.Children)
            {
                // Collapsed children are still measured but add no height, width or spacing.
                child.Measure(childSize);
                if (child.Visibility != Visibility.Collapsed)
                {
                    // Example: visible heights 20 and 30 with spacing 5 give a panel height of 20
                    // + 5 + 30 = 55.
                    if (!firstItem)
                        panelSize.Height += ElementSpacing;
                    panelSize.Height += child.DesiredSize.Height;
                    panelSize.Width = Math.Max(panelSize.Width, child.DesiredSize.Width);
                    firstItem = false;
                }
            }

            return panelSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Rect arrangeRect = new Rect();
            double prevHeight = 0;

            // Top leaves Y at 0. Center and Bottom shift the whole block by the slack between the
            // final height and the panel's desired height. Example: final 100 and desired 55 give
            // Y 22.5 for Center and 45 for Bottom.
            switch (ElementFlow)
            {
                case VerticalFlow.Center:
                    arrangeRect.Y = (finalSize.Height - DesiredSize.Height) / 2;
                    break;
                case VerticalFlow.Bottom:
                    arrangeRect.Y = finalSize.Height - DesiredSize.Height;
                    break;
            }

            bool firstItem = true;
            foreach (UIElement child in this.Children)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    // Y moves down by the previous child's height and then by the gap, so each
                    // child starts below the one before it.
                    arrangeRect.Y += prevHeight;
                    if (!firstItem)
                        arrangeRect.Y += ElementSpacing;
                    prevHeight = arrangeRect.Height = child.DesiredSize.Height;

                    switch (ElementAlignment)
                    {
                        case HorizontalAlignment.Stretch:
                            // Stretch gives the child the full panel width, or its own desired
                            // width if that is wider.
                            arrangeRect.Width = Math.Max(finalSize.Width, child.DesiredSize.Width);
                            break;
                        case HorizontalAlignment.Left:
                            arrangeRect.Width = Math.Min(finalSize.Width, child.DesiredSize.Width);
                            break;
                        // Right and Center cap the width at the panel width, then offset X to put
                        // the child flush right or centred. Example: panel 200 and child 80 give X
                        // 120 for Right and 60 for Center.
                        case HorizontalAlignment.Right:
                            arrangeRect.Width = Math.Min(finalSize.Width, child.DesiredSize.Width);
                            arrangeRect.X = finalSize.Width - arrangeRect.Width;
                            break;
                        case HorizontalAlignment.Center:
                            arrangeRect.Width = Math.Min(finalSize.Width, child.DesiredSize.Width);
                            arrangeRect.X = (finalSize.Width - arrangeRect.Width) / 2;
                            break;
                    }
                    child.Arrange(arrangeRect);
                    firstItem = false;
                }
            }

            // The panel reports the full size its parent gave it, not just the space its children
            // use.
            return finalSize;
        }

        /// <summary>
        /// One callback serves all three properties. Invalidating measure also makes WPF arrange
        /// again.
        /// </summary>
        private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((d as VerticalStackPanel)).InvalidateMeasure();
        }
    }
}
