// Host example for the ECS designer: does what Visual Studio does with it and no more. It loads a .ecs
// model through the designer's serialization helper, registers the custom tool against a recording
// registration context, and for each language and project kind adds the item (Add New Item wizard,
// item-added notification), runs the custom tool ECSGenerator, writes the generated file and builds it
// against the references the designer added to the project. With --edit it opens a property's editor as
// the property grid does (PropertyGrid.cs); with --view it opens the model in the designer's view.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ERPConnectServices.Designer;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Validation;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace VisualStudioHost
{
    public static class Program
    {
        private const string CSharpProject = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        private const string VisualBasicProject = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";

        /// <summary>Project type GUIDs of each project kind (flavour;language), as Visual Studio reports them.</summary>
        public static readonly Dictionary<string, string> ProjectKinds = new Dictionary<string, string>
        {
            { "Client", "" },
            { "SharePoint", "{BB1F664B-9266-4fd6-B973-E1E44974B511};" },
            { "Silverlight", "{A1591282-1198-4647-A2B1-27E5FF5F6F3B};" },
        };

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length >= 3 && args[0] == "--edit")
                return PropertyGrid.Edit(args[1], Path.GetFullPath(args[2]), args.Length > 3 ? args[3] : null);
            if (args.Length == 2 && args[0] == "--view")
                return View(Path.GetFullPath(args[1]));
            if (args.Length < 1)
            {
                Console.WriteLine("usage: VisualStudioHost.exe <model.ecs> [output folder]");
                Console.WriteLine("       VisualStudioHost.exe --edit <ConnectionString|Function|Table|XtractQL> <model.ecs> [element name]");
                Console.WriteLine("       VisualStudioHost.exe --view <model.ecs>");
                return 2;
            }
            string modelFile = Path.GetFullPath(args[0]);
            string output = Path.GetFullPath(args.Length > 1 ? args[1] : "ecs-host-output");
            Directory.CreateDirectory(output);

            ShowModel(modelFile);
            Registration();

            // The product's installation folder, where the designer finds the client libraries it references.
            string installDir = Path.Combine(output, "ERPConnect Services");
            Directory.CreateDirectory(installDir);
            string hostDir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string library in new[] { "ERPConnectServices.Client.dll", "ERPConnectServices.Server.Common.dll" })
                File.Copy(Path.Combine(hostDir, library), Path.Combine(installDir, library), true);
            Environment.CurrentDirectory = output;

            int failures = 0;
            foreach (string language in new[] { "C#", "VB" })
                foreach (string kind in ProjectKinds.Keys)
                    failures += RunCustomTool(modelFile, output, language, kind);
            return failures == 0 ? 0 : 1;
        }

        private static void ShowModel(string modelFile)
        {
            Console.WriteLine("Model {0}", modelFile);
            var store = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
            var validation = new ValidationController();
            ECSModel model = ECSSerializationHelper.Instance.LoadModel(store, modelFile, null, validation, null);
            Console.WriteLine("  namespace {0}, class {1}, modifier {2}, client library {3}, platform {4}, metadata cache {5}",
                model.Namespace, model.Class, model.Modifier, model.ClientLibrary, model.TargetPlatform, model.CreateMetadataCache);
            Console.WriteLine("  tables: {0}", string.Join(", ", model.Tables.Select(t => t.Name)));
            Console.WriteLine("  functions: {0}", string.Join(", ", model.Functions.Select(f => f.Name)));
            Console.WriteLine("  XtractQL statements: {0}", string.Join(", ", model.XtractQLs.Select(x => x.Name)));
            validation.Validate(store, ValidationCategories.Menu);
            Console.WriteLine("  validation (menu): {0}", validation.ValidationMessages.Count == 0 ? "no messages" : string.Join("; ", validation.ValidationMessages));
        }

        /// <summary>
        /// Opens the model as a double-click in Solution Explorer does: the editor factory makes the
        /// document and its view, the document loads the file in its C# client project, and the view
        /// shows in a document window until it is closed. Prints the names the view lists and the
        /// element each selection in it hands to the property grid.
        /// </summary>
        private static int View(string modelFile)
        {
            var project = new FakeProject("Orders.csproj", EnvDTE.CodeModelLanguageConstants.vsCMLanguageCSharp, CSharpProject, "Contoso.Orders");
            project.Self = Fake.Of(project);
            project.AddItem(modelFile);
            IntPtr view, data;
            string caption;
            Guid commandUI;
            int flags;
            new ECSEditorFactory(null).CreateEditorInstance((uint)__VSCREATEEDITORFLAGS.CEF_OPENFILE, modelFile, string.Empty, (IVsHierarchy)project.Hierarchy, 0, IntPtr.Zero,
                out view, out data, out caption, out commandUI, out flags);
            var docData = (ModelingDocData)Marshal.GetObjectForIUnknown(data);
            var docView = (ModelingDocView)Marshal.GetObjectForIUnknown(view);
            docData.Hierarchy = (IVsHierarchy)project.Hierarchy;
            docData.Load(modelFile);

            var control = (Control)docView.Window;
            control.Dock = DockStyle.Fill;
            var window = new Form { Text = Path.GetFileName(modelFile), ClientSize = new System.Drawing.Size(400, 300) };
            window.Controls.Add(control);
            ListBox list = control.Controls.OfType<ListBox>().Single();
            object shown = null;
            Action selected = () =>
            {
                object selection = docView.PrimarySelection;
                if (selection != null && selection != shown)
                    Console.WriteLine("selected: {0} {1}", selection.GetType().Name, TypeDescriptor.GetProperties(shown = selection)["Name"].GetValue(selection));
            };
            window.Shown += (sender, e) => { Console.WriteLine("listed: {0}", string.Join(", ", list.Items.Cast<object>().Select(list.GetItemText))); selected(); };
            list.SelectedIndexChanged += (sender, e) => window.BeginInvoke(selected);
            Application.Run(window);
            return 0;
        }

        private static void Registration()
        {
            var attribute = (ECSGeneratorRegistrationAttribute)Attribute.GetCustomAttribute(typeof(ECSPackage), typeof(ECSGeneratorRegistrationAttribute));
            var context = new RecordingRegistrationContext();
            // Register and then Unregister run against one recording context, so the log shows
            // both the keys written and the keys removed; Visual Studio's registration runs only
            // one of the two and writes to the registry.
            attribute.Register(context);
            attribute.Unregister(context);
            Console.Write(context.Log.ToString());
            foreach (string line in context.Changes) Console.WriteLine("  " + line);
        }

        private static int RunCustomTool(string modelFile, string output, string language, string kind)
        {
            Console.WriteLine("{0} {1} project:", kind, language);
            ErrorListProvider.ErrorList.Clear();
            string languageGuid = language == "C#" ? EnvDTE.CodeModelLanguageConstants.vsCMLanguageCSharp : EnvDTE.CodeModelLanguageConstants.vsCMLanguageVB;
            var project = new FakeProject("Orders." + (language == "C#" ? "csproj" : "vbproj"), languageGuid,
                ProjectKinds[kind] + (language == "C#" ? CSharpProject : VisualBasicProject), "Contoso.Orders");
            project.Self = Fake.Of(project);

            // The model as the designer saves it in this project: an empty client library becomes the project's kind.
            string projectFolder = Path.Combine(output, kind + "." + (language == "C#" ? "cs" : "vb"));
            Directory.CreateDirectory(projectFolder);
            string projectModel = Path.Combine(projectFolder, Path.GetFileName(modelFile));
            var store = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
            ECSModel model = ECSSerializationHelper.Instance.LoadModel(store, modelFile, null, null, null);
            using (Transaction transaction = store.TransactionManager.BeginTransaction("Default client library"))
            {
                if (string.IsNullOrEmpty(model.ClientLibrary)) model.ClientLibrary = kind;
                transaction.Commit();
            }
            var saved = new SerializationResult();
            ECSSerializationHelper.Instance.SaveModel(saved, model, projectModel, System.Text.Encoding.UTF8, false);
            modelFile = projectModel;
            var item = (EnvDTE.ProjectItem)project.AddItem(modelFile);

            // Add New Item: the item template's wizard, then the editor factory's notification.
            new ProjectItemWizard().ProjectItemFinishedGenerating(item);
            new ECSEditorFactory(null).NotifyItemAdded(0, (IVsHierarchy)project.Hierarchy, 0, modelFile);
            Console.WriteLine("  references: {0}", string.Join(", ", project.References.List.Select(r => r.Name)));
            Console.WriteLine("  custom tool: {0}", item.Properties.Item("CustomTool").Value);

            // The custom tool, sited on the project item.
            var generator = new ECSGenerator();
            generator.SetSite(Fake.Of(new FakeSite(item)));
            IntPtr content;
            int length;
            generator.Generate(modelFile, File.ReadAllText(modelFile), "Contoso.Orders", out content, out length, (ERPConnectServices.Designer.IVsGeneratorProgress)Fake.Of(new FakeProgress()));
            foreach (ErrorTask task in ErrorListProvider.ErrorList) Console.WriteLine("  error list: " + task);
            Console.WriteLine("  references after the custom tool: {0}", string.Join(", ", project.References.List.Select(r => r.Name)));
            if (content == IntPtr.Zero || length == 0)
            {
                Console.WriteLine("  no code generated");
                return 1;
            }
            var bytes = new byte[length];
            Marshal.Copy(content, bytes, 0, length);
            Marshal.FreeCoTaskMem(content);
            string file = Path.ChangeExtension(modelFile, null) + generator.GetDefaultExtension();
            File.WriteAllBytes(file, bytes);
            Console.WriteLine("  wrote {0} ({1} bytes)", file, length);
            return Build(file, language, kind, project);
        }

        /// <summary>Builds the generated file as the project would, against the project's references.</summary>
        private static int Build(string file, string language, string kind, FakeProject project)
        {
            if (kind == "Silverlight")
            {
                Console.WriteLine("  build: skipped (no Silverlight client library is part of the product)");
                return 0;
            }
            if (language == "VB" && !CodeDomProvider.IsDefinedLanguage("VB"))
            {
                Console.WriteLine("  build: skipped (no VB compiler)");
                return 0;
            }
            // The generated file is compiled alone through CodeDom, against a fixed list of
            // framework assemblies and only those project references whose names start with
            // ERPConnectServices., rather than through the project's own build as in Visual
            // Studio.
            var parameters = new CompilerParameters { GenerateInMemory = false, OutputAssembly = file + ".dll" };
            parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll", "System.ServiceModel.dll", "System.Runtime.Serialization.dll" });
            foreach (FakeReference reference in project.References.List)
                if (reference.Name.StartsWith("ERPConnectServices.")) parameters.ReferencedAssemblies.Add(reference.Path.Replace('\\', '/'));
            CompilerResults results;
            try
            {
                using (CodeDomProvider provider = CodeDomProvider.CreateProvider(language))
                    results = provider.CompileAssemblyFromFile(parameters, file);
            }
            catch (Exception exception) when (language == "VB")
            {
                Console.WriteLine("  build: skipped (VB compiler not usable: {0})", exception.Message);
                return 0;
            }
            foreach (CompilerError error in results.Errors) if (!error.IsWarning) Console.WriteLine("  build error: " + error);
            Console.WriteLine("  build: {0}", results.Errors.HasErrors ? "failed" : "ok");
            return results.Errors.HasErrors ? 1 : 0;
        }
    }

    /// <summary>Records the registry keys a registration attribute writes and removes.</summary>
    public class RecordingRegistrationContext : RegistrationAttribute.RegistrationContext
    {
        /// <summary>
        /// Nothing reaches the registry: each value set and each key removed is only added to
        /// Changes as a line of text, and Close does nothing.
        /// </summary>
        private readonly StringWriter log = new StringWriter();
        public readonly List<string> Changes = new List<string>();

        public override TextWriter Log { get { return log; } }
        public override RegistrationAttribute.Key CreateKey(string name) { return new RecordingKey(this, name); }
        public override void RemoveKey(string name) { Changes.Add("remove " + name); }

        private class RecordingKey : RegistrationAttribute.Key
        {
            private readonly RecordingRegistrationContext context;
            private readonly string path;
            public RecordingKey(RecordingRegistrationContext context, string path) { this.context = context; this.path = path; }
            public override RegistrationAttribute.Key CreateSubkey(string name) { return new RecordingKey(context, path + "\\" + name); }
            public override void SetValue(string valueName, object value) { context.Changes.Add("set " + path + (string.IsNullOrEmpty(valueName) ? "" : " " + valueName) + " = " + value); }
            public override void Close() { }
        }
    }
}
