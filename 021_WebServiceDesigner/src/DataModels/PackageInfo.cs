/*
 * Holds one web-service package's settings (name, title, version, target platform and deployment
 * identifiers) together with its WebServiceInfo, and tracks unsaved changes across both. Validate
 * and the code generators put the package into the ambient ObjectContext scope so that nested
 * objects can find it during the call. Code generation emits an AssemblyInfo file, plus a
 * SharePoint feature event receiver when the target is SharePoint, and then hands off to the web
 * service. ToXml/CreateFromXml round-trip the package as a Package element, and
 * UpdateWebService/UpdateWebServiceData convert WebService to and from a Base64 string.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	internal class PackageInfo : InfoObject
	{
		//--------------------------------------------------------------------

		private string _name;
		private string _title;
		private string _version;
		private string _serviceApplication;
		private string _description;
		private string _targetPlatform;
		private bool _unicodeSystem;
		private WebServiceInfo _webService;

		//--------------------------------------------------------------------

		public string Name
		{
			get { return _name; }
			set { SetProperty(value, ref _name, "Name"); }
		}

		public string Title
		{
			get { return _title; }
			set { SetProperty(value, ref _title, "Title"); }
		}

		public string Version
		{
			get { return _version; }
			set { SetProperty(value, ref _version, "Version"); }
		}

		public string ServiceApplication
		{
			get { return _serviceApplication; }
			set { SetProperty(value, ref _serviceApplication, "ServiceApplication"); }
		}

		public string Description
		{
			get { return _description; }
			set { SetProperty(value, ref _description, "Description"); }
		}

		public string TargetPlatform
		{
			get { return _targetPlatform; }
			set { SetProperty(value, ref _targetPlatform, "TargetPlatform"); }
		}

		public bool IsECSCoreTarget
		{
			// Both target flags compare TargetPlatform by exact ordinal equality, so any other
			// value, including null or a different casing, makes both false and skips every
			// target-specific step.
			get { return TargetPlatform == "ERPConnect Services Core"; }
		}

		public bool IsSharePointTarget
		{
			get { return TargetPlatform == "ERPConnect Services SharePoint"; }
		}

		public bool UnicodeSystem
		{
			get { return _unicodeSystem; }
			set { SetProperty(value, ref _unicodeSystem, "UnicodeSystem"); }
		}

		public WebServiceInfo WebService
		{
			get { return _webService; }
			set { SetProperty(value, ref _webService, "WebService", true); }
		}

		/// <summary>
		/// These four are auto-properties that do not go through SetProperty, so assigning them
		/// never raises HasChanges. WebServiceData holds Base64-encoded UTF-8 XML of WebService.
		/// </summary>
		public string WebServiceData { get; set; }

		public string FeatureID { get; set; }
		
		public string SolutionID { get; set; }
		
		public string SolutionFileName { get; set; }

		//--------------------------------------------------------------------

		public bool SolutionDeployed
		{
			// A package counts as deployed once a non-blank FeatureID has been stored;
			// SolutionDeployed and ECSCorePackageDeployed only read values that something else
			// assigned.
			get { return (!FeatureID.IsNullOrWhiteSpace()); }
		}

		public bool ECSCorePackageDeployed
		{
			get { return (!SolutionFileName.IsNullOrWhiteSpace()); }
		}

		public override bool HasChanges
		{
			// Changes to the nested web service count as package changes, and a null WebService is
			// treated as unchanged.
			get { return (base.HasChanges || ((WebService != null) && WebService.HasChanges)); }
		}

		//--------------------------------------------------------------------

		public PackageInfo()
			: base(true)
		{
			// Each setter here goes through SetProperty and marks the object changed, which is why
			// SetUnchanged runs at the end. A freshly built package therefore reports no changes.
			Name = "NewWebService";
			Title = "New SAP-based Web Service";
			Version = "1.0.0.0";
			WebService = new WebServiceInfo();
			UnicodeSystem = true;
			TargetPlatform = "ERPConnect Services SharePoint";

			SetUnchanged();
		}

		//--------------------------------------------------------------------
		// IChangeTracking
		//--------------------------------------------------------------------

		public override void SetUnchanged()
		{
			// Clears the web service's change state as well as the package's own, so HasChanges is
			// false straight afterwards.
			WebService.SetUnchanged();

			HasChangesInternal = false;
		}

		//--------------------------------------------------------------------
		// ICloneable
		//--------------------------------------------------------------------

		public override object Clone()
		{
			// Initializer assignments run in order, so HasChangesInternal, which is assigned last,
			// overwrites whatever the earlier setters flagged. The clone ends up with the source's
			// change state and a deep-copied WebService.
			return new PackageInfo
			{
				Name = Name,
				Title = Title,
				Version = Version,
				ServiceApplication = ServiceApplication,
				Description = Description,
				FeatureID = FeatureID,
				SolutionID = SolutionID,
				SolutionFileName = SolutionFileName,
				TargetPlatform = TargetPlatform,
				UnicodeSystem = UnicodeSystem,
				WebService = WebService.Clone() as WebServiceInfo,
				HasChangesInternal = HasChangesInternal
			};
		}

		//--------------------------------------------------------------------

		public bool Validate(out ValidationInfoCollection messages)
		{
			// The package is placed in the ambient context for the whole validation, so nested
			// Validate calls can look it up. The scope ends when the using block is left.
			using (ObjectContext.BeginScope())
			{
				ObjectContext.Set(this);

				messages = new ValidationInfoCollection();
				System.Version parsedVersion;

				// The name checks form an else-if chain, so only the first problem found is
				// reported. A blank name, for example, never reaches the identifier or
				// reserved-name checks.
				if (string.IsNullOrWhiteSpace(Name))
				{
					messages.AddError("Package name is not defined.");
				}
				else if (Name == SourceCodeHelper.GetLastNamespacePart())
				{
					messages.AddError("Package name '{0}' is not a valid name (internally used).", Name);
				}
				else if (!Name.IsValidIdentifier())
				{
					messages.AddError("Package name '{0}' is not a valid identifier name.", Name);
				}
				else if (IsECSCoreTarget && Name.ToUpperInvariant() == "ECS")
				{
					messages.AddError("Package name is a reserved name.");
				}
				else if (Name.IsReservedName())
				{
					// A C#/VB keyword only produces a warning, not an error.
					messages.AddWarning("Package name is a reserved name in C# or/and Visual Basic.");
				}

				if (string.IsNullOrWhiteSpace(Version))
				{
					messages.AddError("Package version is not defined.");
				}
				else if (!System.Version.TryParse(Version, out parsedVersion))
				{
					messages.AddError("Package version is not valid.");
				}

				WebService.Validate(messages);

				// The result is true only when messages is empty after the web service's own
				// checks have also added their entries.
				return (messages.Count <= 0);
			}
		}

		//--------------------------------------------------------------------

		public SourceCodeCollection GenerateSourceCodes(bool generateCodeForVisualStudioExport = false)
		{
			// The context entries set here (the package, a fresh UniqueNameCollection and the
			// export flag) are visible to every generator called inside the scope.
			using (ObjectContext.BeginScope())
			{
				ObjectContext.Set(this);
				ObjectContext.Set(new UniqueNameCollection());
				ObjectContext.Set("GenerateCodeForVisualStudioExport", generateCodeForVisualStudioExport);

				var sourceCodes = new SourceCodeCollection();
				GenerateSourceCodes(sourceCodes);

				return sourceCodes;
			}
		}

		/// <summary>
		/// This overload opens no ObjectContext scope of its own. The overload above sets one up
		/// before calling it.
		/// </summary>
		public void GenerateSourceCodes(SourceCodeCollection sourceCodes)
		{
			GenerateSourceCodeForAssemblyInfo(sourceCodes);

			if (IsSharePointTarget)
			{
				GenerateSourceCodeForFeatureEventReceiver(sourceCodes);
			}

			WebService.GenerateSourceCodes(sourceCodes);
		}

		//--------------------------------------------------------------------

		public void GenerateSourceCodeForAssemblyInfo(SourceCodeCollection sourceCodes)
		{
			var code = new SourceCode();
			code.AppendLineWithIndent("using System.Reflection;");
			code.AppendLine();

			code.AppendLineWithIndent("[assembly: AssemblyVersion(\"{0}\")]", Version);
			code.AppendLineWithIndent("[assembly: AssemblyFileVersion(\"{0}\")]", Version);

			sourceCodes.Add(@"Properties\AssemblyInfo", code.Text);
		}

		public void GenerateSourceCodeForFeatureEventReceiver(SourceCodeCollection sourceCodes)
		{
			var code = new SourceCode();
			code.AppendLineWithIndent("using System;");
			code.AppendLineWithIndent("using System.Runtime.InteropServices;");
			code.AppendLineWithIndent("using Microsoft.SharePoint;");
			code.AppendLineWithIndent("using Microsoft.SharePoint.Administration;");
			code.AppendLine();

			// The nesting of the using blocks mirrors the brace nesting of the emitted namespace,
			// class, method and try/catch.
			using (code.AppendLineWithIndent("namespace {0}.Features.Feature", SourceCodeHelper.GetNamespace()).AppendBracketOpen(true))
			{
				// A new GUID is generated on every call, so the emitted receiver's Guid attribute
				// differs each time code is generated.
				code.AppendLineWithIndent("[Guid(\"{0}\")]", System.Guid.NewGuid().ToString().ToLower());
				using (code.AppendLineWithIndent("public class FeatureEventReceiver : SPFeatureReceiver").AppendBracketOpen(true))
				{
					using (code.AppendLineWithIndent("public override void FeatureInstalled(SPFeatureReceiverProperties properties)").AppendBracketOpen(true))
					{
						using (code.AppendLineWithIndent("try").AppendBracketOpen(true))
						{
							// The service file name is the lowercased package name. The default
							// "NewWebService" yields "newwebservice.svc".
							code.AppendLineWithIndent("ECSUtility.ConfigureWebServiceQuotas(\"{0}.svc\");", Name.ToLower());
						}
						using (code.AppendLineWithIndent("catch(Exception e)").AppendBracketOpen(true))
						{
							// {0} is filled with Name now, while the doubled braces come out as
							// {0} and {1} in the generated code. The emitted WriteTrace call
							// therefore formats e.Message and the exception type name at run time.
							code.AppendLineWithIndent("LoggingService.WriteTrace(TraceSeverity.Unexpected, \"Service: {0}; Error: {{0}} [{{1}}]\", e.Message, e.GetType().Name);", Name);
							code.AppendLineWithIndent("throw;");
						}
					}
				}
			}

			sourceCodes.Add(@"Features\Feature\Feature.EventReceiver", code.Text);
		}

		//--------------------------------------------------------------------

		public string ToXml()
		{
			using (var writer = new StringWriter())
			{
				using (var xml = new XmlTextWriter(writer) { Formatting = Formatting.Indented })
				{
					// The XmlTextWriter is disposed before writer.ToString() runs, so its buffered
					// output has been flushed into the StringWriter.
					ToXml(xml);
				}

				return writer.ToString();
			}
		}

		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Package");
			writer.WriteAttributeString("Name", Name);
			writer.WriteAttributeString("Title", Title);
			writer.WriteAttributeString("Version", Version);
			writer.WriteAttributeString("ServiceApplication", ServiceApplication);
			writer.WriteAttributeString("UnicodeSystem", UnicodeSystem.ToString());
			writer.WriteAttributeString("Description", Description);
			// A null TargetPlatform is written as the SharePoint default, matching the default
			// CreateFromXml applies when the attribute is missing.
			writer.WriteAttributeString("TargetPlatform", TargetPlatform ?? "ERPConnect Services SharePoint");
			writer.WriteAttributeString("FeatureID", FeatureID);
			writer.WriteAttributeString("SolutionID", SolutionID);
			writer.WriteAttributeString("SolutionFileName", SolutionFileName);

			// Properties are written before the WebService element. CreateFromXml reads them back
			// from "Properties/Property".
			Properties.ToXml(writer);

			WebService.ToXml(writer);

			writer.WriteEndElement();
		}

		public bool IsCustomDataTypeUsed(CustomDataTypeInfo customDataType)
		{
			// A null argument returns false without scanning. Otherwise the scan stops at the
			// first match by name.
			if (customDataType != null)
			{
				using (ObjectContext.BeginScope())
				{
					ObjectContext.Set(this);

					foreach (var resourceType in WebService.ResourceTypes)
					{
						if (resourceType.CustomDataTypeName == customDataType.Name)
						{
							return true;
						}
					}

					// Parameters and variables only count when their resolved data type is
					// user-defined and has the same name.
					foreach (var operation in WebService.Operations)
					{
						foreach (var parameter in operation.Parameters)
						{
							var dataType = DataTypeHelper.GetDataType(parameter.DataType);
							if (dataType.IsUserDefined && (dataType.Name == customDataType.Name))
							{
								return true;
							}
						}

						foreach (var variable in operation.Variables)
						{
							var dataType = DataTypeHelper.GetDataType(variable.DataType);
							if (dataType.IsUserDefined && (dataType.Name == customDataType.Name))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		//--------------------------------------------------------------------

		public static PackageInfo CreateFromXml(string xml)
		{
			var document = new XmlDocument();
			document.LoadXml(xml);
			return CreateFromXml(document.DocumentElement);
		}

		public static PackageInfo CreateFromXml(XmlNode node)
		{
			var info = new PackageInfo();
			info.Name = node.GetXmlAttributeValue("Name");
			info.Title = node.GetXmlAttributeValue("Title");
			info.Version = node.GetXmlAttributeValue("Version");
			info.ServiceApplication = node.GetXmlAttributeValue("ServiceApplication");
			// Missing attributes fall back to defaults: UnicodeSystem to true and TargetPlatform
			// to the SharePoint string.
			info.UnicodeSystem = node.GetXmlAttributeValueAsBoolean("UnicodeSystem", true);
			info.Description = node.GetXmlAttributeValue("Description");
			info.TargetPlatform = node.GetXmlAttributeValue("TargetPlatform", "ERPConnect Services SharePoint");
			info.FeatureID = node.GetXmlAttributeValue("FeatureID");
			info.SolutionID = node.GetXmlAttributeValue("SolutionID");
			info.SolutionFileName = node.GetXmlAttributeValue("SolutionFileName");

			foreach (XmlNode propertyNode in node.SelectNodes("Properties/Property"))
			{
				info.Properties.Add(PropertyInfo.CreateFromXml(propertyNode));
			}

			// If there are several WebService children, the last one wins. If there are none, the
			// empty WebServiceInfo from the constructor stays.
			foreach (XmlNode webServiceNode in node.SelectNodes("WebService"))
			{
				info.WebService = WebServiceInfo.CreateFromXml(webServiceNode);
			}

			// Needed because every setter above marked the new object as changed. A freshly loaded
			// package must report no changes.
			info.SetUnchanged();
			return info;
		}

		//--------------------------------------------------------------------
		
		public void UpdateWebService()
		{
			// A blank WebServiceData leaves WebService untouched. Input that is not valid Base64
			// or XML throws from Convert or LoadXml.
			if (!WebServiceData.IsNullOrWhiteSpace())
			{
				var xml = Encoding.UTF8.GetString(Convert.FromBase64String(WebServiceData));

				var document = new XmlDocument();
				document.LoadXml(xml);
				WebService = WebServiceInfo.CreateFromXml(document.DocumentElement);
			}
		}

		public void UpdateWebServiceData()
		{
			// This is the inverse of UpdateWebService: WebService XML is encoded as UTF-8 and then
			// as Base64. A null WebService stores an empty string.
			var data = string.Empty;

			if (WebService != null)
			{
				using (var writer = new StringWriter())
				using (var xml = new XmlTextWriter(writer))
				{
					WebService.ToXml(xml);
					var text = writer.ToString();

					data = Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
				}
			}

			WebServiceData = data;
		}
	}
}
