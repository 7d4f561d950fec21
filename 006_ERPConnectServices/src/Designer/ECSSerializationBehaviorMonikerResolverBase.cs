using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Handles resolution of monikerized links in a model tree.  
    /// </summary>
    /// <remarks>
	/// This is the base class for monikerizable object.
	/// You can derive from this class to change moniker restolving behavior.
    /// To use it, simply assign an instance to the Moniker Resolver property of the serialization context.
    /// You can derive from this class to change certain behavior.
    /// </remarks>
    public class ECSSerializationBehaviorMonikerResolverBase : SimpleMonikerResolver
    {
        private DomainXmlSerializerDirectory directory;

        /// <summary>
        /// Construct a new moniker resolver instance.
        /// </summary>
        /// <remarks>
		/// This is the base class for monikerizable object.
		/// You can derive from this class to change moniker restolving behavior.
        /// To use it, simply assign an instance to the Moniker Resolver property of the serialization context.
        /// You can derive from this class to change certain behavior.
        /// </remarks>
        public ECSSerializationBehaviorMonikerResolverBase(Store store, DomainXmlSerializerDirectory directory) : base(store) 
        {
            if (directory == null) throw new System.ArgumentNullException("directory");
            this.directory = directory;
        }

        /// <summary>
        /// Obtain the result of the moniker calculation as is was done during serialization.
        /// </summary>
        /// <param name="domainClassInfo">The DomainClass of the model element.</param>
        /// <returns>True if the DomainClass can be monikerized.</returns>
        protected override bool CanBeMonikerized(DomainClassInfo domainClassInfo)
        {
            // After disposal, or when there is no directory, nothing counts as monikerizable, so
            // resolution quietly skips those elements.
            if (this.IsDisposed || this.directory == null || domainClassInfo == null) return false;
            DomainClassXmlSerializer serializer = this.directory.GetSerializer(domainClassInfo.Id);
            
            if (serializer != null)
            {
                // Only classes whose serializer has a moniker tag name can be referenced by a
                // moniker. This mirrors how the serializers write them.
                return !string.IsNullOrEmpty(serializer.MonikerTagName);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Obtain the result of the moniker calculation as is was done during serialization.
        /// </summary>
        /// <param name="mel">The model element to use for calculating the Qualified Name.</param>
        /// <returns>A string representing the model elements Qualified Name.</returns>
        protected override string CalculateQualifiedName(ModelElement mel)
        {
            // This must produce the same string as the serializer did when writing, or lookups by
            // moniker will miss the element.
            if (this.IsDisposed || this.directory == null || mel == null) return string.Empty;
            string retVal = string.Empty;
            DomainClassXmlSerializer serializer = this.directory.GetSerializer(mel.GetDomainClass().Id);
            if (serializer != null) retVal = serializer.CalculateQualifiedName(this.directory, mel);
            return retVal;
        }

        /// <summary>
        /// When a moniker reference fails (for example a document has been moved or is missing). This results in a serialization warning.
        /// </summary>
        /// <param name="serializationResult">The SerializationResult for a serialization session.</param>
        /// <param name="moniker">The moniker used to identify the model element.</param>
        protected override void OnUnresolvedMoniker(SerializationResult serializationResult, Moniker moniker)
        {
            if (serializationResult != null)
            {
                // Unresolved monikers are only logged here, and the base method is not called.
                // Whether loading fails depends on the severity of the message.
                ECSSerializationBehaviorSerializationMessages.UnresolvedMoniker(serializationResult, moniker);
            }
        }
        /// <summary>
        /// Notifies when a moniker resolved to an element already in that relationship, The version for the SerializationResult.
        /// </summary>
        /// <param name="serializationResult">The SerializationResult for a serialization session.</param>
        /// <param name="moniker">The moniker that was potentially resolved.</param>
        protected override void OnMonikerResolvedToDuplicateLink(SerializationResult serializationResult, Moniker moniker)
        {
            if (serializationResult != null)
            {
                ECSSerializationBehaviorSerializationMessages.MonikerResolvedToDuplicateLink(serializationResult, moniker);
            }
            // The base handling runs after logging, so the message is recorded even if the base
            // method throws.
            base.OnMonikerResolvedToDuplicateLink(serializationResult, moniker);
        }

        /// <summary>
        /// Notifies when a moniker reference resolves to an element that is different from the previously resolved element (resulting in an error or warning).
        /// </summary>
        /// <param name="context">The SerializationContext for a serialization session.</param>
        /// <param name="moniker">The moniker used to identify the model element.</param>
        /// <param name="element1">The element that the moniker first resolved to.</param>
        /// <param name="element2">The element that the moniker could have resolved to.</param>
        protected override void OnAmbiguousMoniker(SerializationContext context, string moniker, ModelElement element1, ModelElement element2)
        {
            if (context != null)
            {
                ECSSerializationBehaviorSerializationMessages.AmbiguousMoniker(context, moniker, element1, element2);
            }
            // The message is recorded before the base decides how to treat the ambiguity.
            base.OnAmbiguousMoniker(context, moniker, element1, element2);
        }

        /// <summary>
        /// The message when an unresolved moniker throws.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected override string UnresolvedMonikerExceptionMessage
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("CannotOpenDocument"); }
        }
    }
    
    /// <summary>
    /// Moniker resolver of the <see cref="ECSDomainModel"/> domain model.
    /// </summary>
    public class ECSSerializationBehaviorMonikerResolver : ECSSerializationBehaviorMonikerResolverBase
    {
        /// <summary>
        /// Construct a new moniker resolver instance.
        /// </summary>
        public ECSSerializationBehaviorMonikerResolver(Store store, DomainXmlSerializerDirectory directory) : base(store, directory) {}
    }
}
