using System;
using System.Windows.Forms;

using Microsoft.VisualStudio.Modeling.Shell;
using System.ComponentModel.Design;
using EnvDTE;

/*************************************************************************\
* Notes
\*************************************************************************/
/*
 * DslPackage\CommandSetBase.cs : Contains basic code for Status and Event-Handler for menu commands.
 * DslPackage\ECSCommandSet.cs  : Contains code for Status and Event-Handler for diagram menu commands.
 */

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Represents the command set that defines Status and Event-Handler for menu commands.
    /// </summary>
    internal class ECSCommandSet : ECSCommandSetBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ECSCommandSet"/> class.
        /// </summary>
        /// <param name="serviceProvider">Service Provider</param>
        public ECSCommandSet(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
    }
}
