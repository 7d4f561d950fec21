using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// Represents starting point of the web service operation on NeoDesigner drawing surface.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.StartPoint")]
    internal class StartPoint : DrawingSurfaceControl
    {
        #region Private fields
        /// <summary>
        /// Both null until the template is applied.
        /// </summary>
        private Border _box;
        private TextBlock _operationName;
        #endregion Private fields

        #region OperationName

        /// <summary>
        /// Identifies the OperationName XAML attached property.
        /// </summary>
        public static readonly DependencyProperty OperationNameProperty =
            DependencyProperty.Register("OperationName", typeof(string), typeof(StartPoint),
                new PropertyMetadata(string.Empty, OnOperationNamePropertyChanged));
        /// <summary>
        /// Gets or sets the OperationName.
        /// </summary>
        public string OperationName
        {
            get { return (string)GetValue(OperationNameProperty); }
            set { SetValue(OperationNameProperty, value); }
        }
        /// <summary>
        /// Implements the behavior when the OperationName XAML attached property was changed.
        /// This method is static so, this is where we extract the target control.
        /// </summary>
        private static void OnOperationNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StartPoint)d).OnOperationNameChanged((string)e.OldValue, (string)e.NewValue);
        }
        /// <summary>
        /// Implements the behavior when the OperationName value was changed.
        /// </summary>
        protected virtual void OnOperationNameChanged(string oldValue, string newValue)
        {
            // The text block does not exist before the template; UpdateVisuals copies the name on
            // the first application.
            if (TemplateApplied)
                _operationName.Text = newValue;
        }

        #endregion OperationName

        #region Constructor

        /// <summary>
        /// Initializes a new instance of StartPoint class.
        /// Initializes all dependency properties.
        /// </summary>
        static StartPoint()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StartPoint),
                new FrameworkPropertyMetadata(typeof(StartPoint)));
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="StartPoint"/> class.
        /// Initializes object state.
        /// </summary>
        public StartPoint()
        {
            // Placeholder name for a new operation.
            OperationName = "Operation1";
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="StartPoint"/> class.
        /// Initializes instance with operation info.
        /// </summary>
        /// <param name="operation">The operation info.</param>
        public StartPoint(WebServiceOperationInfo operation)
        {
            // The operation must be non-null.
            OperationName = operation.Name;
        }

        #endregion Constructor

        #region Template

        /// <summary>
        /// Implements UI template retrieving.
        /// </summary>
        protected override void InitializeTemplate()
        {
            _operationName = GetTemplateChild("OperationName") as TextBlock;
            _box = GetTemplateChild("Box") as Border;
            // Subscribed once, since InitializeTemplate runs only on the first template
            // application.
            _box.MouseLeftButtonDown += OnBoxMouseLeftButtonDown;
        }

        #endregion Template

        #region Visual structure maintenance

        /// <summary>
        /// Implements updating the UI representation upon any changes.
        /// </summary>
        protected override void UpdateVisuals()
        {
            // A null name is shown as empty text.
            _operationName.Text = OperationName ?? string.Empty;
        }

        #endregion Visual structure maintenance

        #region Event handlers

        /// <summary>
        /// Implements actions to perform when the Box control is left mouse clicked.
        /// </summary>
        protected virtual void OnBoxMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reacts only to a plain double-click; single clicks or clicks with modifier keys pass
            // on unhandled.
            if (e.ClickCount == 2 && Keyboard.Modifiers == ModifierKeys.None)
            {
                // Edits the operation held in ObjectContext, not one passed to the constructor.
                WebServiceOperationInfo operation = Core.ObjectContext.Get<WebServiceOperationInfo>();
                // The enclosing DesignerDialog owns the dialog.
                var dialog = new EditOperationNameDialog(operation) {Owner = this.GetParent<DesignerDialog>()};

                // A null result from ShowDialog counts as cancel.
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    // Writes the name to both the model and the displayed property; the property
                    // change already updates the text block.
                    OperationName = operation.Name = dialog.ViewModel.Operation.Name;
                    UpdateVisuals();
                }

                // Marked handled even on cancel, so the double-click never reaches ancestors.
                e.Handled = true;
            }
        }

        #endregion Event handlers
    }
}
