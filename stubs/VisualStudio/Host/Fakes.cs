// Host example for the ECS designer: Visual Studio's side of the calls. Visual Studio's automation and
// project objects (EnvDTE, IVsHierarchy, IVsSolution, VSLangProj) are COM interfaces with many members;
// the designer calls a few. A Fake answers any interface by member name from a plain object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudioHost
{
    /// <summary>A transparent proxy castable to any interface; calls go to the target's member of the same name.</summary>
    public class Fake : RealProxy, IRemotingTypeInfo
    {
        private readonly object target;

        private Fake(object target) : base(typeof(MarshalByRefObject)) { this.target = target; }

        public static object Of(object target) { return new Fake(target).GetTransparentProxy(); }

        public string TypeName { get; set; }

        /// <summary>
        /// Every cast succeeds, so the proxy passes for any interface; a real COM object allows a
        /// cast only to the interfaces it implements, and any other cast fails.
        /// </summary>
        public bool CanCastTo(Type fromType, object o) { return true; }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            object[] args = call.Args;
            Type type = target.GetType();
            MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == args.Length);
            string member = call.MethodName.StartsWith("get_") || call.MethodName.StartsWith("set_") ? call.MethodName.Substring(4) : null;
            object result = null;
            if (method != null)
            {
                result = method.Invoke(target, args);
            }
            else if (call.MethodName == "GetEnumerator" && target is IEnumerable)
            {
                result = ((IEnumerable)target).GetEnumerator();
            }
            else if (member != null && type.GetProperty(member) != null)
            {
                PropertyInfo property = type.GetProperty(member);
                if (call.MethodName[0] == 'g') result = property.GetValue(target, null); else property.SetValue(target, args[0], null);
            }
            else
            {
                // A call that no method, enumerator or property of the target answers does nothing
                // and returns the default of its return type (zero for value types, null
                // otherwise), whereas Visual Studio's object runs its own member.
                Type returnType = ((MethodInfo)call.MethodBase).ReturnType;
                result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            }
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }

    public class FakeProperty
    {
        public FakeProperty(string name, object value) { Name = name; Value = value; }
        public string Name { get; }
        public object Value { get; set; }
    }

    public class FakeProperties : IEnumerable
    {
        public readonly List<FakeProperty> List = new List<FakeProperty>();

        /// <summary>
        /// An unknown name adds a property with a null value and returns it, whereas Visual
        /// Studio's Properties.Item throws for a name it does not have.
        /// </summary>
        public object Item(object index)
        {
            FakeProperty property = List.FirstOrDefault(p => p.Name == (string)index);
            if (property == null) List.Add(property = new FakeProperty((string)index, null));
            return Fake.Of(property);
        }

        public IEnumerator GetEnumerator() { return List.Select(Fake.Of).GetEnumerator(); }
    }

    public class FakeReference
    {
        private readonly FakeReferences owner;
        public FakeReference(FakeReferences owner, string path) { this.owner = owner; Path = path; }
        public string Path { get; }
        /// <summary>
        /// The name comes from the path's file name without a trailing .dll, so Lib\Foo.dll gives
        /// Foo; Visual Studio's Reference.Name gives the referenced assembly's name.
        /// </summary>
        public string Name { get { string file = System.IO.Path.GetFileName(Path.Replace('\\', '/')); return file.EndsWith(".dll") ? file.Substring(0, file.Length - 4) : file; } }
        public void Remove() { owner.List.Remove(this); }
    }

    /// <summary>The project's references; Add takes an assembly name or a file path.</summary>
    public class FakeReferences : IEnumerable
    {
        public readonly List<FakeReference> List = new List<FakeReference>();

        public object Add(string path)
        {
            var reference = new FakeReference(this, path);
            List.Add(reference);
            return Fake.Of(reference);
        }

        public IEnumerator GetEnumerator() { return List.ToList().Select(Fake.Of).GetEnumerator(); }
    }

    public class FakeCodeModel
    {
        public string Language { get; set; }
    }

    public class FakeProjectItems : IEnumerable
    {
        public readonly List<object> List = new List<object>();
        public int Count { get { return List.Count; } }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    public class FakeProjectItem
    {
        public FakeProjectItem(object containingProject, string path)
        {
            ContainingProject = containingProject;
            FullPath = path;
        }

        public object ContainingProject { get; }
        public string FullPath { get; }
        public string Name { get { return System.IO.Path.GetFileName(FullPath); } }
        public string Kind { get { return "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}"; } }
        public short FileCount { get { return 1; } }
        public object Properties { get; } = Fake.Of(new FakeProperties());
        public object ProjectItems { get; } = Fake.Of(new FakeProjectItems());
        public string get_FileNames(short index) { return FullPath; }
    }

    /// <summary>A Visual Studio project: its kind (project type GUIDs), language, references and items.</summary>
    public class FakeProject
    {
        public FakeProject(string uniqueName, string language, string projectTypeGuids, string defaultNamespace)
        {
            UniqueName = uniqueName;
            ProjectTypeGuids = projectTypeGuids;
            CodeModel = Fake.Of(new FakeCodeModel { Language = language });
            var properties = new FakeProperties();
            properties.List.Add(new FakeProperty("DefaultNamespace", defaultNamespace));
            Properties = Fake.Of(properties);
            Object = Fake.Of(new FakeVSProject(References));
            DTE = Fake.Of(new FakeDte(this));
            Hierarchy = Fake.Of(new FakeHierarchy(this));
        }

        public string UniqueName { get; }
        public string ProjectTypeGuids { get; }
        public object CodeModel { get; }
        public object Properties { get; }
        public object Object { get; }
        public object DTE { get; }
        public object Hierarchy { get; }
        public FakeReferences References { get; } = new FakeReferences();
        public FakeProjectItems Items { get; } = new FakeProjectItems();
        public object ProjectItems { get { return Fake.Of(Items); } }
        public object Self { get; set; }

        /// <summary>Adds a file to the project; returns the ProjectItem that Visual Studio hands on.</summary>
        public object AddItem(string path)
        {
            object item = Fake.Of(new FakeProjectItem(Self, path));
            Items.List.Add(item);
            return item;
        }
    }

    public class FakeVSProject
    {
        public FakeVSProject(FakeReferences references) { References = Fake.Of(references); }
        public object References { get; }
    }

    /// <summary>The automation root; as an OLE service provider it serves the solution.</summary>
    public class FakeDte
    {
        private readonly FakeProject project;
        public FakeDte(FakeProject project) { this.project = project; }

        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = guidService == typeof(Microsoft.VisualStudio.Shell.Interop.IVsSolution).GUID ? Marshal.GetIUnknownForObject(Fake.Of(new FakeSolution(project))) : IntPtr.Zero;
            return ppvObject == IntPtr.Zero ? unchecked((int)0x80004002) : 0;
        }
    }

    public class FakeSolution
    {
        private readonly FakeProject project;
        public FakeSolution(FakeProject project) { this.project = project; }

        public int GetProjectOfUniqueName(string uniqueName, out object hierarchy)
        {
            hierarchy = uniqueName == project.UniqueName ? project.Hierarchy : null;
            return hierarchy == null ? unchecked((int)0x80004005) : 0;
        }
    }

    /// <summary>The project node as IVsHierarchy and IVsAggregatableProject.</summary>
    public class FakeHierarchy
    {
        private readonly FakeProject project;
        public FakeHierarchy(FakeProject project) { this.project = project; }

        public int GetAggregateProjectTypeGuids(out string projectTypeGuids)
        {
            projectTypeGuids = project.ProjectTypeGuids;
            return 0;
        }

        // VSHPROPID_ExtObject (-2027): the automation object of the root or of an item.
        public int GetProperty(uint itemid, int propid, out object value)
        {
            value = null;
            if (propid != -2027) return unchecked((int)0x80004001);
            // Any other item id is read as a position in the project's item list; in Visual
            // Studio, item ids are values the hierarchy assigns and are not list positions.
            value = itemid == 0xFFFFFFFE ? project.Self : project.Items.List[(int)itemid];
            return 0;
        }
    }

    /// <summary>The generator's site: serves the ProjectItem the custom tool runs for.</summary>
    public class FakeSite
    {
        private readonly object projectItem;
        public FakeSite(object projectItem) { this.projectItem = projectItem; }

        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = guidService == typeof(EnvDTE.ProjectItem).GUID ? Marshal.GetIUnknownForObject(projectItem) : IntPtr.Zero;
            return ppvObject == IntPtr.Zero ? unchecked((int)0x80004002) : 0;
        }
    }

    public class FakeProgress
    {
        public void GeneratorError(bool warning, int level, string error, int line, int column) { Console.WriteLine("  generator {0}: {1}", warning ? "warning" : "error", error); }
        public void Progress(int complete, int total) { }
    }
}
