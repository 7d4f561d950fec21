/*
 * Implements the template wizard interface with every hook left empty. Running it changes no
 * replacement values, opens nothing extra and never blocks an item.
 */
using System.Collections.Generic;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// A project item wizard to run an ECS code generator
    /// </summary>
    public class ProjectItemWizard : Microsoft.VisualStudio.TemplateWizard.IWizard
    {
        public void BeforeOpeningFile(EnvDTE.ProjectItem projectItem)
        {
        }

        public void ProjectFinishedGenerating(EnvDTE.Project projectItem)
        {
        }

        public void RunFinished()
        {
        }

        /// <summary>
        /// The replacements dictionary is left untouched, so only the template's own replacements
        /// apply.
        /// </summary>
        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, Microsoft.VisualStudio.TemplateWizard.WizardRunKind runKind, object[] customParams)
        {
        }

        /// <summary>
        /// Returning true lets the template add every file it lists.
        /// </summary>
        public bool ShouldAddProjectItem(string filePath)
        {
            return true;
        }
    }
}
