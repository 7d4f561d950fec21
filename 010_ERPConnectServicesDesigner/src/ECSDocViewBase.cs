using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents an abstract base class for a document view for an ECS file.
	/// </summary>
	internal abstract class ECSDocViewBase : ModelingDocView
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSDocViewBase"/> class.
		/// </summary>
		/// <param name="docData">The doc data representing this view.</param>
		/// <param name="serviceProvider">Service Provider</param>
		protected ECSDocViewBase(ModelingDocData docData, IServiceProvider serviceProvider)
			: base(docData, serviceProvider)
		{
		}

		/// <summary>
		/// Called after the document and ModelingDocView has been loaded, events have been hooked up and the preferred size initialized. 
		/// Views should override if they need to perform tasks that should be performed after the preferred size is initialized.
		/// </summary>
		/// <returns>
		/// true if load succeeds
		/// </returns>
		protected override bool LoadView()
		{
			// The base result is ignored; success depends only on whether a root element was
			// loaded.
			base.LoadView();
			if (this.DocData.RootElement == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Called after the current selection changes for the Designer window.
		/// Attempts to extract the current help keyword from the selection.
		/// </summary>
		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);
			if (ECSHelpKeywordHelper.Instance != null)
			{
				ModelElement modelElement = this.PrimarySelection as ModelElement;
				if (modelElement != null)
				{
					string keyword = ECSHelpKeywordHelper.Instance.GetHelpKeyword(modelElement);
					// For a shape, the underlying element's keyword becomes F1 when the selection
					// has none; otherwise it is added as a general keyword beside the selection's
					// own.
					var presentationElement = this.PrimarySelection as PresentationElement;
					if (presentationElement != null)
					{
						modelElement = presentationElement.ModelElement;
						if (modelElement != null)
						{
							string presentationKeyword = ECSHelpKeywordHelper.Instance.GetHelpKeyword(modelElement);
							if (string.IsNullOrEmpty(keyword))
							{
								keyword = presentationKeyword;
							}
							else if (!string.IsNullOrEmpty(presentationKeyword) && this.SelectionHelpService != null)
							{
								this.SelectionHelpService.AddContextAttribute("", presentationKeyword, HelpKeywordType.GeneralKeyword);
							}
						}
					}

					// Only a non-empty keyword is registered as the F1 keyword.
					if (!string.IsNullOrEmpty(keyword) && this.SelectionHelpService != null)
					{
						this.SelectionHelpService.AddContextAttribute(
							string.Empty, keyword, HelpKeywordType.F1Keyword);
					}
				}
			}
		}

	}
}
