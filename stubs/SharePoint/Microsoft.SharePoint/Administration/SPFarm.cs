// Stand-in for the SharePoint farm and its configuration database. The farm lives in memory. When
// the environment variable ECS_FARM_FILE names a file, every Update() and Delete() saves the whole
// farm there as XML, and SPFarm.Local reloads it whenever another process has written it since,
// so that separate processes (farm host, pages under xsp4, cmdlet runner) share one farm.
//
// File format: <Farm><Object Type="Namespace.Class, Assembly" Key="guid">
//   <Field Name="DeclaringClass.field" Type="..." [Ref="guid" | Null="true"]>value</Field>
// </Object>...</Farm>
// One Object element per persisted object (the farm first), one Field element per [Persisted]
// field of its class and base classes. Text-like values (string, Guid, Uri, numbers, enums,
// TimeSpan, DateTime) are written as invariant text, references to other persisted objects as
// Ref, anything else with the DataContractSerializer. Objects whose class this process cannot
// load are kept as they are and written back unchanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Administration
{
    public class SPFarm : SPPersistedObject
    {
        public const string FarmFileVariable = "ECS_FARM_FILE";

        private static readonly object s_sync = new object();
        private static string s_path;
        private static DateTime s_stamp;
        private static SPFarm s_farm;
        private static Dictionary<Guid, SPPersistedObject> s_objects = new Dictionary<Guid, SPPersistedObject>();
        private static List<XElement> s_unresolved = new List<XElement>();
        [ThreadStatic]
        private static SPFarm s_loading;

        public SPFarm()
        {
        }

        public static SPFarm Local
        {
            get
            {
                if (s_loading != null)
                    return s_loading;
                lock (s_sync)
                {
                    Refresh();
                    return s_farm;
                }
            }
        }

        public SPPersistedObjectCollection<SPService> Services
        {
            get { return new SPPersistedObjectCollection<SPService>(this); }
        }

        public SPPersistedObjectCollection<SPServiceProxy> ServiceProxies
        {
            get { return new SPPersistedObjectCollection<SPServiceProxy>(this); }
        }

        public SPPersistedObjectCollection<SPServer> Servers
        {
            get { return new SPPersistedObjectCollection<SPServer>(this); }
        }

        public SPSolutionCollection Solutions
        {
            get { return new SPSolutionCollection(this); }
        }

        public SPFeatureDefinitionCollection FeatureDefinitions
        {
            get { return new SPFeatureDefinitionCollection(this); }
        }

        /// <summary>
        /// The alternate access mappings of the farm's web applications (see SPAlternateUrl.cs).
        /// </summary>
        public SPAlternateUrlCollectionManager AlternateUrlCollections
        {
            get { return new SPAlternateUrlCollectionManager(); }
        }

        /// <summary>
        /// The farm object of this id, or null.
        /// </summary>
        public SPPersistedObject GetObject(Guid id)
        {
            return Objects.FirstOrDefault(o => o.Id == id);
        }

        /// <summary>
        /// The farm object of this name, parent and class (or a subclass), or null.
        /// </summary>
        public SPPersistedObject GetObject(string name, Guid parentId, Type type)
        {
            return Objects.FirstOrDefault(o => type.IsInstanceOfType(o) && o.m_Parent != null && o.m_Parent.Id == parentId
                && string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// There are no access control lists here: every caller administers the farm.
        /// </summary>
        public bool CurrentUserIsAdministrator()
        {
            return true;
        }

        internal static IEnumerable<SPPersistedObject> Objects
        {
            get
            {
                lock (s_sync)
                {
                    Refresh();
                    return s_objects.Values.ToList();
                }
            }
        }

        /// <summary>
        /// Unlike SharePoint, which throws SPUpdatedConcurrencyException when another process
        /// changed an object since it was read, this stub keeps no version: after Refresh reloads
        /// the store, the caller's instance replaces whatever is stored under its id, so the last
        /// writer wins.
        /// </summary>
        internal static void Store(SPPersistedObject obj)
        {
            lock (s_sync)
            {
                Refresh();
                if (obj.Id == Guid.Empty)
                    obj.Id = Guid.NewGuid();
                if (obj is SPFarm)
                {
                    s_objects.Remove(s_farm.Id);
                    s_farm = (SPFarm)obj;
                }
                else if (obj.m_Parent == null)
                {
                    obj.m_Parent = s_farm;
                }
                s_objects[obj.Id] = obj;
                Save();
            }
        }

        internal static void Remove(SPPersistedObject obj)
        {
            lock (s_sync)
            {
                Refresh();
                var doomed = new HashSet<Guid> { obj.Id };
                int count;
                do
                {
                    count = doomed.Count;
                    foreach (var o in s_objects.Values.Where(o => o.m_Parent != null && doomed.Contains(o.m_Parent.Id)).ToList())
                        doomed.Add(o.Id);
                } while (count != doomed.Count);
                foreach (var id in doomed)
                    s_objects.Remove(id);
                Save();
            }
        }

        private static void Refresh()
        {
            string path = Environment.GetEnvironmentVariable(FarmFileVariable);
            DateTime stamp = !string.IsNullOrEmpty(path) && File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (s_farm != null && path == s_path && stamp == s_stamp)
                return;
            s_path = path;
            s_stamp = stamp;
            s_objects = new Dictionary<Guid, SPPersistedObject>();
            s_unresolved = new List<XElement>();
            if (stamp == DateTime.MinValue)
            {
                // Where SharePoint's SPFarm.Local gives null on a machine that has joined no farm,
                // this stub builds an empty farm with a fresh id; without a farm file, each
                // process gets its own such farm.
                s_farm = new SPFarm { Id = Guid.NewGuid() };
                s_objects.Add(s_farm.Id, s_farm);
            }
            else
            {
                Load(path);
            }
        }

        private static void Load(string path)
        {
            var elements = new List<KeyValuePair<SPPersistedObject, XElement>>();
            try
            {
                foreach (XElement element in XDocument.Load(path).Root.Elements("Object"))
                {
                    Type type = ResolveType((string)element.Attribute("Type"));
                    if (type == null)
                    {
                        s_unresolved.Add(element);
                        continue;
                    }
                    // Constructors that read SPFarm.Local get the farm being loaded.
                    var obj = (SPPersistedObject)Activator.CreateInstance(type, true);
                    obj.Id = new Guid((string)element.Attribute("Key"));
                    if (obj is SPFarm)
                        s_farm = s_loading = (SPFarm)obj;
                    s_objects[obj.Id] = obj;
                    elements.Add(new KeyValuePair<SPPersistedObject, XElement>(obj, element));
                }
                foreach (var pair in elements)
                    ReadFields(pair.Key, pair.Value);
            }
            finally
            {
                s_loading = null;
            }
        }

        private static void Save()
        {
            if (string.IsNullOrEmpty(s_path))
                return;
            var root = new XElement("Farm");
            foreach (var obj in s_objects.Values.OrderBy(o => o is SPFarm ? 0 : 1))
                root.Add(WriteObject(obj));
            root.Add(s_unresolved);
            string temp = s_path + ".tmp";
            new XDocument(root).Save(temp);
            if (File.Exists(s_path))
                File.Replace(temp, s_path, null);
            else
                File.Move(temp, s_path);
            s_stamp = File.GetLastWriteTimeUtc(s_path);
        }

        private static IEnumerable<FieldInfo> PersistedFields(Type type)
        {
            for (; type != null && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsDefined(typeof(PersistedAttribute), false))
                        yield return field;
        }

        private static string FieldKey(FieldInfo field)
        {
            return field.DeclaringType.Name + "." + field.Name;
        }

        private static XElement WriteObject(SPPersistedObject obj)
        {
            var element = new XElement("Object", new XAttribute("Type", TypeName(obj.GetType())), new XAttribute("Key", obj.Id));
            foreach (var field in PersistedFields(obj.GetType()))
            {
                object value = field.GetValue(obj);
                var fieldElement = new XElement("Field", new XAttribute("Name", FieldKey(field)));
                var reference = value as SPPersistedObject;
                if (value == null)
                    fieldElement.Add(new XAttribute("Null", true));
                else if (reference != null)
                    fieldElement.Add(new XAttribute("Ref", reference.Id));
                else
                {
                    Type type = value.GetType();
                    fieldElement.Add(new XAttribute("Type", TypeName(type)));
                    if (IsText(type))
                        fieldElement.Add(TypeDescriptor.GetConverter(type).ConvertToInvariantString(value));
                    else
                    {
                        var content = new XDocument();
                        using (var writer = content.CreateWriter())
                            new DataContractSerializer(type).WriteObject(writer, value);
                        fieldElement.Add(content.Root);
                    }
                }
                element.Add(fieldElement);
            }
            return element;
        }

        private static void ReadFields(SPPersistedObject obj, XElement element)
        {
            var fields = PersistedFields(obj.GetType()).ToDictionary(FieldKey);
            foreach (XElement fieldElement in element.Elements("Field"))
            {
                FieldInfo field;
                if (!fields.TryGetValue((string)fieldElement.Attribute("Name"), out field))
                    continue;
                object value = null;
                SPPersistedObject reference;
                if (fieldElement.Attribute("Ref") != null)
                    value = s_objects.TryGetValue(new Guid((string)fieldElement.Attribute("Ref")), out reference) ? reference : null;
                else if (fieldElement.Attribute("Null") == null)
                {
                    Type type = ResolveType((string)fieldElement.Attribute("Type"));
                    if (type == null)
                        continue;
                    if (IsText(type))
                        value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(fieldElement.Value);
                    else
                        using (var reader = fieldElement.Elements().First().CreateReader())
                            value = new DataContractSerializer(type).ReadObject(reader);
                }
                field.SetValue(obj, value);
            }
        }

        private static bool IsText(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(decimal)
                || type == typeof(TimeSpan) || type == typeof(DateTime) || typeof(Uri).IsAssignableFrom(type);
        }

        private static string TypeName(Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        private static Type ResolveType(string name)
        {
            return Type.GetType(name,
                assemblyName => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName.Name) ?? LoadAssembly(assemblyName),
                (assembly, typeName, ignoreCase) => assembly != null ? assembly.GetType(typeName, false, ignoreCase) : Type.GetType(typeName, false, ignoreCase),
                false);
        }

        private static Assembly LoadAssembly(AssemblyName name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
