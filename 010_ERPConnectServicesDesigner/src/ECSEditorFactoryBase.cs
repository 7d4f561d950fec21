using System;
using Microsoft.VisualStudio.Modeling.Shell;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents an abstract base class for the editor factory that creates the design documents from the ECS domain model.
	/// </summary>
	internal abstract class ECSEditorFactoryBase : ModelingEditorFactory
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ECSEditorFactoryBase"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		protected ECSEditorFactoryBase(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}
		#endregion


		/// <summary>
		/// Creates the <see cref="ModelingDocData"/> instance for the specified file.
		/// </summary>
		/// <param name="fileName">The name of the file to create the docdata for.</param>
		/// <param name="hierarchy">The IVsHierarchy of the project.</param>
		/// <param name="itemId">The item id of the file in the project.</param>
		/// <returns>A ECSDocData instance.</returns>
		public override ModelingDocData CreateDocData(string fileName, global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hierarchy, uint itemId)
		{
			// The file name, hierarchy and item id are unused; every document gets a fresh
			// ECSDocData bound to this factory's GUID.
			return new ECSDocData(this.ServiceProvider, typeof(ECSEditorFactory).GUID);
		}

		/// <summary>
		/// This is called to create the visual view on demand for the designer document.  
		/// It is called when the user opens the document in the VS shell.
		/// Note that if the document is opened in Automation mode and we are in "NoUI" 
		/// mode (for automation-only), we do not create the view at all and just use the
		/// ECSDocData instance that was created in CreateDocData above as is.
		/// </summary>
		/// <param name="docData">Pointer to the ModelingDocData for the document.</param>
		/// <param name="physicalView">Physical view to create</param>
		/// <param name="editorCaption">Editor caption, may be changed by the editor factory.</param>
		/// <returns>DocView instance.</returns>
		protected override ModelingDocView CreateDocView(ModelingDocData docData, string physicalView, out string editorCaption)
		{
			// An empty caption adds nothing to the window title.
			editorCaption = string.Empty;
			return new ECSDocView(docData, this.ServiceProvider);
		}
	}
}
