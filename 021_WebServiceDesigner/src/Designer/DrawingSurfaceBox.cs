using System.Collections;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using WebServiceDesigner.Activities;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// Renders the NeoDesigner drawing surface.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.DrawingSurfaceBox")]
    internal class DrawingSurfaceBox : DrawingSurfaceControl
    {
        #region Private fields
        /// <summary>
        /// These three stay null until InitializeTemplate runs, so every public method below must
        /// be called only after the template has been applied.
        /// </summary>
        private ScrollViewer _drawingSurfaceScrollViewer;
        private DrawingSurfaceContainer _drawingSurfaceContainer;
        private DrawingSurface _drawingSurface;
        #endregion Private fields

        #region Properties

        /// <summary>
        /// Gets or sets the MouseTopScrollBehavior.
        /// </summary>
        private MouseTopScrollBehavior MouseTopScrollBehavior { get; set; }
        /// <summary>
        /// Gets or sets the MouseWipeScrollBehavior.
        /// </summary>
        private MouseWipeScrollBehavior MouseWipeScrollBehavior { get; set; }

        /// <summary>
        /// Gets LogicalChildren as IEnumerator.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                // Before the template is applied there is no surface, so the logical tree gets no
                // children from this control.
                if (_drawingSurface == null)
                    yield break;

                yield return _drawingSurface;
            }
        }

        #endregion Properties

        #region Dependency properties

        #region SelectedActivity

        /// <summary>
        /// Identifies the SelectedActivity XAML attached property.
        /// </summary>
        public static readonly DependencyProperty SelectedActivityProperty =
            DependencyProperty.Register("SelectedActivity", typeof(Activity), typeof(DrawingSurfaceBox),
                new PropertyMetadata(null, OnSelectedActivityPropertyChanged));
        /// <summary>
        /// Gets or sets the SelectedActivity.
        /// </summary>
        public Activity SelectedActivity
        {
            get { return (Activity)GetValue(SelectedActivityProperty); }
            set { SetValue(SelectedActivityProperty, value); }
        }
        /// <summary>
        /// Implements the behavior when the SelectedActivity XAML attached property was changed.
        /// This method is static so, this is where we extract the target control.
        /// </summary>
        private static void OnSelectedActivityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingSurfaceBox)d).OnSelectedActivityChanged((Activity)e.OldValue, (Activity)e.NewValue);
        }
        /// <summary>
        /// Implements the behavior when the SelectedActivity value was changed.
        /// </summary>
        protected virtual void OnSelectedActivityChanged(Activity oldValue, Activity newValue)
        {
            // Only the previous activity's flag is cleared here; setting IsSelected on the new one
            // is up to the caller, as SelectFirstActivity does.
            if (oldValue != null)
                oldValue.IsSelected = false;
        }

        #endregion SelectedActivity

        #endregion Dependency properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingSurfaceBox"/> class.
        /// Initializes all dependency properties.
        /// </summary>
        static DrawingSurfaceBox()
        {
            // Makes WPF look up the default style keyed to this type, which supplies the named
            // template parts fetched in InitializeTemplate.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DrawingSurfaceBox),
                new FrameworkPropertyMetadata(typeof(DrawingSurfaceBox)));
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingSurfaceBox"/> class.
        /// Initializes object state.
        /// </summary>
        public DrawingSurfaceBox()
        {
            // Each behavior is created per instance and given this control.
            MouseTopScrollBehavior = new MouseTopScrollBehavior(this);
            MouseWipeScrollBehavior = new MouseWipeScrollBehavior(this);
        }

        #endregion Constructor

        #region Template

        /// <summary>
        /// Implements UI template retrieving.
        /// </summary>
        protected override void InitializeTemplate()
        {
            // The part names must match the template; "as" gives null for a missing or differently
            // typed part.
            _drawingSurfaceScrollViewer = GetTemplateChild("DrawingSurfaceScrollViewer") as ScrollViewer;
            _drawingSurfaceContainer = GetTemplateChild("DrawingSurfaceContainer") as DrawingSurfaceContainer;
            _drawingSurface = GetTemplateChild("DrawingSurface") as DrawingSurface;

            // The behaviors attach to the container, which exists from here on.
            MouseTopScrollBehavior.Register();
            MouseWipeScrollBehavior.Register();
        }

        #endregion Template

        #region Public API

        /// <summary>
        /// Returns the container grid, not the inner DrawingSurface.
        /// </summary>
        public FrameworkElement GetDrawingSurface()
        {
            return _drawingSurfaceContainer;
        }

        /// <summary>
        /// Scrolls the entire surface back to its original state.
        /// </summary>
        public void ScrollToTop()
        {
            _drawingSurfaceScrollViewer.ScrollToVerticalOffset(0);
            // Centers horizontally, matching the centered layout of the surface's children; e.g.
            // ScrollableWidth 800 gives offset 400.
            _drawingSurfaceScrollViewer.ScrollToHorizontalOffset(_drawingSurfaceScrollViewer.ScrollableWidth / 2);
        }

        /// <summary>
        /// Scrolls the entire surface for specified vertical change.
        /// </summary>
        /// <param name="verticalChange">Vertical change.</param>
        public void ScrollToVerticalChange(double verticalChange)
        {
            // Offsets outside the scrollable range are clamped by the ScrollViewer, so large
            // changes stop at the edge.
            _drawingSurfaceScrollViewer.ScrollToVerticalOffset(_drawingSurfaceScrollViewer.VerticalOffset + verticalChange);
        }

        /// <summary>
        /// Scrolls the entire surface for specified horizontal change.
        /// </summary>
        /// <param name="horizontalChange">Horizontal change.</param>
        public void ScrollToHorizontalChange(double horizontalChange)
        {
            _drawingSurfaceScrollViewer.ScrollToHorizontalOffset(_drawingSurfaceScrollViewer.HorizontalOffset + horizontalChange);
        }

        /// <summary>
        /// Deletes current selected activity.
        /// </summary>
        public void DeleteSelectedActivity()
        {
            if (SelectedActivity != null)
                SelectedActivity.Delete();
        }

        /// <summary>
        /// Selects first activity.
        /// </summary>
        public void SelectFirstActivity()
        {
            // When no activity comes back, the current selection is left as it is.
            Activity activity = _drawingSurface.GetFirstActivity();
            if (activity != null)
            {
                // The SelectedActivity change handler only deselects the old activity, so the new
                // one is flagged here.
                activity.IsSelected = true;
                SelectedActivity = activity;
            }
        }

        /// <summary>
        /// Updates the drawing surface visuals from the specified operation info.
        /// </summary>
        /// <param name="operation">The operation info.</param>
        public void UpdateVisualsFromModel(WebServiceOperationInfo operation)
        {
            _drawingSurface.UpdateVisualsFromModel(operation);
        }

        #endregion Public API
    }
}
