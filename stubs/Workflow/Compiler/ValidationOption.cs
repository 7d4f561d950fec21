// Stand-in for WF3's validation options (System.Workflow.ComponentModel.Compiler), plus
// ActivityValidationOptionsAttribute, which the activities name in this namespace though WF3 has
// no such type. The options are markers only: nothing validates workflows here.
namespace System.Workflow.ComponentModel.Compiler
{
    public enum ValidationOption
    {
        Optional
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ValidationOptionAttribute : Attribute
    {
        public ValidationOptionAttribute(ValidationOption validationOption)
        {
        }
    }

    public enum ActivityValidationOption
    {
        Required
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ActivityValidationOptionsAttribute : Attribute
    {
        public ActivityValidationOptionsAttribute(ActivityValidationOption option)
        {
        }
    }
}
