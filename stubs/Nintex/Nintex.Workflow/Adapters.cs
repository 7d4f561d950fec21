// Stand-in for Nintex's designer side of an action (Nintex.Workflow.Activities.Adapters): the
// adapter base the designer calls, the action's configuration with its parameters, and the helpers
// that put a configuration into an activity when a workflow is published and read it back. A
// parameter holds either a literal (PrimitiveValue) or a workflow variable; publishing sets the
// literal on the activity or binds the activity's property to the variable.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Workflow.ComponentModel;
using Microsoft.SharePoint;

namespace Nintex.Workflow.Activities.Adapters
{
    public abstract class GenericRenderingAction
    {
        protected ValidationSummary validationSummary = new ValidationSummary();

        /// <summary>
        /// The errors the last ValidateConfig found.
        /// </summary>
        public ValidationSummary ValidationSummary
        {
            get { return validationSummary; }
        }

        public abstract NWActionConfig GetDefaultConfig(GetDefaultConfigContext context);

        public abstract bool ValidateConfig(ActivityContext context);

        /// <summary>
        /// Adds the action's activity to context.ParentActivity, or returns it for the designer to add.
        /// </summary>
        public abstract CompositeActivity AddActivityToWorkflow(PublishContext context);

        public abstract NWActionConfig GetConfig(RetrieveConfigContext context);

        public abstract ActionSummary BuildSummary(ActivityContext context);
    }

    public interface IRunNow
    {
        bool AdministratorControlled { get; }

        RunNowResult ExecuteRunNow(RunNowContext context);
    }

    public class RunNowContext
    {
        public Dictionary<string, ActivityParameterHelper> ParameterHelpers { get; set; }

        public SPSite Site { get; set; }
    }

    public class RunNowResult
    {
        public string Data { get; set; }
    }

    public enum RunNowControlType
    {
        SingleLine,
        Multiline
    }

    public class RunNowParameterOptions
    {
        public bool Required { get; set; }

        public RunNowControlType ControlType { get; set; }
    }

    public class GetDefaultConfigContext
    {
    }

    public class RetrieveConfigContext : GetDefaultConfigContext
    {
        /// <summary>
        /// The published activity whose configuration is read back.
        /// </summary>
        public Activity Activity { get; set; }

        public IList<NWWorkflowVariable> Variables { get; set; }
    }

    public class ActivityContext
    {
        public NWActionConfig Configuration { get; set; }
    }

    public class PublishContext
    {
        public NWActionConfig Config { get; set; }

        public Activity ParentWorkflow { get; set; }

        public CompositeActivity ParentActivity { get; set; }
    }

    public class NWActionConfig
    {
        public NWActionConfig(GenericRenderingAction adapter)
        {
            Parameters = new ActivityParameter[0];
        }

        public ActivityParameter[] Parameters { get; set; }

        public ErrorHandling ErrorHandling { get; set; }

        /// <summary>
        /// The action's label in the workflow.
        /// </summary>
        public string TLabel { get; set; }

        /// <summary>
        /// Which results go into which variables; null unless multiple outputs are enabled.
        /// </summary>
        public MultiOutputValueInfo MultiOutputInfo { get; set; }

        /// <summary>
        /// A helper per parameter name, working on the parameters of this configuration.
        /// </summary>
        public Dictionary<string, ActivityParameterHelper> GetParameterHelpers()
        {
            return Parameters.ToDictionary(p => p.Name, p => new ActivityParameterHelper(p));
        }
    }

    public class ActivityParameter
    {
        public string Name { get; set; }

        public PrimitiveValue PrimitiveValue { get; set; }

        public NWWorkflowVariable Variable { get; set; }

        public RunNowParameterOptions RunNowOptions { get; set; }
    }

    public class PrimitiveValue
    {
        public string Value { get; set; }

        /// <summary>
        /// The SharePoint field type of the value, e.g. "Text".
        /// </summary>
        public string ValueType { get; set; }
    }

    public class ActivityParameterHelper
    {
        public ActivityParameterHelper(ActivityParameter parameter)
        {
            Parameter = parameter;
        }

        public ActivityParameter Parameter { get; private set; }

        /// <summary>
        /// The literal value, or null when the parameter names a variable.
        /// </summary>
        public string Value
        {
            get { return Parameter.PrimitiveValue == null ? null : Parameter.PrimitiveValue.Value; }
        }

        private string VariableName
        {
            get { return Parameter.Variable == null ? null : Parameter.Variable.Name; }
        }

        /// <summary>
        /// True when the parameter names a variable or holds a literal that converts to the type.
        /// </summary>
        public bool Validate(Type type, ActivityContext context)
        {
            if (!string.IsNullOrEmpty(VariableName))
                return true;
            if (string.IsNullOrEmpty(Value))
                return false;
            try
            {
                Convert.ChangeType(Value, type);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public void AssignTo(Activity activity, DependencyProperty property, PublishContext context)
        {
            if (!string.IsNullOrEmpty(VariableName))
                activity.SetBinding(property, new ActivityBind(context.ParentWorkflow.Name, VariableName));
            else if (Parameter.PrimitiveValue != null)
                activity.SetValue(property, Convert.ChangeType(Value ?? string.Empty, property.PropertyType));
        }

        public void RetrieveValue(Activity activity, DependencyProperty property, RetrieveConfigContext context)
        {
            ActivityBind bind = activity.GetBinding(property);
            if (bind != null)
                Parameter.Variable = new NWWorkflowVariable { Name = bind.Path };
            else if (Parameter.PrimitiveValue != null)
                Parameter.PrimitiveValue.Value = Convert.ToString(activity.GetValue(property));
        }
    }

    /// <summary>
    /// Whether an action captures its errors, and the variables that then get the outcome.
    /// </summary>
    public class ErrorHandling
    {
        public const string Key = "ErrorHandling";

        public bool CaptureErrors { get; set; }

        public NWWorkflowVariable ErrorOccurredOutput { get; set; }

        public NWWorkflowVariable ErrorMessageOutput { get; set; }

        public void AssignTo(Activity activity, DependencyProperty captureErrors, DependencyProperty errorOccurred, DependencyProperty errorMessage, PublishContext context)
        {
            activity.SetValue(captureErrors, CaptureErrors);
            if (ErrorOccurredOutput != null && !string.IsNullOrEmpty(ErrorOccurredOutput.Name))
                activity.SetBinding(errorOccurred, new ActivityBind(context.ParentWorkflow.Name, ErrorOccurredOutput.Name));
            if (ErrorMessageOutput != null && !string.IsNullOrEmpty(ErrorMessageOutput.Name))
                activity.SetBinding(errorMessage, new ActivityBind(context.ParentWorkflow.Name, ErrorMessageOutput.Name));
        }

        public static ErrorHandling BuildFrom(Activity activity, DependencyProperty captureErrors, DependencyProperty errorOccurred, DependencyProperty errorMessage, IList<NWWorkflowVariable> variables)
        {
            Func<DependencyProperty, NWWorkflowVariable> variable = property =>
            {
                ActivityBind bind = activity.GetBinding(property);
                if (bind == null)
                    return null;
                return (variables ?? new NWWorkflowVariable[0]).FirstOrDefault(v => v.Name == bind.Path) ?? new NWWorkflowVariable { Name = bind.Path };
            };
            return new ErrorHandling
            {
                CaptureErrors = (bool)activity.GetValue(captureErrors),
                ErrorOccurredOutput = variable(errorOccurred),
                ErrorMessageOutput = variable(errorMessage)
            };
        }
    }

    public class MultiOutputValueInfo
    {
        public MultiOutputValueInfo()
        {
            ValueStorageItems = new List<ValueStorage>();
        }

        public List<ValueStorage> ValueStorageItems { get; set; }
    }

    /// <summary>
    /// One result (ValueIdentifier, e.g. "output.PARAM") that goes into one variable.
    /// </summary>
    public class ValueStorage
    {
        public string ValueIdentifier { get; set; }

        public string VariableName { get; set; }

        /// <summary>
        /// The variable's type, e.g. "Text".
        /// </summary>
        public string VariableType { get; set; }
    }

    public static class MultiOutputUtil
    {
        public static void EnableConfig(NWActionConfig config)
        {
            if (config.MultiOutputInfo == null)
                config.MultiOutputInfo = new MultiOutputValueInfo();
        }

        /// <summary>
        /// Each mapping needs a result and a variable.
        /// </summary>
        public static bool ValidateConfigForMultiOutput(ActivityContext context, ValidationSummary summary)
        {
            bool valid = true;
            MultiOutputValueInfo info = context.Configuration.MultiOutputInfo;
            if (info == null)
                return true;
            foreach (ValueStorage item in info.ValueStorageItems)
            {
                if (string.IsNullOrEmpty(item.ValueIdentifier) || string.IsNullOrEmpty(item.VariableName))
                {
                    summary.AddError("Multiple outputs", ValidationSummaryErrorType.MissingParameter);
                    valid = false;
                }
            }
            return valid;
        }

        public static void EnableActivity(Activity activity, DependencyProperty multiOutputInfo, PublishContext context)
        {
            activity.SetValue(multiOutputInfo, context.Config.MultiOutputInfo);
        }

        public static void SetMultiOutputInfoInConfig(NWActionConfig config, DependencyProperty multiOutputInfo, RetrieveConfigContext context)
        {
            config.MultiOutputInfo = (MultiOutputValueInfo)context.Activity.GetValue(multiOutputInfo) ?? new MultiOutputValueInfo();
        }
    }

    public class ActivityFlags
    {
        private string _label;

        public void AddLabelsFromConfig(PublishContext context)
        {
            _label = context.Config.TLabel;
        }

        public void AssignTo(Activity activity)
        {
            activity.Description = _label;
        }
    }

    public class ActionSummary
    {
        public ActionSummary(string format, params object[] args)
        {
            Text = string.Format(format, args);
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public enum ValidationSummaryErrorType
    {
        NoPrimitiveValue,
        MissingParameter
    }

    public class ValidationSummary
    {
        private readonly List<string> _errors = new List<string>();

        public IList<string> Errors
        {
            get { return _errors; }
        }

        public void AddError(string parameterName, ValidationSummaryErrorType errorType)
        {
            _errors.Add(parameterName + ": " + errorType);
        }
    }

    public enum PropertyLoadBehavior
    {
        RequiredPrimitive,
        OptionalPrimitive,
        OptionalNWWorkflowVariable,
        MultiOutputValueInfo
    }

    /// <summary>
    /// Where the designer finds a property's value in the action's configuration (metadata).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ActivityParameterPropertyAttribute : Attribute
    {
        public string SearchPath { get; set; }

        public string ConfigurationKey { get; set; }

        public PropertyLoadBehavior LoadBehavior { get; set; }

        public bool IsVariableCandidate { get; set; }

        public string ValidationDelegate { get; set; }
    }

    public static class ActivityParameterFields
    {
        /// <summary>
        /// The editor of long texts in the designer's property grid.
        /// </summary>
        public const string ExpandableTextEditor = "System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
    }
}
