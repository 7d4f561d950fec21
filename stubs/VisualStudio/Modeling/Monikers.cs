// Stand-in for the Visual Studio DSL modeling SDK: monikers (references by name inside a model file) and
// the resolver that records each element's qualified name and reports duplicates.
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Modeling
{
    public sealed class MonikerKey
    {
        public MonikerKey(string monikerName, Guid relationshipDomainClassId, Guid domainClassId, Store store)
        {
            MonikerName = monikerName; RelationshipDomainClassId = relationshipDomainClassId; DomainClassId = domainClassId; Store = store;
        }
        public string MonikerName { get; }
        public Guid RelationshipDomainClassId { get; }
        public Guid DomainClassId { get; }
        public Store Store { get; }
    }

    public class Moniker
    {
        public Moniker(MonikerKey key, Store store) { Key = key; Store = store; }
        public MonikerKey Key { get; }
        public Store Store { get; }
        public string MonikerName { get { return Key.MonikerName; } }
        public string Location { get; set; }
        public int Line { get; set; }
        public int Column { get; set; }
        public override string ToString() { return MonikerName; }
    }

    public interface IMonikerResolver
    {
        ModelElement ResolveMoniker(Moniker moniker);
    }

    public class AmbiguousMonikerException : Exception
    {
        public AmbiguousMonikerException(string moniker, ModelElement element)
            : base("The moniker '" + moniker + "' is used by more than one element.")
        {
            Moniker = moniker; Element = element;
        }
        public string Moniker { get; }
        public ModelElement Element { get; }
    }

    /// <summary>Keeps the qualified name of every monikerizable element it is given.</summary>
    public abstract class SimpleMonikerResolver : IMonikerResolver, IDisposable
    {
        private readonly Dictionary<string, ModelElement> elements = new Dictionary<string, ModelElement>(StringComparer.Ordinal);

        protected SimpleMonikerResolver(Store store) { Store = store; }

        public Store Store { get; }

        /// <summary>Fully qualified names start at the model root with a slash.</summary>
        public static bool IsFullyQualified(string name) { return !string.IsNullOrEmpty(name) && name[0] == '/'; }

        public bool IsDisposed { get; private set; }

        protected abstract bool CanBeMonikerized(DomainClassInfo domainClassInfo);
        protected abstract string CalculateQualifiedName(ModelElement mel);
        protected virtual string UnresolvedMonikerExceptionMessage { get { return "A moniker could not be resolved."; } }
        protected virtual void OnUnresolvedMoniker(SerializationResult serializationResult, Moniker moniker) { }
        protected virtual void OnMonikerResolvedToDuplicateLink(SerializationResult serializationResult, Moniker moniker) { }
        protected virtual void OnAmbiguousMoniker(SerializationContext context, string moniker, ModelElement element1, ModelElement element2) { }

        /// <summary>Records the element's qualified name; a name that another element already has throws.</summary>
        public void ProcessAddedElement(ModelElement element)
        {
            if (!CanBeMonikerized(element.GetDomainClass())) return;
            string name = CalculateQualifiedName(element);
            if (string.IsNullOrEmpty(name)) return;
            ModelElement other;
            if (elements.TryGetValue(name, out other) && other != element) throw new AmbiguousMonikerException(name, other);
            elements[name] = element;
        }

        public ModelElement ResolveMoniker(Moniker moniker)
        {
            ModelElement element;
            return elements.TryGetValue(moniker.MonikerName, out element) ? element : null;
        }

        public void Reset() { elements.Clear(); }
        public void Dispose() { IsDisposed = true; elements.Clear(); }
    }
}
