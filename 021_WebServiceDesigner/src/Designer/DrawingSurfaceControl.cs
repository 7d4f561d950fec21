using System.Diagnostics;
using System.Windows.Controls;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// Base class that represents all "low-level" user interface "code-only" component of the NeoDesigner drawing surface.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.DrawingSurfaceControl")]
    internal abstract class DrawingSurfaceControl : Control
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating whether the template is applied.
        /// </summary>
        protected bool TemplateApplied { get; private set; }

        #endregion Properties

        #region Template

        /// <summary>
        /// Called when this element is applying a template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Runs InitializeTemplate and UpdateVisuals once only; a later reapplied template is
            // not fetched again.
            if (!TemplateApplied)
            {
                // Retrieve the template representation elements.
                InitializeTemplate();
                // Must follow InitializeTemplate, because subclass UpdateVisuals dereferences the
                // fetched parts.
                UpdateVisuals();

                // Set the guard value so we don't run any code that may depend on GetTemplateChild.
                TemplateApplied = true;
            }
        }
        /// <summary>
        /// Implements UI template retrieving.
        /// </summary>
        protected virtual void InitializeTemplate()
        {
        }

        #endregion Template

        /// <summary>
        /// Implements updating the UI representation upon any changes.
        /// </summary>
        protected virtual void UpdateVisuals()
        {
        }
    }
}
