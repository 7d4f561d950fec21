/*
 * Builds the connector's view of a BCS entity from its data class: name and namespace, the
 * optional ObjectName, ObjectType and CustomFunction properties, and a FieldCollection parsed from
 * one or more structure-field properties. Only CreateFrom produces instances, and it throws rather
 * than return an entity with no structure fields or an ObjectType of Unknown.
 */
using BCSConnector.Helper;
using BCSConnector.Resources;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.MetadataModel.Collections;
using System;
using System.Text;

namespace BCSConnector.Objects
{
    internal class Entity
    {
        public string Name { get; set; }

        public string Namespace { get; set; }

        public string ObjectName { get; set; }

        public ObjectTypes ObjectType { get; set; }

        public string CustomFunction { get; set; }

        public FieldCollection Fields { get; set; }

        /// <summary>
        /// Protected so that callers outside derived types get instances only through CreateFrom.
        /// </summary>
        protected Entity()
        {
        }

        /// <summary>
        /// Create an object of type <see cref="Entity"/> from the BCS entity <paramref name="entity"/>.
        /// </summary>
        public static Entity CreateFrom(IDataClass entity)
        {
            //
            // Check arguments.
            //
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            Entity result = new Entity();

            //
            // Get standard properties.
            //
            result.Name = entity.Name;
            result.Namespace = entity.Namespace;

            //
            // Get custom properties.
            //
            Object propertyValue;
            INamedPropertyDictionary properties = entity.GetProperties();

            if (properties.TryGetValue("ObjectName", out propertyValue) && (propertyValue is String))
            {
                result.ObjectName = propertyValue as String;
            }
            if (properties.TryGetValue("ObjectType", out propertyValue) && (propertyValue is String))
            {
                result.ObjectType = TypeHelper.GetEnumValue<ObjectTypes>((String)propertyValue);
            }
            if (properties.TryGetValue("CustomFunction", out propertyValue) && (propertyValue is String))
            {
                result.CustomFunction = propertyValue as String;
            }

            StringBuilder structureFields = new StringBuilder();

            // Reads StructureFields, then StructureFields2, StructureFields3 and so on up to
            // StructureFields99, stopping at the first one that is missing or not a string; the
            // pieces are joined with '|' so FieldCollection sees one list. Example:
            // StructureFields = "a" and StructureFields2 = "b" give "a|b", and the loop stops when
            // StructureFields3 is absent.
            for (int i = 0; i < 100; i++)
            {
                if (!properties.TryGetValue("StructureFields" + (i == 0 ? String.Empty : i.ToString()), out propertyValue) || !(propertyValue is String))
                {
                    break;
                }
                if (structureFields.Length == 0)
                {
                    structureFields.Append((String)propertyValue);
                }
                else
                {
                    structureFields.Append("|").Append((String)propertyValue);
                }
                // After the first pass i becomes 1 here and the loop increment makes it 2, so a
                // property named StructureFields1 is never read.
                if (i == 0)
                {
                    i++;
                }
            }

            if (structureFields.Length == 0)
            {
                throw new InvalidOperationException(StringTable.StructureFieldsNotDefinedOrNotValid);
            }

            result.Fields = new FieldCollection(structureFields.ToString());

            // Checked after the fields are parsed, so a missing structure-fields definition is
            // reported ahead of a bad object type.
            if (result.ObjectType == ObjectTypes.Unknown)
            {
                throw new InvalidOperationException(StringTable.ObjectTypeIsNotValid);
            }
            return result;
        }
    }
}
