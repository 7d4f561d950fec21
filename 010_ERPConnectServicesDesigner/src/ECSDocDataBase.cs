using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Validation;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents an abstract base class for the document for an ECS file.
	/// </summary>
	internal abstract class ECSDocDataBase : ModelingDocData
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ECSDocDataBase"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		/// <param name="editorFactoryId">The ID of the editor factory that creates the design document.</param>
		protected ECSDocDataBase(IServiceProvider serviceProvider, Guid editorFactoryId)
			: base(serviceProvider, editorFactoryId)
		{
		}

		#endregion

		/// <summary>
		/// Save dialog filter text, read from the domain model's resources.
		/// </summary>
		protected override string FormatList
		{
			get { return ECSDomainModel.SingletonResourceManager.GetString("FormatList"); }
		}

		/// <summary>
		/// Creates the store which is responsible for managing element and relationship instances, 
		/// storing the instances, negotiating with other services (such as transaction managers), 
		/// and notifying listeners about events. Every DocData instance has a store.
		/// </summary>
		/// <returns>
		/// A <see cref="Store"/> instance encapsulating the domain models for this DSL.
		/// </returns>
		protected override Store CreateStore()
		{
			// The composition service is stored under this well-known property key so extensions
			// loaded into the store can locate it.
			Store store = base.CreateStore();

			ICompositionService ics = this.CompositionService;
			store.PropertyBag.Add(
				"Microsoft.VisualStudio.Modeling.ExtensionEnablement.ContainerId",
				ics);

			return store;
		}

		/// <summary>
		/// Performs initial sharedStore initialization required before this document can be loaded.  This
		/// initialization occurs after the sharedStore is initially created but before Load is called.
		/// This is the point at which custom domain properties can be added to the sharedStore.
		/// </summary>
		/// <param name="sharedStore">The shared sharedStore for this document. </param>
		public override void Initialize(Store sharedStore)
		{
			// Initialize composition service
			this.InitializeComposition();

			// Call base Initialize() which initializes domains
			base.Initialize(sharedStore);
		}

		#region Composition Container Support

		/// <summary>
		/// Gets the composition service associated with the DocData.
		/// </summary>
		protected virtual ICompositionService CompositionService
		{
			get
			{
				return ModelingCompositionContainer.CompositionService;
			}
		}

		protected virtual ExportProvider ExportProvider
		{
			get
			{
				return ModelingCompositionContainer.ExportProvider;
			}
		}

		/// <summary>
		/// Initializes the composition service with the DocData as a part.
		/// </summary>
		protected virtual void InitializeComposition()
		{
			ICompositionService compositionService = this.CompositionService;
			if (compositionService != null)
			{
				try
				{
					// Imports are satisfied before base.Initialize, so anything the domain
					// initialization relies on from composition is already set.
					compositionService.SatisfyImportsOnce(AttributedModelServices.CreatePart(this));
				}
				catch (Exception ex)
				{
					// The default handler always returns true, turning a binding failure into a
					// warning in the error list; an override returning false rethrows the original
					// exception.
					if (!HandleBindingFailure(ex))
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Handles a failure to perform binding for the current document. 
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <returns>True if the exception was handled; false otherwise.</returns>
		protected virtual bool HandleBindingFailure(Exception exception)
		{
			string message = string.Format(
				CultureInfo.CurrentCulture,
				ECSDomainModel.SingletonResourceManager.GetString("BindingErrorOccurred"),
				exception.ToString());

			AddErrorListItem(new SimpleErrorListItem(
				message,
				this.FileName,
				Microsoft.VisualStudio.Shell.TaskPriority.Normal,
				Microsoft.VisualStudio.Shell.TaskErrorCategory.Warning));
			// Returning true lets the document continue loading without its imports.
			return true;
		}

		#endregion Composition Container Support

		#region Deserializing model and Serializing model

		// Keep a reference to DocData's diagramDocumentLockHolder (defined in ModelingDocData.cs).
		// If the diagram is needed later (this is for partial classes), we can still reference it.
		protected SubordinateDocumentLockHolder diagramDocumentLockHolder;

		#region Locators
		/// <summary>
		/// Caches the serializer locator. This should be accessed via SerializerLocator.
		/// </summary>
		private ISerializerLocator serializerLocator;

		/// <summary>
		/// Gets the <see cref="ISerializerLocator"/> instance for this document.
		/// </summary>
		/// <value>The <see cref="ISerializerLocator"/> instance for this document.</value>
		protected ISerializerLocator SerializerLocator
		{
			get
			{
				// Created on first use; when ExportProvider is null the result is null and
				// creation is retried on every access.
				if (this.serializerLocator == null)
				{
					this.serializerLocator = this.CreateSerializerLocator();
				}
				return this.serializerLocator;
			}
		}

		/// <summary>
		/// Creates the <see cref="ISerializerLocator"/> for locating serializers for the model classes in this document.
		/// </summary>
		/// <returns>An instance conforming to <see cref="ISerializerLocator"/> for locating serializers for the model classes in this document.</returns>
		protected virtual ISerializerLocator CreateSerializerLocator()
		{
			if (this.ExportProvider == null)
			{
				return null;
			}
			return new StandardSerializerLocator(this.ExportProvider);
		}

		/// <summary>
		/// Caches the extension locator. This should be accessed via ExtensionLocator.
		/// </summary>
		private IExtensionLocator extensionLocator;

		/// <summary>
		/// Gets the <see cref="IExtensionLocator"/> instance for this document.
		/// </summary>
		/// <value>An instance conforming to <see cref="IExtensionLocator"/> for locating extensions for the model classes in this document.</value>
		protected IExtensionLocator ExtensionLocator
		{
			get
			{
				if (this.extensionLocator == null)
				{
					this.extensionLocator = this.CreateExtensionLocator();
				}

				return this.extensionLocator;
			}
		}

		/// <summary>
		/// Creates the <see cref="IExtensionLocator"/> for locating extensions for the model classes in this document.
		/// </summary>
		/// <returns>An instance conforming to <see cref="IExtensionLocator"/> for locating extensions for the model classes in this document.</returns>
		protected virtual IExtensionLocator CreateExtensionLocator()
		{
			if (this.ExportProvider == null)
			{
				return null;
			}
			return new StandardExtensionLocator(this.ExportProvider);
		}
		#endregion Locators

		#endregion

		#region DocData base class overrides

		#region IDispose

		/// <summary>
		/// Handles disposing a <see cref="ECSDocData"/>. We perform and explicit clean up
		/// (in addition to the call to base.Dispose) to make sure that we're not holding onto
		/// the diagram document lock.
		/// </summary>
		/// <param name="disposing">True when called from Dispose.</param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (this.diagramDocumentLockHolder != null)
				{
					this.diagramDocumentLockHolder.Dispose();
					this.diagramDocumentLockHolder = null;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		#endregion

		/// <summary>
		/// Return all the domain models that are supported for this DSL document
		/// </summary>
		/// <returns>List of domain model types</returns>
		protected override IList<Type> GetDomainModels()
		{
			List<Type> domainModels = new List<Type>();
			domainModels.Add(typeof(global::ERPConnectServices.Designer.ECSDomainModel));

			IEnumerable<Type> extensionModels = this.GetExtensionDomainModels();
			// A null or empty extension list leaves only the core ECS domain model.
			if (extensionModels != null && extensionModels.Count() > 0)
			{
				domainModels.AddRange(extensionModels);
			}
			return domainModels;
		}

		/// <summary>
		/// Gets the extension's domain models.
		/// </summary>
		/// <returns>Extension model.</returns>
		protected virtual IEnumerable<Type> GetExtensionDomainModels()
		{
			if (this.ExtensionLocator == null)
			{
				return null;
			}

			// Returns the domain models exported as extensions of ECSDomainModel.
			return this.ExtensionLocator.GetExtendingDomainModels(typeof(ECSDomainModel));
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
			SerializationResult serializationResult = new SerializationResult();
			ECSModel model = null;

			ISchemaResolver schemaResolver = new ModelingSchemaResolver(this.ServiceProvider);

			// Clears the old root before loading so a failed reload does not leave a stale model
			// attached.
			this.SetRootElement(null);
			model = ECSSerializationHelper.Instance.LoadModel(serializationResult, this.GetModelPartition(), fileName, schemaResolver, null, this.SerializerLocator);
			// Suspending refresh batches all serialization messages into a single error list
			// update; the finally block always resumes it.
			this.SuspendErrorListRefresh();
			try
			{
				foreach (SerializationMessage message in serializationResult)
				{
					this.AddErrorListItem(new SerializationErrorListItem(this.ServiceProvider, message));
				}
			}
			finally
			{
				this.ResumeErrorListRefresh();
			}

			// Messages are reported before the throw so the user can see why the document could
			// not open.
			if (serializationResult.Failed)
			{
				throw new global::System.InvalidOperationException(ECSDomainModel.SingletonResourceManager.GetString("CannotOpenDocument"));
			}

			this.SetRootElement(model);
			// A non-null encoding means the file's encoding was read, and it is applied so saving
			// keeps it; the docdata is then set to not dirty, since adopting the encoding changed
			// no content.
			if (serializationResult.Encoding != null)
			{
				this.ModelingDocStore.SetEncoding(serializationResult.Encoding);
				Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(this.SetDocDataDirty(0));
			}

		}

		/// <summary>
		/// Writes the model data to the specified file on disk.
		/// </summary>
		/// <param name="fileName">The name of the file that the model data should 
		/// be saved into.</param>
		protected override void Save(string fileName)
		{
			SerializationResult serializationResult = new SerializationResult();

			// A direct cast; a root element of any other type throws here, unlike SerializedModel,
			// which tolerates it.
			ECSModel model = (ECSModel)this.RootElement;
			// The final false is passed to the helper's SaveModel and is kept as is.
			ECSSerializationHelper.Instance.SaveModel(serializationResult, model, fileName, this.Encoding, false);
			this.SuspendErrorListRefresh();
			try
			{
				foreach (SerializationMessage message in serializationResult)
				{
					this.AddErrorListItem(new SerializationErrorListItem(this.ServiceProvider, message));
				}
			}
			finally
			{
				this.ResumeErrorListRefresh();
			}

			if (serializationResult.Failed)
			{
				throw new global::System.InvalidOperationException(ECSDomainModel.SingletonResourceManager.GetString("CannotSaveDocument"));
			}
		}

		/// <summary>
		/// Gets the model serialized as a string.
		/// </summary>
		protected override string SerializedModel
		{
			get
			{
				ECSModel model = this.RootElement as ECSModel;
				// Returns an empty string when there is no ECSModel root.
				string serializedModel = string.Empty;

				if (model != null)
				{
					serializedModel = ECSSerializationHelper.Instance.GetSerializedModelString(model, this.Encoding);
				}

				return serializedModel;
			}
		}

		#endregion

		/// <summary>
		/// Retrieves the diagram partition to use in the next serialize operation.
		/// </summary>
		/// <returns>A partition</returns>
		protected internal virtual Partition GetModelPartition()
		{
			if (this.Store != null)
			{
				return this.Store.DefaultPartition;
			}

			return null;
		}
	}
}
