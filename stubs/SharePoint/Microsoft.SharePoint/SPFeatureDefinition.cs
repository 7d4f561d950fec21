// Stand-in for SharePoint's feature definitions and their activation on a site or web application:
// a definition holds the id, scope, receiver, properties and folder of a Feature.xml; the activated
// features are kept in the farm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public enum SPFeatureScope
    {
        ScopeInvalid,
        Farm,
        WebApplication,
        Site,
        Web
    }

    /// <summary>
    /// Unlike SharePoint's class, this stub has no Name, and its constructor takes the value alone.
    /// </summary>
    public sealed class SPFeatureProperty
    {
        public SPFeatureProperty(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
    }

    public sealed class SPFeaturePropertyCollection
    {
        private readonly Dictionary<string, string> _values;

        internal SPFeaturePropertyCollection(Dictionary<string, string> values)
        {
            _values = values;
        }

        /// <summary>
        /// The property of this key, or null.
        /// </summary>
        public SPFeatureProperty this[string key]
        {
            get
            {
                string value;
                return _values.TryGetValue(key, out value) ? new SPFeatureProperty(value) : null;
            }
        }
    }

    public sealed class SPFeatureDefinition : SPPersistedObject
    {
        [Persisted]
        private Guid m_SolutionId;

        [Persisted]
        private SPFeatureScope m_Scope;

        [Persisted]
        private string m_ReceiverAssembly;

        [Persisted]
        private string m_ReceiverClass;

        [Persisted]
        private Dictionary<string, string> m_FeatureProperties = new Dictionary<string, string>();

        [Persisted]
        private string m_RootDirectory;

        private SPFeatureDefinition()
        {
        }

        /// <summary>
        /// Reads a Feature.xml element.
        /// </summary>
        internal SPFeatureDefinition(XElement feature, Guid solutionId, SPFarm farm)
            : base((string)feature.Attribute("Title"), farm)
        {
            Id = new Guid((string)feature.Attribute("Id"));
            m_SolutionId = solutionId;
            SPFeatureScope scope;
            m_Scope = Enum.TryParse((string)feature.Attribute("Scope"), true, out scope) ? scope : SPFeatureScope.ScopeInvalid;
            m_ReceiverAssembly = (string)feature.Attribute("ReceiverAssembly");
            m_ReceiverClass = (string)feature.Attribute("ReceiverClass");
            foreach (var property in feature.Descendants(feature.Name.Namespace + "Property"))
                m_FeatureProperties[(string)property.Attribute("Key")] = (string)property.Attribute("Value");
        }

        public Guid SolutionId
        {
            get { return m_SolutionId; }
        }

        public SPFeatureScope Scope
        {
            get { return m_Scope; }
        }

        /// <summary>
        /// The feature's folder in the hive (TEMPLATE\FEATURES\...) when it was installed from there.
        /// </summary>
        public string RootDirectory
        {
            get { return m_RootDirectory; }
            internal set { m_RootDirectory = value; }
        }

        /// <summary>
        /// Opens a file of the feature's folder.
        /// </summary>
        public Stream GetFile(string relativePath)
        {
            // SPSolution.Deploy sets no RootDirectory, so features deployed from a solution in
            // this stub have no folder and GetFile throws for them. SharePoint's solution
            // deployment copies feature folders into the hive.
            if (m_RootDirectory == null)
                throw new FileNotFoundException("The feature " + Id + " has no folder in the hive.", relativePath);
            return File.OpenRead(Path.Combine(m_RootDirectory, relativePath.Replace('\\', Path.DirectorySeparatorChar)));
        }

        /// <summary>
        /// An instance of the receiver class the feature names, or null.
        /// </summary>
        internal SPFeatureReceiver Receiver
        {
            get
            {
                if (string.IsNullOrEmpty(m_ReceiverClass))
                    return null;
                return (SPFeatureReceiver)Activator.CreateInstance(Type.GetType(m_ReceiverClass + ", " + m_ReceiverAssembly, true));
            }
        }

        public new SPFeaturePropertyCollection Properties
        {
            get { return new SPFeaturePropertyCollection(m_FeatureProperties ?? (m_FeatureProperties = new Dictionary<string, string>())); }
        }
    }

    public sealed class SPFeature
    {
        internal SPFeature(object parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Where the feature is activated: the site's web.
        /// </summary>
        public object Parent { get; private set; }
    }

    /// <summary>
    /// The features activated on one site, kept in the farm under the site's URL, or on one web
    /// application, kept under its id. Activating or deactivating a web application's feature runs
    /// the feature's receiver (FeatureActivated after, FeatureDeactivating before the change).
    /// </summary>
    public sealed class SPFeatureCollection
    {
        private readonly string _url;
        private readonly SPWebApplication _webApplication;

        internal SPFeatureCollection(string url)
        {
            _url = url;
        }

        internal SPFeatureCollection(SPWebApplication webApplication)
        {
            _webApplication = webApplication;
        }

        private string Key
        {
            get { return _webApplication == null ? _url : _webApplication.Id.ToString(); }
        }

        private SPFeatureScope Scope
        {
            get { return _webApplication == null ? SPFeatureScope.Web : SPFeatureScope.WebApplication; }
        }

        private object Parent
        {
            get { return _webApplication ?? (object)new SPSite(_url).RootWeb; }
        }

        private ActivatedFeatures State
        {
            get { return new SPPersistedObjectCollection<ActivatedFeatures>(SPFarm.Local)[Key]; }
        }

        private IEnumerable<Guid> Ids
        {
            get
            {
                var state = State;
                return state == null ? Enumerable.Empty<Guid>() : state.FeatureIds;
            }
        }

        /// <summary>
        /// The activated feature, or null.
        /// </summary>
        public SPFeature this[Guid featureId]
        {
            get { return Ids.Contains(featureId) ? new SPFeature(Parent) : null; }
        }

        public SPFeature Add(Guid featureId)
        {
            return Add(featureId, false);
        }

        /// <summary>
        /// Activates an installed feature of this scope; activating it twice throws unless force is set.
        /// </summary>
        public SPFeature Add(Guid featureId, bool force)
        {
            var definition = SPFarm.Local.FeatureDefinitions[featureId];
            if (definition == null)
                throw new SPException("Feature with Id '" + featureId + "' is not installed in this farm, and cannot be added to this scope.");
            if (definition.Scope != Scope)
                throw new SPException("The feature '" + featureId + "' is not a " + Scope + " feature.");
            if (_webApplication != null)
                _webApplication.Update();
            var state = State ?? new ActivatedFeatures(Key, SPFarm.Local);
            if (state.FeatureIds.Contains(featureId))
            {
                if (!force)
                    throw new SPException("Feature '" + featureId + "' is already activated at scope '" + Key + "'.");
            }
            else
            {
                state.FeatureIds.Add(featureId);
            }
            state.Update();
            var feature = new SPFeature(Parent);
            // In this stub only web application features run their receiver's FeatureActivated, so
            // a Web-scoped feature added through a site's collection gets no call. SharePoint
            // calls the receiver for features of any scope.
            if (_webApplication != null && definition.Receiver != null)
                definition.Receiver.FeatureActivated(new SPFeatureReceiverProperties(definition, feature));
            return feature;
        }

        public void Remove(Guid featureId)
        {
            Remove(featureId, false);
        }

        public void Remove(Guid featureId, bool force)
        {
            var state = State;
            if (state == null || !state.FeatureIds.Contains(featureId))
            {
                if (!force)
                    throw new SPException("Feature '" + featureId + "' is not activated at scope '" + Key + "'.");
                return;
            }
            var definition = SPFarm.Local.FeatureDefinitions[featureId];
            // FeatureDeactivating likewise runs here only for web application features, while
            // SharePoint calls it for any scope.
            if (_webApplication != null && definition != null && definition.Receiver != null)
                definition.Receiver.FeatureDeactivating(new SPFeatureReceiverProperties(definition, new SPFeature(Parent)));
            state = State;
            state.FeatureIds.Remove(featureId);
            state.Update();
        }


        internal sealed class ActivatedFeatures : SPPersistedObject
        {
            [Persisted]
            private List<Guid> m_FeatureIds = new List<Guid>();

            private ActivatedFeatures()
            {
            }

            internal ActivatedFeatures(string url, SPFarm farm)
                : base(url, farm)
            {
            }

            internal List<Guid> FeatureIds
            {
                get { return m_FeatureIds ?? (m_FeatureIds = new List<Guid>()); }
            }
        }
    }
}
