// Stands in for the ECS Core runtime's OData v3 model builder: the generated metadata classes add
// their entity sets to it, and it writes the service's $metadata document (CSDL of OData v3) from the
// entity types by convention: each public property of a primitive type is a property of the entity
// type (others are left out), and the key is the property named Id or <type name>Id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace ERPConnectServices.OData
{
    public class ECSODataV3ConventionModelBuilder
    {
        private const string Edmx = "http://schemas.microsoft.com/ado/2007/06/edmx";
        private const string Metadata = "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";
        private const string Edm = "http://schemas.microsoft.com/ado/2009/11/edm";

        private static readonly Dictionary<Type, string> EdmTypes = new Dictionary<Type, string>
        {
            { typeof(string), "Edm.String" }, { typeof(bool), "Edm.Boolean" }, { typeof(byte), "Edm.Byte" },
            { typeof(sbyte), "Edm.SByte" }, { typeof(short), "Edm.Int16" }, { typeof(int), "Edm.Int32" },
            { typeof(long), "Edm.Int64" }, { typeof(float), "Edm.Single" }, { typeof(double), "Edm.Double" },
            { typeof(decimal), "Edm.Decimal" }, { typeof(DateTime), "Edm.DateTime" }, { typeof(DateTimeOffset), "Edm.DateTimeOffset" },
            { typeof(TimeSpan), "Edm.Time" }, { typeof(Guid), "Edm.Guid" }, { typeof(byte[]), "Edm.Binary" }
        };

        private readonly Dictionary<string, Type> _entitySets = new Dictionary<string, Type>();

        /// <summary>The entity sets by name, with their entity types.</summary>
        public IDictionary<string, Type> EntitySets
        {
            get { return _entitySets; }
        }

        /// <summary>Adds the entity set unless one of that name is there; tells whether it did.</summary>
        public bool AddEntitySetIfNotExists<T>(string name)
        {
            if (_entitySets.ContainsKey(name))
                return false;
            _entitySets.Add(name, typeof(T));
            return true;
        }

        public void WriteMetadata(XmlWriter writer)
        {
            writer.WriteStartElement("edmx", "Edmx", Edmx);
            writer.WriteAttributeString("Version", "1.0");
            writer.WriteStartElement("edmx", "DataServices", Edmx);
            writer.WriteAttributeString("m", "DataServiceVersion", Metadata, "3.0");
            writer.WriteAttributeString("m", "MaxDataServiceVersion", Metadata, "3.0");
            foreach (var types in _entitySets.Values.Distinct().GroupBy(t => t.Namespace))
            {
                writer.WriteStartElement("Schema", Edm);
                writer.WriteAttributeString("Namespace", types.Key);
                foreach (Type type in types)
                    WriteEntityType(writer, type);
                writer.WriteEndElement();
            }
            writer.WriteStartElement("Schema", Edm);
            writer.WriteAttributeString("Namespace", "Default");
            writer.WriteStartElement("EntityContainer", Edm);
            writer.WriteAttributeString("Name", "Container");
            writer.WriteAttributeString("m", "IsDefaultEntityContainer", Metadata, "true");
            foreach (var set in _entitySets)
            {
                writer.WriteStartElement("EntitySet", Edm);
                writer.WriteAttributeString("Name", set.Key);
                writer.WriteAttributeString("EntityType", set.Value.FullName);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void WriteEntityType(XmlWriter writer, Type type)
        {
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && EdmTypes.ContainsKey(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType)).ToList();
            PropertyInfo key = properties.FirstOrDefault(p => string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase))
                ?? properties.FirstOrDefault(p => string.Equals(p.Name, type.Name + "Id", StringComparison.OrdinalIgnoreCase));
            if (key == null)
                throw new InvalidOperationException("The entity type '" + type.FullName + "' has no key: no property is named Id or " + type.Name + "Id.");
            writer.WriteStartElement("EntityType", Edm);
            writer.WriteAttributeString("Name", type.Name);
            writer.WriteStartElement("Key", Edm);
            writer.WriteStartElement("PropertyRef", Edm);
            writer.WriteAttributeString("Name", key.Name);
            writer.WriteEndElement();
            writer.WriteEndElement();
            foreach (PropertyInfo property in properties)
            {
                writer.WriteStartElement("Property", Edm);
                writer.WriteAttributeString("Name", property.Name);
                writer.WriteAttributeString("Type", EdmTypes[Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType]);
                if (property == key || (property.PropertyType.IsValueType && Nullable.GetUnderlyingType(property.PropertyType) == null))
                    writer.WriteAttributeString("Nullable", "false");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
