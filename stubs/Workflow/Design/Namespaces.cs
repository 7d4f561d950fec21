// The activities import System.Workflow.ComponentModel.Design and .Serialization but use none of
// their types; these two empty WF3 classes make the namespaces exist.
namespace System.Workflow.ComponentModel.Design
{
    public class ActivityDesigner
    {
    }
}

namespace System.Workflow.ComponentModel.Serialization
{
    public class WorkflowMarkupSerializer
    {
    }
}
