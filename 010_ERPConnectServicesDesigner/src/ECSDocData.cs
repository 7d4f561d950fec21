using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Validation;

/*************************************************************************\
* Notes
\*************************************************************************/
/*
 * ECSDocData.cs : Contains code to handle a document.                
 * ECSDocDataBase.cs : Contains basic code for the document handling.
 */

// ECS
using ERPConnectServices.Designer;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents the document for an ECS file.
	/// </summary>
	internal class ECSDocData : ECSDocDataBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSDocData"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		/// <param name="editorFactoryId">The ID of the editor factory that creates the design document.</param>
		public ECSDocData(IServiceProvider serviceProvider, Guid editorFactoryId)
			: base(serviceProvider, editorFactoryId)
		{
		}

		/// <summary>
		/// This is called to load the designer document from the specified file.
		/// File could be the main or secondary file and is not guaranteed to be the
		/// proper data.
		/// </summary>
		/// <param name="fileName">The name of the file to load the document data from.</param>
		/// <param name="isReload">True if the document is being loaded because the user
		/// clicked Reload from Source Control.</param>
		protected override void Load(string fileName, bool isReload)
		{
			// The base load must run first so RootElement is set; it throws if deserialization
			// fails, so the code below only sees a loaded model.
			base.Load(fileName, isReload);

			// provide default values, values might be empty due to schema change (when properties are added, or property value could be missing)
			ECSModel model = this.RootElement as ECSModel;
			// Fills empty properties in one transaction; when nothing is empty it is disposed
			// uncommitted and the model is left untouched.
			using (Transaction t = model.Store.TransactionManager.BeginTransaction("Updating Model (Default)"))
			{
				bool changed = false;

				// set a client library if missing
				if (string.IsNullOrEmpty(model.ClientLibrary))
				{
					// SharePoint is tested before Silverlight, so a project matching both gets
					// SharePoint; any other project falls back to Client.
					if (ProjectHelper.IsSharePointProject(this.Hierarchy))
					{
						model.ClientLibrary = ProjectType.SharePoint.ToString();
						changed = true;
					}
					else if (ProjectHelper.IsSilverlightProject(this.Hierarchy))
					{
						model.ClientLibrary = ProjectType.Silverlight.ToString();
						changed = true;
					}
					else
					{
						model.ClientLibrary = ProjectType.Client.ToString();
						changed = true;
					}
				}

				// Namespace, Class, Modifier and TargetPlatform treat whitespace as missing,
				// whereas ClientLibrary treats only null or empty as missing.
				if (string.IsNullOrWhiteSpace(model.Namespace))
				{
					model.Namespace = ProjectHelper.GetDefaultNamespace(this.Hierarchy);
					changed = true;
				}

				if (string.IsNullOrWhiteSpace(model.Class))
				{
					model.Class = "ERPConnectServicesContext";
					changed = true;
				}

				if (string.IsNullOrWhiteSpace(model.Modifier))
				{
					model.Modifier = "Public";
					changed = true;
				}

				if (string.IsNullOrWhiteSpace(model.TargetPlatform))
				{
					model.TargetPlatform = ProjectHelper.DetermineTargetPlatformFromProjectReferences(this.Hierarchy, "ERPConnect Services SharePoint");
					changed = true;
				}

				// Committing marks the document as changed, which is why it only happens when a
				// default was actually filled in.
				if (changed)
				{
					t.Commit();
				}
			}
		}
	}
}
