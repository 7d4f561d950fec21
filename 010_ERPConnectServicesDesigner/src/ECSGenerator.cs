namespace ERPConnectServices.Designer
{
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using EnvDTE;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.Modeling.Diagrams;
    using Microsoft.VisualStudio.Modeling.Design;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using IOLE = Microsoft.VisualStudio.OLE.Interop;
    using VSSHELLIP = Microsoft.VisualStudio.Shell.Interop;

    /// <summary>
    /// Custom tool that generates the designer code file from an ECS model file.
    /// </summary>
    [Guid("74449F6A-A596-408B-BB2E-16055205A858")]
    public class ECSGenerator : IVsSingleFileGenerator, IOLE.IObjectWithSite
    {
        #region Constants
        private const string ECSClientLibraryError = "ECS designer client library is not valid for the current Visual Studio project type or ECS platform. [ECSGenerator]";

        private const string ECSTargetPlatformError = "ECS designer cannot generate code for different ECS platforms within the same Visual Studio project. All ECS files must target the same platform. [ECSGenerator]";
        #endregion

        #region Member variables
        private object _site;

        private Microsoft.VisualStudio.Shell.ServiceProvider _serviceProvider;

        private CodeDomProvider _codeDomProvider;
        #endregion

        #region Properties
        private Microsoft.VisualStudio.Shell.ServiceProvider ServiceProvider
        {
            get
            {
                if (_serviceProvider == null)
                {
                    IOLE.IServiceProvider site = _site as IOLE.IServiceProvider;
                    _serviceProvider = new Microsoft.VisualStudio.Shell.ServiceProvider(site);
                }

                return _serviceProvider;
            }
        }
        #endregion

        #region IVsSingleFileGenerator Members

        /// <summary>
        /// Gets the default extension being produced.
        /// </summary>
        /// <returns>The default extension.</returns>
        public string GetDefaultExtension()
        {
            var codeDomProvider = GetCodeProvider();
            return ".Designer." + (string.IsNullOrEmpty(codeDomProvider.FileExtension) ? "cs" : codeDomProvider.FileExtension.TrimStart(".".ToCharArray()));
        }

        #endregion

        #region IObjectWithSite Members

        /// <summary>
        /// Sets the site.
        /// </summary>
        /// <param name="site">The site.</param>
        public void SetSite(object site)
        {
            _site = site;
            _serviceProvider = null;
        }

        /// <summary>
        /// Gets the site.
        /// </summary>
        /// <param name="riid">The riid.</param>
        /// <param name="ppvSite">The PPV site.</param>
        public void GetSite(ref Guid riid, out IntPtr ppvSite)
        {
            if (_site == null)
            {
                throw new COMException("ObjectNotSited", Microsoft.VisualStudio.VSConstants.E_FAIL);
            }
            var pUnkSite = Marshal.GetIUnknownForObject(_site);
            var pUnkInterface = IntPtr.Zero;
            Marshal.QueryInterface(pUnkSite, ref riid, out pUnkInterface);
            if (pUnkInterface == IntPtr.Zero)
            {
                throw new COMException("SiteInterfaceNotSupported", unchecked((int)0x8002000E));
            }
            ppvSite = pUnkInterface;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Generates the specified input file path.
        /// </summary>
        /// <param name="inputFilePath">The input file path.</param>
        /// <param name="inputFileContent">Content of the input file.</param>
        /// <param name="defaultNamespace">The default namespace.</param>
        /// <param name="outputFileContent">Content of the output file.</param>
        /// <param name="outputLength">Length of the output.</param>
        /// <param name="generateProgress">The generate progress.</param>
        public void Generate(
            string inputFilePath,
            string inputFileContent,
            string defaultNamespace,
            out IntPtr outputFileContent,
            out int outputLength,
            IVsGeneratorProgress generateProgress)
        {
            byte[] generatedCode;
            var projectItem = this.ServiceProvider.GetService(typeof(ProjectItem)) as ProjectItem;

            generatedCode = this.GenerateCode(defaultNamespace, inputFilePath, inputFileContent, projectItem, out outputLength, generateProgress);

            if (generatedCode == null)
            {
                outputFileContent = IntPtr.Zero;
                outputLength = 0;
            }
            else
            {
                outputFileContent = Marshal.AllocCoTaskMem(outputLength);
                Marshal.Copy(generatedCode, 0, outputFileContent, outputLength);
            }
        }
        #endregion

        #region Private Methods
        private byte[] GenerateCode(
            string defaultNamespace, 
            string inputFilePath, 
            string inputFileContent, 
            ProjectItem projectItem, 
            out int outputLength, 
            IVsGeneratorProgress generateProgress
            )
        {
            outputLength = 0;
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new StreamWriter(memoryStream))
                {
                    var store = new Store();

                    using (var tx = store.TransactionManager.BeginTransaction("GenerateCode"))
                    {
                        store.LoadDomainModels(new Type[]
                        {
                            typeof(CoreDesignSurfaceDomainModel),
                            typeof(ECSDomainModel),
                        });

                        // Load the ECS model from the .ecs file.
                        ECSModel model = ECSSerializationHelper.Instance.LoadModel(store, inputFilePath, null, null, null);

                        if (!string.IsNullOrEmpty(model.TargetPlatform))
                        {
                            if (ProjectHelper.ValidateTargetPlatform(projectItem, projectItem.ContainingProject.ProjectItems, model.TargetPlatform))
                            {
                                try
                                {
                                    ErrorHandler.RemoveError(projectItem, ECSClientLibraryError);
                                    ErrorHandler.RemoveError(projectItem, ECSTargetPlatformError);

                                    // remove the ECS project references that are not needed for the selected platform
                                    ProjectHelper.RemoveUnnecessaryProjectReferences(projectItem, model.ClientLibrary, model.TargetPlatform);
                                }
                                catch (Exception exc)
                                {
                                    try
                                    {
                                        if (!EventLog.SourceExists("ERPConnect Services"))
                                        {
                                            EventLog.CreateEventSource("ERPConnect Services", "Application");
                                        }
                                        EventLog.WriteEntry("ERPConnect Services", "Error in ERPConnect Services ECSGenerator:\n\n" + exc.ToString());
                                    }
                                    catch
                                    {
                                    }
                                }

                                if (ProjectHelper.IsProjectReferenceValidOrNotDefined(projectItem, model.ClientLibrary, model.TargetPlatform))
                                {
                                    ProjectHelper.UpdateProjectReferences(projectItem, model.ClientLibrary, model.TargetPlatform);

                                    var projectType = ProjectHelper.GetProjectType(projectItem);
                                    var clientLibraryReference = ProjectHelper.DetermineProjectClientLibraryReference(projectItem) ?? string.Empty;

                                    switch (projectItem.ContainingProject.CodeModel.Language)
                                    {
                                        // Microsoft Visual C# .NET
                                        case CodeModelLanguageConstants.vsCMLanguageCSharp:
                                            this.GenerateCSharpCode(
                                                writer,
                                                model, 
                                                string.IsNullOrEmpty(defaultNamespace) ? "ECS" : defaultNamespace,
                                                projectType,
                                                clientLibraryReference);
                                            break;

                                        // Microsoft Visual Basic .NET
                                        case CodeModelLanguageConstants.vsCMLanguageVB:
                                            this.GenerateVisualBasicCode(
                                                writer,
                                                model, 
                                                ProjectHelper.GetDefaultNamespace(projectItem),
                                                projectType,
                                                clientLibraryReference);
                                            break;

                                        // This wasn't Csharp or VB, so give an error
                                        default:
                                            generateProgress.GeneratorError(false, 0, "Language is not supported by ECS Generator.", 1, 1);
                                            return null;
                                    }
                                }
                                else
                                {
                                    ErrorHandler.WriteError(projectItem, ECSClientLibraryError);
                                }
                            }
                            else
                            {
                                ErrorHandler.WriteError(projectItem, ECSTargetPlatformError);
                            }
                        }
                    }

                    writer.Flush();
                    outputLength = (int)memoryStream.Length;
                    return memoryStream.GetBuffer();
                }
            }
        }

        private void GenerateAutoGeneratedNote(StreamWriter writer, string commentSign)
        {
            writer.WriteLine("{0}------------------------------------------------------------------------------", commentSign);
            writer.WriteLine("{0} <auto-generated>", commentSign);
            writer.WriteLine("{0}     This code was generated by a tool.", commentSign);
            writer.WriteLine("{0}", commentSign);
            writer.WriteLine("{0}     Changes to this file may cause incorrect behavior and will be lost if", commentSign);
            writer.WriteLine("{0}     the code is regenerated.", commentSign);
            writer.WriteLine("{0} </auto-generated>", commentSign);
            writer.WriteLine("{0}------------------------------------------------------------------------------", commentSign);
            writer.WriteLine();
        }

        private void GenerateCSharpCode(StreamWriter writer, ECSModel model, string defaultNamespace, ProjectType projectType, string clientLibraryReference)
        {
            writer.WriteLine("#pragma warning disable 1591");

            this.GenerateAutoGeneratedNote(writer, "//");

            writer.WriteLine("using System;");
            writer.WriteLine("using System.ComponentModel;");
            writer.WriteLine("using System.Collections;");
            writer.WriteLine("using System.Collections.Generic;");

            if (projectType != ProjectType.Silverlight)
            {
                writer.WriteLine("using System.Data;");
            }

            writer.WriteLine("using ERPConnectServices;");
            writer.WriteLine();

            var nameSpace = (string.IsNullOrEmpty(model.Namespace) ? defaultNamespace : model.Namespace);
            var className = (string.IsNullOrEmpty(model.Class) ? "SAPContext" : model.Class);
            var modifier = (string.IsNullOrEmpty(model.Modifier) ? "public" : model.Modifier.ToLower());

            if (modifier != "public" && modifier != "internal")
                modifier = "public";

            writer.WriteLine("namespace {0}", nameSpace);
            writer.WriteLine("{");
            writer.WriteLine("\t{0} partial class {1} : ERPDataContext", modifier, className);
            writer.WriteLine("\t{");

            if (projectType == ProjectType.Client)
            {
                if (clientLibraryReference == "ERPConnectServices.Server.Common")
                {
                    writer.WriteLine("\t\tpublic {0}()", className);
                    writer.WriteLine("\t\t\t: base()");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                    writer.WriteLine();

                    writer.WriteLine("\t\tpublic {0}(string applicationName)", className);
                    writer.WriteLine("\t\t\t: base(applicationName)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                    writer.WriteLine();

                    writer.WriteLine("\t\tpublic {0}(string applicationName, string ssoTicket)", className);
                    writer.WriteLine("\t\t\t: base(applicationName, ssoTicket)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                }
                else
                {
                    if (model.TargetPlatform == "ERPConnect Services Core")
                    {
                        writer.WriteLine("\t\tpublic {0}(ERPConnectServiceClientSettings settings)", className);
                        writer.WriteLine("\t\t\t: base(settings)");
                        writer.WriteLine("\t\t{");
                        writer.WriteLine("\t\t}");
                        writer.WriteLine();
                    }

                    writer.WriteLine("\t\tpublic {0}(string siteUrl)", className);
                    writer.WriteLine("\t\t\t: base(siteUrl)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                    writer.WriteLine();

                    writer.WriteLine("\t\tpublic {0}(string siteUrl, string applicationName)", className);
                    writer.WriteLine("\t\t\t: base(siteUrl, applicationName)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                    writer.WriteLine();

                    writer.WriteLine("\t\tpublic {0}(string siteUrl, string applicationName, string ssoTicket)", className);
                    writer.WriteLine("\t\t\t: base(siteUrl, applicationName, ssoTicket)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                }
            }
            else
            {
                writer.WriteLine("\t\tpublic {0}()", className);
                writer.WriteLine("\t\t\t: base()");
                writer.WriteLine("\t\t{");
                writer.WriteLine("\t\t}");
                writer.WriteLine();

                writer.WriteLine("\t\tpublic {0}(string applicationName)", className);
                writer.WriteLine("\t\t\t: base(applicationName)");
                writer.WriteLine("\t\t{");
                writer.WriteLine("\t\t}");

                if (projectType == ProjectType.SharePoint)
                {
                    writer.WriteLine();
                    writer.WriteLine("\t\tpublic {0}(string applicationName, string ssoTicket)", className);
                    writer.WriteLine("\t\t\t: base(applicationName, ssoTicket)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                }
            }

            //// Generate code for functions
            writer.WriteLine();

            var generatedObjectMap = new Dictionary<string, string>();
            var metadataCache = new Dictionary<string, string>();
            var classesToAdd = new StringBuilder();

            foreach (Function function in model.Functions)
            {
                // Only generate functions if they have been enabled
                if (!function.NoCodeGeneration)
                {
                    var functionDefinition = FunctionDefinition.Create(function.InternalXML);

                    if (model.CreateMetadataCache && !metadataCache.ContainsKey(functionDefinition.Name) &&
                        !string.IsNullOrEmpty(functionDefinition.ERPFunctionXml))
                    {
                        metadataCache.Add(functionDefinition.Name, functionDefinition.ERPFunctionXml);
                    }

                    var definitions = DesignHelper.GetDefinitions(model.Store, function.Id);

                    writer.WriteLine();
                    writer.Write(
                        functionDefinition.ToCSharp(
                        projectType,
                        model.ReuseClasses, 
                        definitions,
                        generatedObjectMap, 
                        model.CreateObjectsOutsideOfContextClass, 
                        ref classesToAdd));
                }
            }

            // Generate code for tables
            foreach (Table table in model.Tables)
            {
                // Only generate tables if they have been enabled
                if (!table.NoCodeGeneration)
                {
                    var tableDefinition = TableDefinition.Create(table.InternalXML);

                    var definitions = DesignHelper.GetDefinitions(model.Store, table.Id);
                    if (classesToAdd.Length > 0)
                    {
                        classesToAdd.AppendLine();
                    }

                    writer.WriteLine();
                    writer.Write(
                        tableDefinition.ToCSharp(
                        projectType,
                        model.ReuseClasses,
                        definitions, 
                        generatedObjectMap, 
                        model.CreateObjectsOutsideOfContextClass, 
                        ref classesToAdd));
                }
            }

            foreach (var xtractQL in model.XtractQLs)
            {
                if (!xtractQL.NoCodeGeneration)
                {
                    var xtractQLDefinition = XtractQLDefinition.Create(xtractQL.InternalXML);

                    var definitions = DesignHelper.GetDefinitions(model.Store, xtractQL.Id);
                    if (classesToAdd.Length > 0)
                    {
                        classesToAdd.AppendLine();
                    }

                    writer.WriteLine();
                    writer.Write(
                        xtractQLDefinition.ToCSharp(
                        projectType,
                        model.ReuseClasses,
                        definitions,
                        generatedObjectMap,
                        model.CreateObjectsOutsideOfContextClass,
                        ref classesToAdd));
                }
            }

            if (projectType == ProjectType.Client || projectType == ProjectType.SharePoint)
            {
                if (model.CreateMetadataCache)
                {
                    writer.WriteLine();
                    writer.WriteLine("\t\tprotected override void InitializeMetadataCacheInternal()");
                    writer.WriteLine("\t\t{");

                    foreach (var cacheEntry in metadataCache)
                    {
                        var erpFunctionXml = DesignHelper.DecodeXml(cacheEntry.Value).Replace("\"", "\"\"");
                        writer.WriteLine("\t\t\tAddToMetadataCache(@\"{0}\", @\"{1}\");", cacheEntry.Key, erpFunctionXml);
                    }
                    writer.WriteLine("\t\t}");
                }
            }

            writer.WriteLine("\t}\r\n");
            writer.WriteLine();

            //// Generate code for beans
            if (classesToAdd.Length > 0)
            {
                var code = classesToAdd.ToString().Replace("\r\n\t", "\r\n").TrimEnd("\r\n".ToCharArray());

                code = code.Replace("\r\n\r\n\r\n", "\r\n\r\n");
                writer.WriteLine(code);
            }

            writer.WriteLine("}");

            writer.WriteLine("#pragma warning restore 1591");
        }

        private void GenerateVisualBasicCode(StreamWriter writer, ECSModel model, string defaultNamespace, ProjectType projectType, string clientLibraryReference)
        {
            this.GenerateAutoGeneratedNote(writer, "'");

            writer.WriteLine("Option Strict On");
            writer.WriteLine("Option Explicit On");
            writer.WriteLine();
            writer.WriteLine("Imports System");
            writer.WriteLine("Imports System.ComponentModel");
            writer.WriteLine("Imports System.Collections");
            writer.WriteLine("Imports System.Collections.Generic");

            if (projectType != ProjectType.Silverlight)
            {
                writer.WriteLine("Imports System.Data");
            }

            writer.WriteLine();
            writer.WriteLine("Imports ERPConnectServices");
            writer.WriteLine();

            var nameSpace = (string.IsNullOrEmpty(model.Namespace) ? defaultNamespace : model.Namespace);
            var className = (string.IsNullOrEmpty(model.Class) ? "SAPContext" : model.Class);

            if (nameSpace == defaultNamespace)
                nameSpace = string.Empty;

            var modifier = string.IsNullOrEmpty(model.Modifier) ? "Public" : model.Modifier;

            if (modifier != "Public")
            {
                if (modifier == "Internal")
                {
                    modifier = "Friend";
                }
                else
                {
                    modifier = "Public";
                }
            }

            if (!(string.IsNullOrEmpty(nameSpace)))
            {
                writer.WriteLine("Namespace {0}", nameSpace);
                writer.WriteLine();
            }

            writer.WriteLine("\tPartial {0} Class {1}", modifier, className);
            writer.WriteLine("\t\tInherits ERPDataContext");
            writer.WriteLine();

            if (projectType == ProjectType.Client)
            {
                if (clientLibraryReference == "ERPConnectServices.Server.Common")
                {
                    writer.WriteLine("\t\tPublic Sub New ()");
                    writer.WriteLine("\t\t\tMyBase.New()");
                    writer.WriteLine("\t\tEnd Sub");
                    writer.WriteLine();

                    writer.WriteLine("\t\tPublic Sub New (ByVal applicationName As String)");
                    writer.WriteLine("\t\t\tMyBase.New(applicationName)");
                    writer.WriteLine("\t\tEnd Sub");
                    writer.WriteLine();

                    writer.WriteLine("\t\tPublic Sub New (ByVal applicationName As String, ByVal ssoTicket As String)");
                    writer.WriteLine("\t\t\tMyBase.New(applicationName, ssoTicket)");
                    writer.WriteLine("\t\tEnd Sub");
                }
                else
                {
                    if (model.TargetPlatform == "ERPConnect Services Core")
                    {
                        writer.WriteLine("\t\tPublic Sub New (ByVal settings As ERPConnectServiceClientSettings)");
                        writer.WriteLine("\t\t\tMyBase.New(settings)");
                        writer.WriteLine("\t\tEnd Sub");
                        writer.WriteLine();
                    }

                    writer.WriteLine("\t\tPublic Sub New (ByVal siteUrl As String)");
                    writer.WriteLine("\t\t\tMyBase.New(siteUrl)");
                    writer.WriteLine("\t\tEnd Sub");
                    writer.WriteLine();

                    writer.WriteLine("\t\tPublic Sub New (ByVal siteUrl As String, ByVal applicationName As String)");
                    writer.WriteLine("\t\t\tMyBase.New(siteUrl, applicationName)");
                    writer.WriteLine("\t\tEnd Sub");
                }
            }
            else
            {
                writer.WriteLine("\t\tPublic Sub New ()");
                writer.WriteLine("\t\t\tMyBase.New()");
                writer.WriteLine("\t\tEnd Sub");
                writer.WriteLine();

                writer.WriteLine("\t\tPublic Sub New (ByVal applicationName As String)");
                writer.WriteLine("\t\t\tMyBase.New(applicationName)");
                writer.WriteLine("\t\tEnd Sub");

                if (projectType == ProjectType.SharePoint)
                {
                    writer.WriteLine();
                    writer.WriteLine("\t\tPublic Sub New (ByVal applicationName As String, ByVal ssoTicket As String)");
                    writer.WriteLine("\t\t\tMyBase.New(applicationName, ssoTicket)");
                    writer.WriteLine("\t\tEnd Sub");
                }
            }

            //// Generate code for functions
            var generatedObjectMap = new Dictionary<string, string>();
            var metadataCache = new Dictionary<string, string>();
            var classesToAdd = new StringBuilder();

            foreach (Function function in model.Functions)
            {
                // Only generate functions if they have been enabled
                if (!function.NoCodeGeneration)
                {
                    var functionDefinition =
                        FunctionDefinition.Create(function.InternalXML);

                    if (model.CreateMetadataCache && !metadataCache.ContainsKey(functionDefinition.Name) &&
                        !string.IsNullOrEmpty(functionDefinition.ERPFunctionXml))
                    {
                        metadataCache.Add(functionDefinition.Name, functionDefinition.ERPFunctionXml);
                    }

                    var definitions = DesignHelper.GetDefinitions(model.Store, function.Id);

                    writer.WriteLine();
                    writer.Write(functionDefinition
                        .ToVisualBasic(
                        projectType,
                        model.ReuseClasses,
                        definitions, 
                        generatedObjectMap, 
                        model.CreateObjectsOutsideOfContextClass, 
                        ref classesToAdd));
                }
            }

            // Generate code for tables
            foreach (Table table in model.Tables)
            {
                // Only generate tables if they have been enabled
                if (!table.NoCodeGeneration)
                {
                    var tableDefinition =
                        TableDefinition.Create(table.InternalXML);

                    var definitions = DesignHelper.GetDefinitions(model.Store, table.Id);
                    if (classesToAdd.Length > 0)
                    {
                        classesToAdd.AppendLine();
                    }

                    writer.WriteLine();
                    writer.Write(tableDefinition
                        .ToVisualBasic(
                        projectType,
                        model.ReuseClasses, 
                        definitions,
                        generatedObjectMap, 
                        model.CreateObjectsOutsideOfContextClass, 
                        ref classesToAdd));
                }
            }

            foreach (var xtractQL in model.XtractQLs)
            {
                if (!xtractQL.NoCodeGeneration)
                {
                    var xtractQLDefinition =
                        XtractQLDefinition.Create(xtractQL.InternalXML);

                    var definitions = DesignHelper.GetDefinitions(model.Store, xtractQL.Id);
                    if (classesToAdd.Length > 0)
                    {
                        classesToAdd.AppendLine();
                    }

                    writer.WriteLine();
                    writer.Write(xtractQLDefinition
                        .ToVisualBasic(
                        projectType,
                        model.ReuseClasses,
                        definitions,
                        generatedObjectMap,
                        model.CreateObjectsOutsideOfContextClass,
                        ref classesToAdd));
                }
            }

            if ((projectType == ProjectType.Client || projectType == ProjectType.SharePoint) && model.CreateMetadataCache)
            {
                writer.WriteLine();
                writer.WriteLine("\t\tProtected Overrides Sub InitializeMetadataCacheInternal()");
                writer.WriteLine();

                foreach (var cacheEntry in metadataCache)
                {
                    var erpFunctionXml = DesignHelper.DecodeXml(cacheEntry.Value).Replace("\"", "\"\"");
                    writer.WriteLine("\t\t\tAddToMetadataCache(\"{0}\", \"{1}\")", cacheEntry.Key, erpFunctionXml);
                }

                writer.WriteLine();
                writer.WriteLine("\t\tEnd Sub");
            }

            writer.WriteLine();
            writer.WriteLine("\tEnd Class");
            writer.WriteLine();

            //// Generate code for beans
            if (classesToAdd.Length > 0)
            {
                var code = classesToAdd.ToString().Replace("\r\n\t", "\r\n");

                if (string.IsNullOrEmpty(nameSpace))
                {
                    code = classesToAdd.ToString().Replace("\r\n\t", "\r\n");
                }

                writer.WriteLine(code);
            }

            if (!(string.IsNullOrEmpty(nameSpace)))
            {
                writer.WriteLine("End Namespace");
            }
        }

        private CodeDomProvider GetCodeProvider()
        {
            if (_codeDomProvider == null)
            {
                switch ((this.ServiceProvider.GetService(typeof(ProjectItem)) as ProjectItem).ContainingProject.CodeModel.Language)
                {
                    case CodeModelLanguageConstants.vsCMLanguageCSharp:
                        _codeDomProvider = CodeDomProvider.CreateProvider("C#");
                        break;
                    case CodeModelLanguageConstants.vsCMLanguageVB:
                        _codeDomProvider = CodeDomProvider.CreateProvider("VB");
                        break;
                    default:
                        _codeDomProvider = CodeDomProvider.CreateProvider("C#");
                        break;
                }
            }

            return _codeDomProvider;
        }
        #endregion
    }
}
