/*
 * Holds an entity's fields, built from the '|'-joined StructureFields text, from a list or by deep
 * Clone, and finds them by SAP field name or by property name. CreateTypeDescriptor turns the
 * selected fields into the type descriptor tree of a method parameter, reading the catalog, entity
 * and parameter from the DataContext, and ToXml writes them as one fields element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BCSConnector.Core;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.SharePoint.BusinessData.Administration.Client;

namespace BCSConnector.Objects
{
    internal class FieldInfoCollection : InfoObjectCollection<FieldInfo>
    {
        public FieldInfoCollection()
        {
        }

        /// <summary>
        /// Reads the '|'-joined field entries of an entity's StructureFields properties.
        /// </summary>
        public FieldInfoCollection(string fields)
        {
            // Null or empty text gives an empty collection; otherwise each piece goes through
            // FieldInfo.Parse, which throws ModelException for a piece with fewer than four parts.
            // Because entries are added, the new collection reports HasChanges until SetUnchanged
            // is called.
            if (string.IsNullOrEmpty(fields))
            {
                return;
            }
            foreach (string field in fields.Split('|'))
            {
                Add(FieldInfo.Parse(field));
            }
        }

        public FieldInfoCollection(List<FieldInfo> fields)
        {
            // Adds the list's own instances, not copies, so edits show in both.
            foreach (FieldInfo fi in fields)
            {
                Add(fi);
            }
        }

        /// <summary>
        /// The field with the SAP field name, or null.
        /// </summary>
        public FieldInfo this[string fieldName]
        {
            // Matches FieldName with case-sensitive string equality and returns the first match
            // when names repeat.
            get { return string.IsNullOrEmpty(fieldName) ? null : this.FirstOrDefault(f => f.FieldName == fieldName); }
        }

        /// <summary>
        /// The field with the property name, or null.
        /// </summary>
        public FieldInfo GetByName(string name)
        {
            // Compares Name, which for a field without a set name is derived from FieldName.
            return string.IsNullOrEmpty(name) ? null : this.FirstOrDefault(f => f.Name == name);
        }

        /// <summary>
        /// Creates the type descriptor of the entity (or of a list of entities) on the context's
        /// parameter, with one child per selected field; identifier fields refer to the entity's
        /// identifiers.
        /// </summary>
        public TypeDescriptor CreateTypeDescriptor(DataContext context, bool isCollection, bool creatorField, bool updaterField)
        {
            AdministrationMetadataCatalog catalog = context.Get<AdministrationMetadataCatalog>();
            EntityInfo ei = context.Get<EntityInfo>();
            Parameter parameter = context.Get<Parameter>();

            TypeDescriptor root;
            TypeDescriptor entity;
            // For a list, the root is the collection named after ei.ListName and the entity is its
            // only child; otherwise the entity descriptor is the root itself.
            if (isCollection)
            {
                root = parameter.CreateRootTypeDescriptor(ei.ListName, true, Constants.EntityObjectCollectionAssemblyQualifiedName, ei.ListName, null, null, TypeDescriptorFlags.IsCollection, null, catalog);
                entity = root.ChildTypeDescriptors.Create(ei.Name, true, Constants.EntityObjectAssemblyQualifiedName, ei.Name, null, null, TypeDescriptorFlags.None, null);
            }
            else
            {
                root = entity = parameter.CreateRootTypeDescriptor(ei.Name, true, Constants.EntityObjectAssemblyQualifiedName, ei.Name, null, null, TypeDescriptorFlags.None, null, catalog);
            }

            // The creator and updater flags are the same for every field child.
            TypeDescriptorFlags flags = (creatorField ? TypeDescriptorFlags.CreatorField : TypeDescriptorFlags.None) | (updaterField ? TypeDescriptorFlags.UpdaterField : TypeDescriptorFlags.None);
            foreach (FieldInfo fi in this.Where(f => f.IsSelected))
            {
                // An identifier field refers to the entity identifier that has the field's
                // property name.
                IdentifierReference ir = fi.IsIdentifier ? new IdentifierReference(fi.Name, new EntityReference(ei.Namespace, ei.Name, catalog), catalog) : null;
                // A decimal with an output format reaches the client as formatted text.
                string typeName = fi.TypeName == typeof(decimal).FullName && !string.IsNullOrWhiteSpace(fi.FormatType) ? typeof(string).FullName : fi.TypeName;
                // Example: System.Decimal with format N2 becomes System.String, with a blank
                // format it stays System.Decimal; the child is named by Name and mapped to
                // FieldName.
                TypeDescriptor td = entity.ChildTypeDescriptors.Create(fi.Name, true, typeName, fi.FieldName, ir, null, flags, null);
                Helper.LocalizationHelper.Add(td, fi.LocalizedDisplayNames);
            }
            // Returns the root, which for a list is the collection descriptor, not the entity.
            return root;
        }

        public override object Clone()
        {
            var clone = new FieldInfoCollection();
            foreach (FieldInfo fi in this)
            {
                clone.Add(fi.Clone() as FieldInfo);
            }
            // Restores the source's flag, which the adds above set to true.
            clone.HasChangesInternal = HasChangesInternal;
            return clone;
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("fields");
            foreach (FieldInfo fi in this)
            {
                fi.ToXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
