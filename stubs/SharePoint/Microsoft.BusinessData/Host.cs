// Stand-in part: plain metadata objects that a host (the BDC runtime's part, here the host example and the
// tests) fills in code, in place of a model loaded from the BDC metadata store.
using System.Collections.Generic;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.MetadataModel.Collections;

namespace Microsoft.BusinessData.Host
{
    public class NamedPropertyDictionary : Dictionary<string, object>, INamedPropertyDictionary
    {
    }

    public class ParameterCollection : List<IParameter>, IParameterCollection
    {
    }

    public class FilterDescriptorCollection : List<IFilterDescriptor>, IFilterDescriptorCollection
    {
    }

    public class LobSystemInstance : ILobSystemInstance
    {
        public NamedPropertyDictionary Properties { get; } = new NamedPropertyDictionary();

        public INamedPropertyDictionary GetProperties()
        {
            return Properties;
        }
    }

    public class DataClass : IDataClass
    {
        public string Name { get; set; }

        public string Namespace { get; set; }

        public NamedPropertyDictionary Properties { get; } = new NamedPropertyDictionary();

        public INamedPropertyDictionary GetProperties()
        {
            return Properties;
        }
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterType Type { get; set; }

        public NamedPropertyDictionary Properties { get; } = new NamedPropertyDictionary();

        public INamedPropertyDictionary GetProperties()
        {
            return Properties;
        }
    }

    public class TypeDescriptor : ITypeDescriptor
    {
        public string Name { get; set; }

        public string LobName { get; set; }

        public string TypeName { get; set; }

        public FilterDescriptor FilterDescriptor { get; set; }

        public IFilterDescriptor GetFilterDescriptor()
        {
            return FilterDescriptor;
        }
    }

    public class Parameter : IParameter
    {
        public string Name { get; set; }

        public DirectionType Direction { get; set; }

        public byte OrdinalNumber { get; set; }

        public TypeDescriptor RootTypeDescriptor { get; set; }

        public NamedPropertyDictionary Properties { get; } = new NamedPropertyDictionary();

        public INamedPropertyDictionary GetProperties()
        {
            return Properties;
        }

        public ITypeDescriptor GetRootTypeDescriptor()
        {
            return RootTypeDescriptor;
        }
    }

    public class Method : IMethod
    {
        public string Name { get; set; }

        public DataClass DataClass { get; set; }

        public ParameterCollection Parameters { get; } = new ParameterCollection();

        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();

        public NamedPropertyDictionary Properties { get; } = new NamedPropertyDictionary();

        public IParameterCollection GetParameters()
        {
            return Parameters;
        }

        public IFilterDescriptorCollection GetFilterDescriptors()
        {
            return FilterDescriptors;
        }

        public IDataClass GetDataClass()
        {
            return DataClass;
        }

        public INamedPropertyDictionary GetProperties()
        {
            return Properties;
        }
    }

    public class MethodInstance : IMethodInstance
    {
        public string Name { get; set; }

        public MethodInstanceType MethodInstanceType { get; set; }

        public Method Method { get; set; }

        public IMethod GetMethod()
        {
            return Method;
        }
    }
}
