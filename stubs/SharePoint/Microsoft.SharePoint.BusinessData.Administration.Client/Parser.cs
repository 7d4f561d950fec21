// Stand-in for the BDC model (BDCM) export and import of the administration client object model:
// a model is written as BDCM XML and a BDCM text creates the model again in a catalog.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.Office.BusinessData.Infrastructure;

namespace Microsoft.SharePoint.BusinessData.Administration.Client.Parser
{
    /// <summary>What an export writes and an import reads besides the bare structure.</summary>
    [Flags]
    public enum PackageContents
    {
        None = 0,
        Model = 1,
        Properties = 2,
        LocalizedNames = 4,
        Permissions = 8
    }

    internal static class BdcmWriter
    {
        internal static readonly XNamespace Ns = "http://schemas.microsoft.com/windows/2007/BusinessDataCatalog";

        /// <summary>
        /// Write never checks PackageContents.Model and always writes the full model structure,
        /// unlike the SharePoint export, which includes the model only when that flag is set and
        /// otherwise writes just the resources chosen by the other flags.
        /// </summary>
        public static string Write(Model model, PackageContents contents)
        {
            var root = new XElement(Ns + "Model", new XAttribute("Name", model.Name));
            AddCommon(root, model, contents);
            var lobSystems = new XElement(Ns + "LobSystems");
            root.Add(lobSystems);
            foreach (LobSystem lobSystem in model.OwnedReferencedLobSystems)
            {
                var ls = new XElement(Ns + "LobSystem", new XAttribute("Name", lobSystem.Name), new XAttribute("Type", lobSystem.SystemType.ToString()));
                AddCommon(ls, lobSystem, contents);
                var instances = new XElement(Ns + "LobSystemInstances");
                foreach (LobSystemInstance instance in lobSystem.LobSystemInstances)
                {
                    var lsi = new XElement(Ns + "LobSystemInstance", new XAttribute("Name", instance.Name));
                    AddCommon(lsi, instance, contents);
                    instances.Add(lsi);
                }
                ls.Add(instances);
                var entities = new XElement(Ns + "Entities");
                foreach (Entity entity in lobSystem.Entities)
                {
                    entities.Add(WriteEntity(entity, contents));
                }
                ls.Add(entities);
                lobSystems.Add(ls);
            }
            return new XDocument(root).ToString();
        }

        private static XElement WriteEntity(Entity entity, PackageContents contents)
        {
            var e = new XElement(Ns + "Entity",
                new XAttribute("Namespace", entity.Namespace),
                new XAttribute("Version", entity.Version.ToString()),
                new XAttribute("EstimatedInstanceCount", entity.EstimatedInstanceCount),
                new XAttribute("Name", entity.Name));
            AddCommon(e, entity, contents);
            e.Add(new XElement(Ns + "Identifiers", entity.Identifiers.Select(i => new XElement(Ns + "Identifier", new XAttribute("Name", i.Name), new XAttribute("TypeName", i.TypeName)))));
            var methods = new XElement(Ns + "Methods");
            foreach (Method method in entity.Methods)
            {
                var m = new XElement(Ns + "Method", new XAttribute("Name", method.Name), new XAttribute("IsStatic", method.IsStatic ? "true" : "false"), new XAttribute("LobName", method.LobName ?? method.Name));
                AddCommon(m, method, contents);
                var filters = new XElement(Ns + "FilterDescriptors");
                foreach (FilterDescriptor fd in method.FilterDescriptors)
                {
                    var f = new XElement(Ns + "FilterDescriptor", new XAttribute("Type", fd.Type.ToString()), new XAttribute("Name", fd.Name));
                    if (fd.FilterField != null)
                    {
                        f.Add(new XAttribute("FilterField", fd.FilterField));
                    }
                    AddCommon(f, fd, contents);
                    filters.Add(f);
                }
                m.Add(filters);
                var parameters = new XElement(Ns + "Parameters");
                foreach (Parameter parameter in method.Parameters)
                {
                    var p = new XElement(Ns + "Parameter", new XAttribute("Direction", parameter.Direction.ToString()), new XAttribute("Name", parameter.Name));
                    AddCommon(p, parameter, contents);
                    if (parameter.RootTypeDescriptor != null)
                    {
                        p.Add(WriteTypeDescriptor(parameter.RootTypeDescriptor, method, contents));
                    }
                    parameters.Add(p);
                }
                m.Add(parameters);
                var instances = new XElement(Ns + "MethodInstances");
                foreach (MethodInstance mi in method.MethodInstances)
                {
                    var i = new XElement(Ns + "MethodInstance", new XAttribute("Type", mi.MethodInstanceType.ToString()), new XAttribute("Name", mi.Name), new XAttribute("Default", mi.IsDefault ? "true" : "false"));
                    if (mi.ReturnTypeDescriptor != null)
                    {
                        i.Add(new XAttribute("ReturnParameterName", mi.ReturnTypeDescriptor.Parameter.Name), new XAttribute("ReturnTypeDescriptorPath", mi.ReturnTypeDescriptor.Name));
                    }
                    AddCommon(i, mi, contents);
                    instances.Add(i);
                }
                m.Add(instances);
                methods.Add(m);
            }
            e.Add(methods);
            return e;
        }

        private static XElement WriteTypeDescriptor(TypeDescriptor td, Method method, PackageContents contents)
        {
            var t = new XElement(Ns + "TypeDescriptor", new XAttribute("TypeName", td.TypeName), new XAttribute("Name", td.Name));
            if (td.LobName != null)
            {
                t.Add(new XAttribute("LobName", td.LobName));
            }
            if (td.IdentifierReference != null)
            {
                t.Add(new XAttribute("IdentifierName", td.IdentifierReference.IdentifierName),
                    new XAttribute("IdentifierEntityName", td.IdentifierReference.EntityReference.EntityName),
                    new XAttribute("IdentifierEntityNamespace", td.IdentifierReference.EntityReference.EntityNamespace));
            }
            if (td.FilterDescriptor != null)
            {
                t.Add(new XAttribute("AssociatedFilter", td.FilterDescriptor.Name));
            }
            foreach (TypeDescriptorFlags flag in Enum.GetValues(typeof(TypeDescriptorFlags)))
            {
                if (flag != TypeDescriptorFlags.None && td.Flags.HasFlag(flag))
                {
                    t.Add(new XAttribute(flag.ToString(), "true"));
                }
            }
            AddCommon(t, td, contents);
            if (td.DefaultValues.Count > 0)
            {
                t.Add(new XElement(Ns + "DefaultValues", td.DefaultValues.Select(d => new XElement(Ns + "DefaultValue",
                    new XAttribute("MethodInstanceName", method.MethodInstances.First(i => i.Id == d.Key).Name),
                    new XAttribute("Type", d.Value.GetType().FullName),
                    Convert.ToString(d.Value, CultureInfo.InvariantCulture)))));
            }
            if (td.ChildTypeDescriptors.Count > 0)
            {
                t.Add(new XElement(Ns + "TypeDescriptors", td.ChildTypeDescriptors.Select(c => WriteTypeDescriptor(c, method, contents))));
            }
            return t;
        }

        private static void AddCommon(XElement element, MetadataObject mo, PackageContents contents)
        {
            var securable = mo as IndividuallySecurableMetadataObject;
            if (securable != null && contents.HasFlag(PackageContents.Permissions))
            {
                element.Add(new XElement(Ns + "AccessControlList", ((BdcAccessControlList)securable.GetAccessControlList()).Select(a =>
                    new XElement(Ns + "AccessControlEntry", new XAttribute("Principal", a.IdentityName),
                        Enum.GetValues(typeof(BdcRights)).Cast<BdcRights>().Where(r => r != BdcRights.None && a.Rights.HasFlag(r)).Select(r => new XElement(Ns + "Right", new XAttribute("BdcRight", r.ToString())))))));
            }
            if (contents.HasFlag(PackageContents.LocalizedNames) && mo.LocalizedDisplayNames.Any())
            {
                element.Add(new XElement(Ns + "LocalizedDisplayNames", mo.LocalizedDisplayNames.Select(n => new XElement(Ns + "LocalizedDisplayName", new XAttribute("LCID", n.Lcid), n.Value))));
            }
            if (contents.HasFlag(PackageContents.Properties) && mo.Properties.Any())
            {
                element.Add(new XElement(Ns + "Properties", mo.Properties.Select(p => new XElement(Ns + "Property", new XAttribute("Name", p.Name), new XAttribute("Type", p.Type.FullName), Convert.ToString(p.Value, CultureInfo.InvariantCulture)))));
            }
        }
    }

    internal static class BdcmReader
    {
        private static readonly XNamespace Ns = BdcmWriter.Ns;

        public static Model Read(AdministrationMetadataCatalog catalog, string xml, PackageContents contents, out string[] errors)
        {
            var problems = new List<string>();
            Model model = null;
            try
            {
                XElement root = XDocument.Parse(xml).Root;
                model = Model.Create((string)root.Attribute("Name"), true, catalog);
                ReadCommon(root, model, contents);
                foreach (XElement ls in root.Elements(Ns + "LobSystems").Elements(Ns + "LobSystem"))
                {
                    LobSystem lobSystem = model.OwnedReferencedLobSystems.Create((string)ls.Attribute("Name"), true, (SystemType)Enum.Parse(typeof(SystemType), (string)ls.Attribute("Type")));
                    ReadCommon(ls, lobSystem, contents);
                    foreach (XElement lsi in ls.Elements(Ns + "LobSystemInstances").Elements(Ns + "LobSystemInstance"))
                    {
                        ReadCommon(lsi, lobSystem.LobSystemInstances.Create((string)lsi.Attribute("Name"), true), contents);
                    }
                    foreach (XElement e in ls.Elements(Ns + "Entities").Elements(Ns + "Entity"))
                    {
                        try
                        {
                            ReadEntity(catalog, model, lobSystem, e, contents);
                        }
                        catch (Exception exc)
                        {
                            problems.Add(string.Format("Entity '{0}': {1}", (string)e.Attribute("Name"), exc.Message));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                problems.Add(exc.Message);
                if (model != null)
                {
                    model.Delete();
                }
                model = null;
            }
            errors = problems.ToArray();
            return model;
        }

        private static void ReadEntity(AdministrationMetadataCatalog catalog, Model model, LobSystem lobSystem, XElement e, PackageContents contents)
        {
            Entity entity = Entity.Create((string)e.Attribute("Name"), (string)e.Attribute("Namespace"), true, new Version((string)e.Attribute("Version")),
                (uint)e.Attribute("EstimatedInstanceCount"), Microsoft.BusinessData.Runtime.CacheUsage.Default, lobSystem, model, catalog);
            ReadCommon(e, entity, contents);
            foreach (XElement i in e.Elements(Ns + "Identifiers").Elements(Ns + "Identifier"))
            {
                entity.Identifiers.Create((string)i.Attribute("Name"), true, (string)i.Attribute("TypeName"));
            }
            foreach (XElement m in e.Elements(Ns + "Methods").Elements(Ns + "Method"))
            {
                Method method = entity.Methods.Create((string)m.Attribute("Name"), true, (bool?)m.Attribute("IsStatic") ?? false, (string)m.Attribute("LobName"));
                ReadCommon(m, method, contents);
                foreach (XElement f in m.Elements(Ns + "FilterDescriptors").Elements(Ns + "FilterDescriptor"))
                {
                    ReadCommon(f, method.FilterDescriptors.Create((string)f.Attribute("Name"), true, (FilterType)Enum.Parse(typeof(FilterType), (string)f.Attribute("Type")), (string)f.Attribute("FilterField")), contents);
                }
                var defaults = new List<KeyValuePair<TypeDescriptor, XElement>>();
                foreach (XElement p in m.Elements(Ns + "Parameters").Elements(Ns + "Parameter"))
                {
                    Parameter parameter = method.Parameters.Create((string)p.Attribute("Name"), true, (DirectionType)Enum.Parse(typeof(DirectionType), (string)p.Attribute("Direction")));
                    ReadCommon(p, parameter, contents);
                    XElement t = p.Element(Ns + "TypeDescriptor");
                    if (t != null)
                    {
                        TypeDescriptor root = parameter.CreateRootTypeDescriptor((string)t.Attribute("Name"), true, (string)t.Attribute("TypeName"), (string)t.Attribute("LobName"),
                            ReadIdentifierReference(t, catalog), ReadFilter(t, method), ReadFlags(t), null, catalog);
                        ReadTypeDescriptor(t, root, method, catalog, contents, defaults);
                    }
                }
                foreach (XElement i in m.Elements(Ns + "MethodInstances").Elements(Ns + "MethodInstance"))
                {
                    TypeDescriptor returnTd = null;
                    if (i.Attribute("ReturnParameterName") != null)
                    {
                        // The stub ignores ReturnTypeDescriptorPath and always uses the named
                        // parameter's root type descriptor, unlike SharePoint, which follows that
                        // path to the descriptor it names, which may be nested below the root.
                        Parameter rp = method.Parameters.First(p => p.Name == (string)i.Attribute("ReturnParameterName"));
                        returnTd = rp.RootTypeDescriptor;
                    }
                    MethodInstance instance = method.MethodInstances.Create((string)i.Attribute("Name"), true, returnTd,
                        (MethodInstanceType)Enum.Parse(typeof(MethodInstanceType), (string)i.Attribute("Type")), (bool?)i.Attribute("Default") ?? false);
                    ReadCommon(i, instance, contents);
                }
                foreach (var d in defaults)
                {
                    MethodInstance instance = method.MethodInstances.First(i => i.Name == (string)d.Value.Attribute("MethodInstanceName"));
                    d.Key.SetDefaultValue(instance.Id, Convert.ChangeType(d.Value.Value, Type.GetType((string)d.Value.Attribute("Type")), CultureInfo.InvariantCulture));
                }
            }
            if (!entity.Validate().Any())
            {
                entity.Activate();
            }
        }

        private static void ReadTypeDescriptor(XElement t, TypeDescriptor td, Method method, AdministrationMetadataCatalog catalog, PackageContents contents, List<KeyValuePair<TypeDescriptor, XElement>> defaults)
        {
            ReadCommon(t, td, contents);
            foreach (XElement d in t.Elements(Ns + "DefaultValues").Elements(Ns + "DefaultValue"))
            {
                defaults.Add(new KeyValuePair<TypeDescriptor, XElement>(td, d));
            }
            foreach (XElement c in t.Elements(Ns + "TypeDescriptors").Elements(Ns + "TypeDescriptor"))
            {
                TypeDescriptor child = td.ChildTypeDescriptors.Create((string)c.Attribute("Name"), true, (string)c.Attribute("TypeName"), (string)c.Attribute("LobName"),
                    ReadIdentifierReference(c, catalog), ReadFilter(c, method), ReadFlags(c), null);
                ReadTypeDescriptor(c, child, method, catalog, contents, defaults);
            }
        }

        private static IdentifierReference ReadIdentifierReference(XElement t, AdministrationMetadataCatalog catalog)
        {
            if (t.Attribute("IdentifierName") == null)
            {
                return null;
            }
            return new IdentifierReference((string)t.Attribute("IdentifierName"), new EntityReference((string)t.Attribute("IdentifierEntityNamespace"), (string)t.Attribute("IdentifierEntityName"), catalog), catalog);
        }

        private static FilterDescriptor ReadFilter(XElement t, Method method)
        {
            string name = (string)t.Attribute("AssociatedFilter");
            return name == null ? null : method.FilterDescriptors.First(f => f.Name == name);
        }

        private static TypeDescriptorFlags ReadFlags(XElement t)
        {
            TypeDescriptorFlags flags = TypeDescriptorFlags.None;
            foreach (TypeDescriptorFlags flag in Enum.GetValues(typeof(TypeDescriptorFlags)))
            {
                if (flag != TypeDescriptorFlags.None && (bool?)t.Attribute(flag.ToString()) == true)
                {
                    flags |= flag;
                }
            }
            return flags;
        }

        private static void ReadCommon(XElement element, MetadataObject mo, PackageContents contents)
        {
            var securable = mo as IndividuallySecurableMetadataObject;
            XElement acl = element.Element(Ns + "AccessControlList");
            if (securable != null && acl != null && contents.HasFlag(PackageContents.Permissions))
            {
                var list = new BdcAccessControlList();
                foreach (XElement entry in acl.Elements(Ns + "AccessControlEntry"))
                {
                    BdcRights rights = BdcRights.None;
                    foreach (XElement right in entry.Elements(Ns + "Right"))
                    {
                        rights |= (BdcRights)Enum.Parse(typeof(BdcRights), (string)right.Attribute("BdcRight"));
                    }
                    list.Add(new AccessControlEntry((string)entry.Attribute("Principal"), rights));
                }
                securable.SetAccessControlList(list);
            }
            if (contents.HasFlag(PackageContents.LocalizedNames))
            {
                foreach (XElement n in element.Elements(Ns + "LocalizedDisplayNames").Elements(Ns + "LocalizedDisplayName"))
                {
                    mo.LocalizedDisplayNames.Add((uint)n.Attribute("LCID"), n.Value);
                }
            }
            if (contents.HasFlag(PackageContents.Properties))
            {
                foreach (XElement p in element.Elements(Ns + "Properties").Elements(Ns + "Property"))
                {
                    mo.Properties.Add((string)p.Attribute("Name"), Convert.ChangeType(p.Value, Type.GetType((string)p.Attribute("Type")), CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
