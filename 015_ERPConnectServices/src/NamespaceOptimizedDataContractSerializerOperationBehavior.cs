using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;

namespace ERPConnectServices
{
    /// <summary>
    /// Makes an operation serialize its messages with <see cref="NamespaceOptimizedDataContractSerializer"/>.
    /// </summary>
    public class NamespaceOptimizedDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
    {
        public NamespaceOptimizedDataContractSerializerOperationBehavior(OperationDescription operation)
            : base(operation)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new NamespaceOptimizedDataContractSerializer(type, name, ns, knownTypes, MaxItemsInObjectGraph, IgnoreExtensionDataObject, false, DataContractSurrogate);
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return new NamespaceOptimizedDataContractSerializer(type, name, ns, knownTypes, MaxItemsInObjectGraph, IgnoreExtensionDataObject, false, DataContractSurrogate);
        }
    }
}
