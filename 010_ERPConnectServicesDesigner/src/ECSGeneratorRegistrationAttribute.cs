/*
 * Writes and removes registry entries through the Visual Studio RegistrationAttribute mechanism.
 * These entries register a COM-creatable code generator and tie the .ecs extension to an editor
 * factory. The constructor rejects null arguments and stores four values for later use. Register
 * writes a CLSID entry for the generator type, an ECSGenerator subkey under two Generators keys,
 * and an .ecs subkey under two project FileExtensions keys. Unregister removes those same five
 * keys. Both methods catch every exception and log it instead of throwing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Microsoft.VisualStudio.Shell;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// This registers the ECS language's generators.
	/// </summary>
	public class ECSGeneratorRegistrationAttribute : RegistrationAttribute
	{
		/// <summary>
		/// The two Generators constants name where the ECSGenerator subkey goes, and the two
		/// Project constants name where the .ecs mapping goes; Register and Unregister build
		/// identical paths from them, so a change here applies to both.
		/// </summary>
		private const string CSharpGeneratorsGuid = "{FAE04EC1-301F-11D3-BF4B-00C04F79EFBC}";
		private const string CSharpProjectGuid = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
		private const string VisualBasicGeneratorsGuid = "{164B10B9-B200-11D0-8C61-00A0C91E29D5}";
		private const string VisualBasicProjectGuid = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";

		private Type _generatorType;
		private string _packageGuid;
		private string _generatorClsid;
		private string _editorFactoryGuid;

		/// <summary>
		/// Initializes a new instance of the <see cref="ECSGeneratorRegistrationAttribute"/> class.
		/// </summary>
		/// <param name="generatorType">Type of the generator.</param>
		/// <param name="packageGuid">The package GUID.</param>
		/// <param name="generatorClsid">The generator CLSID.</param>
		/// <param name="editorFactoryGuid">The editor factory GUID.</param>
		/// <exception cref="System.ArgumentNullException">Parameters must not be null.</exception>
		public ECSGeneratorRegistrationAttribute(System.Type generatorType, string packageGuid, string generatorClsid, string editorFactoryGuid)
		{
			// Only null is rejected; empty or malformed strings are stored as given and later
			// become key names and values unchanged.
			if (generatorType == null)
			{
				throw new System.ArgumentNullException("generatorType");
			}

			if (packageGuid == null)
			{
				throw new System.ArgumentNullException("packageGuid");
			}

			if (generatorClsid == null)
			{
				throw new System.ArgumentNullException("generatorClsid");
			}

			if (editorFactoryGuid == null)
			{
				throw new System.ArgumentNullException("editorFactoryGuid");
			}

			_generatorType = generatorType;
			_packageGuid = packageGuid;
			_generatorClsid = generatorClsid;
			_editorFactoryGuid = editorFactoryGuid;
		}

		/// <summary>
		/// Called to register this component with the given RegistrationContext.  
		/// </summary>
		/// <param name="context">Context given to use for registration. Use context to 
		/// create keys and obtain paths to register with.</param>
		public override void Register(RegistrationContext context)
		{
			try
			{
				context.Log.Write("Registering ECS Generator... ");

				// The CLSID entry points InprocServer32 at mscoree.dll in the system directory and
				// records the generator type's full name and assembly location, so the class is
				// loaded from that assembly path at the time of registration.
				Key keyClsid = context.CreateKey("CLSID");
				// The CLSID string is used verbatim as the subkey name, so it must be in the same
				// form that the Generators entries store under their CLSID value.
				Key keyGenCLSID = keyClsid.CreateSubkey(_generatorClsid);
				keyGenCLSID.SetValue("ThreadingModel", "Both");
				keyGenCLSID.SetValue("InprocServer32", Path.Combine(Environment.SystemDirectory, "mscoree.dll"));
				keyGenCLSID.SetValue("Class", _generatorType.FullName);
				keyGenCLSID.SetValue("CodeBase", _generatorType.Assembly.Location);
				keyGenCLSID.Close();
				keyClsid.Close();

				#region Register Generator for C#

				Key keyGeneratorsCSharp = context.CreateKey("Generators\\" + CSharpGeneratorsGuid);
				Key keyECSGeneratorCSharp = keyGeneratorsCSharp.CreateSubkey("ECSGenerator");
				// An empty value name sets the key's default value, which holds the display name;
				// GeneratesDesignTimeSource is stored as the integer 1.
				keyECSGeneratorCSharp.SetValue(string.Empty, "ECS Generator");
				keyECSGeneratorCSharp.SetValue("CLSID", _generatorClsid);
				keyECSGeneratorCSharp.SetValue("GeneratesDesignTimeSource", 1);
				keyECSGeneratorCSharp.Close();
				keyGeneratorsCSharp.Close();

				#endregion

				#region Register Generator for VB.NET

				Key keyGeneratorsVB = context.CreateKey("Generators\\" + VisualBasicGeneratorsGuid);
				Key keyECSGeneratorVB = keyGeneratorsVB.CreateSubkey("ECSGenerator");
				keyECSGeneratorVB.SetValue(string.Empty, "ECS Generator");
				keyECSGeneratorVB.SetValue("CLSID", _generatorClsid);
				keyECSGeneratorVB.SetValue("GeneratesDesignTimeSource", 1);
				keyECSGeneratorVB.Close();
				keyGeneratorsVB.Close();

				#endregion

				#region Register Extension Mapping to Editor for C# files

				Key projectCSharp = context.CreateKey("Projects\\" + CSharpProjectGuid + "\\FileExtensions");
				// The extension is written here as the literal ".ecs" and again in Unregister,
				// separately from Constants.DesignerFileExtension, so all three must be kept in
				// step.
				Key keyEditorFactoryCSharp = projectCSharp.CreateSubkey(".ecs");
				keyEditorFactoryCSharp.SetValue("EditorFactoryNotify", _editorFactoryGuid);
				keyEditorFactoryCSharp.Close();
				projectCSharp.Close();

				#endregion

				#region Register Extension Mapping to Editor for VB.NET files

				Key projectVB = context.CreateKey("Projects\\" + VisualBasicProjectGuid + "\\FileExtensions");
				Key keyEditorFactoryVB = projectVB.CreateSubkey(".ecs");
				keyEditorFactoryVB.SetValue("EditorFactoryNotify", _editorFactoryGuid);
				keyEditorFactoryVB.Close();
				projectVB.Close();

				#endregion

				// Success is logged only when every key above was written without an exception.
				context.Log.WriteLine("Success.");
			}
			catch (Exception ex)
			{
				// Keys created before the exception stay in place, and the caller is not told
				// about the failure.
				context.Log.WriteLine("Failure: " + ex);
			}
		}

		/// <summary>
		/// Called to unregister this component with the given RegistrationContext.  
		/// </summary>
		/// <param name="context">User to register context</param>
		public override void Unregister(RegistrationContext context)
		{
			try
			{
				context.Log.Write("Unregistering ECS Generator... ");

				// Only the subkeys that Register added are removed, so the parent Generators and
				// FileExtensions keys stay in place.
				context.RemoveKey(@"CLSID\" + _generatorClsid);
				context.RemoveKey(@"Generators\" + CSharpGeneratorsGuid + @"\ECSGenerator");
				context.RemoveKey(@"Generators\" + VisualBasicGeneratorsGuid + @"\ECSGenerator");
				context.RemoveKey(@"Projects\" + CSharpProjectGuid + "\\FileExtensions\\.ecs");
				context.RemoveKey(@"Projects\" + VisualBasicProjectGuid + "\\FileExtensions\\.ecs");

				context.Log.WriteLine("Success.");
			}
			catch (Exception ex)
			{
				context.Log.WriteLine("Failure: " + ex);
			}
		}
	}
}
