using System;
using System.Diagnostics;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

// ECS
using System.Collections.Generic;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using DialogResult = System.Windows.Forms.DialogResult;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Template wizard.
	/// </summary>
	public class ProjectItemWizard : IWizard
	{


		/// <summary>
		/// Called before opening the item. 
		/// </summary>
		/// <param name="projectItem">The project item.</param>
		public void BeforeOpeningFile(ProjectItem projectItem)
		{
		}

		/// <summary>
		/// Called when the project is finished.
		/// </summary>
		/// <param name="projectItem">The project item.</param>
		public void ProjectFinishedGenerating(Project projectItem)
		{
		}

		/// <summary>
		/// Called when the project item is finished.
		/// </summary>
		/// <param name="projectItem">The project item.</param>
		public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
			// Reference updates must not abort item creation, so failures are only logged.
			try
			{
				// Update project with referenced assemblies
				ProjectHelper.UpdateProjectReferences(projectItem);
			}
			catch (Exception ex)
			{
				try
				{
					// Creating an event source usually requires elevated rights; if it or the
					// write fails the error is dropped silently.
					if (!EventLog.SourceExists("ERPConnect Services"))
						EventLog.CreateEventSource("ERPConnect Services", "Application");
					EventLog.WriteEntry("ERPConnect Services",
						"Error in ERPConnect Services ECSProjectItemWizard (Adding New Item):\n\n" + ex);
				}
				catch
				{
					// We tried to write to the event log.
				}
			}
		}

		/// <summary>
		/// Called when this wizard is finished.
		/// </summary>
		public void RunFinished()
		{
		}

		/// <summary>
		/// Called when this wizard starts.
		/// </summary>
		/// <param name="automationObject">The VS automation object.</param>
		/// <param name="replacementsDictionary">The replacement string dictionary.</param>
		/// <param name="runKind">Wizard run purpose/usage.</param>
		/// <param name="customParams">Custom parameters.</param>
		public void RunStarted(
			object automationObject,
			Dictionary<string, string> replacementsDictionary,
			WizardRunKind runKind,
			object[] customParams)
		{
		}

		/// <summary>
		/// Determines whether [the project item] should be added.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <returns>
		/// <c>true</c> if the project item should be added; otherwise, <c>false</c>.
		/// </returns>
		public bool ShouldAddProjectItem(string filePath)
		{
			return true;
		}
	}
}
