using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using EnvDTE;
using ERPConnectServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Validation;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System.CodeDom.Compiler;
using Microsoft.VisualStudio.Modeling.Shell;

namespace ERPConnectServices.Designer
{
    [GuidAttribute("5D6ABD39-16C8-44FB-B345-3B74505F40A7")]
    public class ECSGenerator : IVsSingleFileGenerator, Microsoft.VisualStudio.OLE.Interop.IObjectWithSite
    {
        private const string ECSClientLibraryError = "ECS designer client library is not valid for the current Visual Studio project type or ECS platform. [ECSGenerator]";
        private const string ECSTargetPlatformError = "ECS designer cannot generate code for different ECS platforms within the same Visual Studio project. All ECS files must target the same platform. [ECSGenerator]";

        private object _site;
        private ServiceProvider _serviceProvider;
        private CodeDomProvider _codeDomProvider;

        #region Helper members
        private ServiceProvider ServiceProvider
        {
            get
            {
                if (_serviceProvider == null)
                {
                    IServiceProvider site = _site as IServiceProvider;
                    _serviceProvider = new ServiceProvider(site);
                }
                return _serviceProvider;
            }
        }
        #endregion

        #region IVsSingleFileGenerator Members
        public string GetDefaultExtension()
        {
            CodeDomProvider codeProvider = GetCodeProvider();
            return ".Designer." + (string.IsNullOrEmpty(codeProvider.FileExtension) ? "cs" : codeProvider.FileExtension.TrimStart(".".ToCharArray()));
        }

        #endregion
        #region IObjectWithSite Members
        public void SetSite(object site)
        {
            _site = site;
            _serviceProvider = null;
        }
        public void GetSite(ref Guid riid, out IntPtr ppvSite)
        {
            if (_site == null)
            {
                throw new COMException("ObjectNotSited", VSConstants.E_FAIL);
            }
            IntPtr iUnknownForObject = Marshal.GetIUnknownForObject(_site);
            IntPtr pUnk = IntPtr.Zero;
            Marshal.QueryInterface(iUnknownForObject, ref riid, out pUnk);
            if (pUnk == IntPtr.Zero)
            {
                throw new COMException("SiteInterfaceNotSupported", unchecked((int)0x8002000E));
            }
            ppvSite = pUnk;
        }
        #endregion

        public void Generate(string inputFilePath, string inputFileContent, string defaultNamespace,
                        out IntPtr outputFileContent, out int outputLength, IVsGeneratorProgress generateProgress)
        {
            ProjectItem projectItem = ServiceProvider.GetService(typeof(ProjectItem)) as ProjectItem;
            byte[] code = GenerateCode(defaultNamespace, inputFilePath, inputFileContent, projectItem, out outputLength, generateProgress);
            if (code == null)
            {
                outputFileContent = IntPtr.Zero;
                outputLength = 0;
            }
            else
            {
                outputFileContent = Marshal.AllocCoTaskMem(outputLength);
                Marshal.Copy(code, 0, outputFileContent, outputLength);
            }
        }

        private byte[] GenerateCode(string defaultNamespace, string inputFilePath, string inputFileContent, ProjectItem projectItem,
                               out int outputLength, IVsGeneratorProgress generateProgress)
        {
            outputLength = 0;
            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {

                    var store = new Store();
                    using (Transaction t = store.TransactionManager.BeginTransaction("GenerateCode"))
                    {
                        store.LoadDomainModels(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
                        ECSModel model = ECSSerializationHelper.Instance.LoadModel(store, inputFilePath, null, null, null);

                        // Generate code
                        if (string.IsNullOrEmpty(model.TargetPlatform) == false)
                        {
                            if (ProjectHelper.ValidateTargetPlatform(projectItem, projectItem.ContainingProject.ProjectItems, model.TargetPlatform))
                            {
                                // Remove errors
                                try
                                {
                                    ErrorHandler.RemoveError(projectItem, ECSClientLibraryError);
                                    ErrorHandler.RemoveError(projectItem, ECSTargetPlatformError);

                                    // Unset project references which are unnecessary
                                    ProjectHelper.RemoveUnnecessaryProjectReferences(projectItem, model.ClientLibrary, model.TargetPlatform);
                                }
                                catch (Exception exception)
                                {
                                    try
                                    {
                                        if (!EventLog.SourceExists("ERPConnect Services"))
                                        {
                                            EventLog.CreateEventSource("ERPConnect Services", "Application");
                                        }
                                        EventLog.WriteEntry("ERPConnect Services", "Error in ERPConnect Services ECSGenerator:\n\n" + exception.ToString());
                                    }
                                    catch { }
                                }

                                // Check if project references are valid
                                if (ProjectHelper.IsProjectReferenceValidOrNotDefined(projectItem, model.ClientLibrary, model.TargetPlatform))
                                {
                                    // Set project references
                                    ProjectHelper.UpdateProjectReferences(projectItem, model.ClientLibrary, model.TargetPlatform);

                                    ProjectType projectType = ProjectHelper.GetProjectType(projectItem);
                                    string clientLibraryReference = ProjectHelper.DetermineProjectClientLibraryReference(projectItem) ?? string.Empty;

                                    switch (projectItem.ContainingProject.CodeModel.Language)
                                    {
                                        case CodeModelLanguageConstants.vsCMLanguageCSharp:
                                            GenerateCSharpCode(writer, model, string.IsNullOrEmpty(defaultNamespace) ? "ECS" : defaultNamespace, projectType, clientLibraryReference);
                                            break;

                                        case CodeModelLanguageConstants.vsCMLanguageVB:
                                            GenerateVisualBasicCode(writer, model, ProjectHelper.GetDefaultNamespace(projectItem), projectType, clientLibraryReference);
                                            break;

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

                    outputLength = (int)stream.Length;
                    byte[] code = stream.GetBuffer();
                    return code;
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
            GenerateAutoGeneratedNote(writer, "//");

            // Using's
            writer.WriteLine("using System;");
            writer.WriteLine("using System.ComponentModel;");
            writer.WriteLine("using System.Collections;");
            writer.WriteLine("using System.Collections.Generic;");
            if (projectType != ProjectType.Server)
            {
                writer.WriteLine("using System.Data;");
            }
            writer.WriteLine("using ERPConnectServices;");
            writer.WriteLine();

            // Namespace and class
            string @namespace = string.IsNullOrEmpty(model.Namespace) ? defaultNamespace : model.Namespace;
            string @class = string.IsNullOrEmpty(model.Class) ? "SAPContext" : model.Class;
            string @modifier = string.IsNullOrEmpty(model.Modifier) ? "public" : model.Modifier.ToLower();
            switch (@modifier)
            {
                case "public":
                case "internal":
                    break;
                default:
                    @modifier = "public";
                    break;
            }
            writer.WriteLine("namespace {0}", @namespace);
            writer.WriteLine("{");
            writer.WriteLine("\t{0} partial class {1} : ERPDataContext", @modifier, @class);
            writer.WriteLine("\t{");

            // Constructors
            if (projectType == ProjectType.Client)
            {
                if (clientLibraryReference == "ERPConnectServices.Server.Common")
                {
                    writer.WriteLine("\t\tpublic {0}()", @class);
                    writer.WriteLine("\t\t\t: base()");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                    writer.WriteLine();

                    writer.WriteLine("\t\tpublic {0}(string applicationName)", @class);
                    writer.WriteLine("\t\t\t: base(applicationName)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                    writer.WriteLine();

                    writer.WriteLine("\t\tpublic {0}(string applicationName, string ssoTicket)", @class);
                    writer.WriteLine("\t\t\t: base(applicationName, ssoTicket)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                }
                else
                {
                    if (model.TargetPlatform == "ERPConnect Services Core")
                    {
                        writer.WriteLine("\t\tpublic {0}(ERPConnectServiceClientSettings settings)", @class);
                        writer.WriteLine("\t\t\t: base(settings)");
                        writer.WriteLine("\t\t{");
                        writer.WriteLine("\t\t}");
                        writer.WriteLine();
                    }
                    writer.WriteLine("\t\tpublic {0}(string siteUrl)", @class);
                    writer.WriteLine("\t\t\t: base(siteUrl)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                    writer.WriteLine();

                    writer.WriteLine("\t\tpublic {0}(string siteUrl, string applicationName)", @class);
                    writer.WriteLine("\t\t\t: base(siteUrl, applicationName)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                    writer.WriteLine();

                    writer.WriteLine("\t\tpublic {0}(string siteUrl, string applicationName, string ssoTicket)", @class);
                    writer.WriteLine("\t\t\t: base(siteUrl, applicationName, ssoTicket)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                }
            }
            else
            {
                writer.WriteLine("\t\tpublic {0}()", @class);
                writer.WriteLine("\t\t\t: base()");
                writer.WriteLine("\t\t{");
                writer.WriteLine("\t\t}");
                writer.WriteLine();

                writer.WriteLine("\t\tpublic {0}(string applicationName)", @class);
                writer.WriteLine("\t\t\t: base(applicationName)");
                writer.WriteLine("\t\t{");
                writer.WriteLine("\t\t}");

                if (projectType == ProjectType.ClientRuntime)
                {
                    writer.WriteLine();
                    writer.WriteLine("\t\tpublic {0}(string applicationName, string ssoTicket)", @class);
                    writer.WriteLine("\t\t\t: base(applicationName, ssoTicket)");
                    writer.WriteLine("\t\t{");
                    writer.WriteLine("\t\t}");
                }
            }
            writer.WriteLine();

            Dictionary<string, string> codeList = new Dictionary<string, string>();
            Dictionary<string, string> metadataCache = new Dictionary<string, string>();
            StringBuilder outsideOfClassCodeBlock = new StringBuilder();
            foreach (Function entity in model.Functions)
            {
                if (entity.NoCodeGeneration)
                    continue;

                FunctionDefinition definition = FunctionDefinition.Create(entity.InternalXML);
                if (model.CreateMetadataCache && !metadataCache.ContainsKey(definition.Name) && !string.IsNullOrEmpty(definition.ERPFunctionXml))
                {
                    metadataCache.Add(definition.Name, definition.ERPFunctionXml);
                }
                Definitions definitions = DesignHelper.GetDefinitions(model.Store, entity.Id);

                writer.WriteLine();
                writer.Write(definition.ToCSharp(projectType, model.ReuseClasses, definitions, codeList, model.CreateObjectsOutsideOfContextClass, ref outsideOfClassCodeBlock));
            }

            foreach (Table entity in model.Tables)
            {
                if (entity.NoCodeGeneration)
                    continue;

                TableDefinition definition = TableDefinition.Create(entity.InternalXML);
                Definitions definitions = DesignHelper.GetDefinitions(model.Store, entity.Id);

                if (outsideOfClassCodeBlock.Length > 0)
                {
                    outsideOfClassCodeBlock.AppendLine();
                }

                writer.WriteLine();
                writer.Write(definition.ToCSharp(projectType, model.ReuseClasses, definitions, codeList, model.CreateObjectsOutsideOfContextClass, ref outsideOfClassCodeBlock));
            }

            foreach (XtractQL entity in model.XtractQLs)
            {
                if (entity.NoCodeGeneration)
                    continue;

                XtractQLDefinition definition = XtractQLDefinition.Create(entity.InternalXML);
                Definitions definitions = DesignHelper.GetDefinitions(model.Store, entity.Id);

                if (outsideOfClassCodeBlock.Length > 0)
                {
                    outsideOfClassCodeBlock.AppendLine();
                }

                writer.WriteLine();
                writer.Write(definition.ToCSharp(projectType, model.ReuseClasses, definitions, codeList, model.CreateObjectsOutsideOfContextClass, ref outsideOfClassCodeBlock));
            }

            if ((projectType == ProjectType.Client || projectType == ProjectType.ClientRuntime) && model.CreateMetadataCache)
            {
                writer.WriteLine();
                writer.WriteLine("\t\tprotected override void InitializeMetadataCacheInternal()");
                writer.WriteLine("\t\t{");
                foreach (KeyValuePair<string, string> cacheEntry in metadataCache)
                {
                    string erpFunctionXml = DesignHelper.DecodeXml(cacheEntry.Value).Replace("\"", "\"\"");
                    writer.WriteLine("\t\t\tAddToMetadataCache(@\"{0}\", @\"{1}\");", cacheEntry.Key, erpFunctionXml);
                }
                writer.WriteLine("\t\t}");
            }
            writer.WriteLine("\t}\r\n");

            writer.WriteLine();

            if (outsideOfClassCodeBlock.Length > 0)
            {
                string outsideOfClassCode = outsideOfClassCodeBlock.ToString().Replace("\r\n\t", "\r\n").TrimEnd("\r\n".ToCharArray());
                outsideOfClassCode = outsideOfClassCode.Replace("\r\n\r\n\r\n", "\r\n\r\n");
                writer.WriteLine(outsideOfClassCode);
            }

            writer.WriteLine("}");
            writer.WriteLine("#pragma warning restore 1591");
        }

        private void GenerateVisualBasicCode(StreamWriter writer, ECSModel model, string defaultNamespace, ProjectType projectType, string clientLibraryReference)
        {
            GenerateAutoGeneratedNote(writer, "'");

            // Using's
            writer.WriteLine("Option Strict On");
            writer.WriteLine("Option Explicit On");
            writer.WriteLine();
            writer.WriteLine("Imports System");
            writer.WriteLine("Imports System.ComponentModel");
            writer.WriteLine("Imports System.Collections");
            writer.WriteLine("Imports System.Collections.Generic");
            if (projectType != ProjectType.Server)
            {
                writer.WriteLine("Imports System.Data");
            }
            writer.WriteLine();
            writer.WriteLine("Imports ERPConnectServices");
            writer.WriteLine();

            // Namespace and class
            string @namespace = string.IsNullOrEmpty(model.Namespace) ? defaultNamespace : model.Namespace;
            string @class = string.IsNullOrEmpty(model.Class) ? "SAPContext" : model.Class;
            if (@namespace == defaultNamespace)
                @namespace = string.Empty;
            string @modifier = string.IsNullOrEmpty(model.Modifier) ? "Public" : model.Modifier;
            switch (@modifier)
            {
                case "Public":
                    break;
                case "Internal":
                    @modifier = "Friend";
                    break;
                default:
                    @modifier = "Public";
                    break;
            }
            if (!string.IsNullOrEmpty(@namespace))
            {
                writer.WriteLine("Namespace {0}", @namespace);
                writer.WriteLine();
            }
            writer.WriteLine("\tPartial {0} Class {1}", @modifier, @class);
            writer.WriteLine("\t\tInherits ERPDataContext");
            writer.WriteLine();

            // Constructors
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

                if (projectType == ProjectType.ClientRuntime)
                {
                    writer.WriteLine();
                    writer.WriteLine("\t\tPublic Sub New (ByVal applicationName As String, ByVal ssoTicket As String)");
                    writer.WriteLine("\t\t\tMyBase.New(applicationName, ssoTicket)");
                    writer.WriteLine("\t\tEnd Sub");
                }
            }

            Dictionary<string, string> codeList = new Dictionary<string, string>();
            Dictionary<string, string> metadataCache = new Dictionary<string, string>();
            StringBuilder outsideOfClassCodeBlock = new StringBuilder();
            foreach (Function entity in model.Functions)
            {
                if (entity.NoCodeGeneration)
                    continue;

                FunctionDefinition definition = FunctionDefinition.Create(entity.InternalXML);
                if (model.CreateMetadataCache && !metadataCache.ContainsKey(definition.Name) && !string.IsNullOrEmpty(definition.ERPFunctionXml))
                {
                    metadataCache.Add(definition.Name, definition.ERPFunctionXml);
                }
                Definitions definitions = DesignHelper.GetDefinitions(model.Store, entity.Id);

                writer.WriteLine();
                writer.Write(definition.ToVisualBasic(projectType, model.ReuseClasses, definitions, codeList, model.CreateObjectsOutsideOfContextClass, ref outsideOfClassCodeBlock));
            }

            foreach (Table entity in model.Tables)
            {
                if (entity.NoCodeGeneration)
                    continue;

                TableDefinition definition = TableDefinition.Create(entity.InternalXML);
                Definitions definitions = DesignHelper.GetDefinitions(model.Store, entity.Id);

                if (outsideOfClassCodeBlock.Length > 0)
                {
                    outsideOfClassCodeBlock.AppendLine();
                }

                writer.WriteLine();
                writer.Write(definition.ToVisualBasic(projectType, model.ReuseClasses, definitions, codeList, model.CreateObjectsOutsideOfContextClass, ref outsideOfClassCodeBlock));
            }

            foreach (XtractQL entity in model.XtractQLs)
            {
                if (entity.NoCodeGeneration)
                    continue;

                XtractQLDefinition definition = XtractQLDefinition.Create(entity.InternalXML);
                Definitions definitions = DesignHelper.GetDefinitions(model.Store, entity.Id);

                if (outsideOfClassCodeBlock.Length > 0)
                {
                    outsideOfClassCodeBlock.AppendLine();
                }

                writer.WriteLine();
                writer.Write(definition.ToVisualBasic(projectType, model.ReuseClasses, definitions, codeList, model.CreateObjectsOutsideOfContextClass, ref outsideOfClassCodeBlock));
            }

            if (projectType == ProjectType.Client && model.CreateMetadataCache)
            {
                writer.WriteLine();
                writer.WriteLine("\t\tProtected Overrides Sub InitializeMetadataCacheInternal()");
                writer.WriteLine();
                foreach (KeyValuePair<string, string> cacheEntry in metadataCache)
                {
                    string erpFunctionXml = DesignHelper.DecodeXml(cacheEntry.Value).Replace("\"", "\"\"");
                    writer.WriteLine("\t\t\tAddToMetadataCache(\"{0}\", \"{1}\")", cacheEntry.Key, erpFunctionXml);
                }

                writer.WriteLine();
                writer.WriteLine("\t\tEnd Sub");
            }
            writer.WriteLine();

            writer.WriteLine("\tEnd Class");
            writer.WriteLine();

            if (outsideOfClassCodeBlock.Length > 0)
            {
                string outsideOfClassCode = outsideOfClassCodeBlock.ToString().Replace("\r\n\t", "\r\n");
                if (string.IsNullOrEmpty(@namespace))
                {
                    outsideOfClassCode = outsideOfClassCodeBlock.ToString().Replace("\r\n\t", "\r\n");
                }

                writer.WriteLine(outsideOfClassCode);
            }

            if (!string.IsNullOrEmpty(@namespace))
            {
                writer.WriteLine("End Namespace");
            }
        }

        private CodeDomProvider GetCodeProvider()
        {
            if (_codeDomProvider == null)
            {
                ProjectItem projectItem = ServiceProvider.GetService(typeof(ProjectItem)) as ProjectItem;
                switch (projectItem.ContainingProject.CodeModel.Language)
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
    }
}
