using System;
using System.Windows.Forms;
using System.ComponentModel.Design;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Shell;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// ECS document support class
    /// </summary>
    internal abstract class ECSDocViewBase : ModelingDocView
    {

        #region Constructors

        /// <summary>
        /// Basic constructor, creates a window and assigns it to the Window
        /// property.
        /// </summary>
        /// <param name="docData">The DocData for this view</param>
        /// <param name="serviceProvider">The owner</param>
        protected ECSDocViewBase(ModelingDocData docData, IServiceProvider serviceProvider)
            : base(docData, serviceProvider)
        {
        }

        #endregion


        #region Base member overrides

        /// <summary>
        /// Load and Initialize the Doc view
        /// </summary>
        protected override bool LoadView()
        {
            // The base result is ignored; success depends only on whether a root element was
            // loaded.
            base.LoadView();
            // Make sure the RootElement is initialized before we create a view
            if (this.DocData.RootElement == null)
            {
                // Returning false when loading left no root keeps a view from being built over an
                // empty document.
                return false;
            }

            return true;
        }

        
        /// <summary>
        /// Overrides the OnSelectionChanged method to set the F1 help context for the selection
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (ECSHelpKeywordHelper.Instance != null)
            {
                // Only selections that are model elements get help keywords; other selected
                // objects leave the help context unchanged.
                ModelElement element = this.PrimarySelection as ModelElement;
                if (element != null)
                {
                    // Set the F1 help context for the primary selection
                    string helpKeyword = ECSHelpKeywordHelper.Instance.GetHelpKeyword(element);
                    PresentationElement presentationElement = this.PrimarySelection as PresentationElement;
                    if (presentationElement != null)
                    {
                        // For shapes, the underlying model element's keyword is used as F1 keyword
                        // when the shape has none, otherwise it is added as a general keyword.
                        element = presentationElement.ModelElement;
                        if (element != null)
                        {
                            // Presentation elements also contribute the keyword of their
                            // underlying model element.
                            string helpKeywordExtension = ECSHelpKeywordHelper.Instance.GetHelpKeyword(element);
                            if (string.IsNullOrEmpty(helpKeyword))
                            {
                                helpKeyword = helpKeywordExtension;
                            }
                            else if (!string.IsNullOrEmpty(helpKeywordExtension) && this.SelectionHelpService != null)
                            {
                                this.SelectionHelpService.AddContextAttribute(string.Empty, helpKeywordExtension, HelpKeywordType.GeneralKeyword);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(helpKeyword) && this.SelectionHelpService != null)
                    {
                        this.SelectionHelpService.AddContextAttribute(string.Empty, helpKeyword, HelpKeywordType.F1Keyword);
                    }
                }
            }
        }

        #endregion
       
    }
}
