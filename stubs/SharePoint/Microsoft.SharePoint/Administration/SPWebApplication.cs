// Stand-in for SharePoint's web applications: one per site address, kept in the farm below the
// content service once it is saved, with its web.config modifications and its activated features.
// Its folder per zone is the folder of the running ASP.NET application (the current folder outside
// ASP.NET). There are no IIS sites here: ApplyWebConfigModifications writes no web.config, the
// modifications are kept with the web application.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Microsoft.SharePoint.Administration
{
    public sealed class SPWebApplication : SPPersistedObject
    {
        [Persisted]
        private Collection<SPWebConfigModification> m_WebConfigModifications = new Collection<SPWebConfigModification>();

        private SPWebApplication()
        {
        }

        internal SPWebApplication(string url, SPWebService service)
        {
            Name = url;
            m_Parent = service;
        }

        public Dictionary<SPUrlZone, SPIisSettings> IisSettings
        {
            get { return SPIisSettings.OfRunningApplication(); }
        }

        public Collection<SPWebConfigModification> WebConfigModifications
        {
            get { return m_WebConfigModifications ?? (m_WebConfigModifications = new Collection<SPWebConfigModification>()); }
        }

        /// <summary>
        /// The features activated on this web application; activating one saves the web application.
        /// </summary>
        public SPFeatureCollection Features
        {
            get { return new SPFeatureCollection(this); }
        }

        /// <summary>
        /// The saved web application of the site address, else a new one that Update() saves.
        /// </summary>
        internal static SPWebApplication Lookup(string url)
        {
            SPWebService service = SPWebService.ContentService;
            return service.WebApplications[url] ?? new SPWebApplication(url, service);
        }
    }

    /// <summary>
    /// A change to the web.config of a web application: the node Name below the node Path.
    /// Modifications with the same Name, Path and Owner are the same modification.
    /// </summary>
    [DataContract]
    public sealed class SPWebConfigModification
    {
        public enum SPWebConfigModificationType
        {
            EnsureChildNode,
            EnsureAttribute,
            EnsureSection
        }

        public SPWebConfigModification()
        {
        }

        public SPWebConfigModification(string name, string path)
        {
            Name = name;
            Path = path;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public uint Sequence { get; set; }

        [DataMember]
        public SPWebConfigModificationType Type { get; set; }

        [DataMember]
        public string Value { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as SPWebConfigModification;
            return other != null && other.Name == Name && other.Path == Path && other.Owner == Owner;
        }

        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode() ^ (Path ?? string.Empty).GetHashCode();
        }
    }
}
