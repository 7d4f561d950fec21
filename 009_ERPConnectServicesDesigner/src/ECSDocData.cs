/*
 * Extends document loading so that a freshly loaded model gets default values for its generation
 * settings. After the base class deserializes the file and sets the root element, the override
 * opens one store transaction. Inside it, any blank ClientLibrary, Namespace, Class, Modifier or
 * TargetPlatform value is filled in, and the project-dependent defaults are read from the owning
 * project hierarchy. The transaction is committed only when at least one value was set, and
 * otherwise it is disposed without commit.
 */
using System;

using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// ECS document support class
    /// </summary>
    internal class ECSDocData : ECSDocDataBase
    {
		#region Constructors

		/// <summary>
		/// Basic constructor, adds itself to the global running document table.
		/// </summary>
        public ECSDocData(IServiceProvider serviceProvider, Guid editorFactoryId)
            : base(serviceProvider, editorFactoryId)
		{
		}

		#endregion

        /// <summary>
        /// Load the model from the file.
        /// </summary>
        /// <param name="fileName">file to load.</param>
        /// <param name="isReload">whether being called as part of reloading the document.</param>
        protected override void Load(string fileName, bool isReload)
        {
            // This must run first, because it loads the file and sets RootElement, which the next
            // line reads. If deserialization fails, the base load throws and no defaults are
            // applied.
            base.Load(fileName, isReload);
            ECSModel ecsModel = this.RootElement as ECSModel;
            // Changes to the model store have to be made inside a transaction. The string given
            // here is only the transaction's name.
            using (Transaction t = ecsModel.Store.TransactionManager.BeginTransaction("Updating Model (Default)"))
            {
                bool modified = false;

                // This check uses IsNullOrEmpty, so a whitespace-only ClientLibrary is kept as it
                // is. The other four checks use IsNullOrWhiteSpace instead.
                if (String.IsNullOrEmpty(ecsModel.ClientLibrary))
                {
                    // SharePoint is tested before Silverlight, so a project matching both checks
                    // is stored as "SharePoint". A project matching neither falls back to the
                    // Managed enum name.
                    if (ProjectHelper.IsSharePointProject(this.Hierarchy))
                    {
                        ecsModel.ClientLibrary = ProjectType.SharePoint.ToString();
                        modified = true;
                    }
                    else if (ProjectHelper.IsSilverlightProject(this.Hierarchy))
                    {
                        ecsModel.ClientLibrary = ProjectType.Silverlight.ToString();
                        modified = true;
                    }
                    else
                    {
                        ecsModel.ClientLibrary = ProjectType.Managed.ToString();
                        modified = true;
                    }
                }

                if (String.IsNullOrWhiteSpace(ecsModel.Namespace))
                {
                    // The namespace default comes from the project that owns the document, not
                    // from a fixed string.
                    ecsModel.Namespace = ProjectHelper.GetDefaultNamespace(this.Hierarchy);
                    modified = true;
                }

                if (String.IsNullOrWhiteSpace(ecsModel.Class))
                {
                    ecsModel.Class = "ERPConnectServicesContext";
                    modified = true;
                }

                if (String.IsNullOrWhiteSpace(ecsModel.Modifier))
                {
                    ecsModel.Modifier = "Public";
                    modified = true;
                }

                if (String.IsNullOrWhiteSpace(ecsModel.TargetPlatform))
                {
                    // The target platform is derived from the project's references, with the given
                    // reference name passed to the helper.
                    ecsModel.TargetPlatform = ProjectHelper.DetermineTargetPlatformFromProjectReferences(this.Hierarchy, "ERPConnect Services SharePoint");
                    modified = true;
                }
                
                // If every value was already present, nothing is committed, and disposing the
                // transaction leaves the store unchanged.
                if (modified)
                {
                    t.Commit();
                }
            }
        }
    }
}
