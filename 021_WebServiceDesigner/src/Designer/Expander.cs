using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// Renders a control with the possibility of expanding and collapsing.
    /// Code-based UI component. (see DrawingSurfaceControl class)
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.Expander")]
    internal class Expander : DrawingSurfaceControl
    {
        #region Private fields
        /// <summary>
        /// Null until the template is applied.
        /// </summary>
        private Grid _layoutRoot;
        private Line _verticalLine;
        #endregion Private fields

        #region IsCollapsed

        /// <summary>
        /// Identifies the IsCollapsedChanged routed event.
        /// </summary>
        public static readonly RoutedEvent IsCollapsedChangedEvent =
            EventManager.RegisterRoutedEvent("IsCollapsedChanged", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(Expander));
        /// <summary>
        /// Convenience event handler registration method for the IsCollapsedChanged RoutedEvent.
        /// </summary>
        public event RoutedEventHandler IsCollapsedChanged
        {
            // The event bubbles, so any ancestor can handle a collapse or expand.
            add { AddHandler(IsCollapsedChangedEvent, value); }
            remove { RemoveHandler(IsCollapsedChangedEvent, value); }
        }

        /// <summary>
        /// Identifies the IsCollapsed XAML attached property.
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty =
            DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(Expander),
                new PropertyMetadata(false, OnIsCollapsedPropertyChanged));
        /// <summary>
        /// Gets or sets the IsCollapsed.
        /// </summary>
        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }
        /// <summary>
        /// Implements the behavior when the IsCollapsed XAML attached property was changed.
        /// This method is static so, this is where we extract the target control.
        /// </summary>
        private static void OnIsCollapsedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Expander)d).OnIsCollapsedChanged((bool)e.OldValue, (bool)e.NewValue);
        }
        /// <summary>
        /// Implements the behavior when the IsCollapsed value was changed.
        /// </summary>
        protected virtual void OnIsCollapsedChanged(bool oldValue, bool newValue)
        {
            // Template parts are null before the template is applied; the first OnApplyTemplate
            // then syncs the visuals itself.
            if (TemplateApplied)
                UpdateVisuals();

            // Raised on every change, even before the template is applied.
            RaiseEvent(new RoutedEventArgs(IsCollapsedChangedEvent));
        }

        #endregion IsCollapsed

        #region Constructor

        /// <summary>
        /// Initializes a new instance of Expander class.
        /// Initializes all dependency properties.
        /// </summary>
        static Expander()
        {
            // Selects the default style keyed to this type, which must hold the LayoutRoot and
            // VerticalLine parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Expander),
                new FrameworkPropertyMetadata(typeof(Expander)));
        }

        #endregion Constructor

        #region Template

        /// <summary>
        /// Implements UI template retrieving.
        /// </summary>
        protected override void InitializeTemplate()
        {
            _layoutRoot = GetTemplateChild("LayoutRoot") as Grid;
            // Attached once, since InitializeTemplate runs only on the first template application.
            _layoutRoot.MouseLeftButtonDown += OnLayoutRootMouseLeftButtonDown;
            _verticalLine = GetTemplateChild("VerticalLine") as Line;
        }

        #endregion Template

        #region Visual structure maintenance

        /// <summary>
        /// Implements updating the UI representation upon any changes.
        /// </summary>
        protected override void UpdateVisuals()
        {
            // The line shows only while collapsed; Collapsed also frees its layout space.
            _verticalLine.Visibility = IsCollapsed ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion Visual structure maintenance

        #region Event handlers

        /// <summary>
        /// Implements actions to perform when the LayoutRoot control is left mouse clicked.
        /// </summary>
        protected virtual void OnLayoutRootMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggling goes through the property, so OnIsCollapsedChanged updates the visuals and
            // raises the event.
            IsCollapsed = !IsCollapsed;
        }

        #endregion Event handlers
    }
}
