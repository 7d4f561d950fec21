// Stand-in for Nintex's catalogue of workflow actions in the farm: the actions a feature adds from
// its .nwa files, the activations that allow them to run, and the authorised workflow types of a
// web application. The catalogue is kept in the SharePoint stand-in's farm (see
// NintexConfiguration), so every process of the farm sees it.
//
// An .nwa file is <NintexWorkflowActivity> with one child element per ActivityReference property
// (Name, Description, Category, ActivityAssembly, ActivityType, AdapterAssembly, AdapterType,
// HandlerUrl, ConfigPage, RenderBehaviour, Icon, ToolboxIcon, WarningIcon, QuickAccess,
// ListTypeFilter).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Workflow.ComponentModel;
using System.Xml;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Nintex.Workflow.Activities.Adapters;

namespace Nintex.Workflow
{
    [DataContract]
    public class ActivityReference
    {
        [DataMember] public int ActivityId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Category { get; set; }
        [DataMember] public string ActivityAssembly { get; set; }
        [DataMember] public string ActivityType { get; set; }
        [DataMember] public string AdapterAssembly { get; set; }
        [DataMember] public string AdapterType { get; set; }
        [DataMember] public string HandlerUrl { get; set; }
        [DataMember] public string ConfigPage { get; set; }
        [DataMember] public string RenderBehaviour { get; set; }
        [DataMember] public string Icon { get; set; }
        [DataMember] public string ToolboxIcon { get; set; }
        [DataMember] public string WarningIcon { get; set; }
        [DataMember] public bool QuickAccess { get; set; }
        [DataMember] public string ListTypeFilter { get; set; }

        public static ActivityReference ReadFromNWA(XmlDocument nwa)
        {
            XmlElement root = nwa.DocumentElement;
            if (root == null || root.Name != "NintexWorkflowActivity")
                throw new XmlException("An .nwa file holds one NintexWorkflowActivity element.");
            Func<string, string> text = name => root[name] == null ? string.Empty : root[name].InnerText.Trim();
            return new ActivityReference
            {
                Name = text("Name"),
                Description = text("Description"),
                Category = text("Category"),
                ActivityAssembly = text("ActivityAssembly"),
                ActivityType = text("ActivityType"),
                AdapterAssembly = text("AdapterAssembly"),
                AdapterType = text("AdapterType"),
                HandlerUrl = text("HandlerUrl"),
                ConfigPage = text("ConfigPage"),
                RenderBehaviour = text("RenderBehaviour"),
                Icon = text("Icon"),
                ToolboxIcon = text("ToolboxIcon"),
                WarningIcon = text("WarningIcon"),
                QuickAccess = string.Equals(text("QuickAccess"), "true", StringComparison.OrdinalIgnoreCase),
                ListTypeFilter = text("ListTypeFilter")
            };
        }
    }

    public static class ActivityReferenceCollection
    {
        public static ActivityReference FindByAdapter(GenericRenderingAction adapter)
        {
            Type type = adapter.GetType();
            return FindByAdapter(type.FullName, type.Assembly.FullName);
        }

        /// <summary>
        /// The action of this adapter, or null.
        /// </summary>
        public static ActivityReference FindByAdapter(string adapterType, string adapterAssembly)
        {
            return NintexConfiguration.Local.Activities.FirstOrDefault(a => a.AdapterType == adapterType && a.AdapterAssembly == adapterAssembly);
        }

        internal static ActivityReference FindByActivity(Type activityType)
        {
            return NintexConfiguration.Local.Activities.FirstOrDefault(a => a.ActivityType == activityType.FullName && a.ActivityAssembly == activityType.Assembly.FullName);
        }

        public static void AddActivity(string name, string description, string category, string activityAssembly, string activityType, string adapterAssembly, string adapterType, string handlerUrl, string configPage, string renderBehaviour, string icon, string toolboxIcon, string warningIcon, bool quickAccess, string listTypeFilter)
        {
            NintexConfiguration configuration = NintexConfiguration.Local;
            var activity = new ActivityReference { ActivityId = configuration.NextActivityId++ };
            Fill(activity, name, description, category, activityAssembly, activityType, adapterAssembly, adapterType, handlerUrl, configPage, renderBehaviour, icon, toolboxIcon, warningIcon, quickAccess, listTypeFilter);
            configuration.Activities.Add(activity);
            configuration.Update();
        }

        public static void UpdateActivity(int activityId, string name, string description, string category, string activityAssembly, string activityType, string adapterAssembly, string adapterType, string handlerUrl, string configPage, string renderBehaviour, string icon, string toolboxIcon, string warningIcon, bool quickAccess, string listTypeFilter)
        {
            NintexConfiguration configuration = NintexConfiguration.Local;
            ActivityReference activity = configuration.Activities.FirstOrDefault(a => a.ActivityId == activityId);
            if (activity == null)
                throw new ArgumentException("There is no workflow action " + activityId + ".", "activityId");
            Fill(activity, name, description, category, activityAssembly, activityType, adapterAssembly, adapterType, handlerUrl, configPage, renderBehaviour, icon, toolboxIcon, warningIcon, quickAccess, listTypeFilter);
            configuration.Update();
        }

        /// <summary>
        /// Removes the action and its activations.
        /// </summary>
        public static void RemoveAction(int activityId)
        {
            NintexConfiguration configuration = NintexConfiguration.Local;
            configuration.Activities.RemoveAll(a => a.ActivityId == activityId);
            configuration.Activations.RemoveAll(a => a.ActivityId == activityId);
            configuration.Update();
        }

        private static void Fill(ActivityReference activity, string name, string description, string category, string activityAssembly, string activityType, string adapterAssembly, string adapterType, string handlerUrl, string configPage, string renderBehaviour, string icon, string toolboxIcon, string warningIcon, bool quickAccess, string listTypeFilter)
        {
            activity.Name = name;
            activity.Description = description;
            activity.Category = category;
            activity.ActivityAssembly = activityAssembly;
            activity.ActivityType = activityType;
            activity.AdapterAssembly = adapterAssembly;
            activity.AdapterType = adapterType;
            activity.HandlerUrl = handlerUrl;
            activity.ConfigPage = configPage;
            activity.RenderBehaviour = renderBehaviour;
            activity.Icon = icon;
            activity.ToolboxIcon = toolboxIcon;
            activity.WarningIcon = warningIcon;
            activity.QuickAccess = quickAccess;
            activity.ListTypeFilter = listTypeFilter;
        }
    }

    /// <summary>
    /// Allows an action to run: farm-wide when site and web are Guid.Empty.
    /// </summary>
    [DataContract]
    public class ActivityActivationReference
    {
        public ActivityActivationReference(int activityId, Guid siteId, Guid webId)
        {
            ActivityId = activityId;
            SiteId = siteId;
            WebId = webId;
        }

        [DataMember] public int ActivityId { get; private set; }
        [DataMember] public Guid SiteId { get; private set; }
        [DataMember] public Guid WebId { get; private set; }

        public void AddOrUpdateActivationReference()
        {
            NintexConfiguration configuration = NintexConfiguration.Local;
            configuration.Activations.RemoveAll(a => a.ActivityId == ActivityId && a.SiteId == SiteId && a.WebId == WebId);
            configuration.Activations.Add(this);
            configuration.Update();
        }

        /// <summary>
        /// Throws unless the activity's action is in the catalogue and activated.
        /// </summary>
        public static void IsAllowed(Activity activity, SPWeb web)
        {
            // The web argument is ignored in this stub: an activation for any site or web lets the
            // action run everywhere, whereas Nintex checks the activation against the web it is
            // given.
            ActivityReference reference = ActivityReferenceCollection.FindByActivity(activity.GetType());
            if (reference == null || !NintexConfiguration.Local.Activations.Any(a => a.ActivityId == reference.ActivityId))
                throw new InvalidOperationException("The workflow action '" + activity.GetType().FullName + "' is not activated in this farm.");
        }
    }

    /// <summary>
    /// The catalogue's record in the farm.
    /// </summary>
    internal sealed class NintexConfiguration : SPPersistedObject
    {
        private static readonly Guid ConfigurationId = new Guid("5a0c3f2e-8d43-4c36-9f0e-2b7d1e6a4c11");

        [Persisted]
        private List<ActivityReference> m_Activities = new List<ActivityReference>();

        [Persisted]
        private List<ActivityActivationReference> m_Activations = new List<ActivityActivationReference>();

        [Persisted]
        private int m_NextActivityId = 1;

        private NintexConfiguration()
        {
        }

        private NintexConfiguration(SPFarm farm)
            : base("Nintex Workflow", farm)
        {
            Id = ConfigurationId;
        }

        internal static NintexConfiguration Local
        {
            get
            {
                SPFarm farm = SPFarm.Local;
                return farm.GetObject(ConfigurationId) as NintexConfiguration ?? new NintexConfiguration(farm);
            }
        }

        internal List<ActivityReference> Activities
        {
            get { return m_Activities ?? (m_Activities = new List<ActivityReference>()); }
        }

        internal List<ActivityActivationReference> Activations
        {
            get { return m_Activations ?? (m_Activations = new List<ActivityActivationReference>()); }
        }

        internal int NextActivityId
        {
            get { return m_NextActivityId; }
            set { m_NextActivityId = value; }
        }
    }
}

namespace Nintex.Workflow.Administration
{
    public static class AuthorisedTypes
    {
        private const string Owner = "Nintex Workflow";
        private const string TargetPath = "configuration/System.Workflow.ComponentModel.WorkflowCompiler/authorizedTypes/targetFx";

        /// <summary>
        /// Adds the web.config entry that lets the web application's workflows use the type.
        /// </summary>
        public static void InstallAuthorizedWorkflowTypes(SPWebApplication webApplication, string assembly, string typeName, string @namespace)
        {
            var modification = new SPWebConfigModification(
                string.Format("authorizedType[@Assembly=\"{0}\"][@Namespace=\"{1}\"][@TypeName=\"{2}\"][@Authorized=\"True\"]", assembly, @namespace, typeName),
                TargetPath)
            {
                Owner = Owner,
                Sequence = 0,
                Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode,
                Value = string.Format("<authorizedType Assembly=\"{0}\" Namespace=\"{1}\" TypeName=\"{2}\" Authorized=\"True\" />", assembly, @namespace, typeName)
            };
            if (!webApplication.WebConfigModifications.Contains(modification))
                webApplication.WebConfigModifications.Add(modification);
            webApplication.Update();
            webApplication.Farm.Services.GetValue<SPWebService>().ApplyWebConfigModifications();
        }
    }
}

namespace Nintex.Workflow.Common
{
    public static class Utility
    {
        /// <summary>
        /// Splits "A.B.Type" into "A.B" and "Type".
        /// </summary>
        public static void ExtractNamespaceAndClassName(string fullName, out string typeNamespace, out string typeName)
        {
            int dot = fullName.LastIndexOf('.');
            typeNamespace = dot < 0 ? string.Empty : fullName.Substring(0, dot);
            typeName = fullName.Substring(dot + 1);
        }
    }
}
