using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualStudio.Modeling.Shell;
using System;
using Microsoft.VisualStudio.Shell.Interop;

// SP

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents a document view for an ECS file.
	/// </summary>
	[ToolboxItemFilter("ECS.1.0", ToolboxItemFilterType.Require)]
	internal class ECSDocView : ECSDocViewBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ECSDocView"/> class.
		/// </summary>
		/// <param name="docData">The doc data representing this view.</param>
		/// <param name="serviceProvider">Service Provider</param>
		public ECSDocView(ModelingDocData docData, IServiceProvider serviceProvider)
			: base(docData, serviceProvider)
		{
		}

		#endregion

		#region Private Members

		private ModelViewControl windowsFormViewControl;
		private CurrentSelectionPusher selectionPusher;
		#endregion

		#region ModelingDocView

		/// <summary>
		/// Gets the container for the view.
		/// </summary>
		/// <value>The window.</value>
		protected ModelViewControl WindowsFormViewControl
		{
			get
			{
				if (this.windowsFormViewControl == null)
				{
					// Created lazily so Window and LoadView share one control instance.
					this.windowsFormViewControl = new ModelViewControl(this.ServiceProvider);
				}
				return this.windowsFormViewControl;
			}
		}

		/// <summary>
		/// Called to get the Window object for the view. Used when the view is added as a tool window.
		/// </summary>
		/// <value>The window.</value>
		public override IWin32Window Window
		{
			get
			{
				return this.WindowsFormViewControl;
			}
		}

		/// <summary>
		/// Called after the document and ModelingDocView has been loaded, events have been hooked up and the preferred size initialized. 
		/// </summary>
		/// <returns>True if load succeeds or false if it fails.</returns>
		protected override bool LoadView()
		{
			// Binding runs only when the base succeeded, which in the base view means a root
			// element exists.
			bool result = base.LoadView();
			if (result)
			{
				this.WindowsFormViewControl.DataBind(this.DocData.RootElement);

				// Make graphical elements tracking designer selection
				this.SelectionPusher.AddCurrencyManagerProvidersFromContainer(this.WindowsFormViewControl.Components);
			}
			return result;
		}

		/// <summary>
		/// Obtain a link to CurrentSelectionPusher object
		/// </summary>
		protected CurrentSelectionPusher SelectionPusher
		{
			get
			{
				if (this.selectionPusher == null)
				{
					this.selectionPusher = new CurrentSelectionPusher(this.ServiceProvider, this);
				}
				return this.selectionPusher;
			}
		}

		/// <summary>
		/// The doSelectObjects method is called to actually select tab document objects.
		/// We override this method to synchronize the model explorer selection
		/// </summary>
		/// <param name="count">The count of objects to select</param>
		/// <param name="objects">An array of objects to select. May be null.</param>
		/// <param name="flags">Note that this flags value does not exactly match the flag values for IVsTrackSelectionEx; those flags cannot be passed through the Shell</param>
		protected override void DoSelectObjects(uint count, object[] objects, uint flags)
		{
			// Set internal values
			this.SelectedElements.Clear();
			// The copy is limited to both count and the array length, so a count larger than the
			// array cannot index past its end.
			if (count > 0 && objects != null && objects.Length > 0)
			{
				for (int i = 0; i < count && i < objects.Length; i++)
				{
					this.SelectedElements.Add(objects[i]);
				}
			}

			// Update UI
			this.OnSelectionChanged(null);

		}
		#endregion

	}
}
