/*
 * Hands NamespaceOptimizedDataContractSerializer to anything that asks this operation behaviour
 * for a serializer, passing on the behaviour's item limit, extension-data setting and surrogate.
 * Its apply steps install a formatter only where none is set yet. They do this through a new
 * standard DataContractSerializerOperationBehavior built with the same format attribute, so a
 * formatter that another behaviour has already placed is left alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace ERPConnectServices
{
    /// <summary>
    /// Makes an operation serialize its messages with <see cref="NamespaceOptimizedDataContractSerializer"/>.
    /// </summary>
    public class NamespaceOptimizedDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior, IOperationBehavior
    {
        public NamespaceOptimizedDataContractSerializerOperationBehavior(OperationDescription operation)
            : base(operation)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            // Both overloads pass the same settings; they differ only in whether name and
            // namespace are strings or XmlDictionaryStrings.
            return new NamespaceOptimizedDataContractSerializer(type, name, ns, knownTypes, MaxItemsInObjectGraph, IgnoreExtensionDataObject, false, DataContractSurrogate);
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return new NamespaceOptimizedDataContractSerializer(type, name, ns, knownTypes, MaxItemsInObjectGraph, IgnoreExtensionDataObject, false, DataContractSurrogate);
        }

        // Mono's behaviour sets its formatter even where an endpoint behaviour (the REST endpoint's
        // JSON formatter) has set one; .NET keeps a formatter that is already there.
        void IOperationBehavior.ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            // The class lists IOperationBehavior again, so calls made through the interface reach
            // these methods instead of the base class's. A formatter that is already set is kept.
            if (dispatchOperation.Formatter == null)
                ((IOperationBehavior)new DataContractSerializerOperationBehavior(operationDescription, DataContractFormatAttribute)).ApplyDispatchBehavior(operationDescription, dispatchOperation);
        }

        void IOperationBehavior.ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
            // Follows the same rule on the client side.
            if (clientOperation.Formatter == null)
                ((IOperationBehavior)new DataContractSerializerOperationBehavior(operationDescription, DataContractFormatAttribute)).ApplyClientBehavior(operationDescription, clientOperation);
        }
    }
}
