// Stand-in for what SharePoint hands a workflow's activities: the site and web the workflow runs
// on, the user who started it, and the key of its list item.
using Microsoft.SharePoint.Workflow;

namespace Microsoft.SharePoint.WorkflowActions
{
    public class WorkflowContext
    {
        /// <summary>
        /// A workflow started on this web by its current user.
        /// </summary>
        public WorkflowContext(SPWeb web)
        {
            Web = web;
            Site = web.Site;
            InitiatorUser = web.CurrentUser;
        }

        public SPSite Site { get; private set; }

        public SPWeb Web { get; private set; }

        public SPUser InitiatorUser { get; private set; }
    }
}

namespace Microsoft.SharePoint.Workflow
{
    public class SPItemKey
    {
        public SPItemKey(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }
}

namespace Microsoft.SharePoint
{
    public enum SPFieldType
    {
        Text
    }
}
