// Stand-in for Nintex's run-time context of an action: it resolves the references a designer
// inserts into an action's settings. A reference is written {WorkflowVariable:Name} (a variable
// of the running workflow) or {Common:Key} with Key one of ItemID, ListID, Initiator,
// WorkflowInstanceID; references it does not know stay as they are. Names match without regard
// to case unless ContextDataOptions.PreserveIndexCase is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Workflow.ComponentModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WorkflowActions;

namespace Nintex.Workflow
{
    [Flags]
    public enum ContextDataOptions
    {
        None = 0,
        PreserveIndexCase = 1
    }

    public sealed class NWContextDataCollection
    {
        private readonly Dictionary<string, string> _values;

        internal NWContextDataCollection(StringComparer comparer)
        {
            _values = new Dictionary<string, string>(comparer);
        }

        /// <summary>
        /// The value of a reference such as "WorkflowVariable:Name", or null.
        /// </summary>
        public string this[string reference]
        {
            get
            {
                string value;
                return _values.TryGetValue(reference, out value) ? value : null;
            }
            internal set { _values[reference] = value; }
        }
    }

    public class NWWorkflowContext
    {
        private static readonly Regex Reference = new Regex(@"\{((?:WorkflowVariable|Common):[^{}]+)\}");

        private readonly WorkflowContext _context;
        private readonly Guid _listId;
        private readonly int _itemId;
        private readonly Guid _workflowInstanceId;
        private readonly Activity _activity;

        private NWWorkflowContext(WorkflowContext context, Guid listId, int itemId, Guid workflowInstanceId, Activity activity)
        {
            _context = context;
            _listId = listId;
            _itemId = itemId;
            _workflowInstanceId = workflowInstanceId;
            _activity = activity;
        }

        public static NWWorkflowContext GetContext(WorkflowContext context, Guid listId, int itemId, Guid workflowInstanceId, Activity activity)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            return new NWWorkflowContext(context, listId, itemId, workflowInstanceId, activity);
        }

        public SPUser WorkflowInitiator
        {
            get { return _context.InitiatorUser; }
        }

        public NWContextDataCollection GetContextData(ContextDataOptions options)
        {
            var data = new NWContextDataCollection((options & ContextDataOptions.PreserveIndexCase) != 0 ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
            data["Common:ItemID"] = _itemId.ToString(CultureInfo.InvariantCulture);
            data["Common:ListID"] = _listId.ToString();
            data["Common:Initiator"] = _context.InitiatorUser == null ? string.Empty : _context.InitiatorUser.LoginName;
            data["Common:WorkflowInstanceID"] = _workflowInstanceId.ToString();
            Activity workflow = WorkflowVariables.Root(_activity);
            foreach (DependencyProperty variable in WorkflowVariables.Of(workflow))
                data["WorkflowVariable:" + variable.Name] = Convert.ToString(workflow.GetValue(variable), CultureInfo.CurrentCulture);
            return data;
        }

        /// <summary>
        /// The text with its references replaced; null gives an empty text.
        /// </summary>
        public string AddContextDataToString(string text)
        {
            return AddContextDataToString(text, GetContextData(ContextDataOptions.None));
        }

        public string AddContextDataToString(string text, NWContextDataCollection contextData)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return Reference.Replace(text, match => contextData[match.Groups[1].Value] ?? match.Value);
        }
    }

    /// <summary>
    /// A workflow's variables are the dependency properties its own class registers (names that
    /// start with "__" are the workflow's context, not variables).
    /// </summary>
    internal static class WorkflowVariables
    {
        internal static Activity Root(Activity activity)
        {
            while (activity != null && activity.Parent != null)
                activity = activity.Parent;
            return activity;
        }

        internal static IEnumerable<DependencyProperty> Of(Activity workflow)
        {
            if (workflow == null)
                return Enumerable.Empty<DependencyProperty>();
            return DependencyProperty.FromType(workflow.GetType())
                .Where(p => !p.OwnerType.IsAssignableFrom(typeof(CompositeActivity)) && !p.Name.StartsWith("__", StringComparison.Ordinal));
        }

        internal static void Set(Activity workflow, string name, object value)
        {
            DependencyProperty variable = Of(workflow).FirstOrDefault(p => p.Name == name);
            if (variable == null)
                throw new InvalidOperationException("The workflow has no variable '" + name + "'.");
            workflow.SetValue(variable, variable.PropertyType == typeof(string) ? Convert.ToString(value, CultureInfo.CurrentCulture) : value);
        }
    }

    /// <summary>
    /// A workflow variable as the designer names it in an action's configuration.
    /// </summary>
    public class NWWorkflowVariable
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Marks a setting that names a site below the current one (designer metadata).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NWSubWebUrlEditorAttribute : Attribute
    {
    }
}
