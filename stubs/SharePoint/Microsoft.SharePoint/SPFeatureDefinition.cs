// Stand-in for SharePoint's feature definitions and their activation on a site: a definition holds
// the id, scope and properties of a Feature.xml; a site's activated features are kept in the farm.
using System;
using System.Collections;
using System.Collections.Generic;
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

    public sealed class SPFeatureProperty
    {
        public SPFeatureProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; set; }
    }

    public sealed class SPFeaturePropertyCollection : IEnumerable<SPFeatureProperty>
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
                return _values.TryGetValue(key, out value) ? new SPFeatureProperty(key, value) : null;
            }
        }

        public int Count
        {
            get { return _values.Count; }
        }

        public IEnumerator<SPFeatureProperty> GetEnumerator()
        {
            return _values.Select(p => new SPFeatureProperty(p.Key, p.Value)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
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

        public string ReceiverAssembly
        {
            get { return m_ReceiverAssembly; }
        }

        public string ReceiverClass
        {
            get { return m_ReceiverClass; }
        }

        public new SPFeaturePropertyCollection Properties
        {
            get { return new SPFeaturePropertyCollection(m_FeatureProperties ?? (m_FeatureProperties = new Dictionary<string, string>())); }
        }
    }

    public sealed class SPFeature
    {
        internal SPFeature(SPFeatureDefinition definition, object parent)
        {
            Definition = definition;
            Parent = parent;
        }

        /// <summary>
        /// Where the feature is activated: the site's web.
        /// </summary>
        public object Parent { get; private set; }

        public SPFeatureDefinition Definition { get; private set; }

        public Guid DefinitionId
        {
            get { return Definition.Id; }
        }
    }

    /// <summary>
    /// The features activated on one site, kept in the farm under the site's URL.
    /// </summary>
    public sealed class SPFeatureCollection : IEnumerable<SPFeature>
    {
        private readonly string _url;

        internal SPFeatureCollection(string url)
        {
            _url = url;
        }

        private ActivatedFeatures State
        {
            get { return new SPPersistedObjectCollection<ActivatedFeatures>(SPFarm.Local)[_url]; }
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
            get { return Ids.Contains(featureId) ? new SPFeature(SPFarm.Local.FeatureDefinitions[featureId], new SPSite(_url).RootWeb) : null; }
        }

        public int Count
        {
            get { return Ids.Count(); }
        }

        /// <summary>
        /// Activates an installed Web-scoped feature; activating it twice throws unless force is set.
        /// </summary>
        public SPFeature Add(Guid featureId, bool force)
        {
            var definition = SPFarm.Local.FeatureDefinitions[featureId];
            if (definition == null)
                throw new SPException("Feature with Id '" + featureId + "' is not installed in this farm, and cannot be added to this scope.");
            if (definition.Scope != SPFeatureScope.Web)
                throw new SPException("The feature '" + featureId + "' is not a Web feature.");
            var state = State ?? new ActivatedFeatures(_url, SPFarm.Local);
            if (state.FeatureIds.Contains(featureId))
            {
                if (!force)
                    throw new SPException("Feature '" + featureId + "' is already activated at scope '" + _url + "'.");
            }
            else
            {
                state.FeatureIds.Add(featureId);
            }
            state.Update();
            return new SPFeature(definition, new SPSite(_url).RootWeb);
        }

        public void Remove(Guid featureId, bool force)
        {
            var state = State;
            if (state == null || !state.FeatureIds.Remove(featureId))
            {
                if (!force)
                    throw new SPException("Feature '" + featureId + "' is not activated at scope '" + _url + "'.");
                return;
            }
            state.Update();
        }

        public IEnumerator<SPFeature> GetEnumerator()
        {
            return Ids.Select(id => new SPFeature(SPFarm.Local.FeatureDefinitions[id], new SPSite(_url).RootWeb)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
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
