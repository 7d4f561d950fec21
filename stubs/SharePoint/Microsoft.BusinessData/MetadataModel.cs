// Stand-in for the BDC metadata model contracts of Microsoft.BusinessData.dll: the read side of a BDC
// model (method instance, method, entity, parameters, type and filter descriptors, LobSystemInstance).
// Microsoft.BusinessData.Host has plain classes that fill them.
using System.Collections.Generic;
using Microsoft.BusinessData.MetadataModel.Collections;

namespace Microsoft.BusinessData.MetadataModel
{
    public enum DirectionType
    {
        In,
        InOut,
        Out,
        Return
    }

    public enum FilterType
    {
        Limit,
        Wildcard,
        Comparison
    }

    public enum MethodInstanceType
    {
        Finder,
        SpecificFinder,
        Creator,
        Updater,
        Deleter
    }

    public interface IMethodInstance
    {
        string Name { get; }

        MethodInstanceType MethodInstanceType { get; }

        IMethod GetMethod();
    }

    public interface IMethod
    {
        string Name { get; }

        IParameterCollection GetParameters();

        IFilterDescriptorCollection GetFilterDescriptors();

        IDataClass GetDataClass();

        INamedPropertyDictionary GetProperties();
    }

    /// <summary>The entity (external content type) a method belongs to.</summary>
    public interface IDataClass
    {
        string Name { get; }

        string Namespace { get; }

        INamedPropertyDictionary GetProperties();
    }

    public interface IParameter
    {
        string Name { get; }

        DirectionType Direction { get; }

        byte OrdinalNumber { get; }

        INamedPropertyDictionary GetProperties();

        ITypeDescriptor GetRootTypeDescriptor();
    }

    public interface ITypeDescriptor
    {
        string Name { get; }

        string LobName { get; }

        string TypeName { get; }

        IFilterDescriptor GetFilterDescriptor();
    }

    public interface IFilterDescriptor
    {
        FilterType Type { get; }

        INamedPropertyDictionary GetProperties();
    }

    public interface ILobSystemInstance
    {
        INamedPropertyDictionary GetProperties();
    }

    /// <summary>Custom properties of a metadata object, by name.</summary>
    public interface INamedPropertyDictionary : IDictionary<string, object>
    {
    }
}

namespace Microsoft.BusinessData.MetadataModel.Collections
{
    public interface IParameterCollection : IEnumerable<IParameter>
    {
    }

    public interface IFilterDescriptorCollection : IEnumerable<IFilterDescriptor>
    {
    }
}
