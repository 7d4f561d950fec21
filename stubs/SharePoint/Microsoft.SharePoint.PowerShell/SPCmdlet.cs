// Stand-in for SharePoint's PowerShell snap-in: the bases of SharePoint cmdlets (validation before
// each record, then the Get/New/Set/Remove work on a data object), pipe binds that turn an argument
// into a farm object, and the snap-in itself, which registers the cmdlets that the registration
// files in the SharePoint root (CONFIG\POWERSHELL\Registration\*.xml) name.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Management.Automation;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace Microsoft.SharePoint.PowerShell
{
    public abstract class SPCmdlet : Cmdlet
    {
        private bool _skipRecord;

        protected override void BeginProcessing()
        {
            InternalBeginProcessing();
        }

        /// <summary>
        /// Validates the record, then processes it unless validation skipped it.
        /// </summary>
        protected override void ProcessRecord()
        {
            _skipRecord = false;
            InternalValidate();
            if (!_skipRecord)
                InternalProcessRecord();
        }

        protected virtual void InternalBeginProcessing()
        {
        }

        protected virtual void InternalValidate()
        {
        }

        protected virtual void InternalProcessRecord()
        {
        }

        protected void SkipProcessCurrentRecord()
        {
            _skipRecord = true;
        }

        protected void WriteError(Exception exception, ErrorCategory category, object target)
        {
            WriteError(new ErrorRecord(exception, exception.GetType().Name, category, target));
        }

        protected void ThrowTerminatingError(Exception exception, ErrorCategory category, object target)
        {
            ThrowTerminatingError(new ErrorRecord(exception, exception.GetType().Name, category, target));
        }
    }

    /// <summary>
    /// A cmdlet that works on one data object, which validation may already set.
    /// </summary>
    public abstract class SPCmdletBase<TCmdletObject> : SPCmdlet
    {
        protected TCmdletObject DataObject { get; set; }
    }

    public abstract class SPGetCmdletBase<TCmdletObject> : SPCmdletBase<TCmdletObject>
    {
        protected abstract IEnumerable<TCmdletObject> RetrieveDataObjects();

        protected override void InternalProcessRecord()
        {
            foreach (TCmdletObject dataObject in RetrieveDataObjects())
                WriteObject(dataObject);
        }
    }

    public abstract class SPNewCmdletBase<TCmdletObject> : SPCmdletBase<TCmdletObject>
    {
        protected abstract TCmdletObject CreateDataObject();

        protected override void InternalProcessRecord()
        {
            TCmdletObject dataObject = CreateDataObject();
            if (dataObject != null)
                WriteObject(dataObject);
        }
    }

    public abstract class SPSetCmdletBase<TCmdletObject> : SPCmdletBase<TCmdletObject>
    {
        protected abstract void UpdateDataObject();

        protected override void InternalProcessRecord()
        {
            UpdateDataObject();
        }
    }

    public abstract class SPRemoveCmdletBase<TCmdletObject> : SPCmdletBase<TCmdletObject>
    {
        protected abstract void DeleteDataObject();

        protected override void InternalProcessRecord()
        {
            DeleteDataObject();
        }
    }

    /// <summary>
    /// Turns a cmdlet argument (the object itself, or what identifies it) into the farm object.
    /// </summary>
    public abstract class SPCmdletPipeBind<TCmdletObject> where TCmdletObject : class
    {
        protected SPCmdletPipeBind()
        {
        }

        protected SPCmdletPipeBind(TCmdletObject inputObject)
        {
            Discover(inputObject);
        }

        protected abstract void Discover(TCmdletObject instance);

        public abstract TCmdletObject Read();
    }

    public sealed class SPIisWebServiceApplicationPoolPipeBind : SPCmdletPipeBind<SPIisWebServiceApplicationPool>
    {
        private Guid _id;
        private string _name;

        /// <summary>
        /// The pool's id, or its name.
        /// </summary>
        public SPIisWebServiceApplicationPoolPipeBind(string value)
        {
            if (!Guid.TryParse(value, out _id))
                _name = value;
        }

        protected override void Discover(SPIisWebServiceApplicationPool instance)
        {
            _id = instance.Id;
        }

        public override SPIisWebServiceApplicationPool Read()
        {
            SPFarm farm = SPFarm.Local;
            return _name != null
                ? (SPIisWebServiceApplicationPool)farm.GetObject(_name, farm.Id, typeof(SPIisWebServiceApplicationPool))
                : farm.GetObject(_id) as SPIisWebServiceApplicationPool;
        }
    }

    /// <summary>
    /// The SharePoint snap-in: its cmdlets are those that the registration files name, each
    /// implemented by a class of the assembly the file names.
    /// </summary>
    public sealed class SPCmdletSnapIn : CustomPSSnapIn
    {
        private static readonly XNamespace Ps = "urn:Microsoft.SharePoint.PowerShell";

        public override Collection<CmdletConfigurationEntry> Cmdlets
        {
            get
            {
                var cmdlets = new Collection<CmdletConfigurationEntry>();
                string folder = SPUtility.GetCurrentGenericSetupPath(@"CONFIG\POWERSHELL\Registration");
                if (!Directory.Exists(folder))
                    return cmdlets;
                foreach (string file in Directory.GetFiles(folder, "*.xml"))
                {
                    foreach (XElement assemblyElement in XDocument.Load(file).Root.Elements(Ps + "Assembly"))
                    {
                        Assembly assembly = Assembly.Load((string)assemblyElement.Attribute("Name"));
                        foreach (XElement cmdlet in assemblyElement.Elements(Ps + "Cmdlet"))
                            cmdlets.Add(new CmdletConfigurationEntry((string)cmdlet.Element(Ps + "VerbName"),
                                assembly.GetType((string)cmdlet.Element(Ps + "ClassName"), true)));
                    }
                }
                return cmdlets;
            }
        }
    }
}
