using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WebServiceDesigner.Activities;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// Base class that represents all "low-level" user interface component of the NeoDesigner drawing surface.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.DrawingSurfaceLayoutElement")]
    internal abstract class DrawingSurfaceLayoutElement : FrameworkElement
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating whether the template is applied.
        /// </summary>
        protected bool TemplateApplied { get; private set; }
        /// <summary>
        /// Gets or sets the Children.
        /// </summary>
        protected VisualCollection Children { get; set; }
        /// <summary>
        /// Gets VisualChildrenCount as Int32.
        /// </summary>
        protected override int VisualChildrenCount
        {
            // Relies on Children being non-null; the constructor always creates it.
            get { return Children.Count; }
        }
        /// <summary>
        /// Gets LogicalChildren as IEnumerator.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                // Guards against a subclass setting Children to null through the protected setter.
                if (Children == null)
                    yield break;

                // Only Activity children join the logical tree; other child visuals stay
                // visual-only.
                foreach (Activity child in Children.OfType<Activity>())
                    yield return child;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of DrawingSurfaceLayoutElement class.
        /// </summary>
        public DrawingSurfaceLayoutElement()
        {
            // Passing this as parent makes visuals added to the collection visual children of this
            // element.
            Children = new VisualCollection(this);
        }

        #endregion Constructor

        #region Template

        /// <summary>
        /// Called when this element is applying a template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Set the guard value so we don't run any code that may depend on GetTemplateChild.
            TemplateApplied = true;
        }

        #endregion Template

        /// <summary>
        /// Gets the child visual object at the specified index of Children.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            // WPF calls this with indices from 0 to VisualChildrenCount - 1; anything else is
            // rejected.
            if (index < 0 || index >= Children.Count)
                throw new ArgumentOutOfRangeException("index");

            return Children[index];
        }
        /// <summary>
        /// Implements the feature that creates the size specified for this instance.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Vertical stack: width of the widest child, height the sum of all; e.g. 100x20 and
            // 60x30 give 100x50.
            Size desiredSize = default(Size);
            foreach (UIElement child in Children)
            {
                child.Measure(availableSize);
                Size childDesiredSize = child.DesiredSize;

                desiredSize.Width = Math.Max(desiredSize.Width, childDesiredSize.Width);
                desiredSize.Height += childDesiredSize.Height;
            }

            return desiredSize;
        }
        /// <summary>
        /// Implements the functionality that positions child elements during layout process.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Each child is centered horizontally and placed below the previous one; e.g. width
            // 300 and a 100-wide child puts it at x = 100.
            double horizontalCenter = finalSize.Width / 2d;
            double verticalOffset = 0;

            foreach (UIElement child in Children)
            {
                child.Arrange(new Rect(
                    new Point(horizontalCenter - child.DesiredSize.Width / 2d, verticalOffset), child.DesiredSize));

                verticalOffset += child.DesiredSize.Height;
            }

            // Claims the whole final size even when the stacked children are shorter.
            return finalSize;
        }
    }
}
