using System;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Validation;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// ECS document support class
    /// </summary>
    internal abstract class ECSDocDataBase : ModelingDocData
    {
        #region Member variables

        /// <summary>
        /// Diagram document lock holder
        /// </summary>
        protected SubordinateDocumentLockHolder diagramDocumentLockHolder;
        
        /// <summary>
        /// Standard serializer locator
        /// </summary>
        private ISerializerLocator serializerLocator;

        /// <summary>
        /// Standard extension locator
        /// </summary>
        private IExtensionLocator extensionLocator;

        #endregion

        #region Constructors

        /// <summary>
        /// Basic constructor, adds itself to the global running document table.
        /// </summary>
        protected ECSDocDataBase(IServiceProvider serviceProvider, Guid editorFactoryId)
            : base(serviceProvider, editorFactoryId)
        {
        }

        #endregion

        #region Base member overrides

        /// <summary>
        /// The doc data is using our base registered format, overriding this
        /// to use a specific format.
        /// </summary>
        protected override string FormatList
        {
            // The format filter string shown in open and save dialogs comes from the domain
            // model's resources, so renaming the "FormatList" resource breaks the dialog filter.
            get { return ECSDomainModel.SingletonResourceManager.GetString("FormatList"); }
        }

        /// <summary>
        /// Called by framework to create the underlying store.
        /// </summary>
        protected override Store CreateStore()
        {
            // The composition service is placed in the store's property bag under the key the
            // modeling extension framework looks up, so extensions loaded into this store share
            // the same container as the doc data.
            Store store = base.CreateStore();
            ICompositionService service = this.CompositionService;
            // Adding the same key twice to the property bag throws, so this must run only once per
            // store.
            store.PropertyBag.Add("Microsoft.VisualStudio.Modeling.ExtensionEnablement.ContainerId", service);

            return store;
        }

        /// <summary>
        /// Initializes the document data from the newly provided store.
        /// </summary>
        public override void Initialize(Store sharedStore)
        {
            // Composition is satisfied before the base initialization so imports are in place
            // before the base class loads the model and asks for serializers or extensions.
            this.InitializeComposition();
            base.Initialize(sharedStore);
        }

        /// <summary>
        /// Gets the ICompositionService from the ModelingCompositionContainer
        /// so that this composition service is the same one that is used by
        /// other ModelingEditorFactory and DocData objects.
        /// Derived classes may override this method to replace the 
        /// ModelingCompositionContainer.CompositionService instance.
        /// </summary>
        protected virtual ICompositionService CompositionService
        {
            get
            {
                // Returning null here skips composition entirely in InitializeComposition.
                return ModelingCompositionContainer.CompositionService;
            }
        }

        /// <summary>
        /// The default ExportProvider from the ModelingCompositionContainer.
        /// Can be overridden by derived classes to replace the default.
        /// (Can be overridden to return null when overriding CompositionService
        /// and CompositionService returns something other than a CompositionContainer.)
        /// </summary>
        protected virtual ExportProvider ExportProvider
        {
            // May be null in derived classes; both locator factories then return null and
            // serialization and extension lookup fall back to having no locator.
            get { return ModelingCompositionContainer.ExportProvider; }
        }

        /// <summary>
        /// Injects composition for this document instance
        /// </summary>
        protected virtual void InitializeComposition()
        {
            ICompositionService compositionService = this.CompositionService;
            if (compositionService != null)
            {
                try
                {
                    // Imports are satisfied once for this instance; later recomposition does not
                    // update them.
                    compositionService.SatisfyImportsOnce(AttributedModelServices.CreatePart(this));
                }
                catch (System.Exception e)
                {
                    // The base handler always returns true, so a binding failure becomes a warning
                    // in the error list and the document still opens.
                    if (!this.HandleBindingFailure(e))
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// When binding fails, occurs before the failure is rethrown.
        /// Can be overridden to not rethrow exception.
        /// </summary>
        /// <param name="exception">The exception that was caught by InitializeComposition</param>
        /// <returns>Whether to rethrow the failure</returns>
        protected virtual bool HandleBindingFailure(System.Exception exception)
        { // Add warning to error list
            // The whole exception text, including the stack trace, is formatted into the warning
            // message.
            string errorMessage = string.Format(CultureInfo.CurrentCulture, ECSDomainModel.SingletonResourceManager.GetString("BindingErrorOccurred"), exception.ToString());
            this.AddErrorListItem(new Microsoft.VisualStudio.Modeling.Shell.SimpleErrorListItem(errorMessage, this.FileName, TaskPriority.Normal, TaskErrorCategory.Warning));
            // Returning true means the exception is swallowed; returning false makes
            // InitializeComposition rethrow it.
            return true;
        }

        /// <summary>
        /// Gets the standard serializer locator
        /// </summary>
        protected ISerializerLocator SerializerLocator
        {
            get
            {
                // Created lazily on first use; a null result is not cached, so the factory runs
                // again on every access while the export provider is null.
                if (this.serializerLocator == null)
                {
                    this.serializerLocator = this.CreateSerializerLocator();
                }
                return this.serializerLocator;
            }
        }

        /// <summary>
        /// Can be overridden to replace the serializer locator
        /// </summary>
        protected virtual ISerializerLocator CreateSerializerLocator()
        {
            // With no export provider there is nothing to locate serializers from, so null is
            // returned.
            ExportProvider ep = this.ExportProvider;
            if (ep == null)
            {
                return null;
            }
            return new StandardSerializerLocator(ep);
        }

        /// <summary>
        /// Gets the standard extension locator
        /// </summary>
        protected IExtensionLocator ExtensionLocator
        {
            get
            {
                if (this.extensionLocator == null)
                {
                    // As with the serializer locator, a null result is retried on each access.
                    this.extensionLocator = this.CreateExtensionLocator();
                }
                return this.extensionLocator;
            }
        }

        /// <summary>
        /// Can be overridden to replace the extension locator
        /// </summary>
        protected virtual IExtensionLocator CreateExtensionLocator()
        {
            // With no export provider, extension domain models are not discovered.
            ExportProvider ep = this.ExportProvider;
            if (ep == null)
            {
                return null;
            }
            return new StandardExtensionLocator(ep);
        }

        /// <summary>
        /// Overridden to release locks on diagram documents
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The lock holder is released and cleared before the base dispose, so a second
                // Dispose call does not release it twice.
                if (this.diagramDocumentLockHolder != null)
                {
                    this.diagramDocumentLockHolder.Dispose();
                    this.diagramDocumentLockHolder = null;
                }
            }
            finally
            {
                // The base dispose always runs, even if releasing the diagram lock throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Return a list of types representing the domain models used by the 
        /// document (other than the root model for the designer).
        /// </summary>
        protected override IList<Type> GetDomainModels()
        {
            List<Type> domainModels = new List<Type>();
            // The root domain model is always first in the list; extension models follow it.
            domainModels.Add(typeof(ECSDomainModel));
           
            IEnumerable<Type> extendingDomainModelTypes = this.GetExtensionDomainModels();
            // Null or empty extension results leave the list with only the root domain model.
            if (extendingDomainModelTypes != null && extendingDomainModelTypes.Count() > 0)
            {
                domainModels.AddRange(extendingDomainModelTypes);
            }
            return domainModels;
        }

        /// <summary>
        /// Gets domain models defined in extensions
        /// </summary>
        protected virtual IEnumerable<Type> GetExtensionDomainModels()
        {
            if (this.ExtensionLocator == null)
            {
                return null;
            }
            // Only domain models declared as extending ECSDomainModel are returned.
            IEnumerable<Type> extensionDomainModels = this.ExtensionLocator.GetExtendingDomainModels(typeof(ECSDomainModel));
            return extensionDomainModels;
        }


        /// <summary>
        /// Load the model from the file.
        /// </summary>
        /// <param name="fileName">file to load.</param>
        /// <param name="isReload">whether being called as part of reloading the document.</param>
        protected override void Load(string fileName, bool isReload)
        {
            // Collects all messages from loading so they can be shown before failure is decided.
            SerializationResult serializationResult = new SerializationResult();
            ECSModel model = null;
            // Resolves schemas of extension elements during load using the host's service
            // provider.
            ISchemaResolver extensionResolver = new ModelingSchemaResolver(this.ServiceProvider);

            //  load the model.
            this.SetRootElement(null);
            // The model is deserialized into the default partition of the store; the previous root
            // was cleared first so a reload does not keep the old model as root.
            model = ECSSerializationHelper.Instance.LoadModel(serializationResult, this.GetModelPartition(), fileName, extensionResolver, null, this.SerializerLocator);

            // show user errors.
            this.SuspendErrorListRefresh();
            try
            {
                // Messages are added while error list refresh is suspended so the list updates
                // once rather than per message.
                foreach (SerializationMessage message in serializationResult)
                {
                    this.AddErrorListItem(new SerializationErrorListItem(this.ServiceProvider, message));
                }
            }
            finally
            {
                // Refresh is always resumed, even if adding an item throws.
                this.ResumeErrorListRefresh();
            }

            // Errors are reported to the error list before throwing, so the user sees why the
            // document cannot open.
            if (serializationResult.Failed)
            {
                throw new InvalidOperationException(ECSDomainModel.SingletonResourceManager.GetString("CannotOpenDocument"));
            }

            // set the root.
            this.SetRootElement(model);
            // Copy the encoding information from the serialization results into the doc data.
            if (serializationResult.Encoding != null)
            {
                // The file encoding found during load is kept so saves write the same encoding.
                this.ModelingDocStore.SetEncoding(serializationResult.Encoding);
                // Marks the document dirty whenever an encoding was reported, so the user is asked
                // to save.
                ErrorHandler.ThrowOnFailure(SetDocDataDirty(0)); // new encoding..need to save file.
            }
        }

        /// <summary>
        /// Saves the model to the file (overriding so that we use hard coded extensions).
        /// </summary>
        /// <param name="fileName">file to save as.</param>
        protected override void Save(string fileName)
        {
            SerializationResult serializationResult = new SerializationResult();
            // Throws if the root element is not an ECSModel.
            ECSModel model = (ECSModel)this.RootElement;

            // save the model.
            ECSSerializationHelper.Instance.SaveModel(serializationResult, model, fileName, this.Encoding,false);

            //  show user errors.
            this.SuspendErrorListRefresh();
            try
            {
                // Save messages are shown the same way as load messages, batched under suspended
                // refresh.
                foreach (SerializationMessage message in serializationResult)
                {
                    this.AddErrorListItem(new SerializationErrorListItem(this.ServiceProvider, message));
                }
            }
            finally
            {
                this.ResumeErrorListRefresh();
            }
            // have any failures occured?
            if (serializationResult.Failed)
            {
                // The file may already have been written when this is thrown; the exception only
                // reports failure to the shell.
                throw new InvalidOperationException(ECSDomainModel.SingletonResourceManager.GetString("CannotSaveDocument"));
            }
        }

        /// <summary>
        /// serialize the model to a string (for comparison).
        /// </summary>
        protected override string SerializedModel
        {
            get 
            {
                // A missing or non-ECSModel root gives an empty string rather than throwing.
                ECSModel model = this.RootElement as ECSModel;
                string modelFileContents = string.Empty;

                if (model != null)
                {
                    // Uses the document's current encoding so the comparison matches what Save
                    // would write.
                    modelFileContents = ECSSerializationHelper.Instance.GetSerializedModelString(model, this.Encoding);
                }
                return modelFileContents;
            }
        }

        #endregion

        #region Partition support

        /// <summary>
        /// Returns the Partition that will get the deserialized model.
        /// Note: This method can return null to get a new partition.
        /// </summary>
        /// <returns>Partition</returns>
        protected internal virtual Partition GetModelPartition()
        {
            // Note: For applications that support multiple model files, and create a new Partition
            // for each file, do not return null.
            // Partitions are created in this.Store, via the PartitionManager, and are associated
            // with a model file.
            if (this.Store != null)
            {
                // Every model file loads into the store's default partition; with no store, null
                // asks the caller for a new partition.
                return this.Store.DefaultPartition;
            }
            return null;
        }

        #endregion

    }
}
