/*
 * Declares the concrete package class that is registered through attributes. These register its
 * package GUID, a code generator tied to the editor factory, a text-template directive processor,
 * a menu resource and toolbox items. All initialization behavior is inherited from ECSPackageBase.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.TextTemplating.VSHost;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Constants stores the editor factory id without braces, so the generator registration below
    /// wraps it in them.
    /// </summary>
    [Guid(Constants.ECSPackageId)]
    [ECSGeneratorRegistrationAttribute(typeof(ECSGenerator),
       Constants.ECSPackageId,
       "{B90E63DC-E184-471B-A555-C87C614CC343}",
       "{" + Constants.ECSEditorFactoryId + "}")]
    [ProvideDirectiveProcessor(typeof(ECSDirectiveProcessor), "ECSDirectiveProcessor", "A directive processor that provides access to ECS files")]
    [ProvideMenuResource("1000.ctmenu", 1)]
    [ProvideToolboxItemsAttribute(1)]
    internal sealed class ECSPackage : ECSPackageBase
    {
        /// <summary>
        /// Visual Studio creates the package through this parameterless constructor. Setup happens
        /// later in the inherited Initialize.
        /// </summary>
        public ECSPackage()
        {
        }
    }
}
