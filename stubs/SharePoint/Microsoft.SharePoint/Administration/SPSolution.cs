// Stand-in for SharePoint's farm solution store. Solutions.Add unpacks a .wsp (a cabinet) with
// Debian's cabextract and keeps the Feature.xml files its manifest names; Deploy installs those
// features into the farm's feature definitions and Retract removes them. The deployment timer job
// runs at once, inside the call, so JobExists is false when Deploy or Retract returns.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Administration
{
    public enum SPSolutionDeploymentState
    {
        NotDeployed,
        GlobalDeployed,
        WebApplicationDeployed,
        GlobalAndWebApplicationDeployed
    }

    /// <summary>
    /// A file kept in the configuration store (here only its name).
    /// </summary>
    public sealed class SPPersistedFile
    {
        internal SPPersistedFile(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public sealed class SPSolution : SPPersistedObject
    {
        internal static readonly XNamespace SharePointNamespace = "http://schemas.microsoft.com/sharepoint/";

        [Persisted]
        private List<string> m_FeatureManifests = new List<string>();

        [Persisted]
        private SPSolutionDeploymentState m_DeploymentState;

        [Persisted]
        private string m_LastOperationDetails;

        private SPSolution()
        {
        }

        internal SPSolution(string name, Guid solutionId, List<string> featureManifests, SPFarm farm)
            : base(name, farm)
        {
            Id = solutionId;
            m_FeatureManifests = featureManifests;
        }

        public SPPersistedFile SolutionFile
        {
            get { return new SPPersistedFile(Name); }
        }

        public SPSolutionDeploymentState DeploymentState
        {
            get { return m_DeploymentState; }
        }

        public bool Deployed
        {
            get { return m_DeploymentState != SPSolutionDeploymentState.NotDeployed; }
        }

        public bool JobExists
        {
            get { return false; }
        }

        public string LastOperationDetails
        {
            get { return m_LastOperationDetails; }
        }

        /// <summary>
        /// Installs the solution's features into the farm (a feature that is installed already
        /// fails the deployment unless force is set).
        /// </summary>
        public void Deploy(DateTime jobTime, bool globalInstallWPPackDlls, bool force)
        {
            var installed = new List<SPFeatureDefinition>();
            foreach (var manifest in m_FeatureManifests)
            {
                var definition = new SPFeatureDefinition(XElement.Parse(manifest), Id, Farm);
                var existing = Farm.FeatureDefinitions[definition.Id];
                if (existing != null && !force)
                {
                    m_LastOperationDetails = "The feature " + definition.Id + " is installed already.";
                    Update();
                    return;
                }
                installed.Add(definition);
            }
            foreach (var definition in installed)
                definition.Update();
            m_DeploymentState = SPSolutionDeploymentState.GlobalDeployed;
            m_LastOperationDetails = Name + " was deployed.";
            Update();
        }

        public void Retract(DateTime jobTime)
        {
            foreach (var definition in Farm.FeatureDefinitions.Where(d => d.SolutionId == Id).ToList())
                definition.Delete();
            m_DeploymentState = SPSolutionDeploymentState.NotDeployed;
            m_LastOperationDetails = Name + " was retracted.";
            Update();
        }

        public override void Delete()
        {
            if (Deployed)
                throw new SPException("The solution " + Name + " is deployed; retract it before it is deleted.");
            base.Delete();
        }
    }

    public sealed class SPSolutionCollection : SPPersistedObjectCollection<SPSolution>
    {
        private readonly SPFarm _farm;

        internal SPSolutionCollection(SPFarm farm)
            : base(farm)
        {
            _farm = farm;
        }

        /// <summary>
        /// Adds the .wsp file to the store under its lower-case file name. Throws
        /// SPDuplicateObjectException when a solution of that name or id is there already.
        /// </summary>
        public SPSolution Add(string solutionFile)
        {
            string name = Path.GetFileName(solutionFile).ToLowerInvariant();
            if (this[name] != null)
                throw new SPDuplicateObjectException("A solution named \"" + name + "\" already exists in the solution store.");

            string folder = Path.Combine(Path.GetTempPath(), "wsp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Extract(solutionFile, folder);
                var manifest = XElement.Load(Path.Combine(folder, "manifest.xml"));
                var solutionId = new Guid((string)manifest.Attribute("SolutionId"));
                if (this[solutionId] != null)
                    throw new SPDuplicateObjectException("A solution with the id " + solutionId + " already exists in the solution store.");
                var features = manifest.Descendants(SPSolution.SharePointNamespace + "FeatureManifest")
                    .Select(f => File.ReadAllText(Path.Combine(folder, ((string)f.Attribute("Location")).Replace('\\', Path.DirectorySeparatorChar))))
                    .ToList();
                var solution = new SPSolution(name, solutionId, features, _farm);
                solution.Update();
                return solution;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static void Extract(string cabinet, string folder)
        {
            var start = new ProcessStartInfo("cabextract", "-q -d \"" + folder + "\" \"" + Path.GetFullPath(cabinet) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new SPException("The solution file could not be read: " + error.Trim());
            }
        }
    }

    public sealed class SPFeatureDefinitionCollection : SPPersistedObjectCollection<SPFeatureDefinition>
    {
        private readonly SPFarm _farm;

        internal SPFeatureDefinitionCollection(SPFarm farm)
            : base(farm)
        {
            _farm = farm;
        }

        /// <summary>
        /// Installs the feature whose Feature.xml lies in the hive at TEMPLATE\FEATURES\ plus the given
        /// path; a feature that is installed already throws unless force is set.
        /// </summary>
        public SPFeatureDefinition Add(string relativePathToFeatureManifest, Guid solutionId, bool force)
        {
            string manifest = Utilities.SPUtility.GetCurrentGenericSetupPath(@"TEMPLATE\FEATURES\" + relativePathToFeatureManifest);
            var definition = new SPFeatureDefinition(XElement.Load(manifest), solutionId, _farm);
            if (this[definition.Id] != null && !force)
                throw new SPException("The feature " + definition.Id + " is installed already.");
            definition.RootDirectory = Path.GetDirectoryName(manifest);
            definition.Update();
            return definition;
        }
    }
}
