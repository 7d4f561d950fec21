// Stand-in for Windows PowerShell's engine (System.Management.Automation): the base class of cmdlets
// and what a cmdlet writes to (its command runtime), the attributes that declare cmdlets and their
// parameters, and snap-ins that list cmdlets by name. CommandInvoker (CommandInvoker.cs) does the
// shell's part for one command.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Management.Automation
{
    public abstract class Cmdlet
    {
        /// <summary>
        /// Where the cmdlet's output, warnings and errors go; the shell sets it before the run.
        /// </summary>
        public ICommandRuntime CommandRuntime { get; set; }

        protected virtual void BeginProcessing()
        {
        }

        protected virtual void ProcessRecord()
        {
        }

        protected virtual void EndProcessing()
        {
        }

        internal void Run()
        {
            BeginProcessing();
            ProcessRecord();
            EndProcessing();
        }

        public void WriteObject(object sendToPipeline)
        {
            CommandRuntime.WriteObject(sendToPipeline);
        }

        public void WriteWarning(string text)
        {
            CommandRuntime.WriteWarning(text);
        }

        public void WriteError(ErrorRecord errorRecord)
        {
            CommandRuntime.WriteError(errorRecord);
        }

        public bool ShouldProcess(string target)
        {
            return CommandRuntime.ShouldProcess(target);
        }

        public void ThrowTerminatingError(ErrorRecord errorRecord)
        {
            CommandRuntime.ThrowTerminatingError(errorRecord);
        }
    }

    public interface ICommandRuntime
    {
        void WriteObject(object sendToPipeline);

        void WriteWarning(string text);

        void WriteError(ErrorRecord errorRecord);

        bool ShouldProcess(string target);

        void ThrowTerminatingError(ErrorRecord errorRecord);
    }

    public enum ErrorCategory
    {
        NotSpecified,
        InvalidArgument,
        InvalidOperation,
        ObjectNotFound,
        ResourceUnavailable
    }

    public class ErrorRecord
    {
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            Exception = exception;
            FullyQualifiedErrorId = errorId;
            Category = errorCategory;
            TargetObject = targetObject;
        }

        public Exception Exception { get; private set; }

        public string FullyQualifiedErrorId { get; private set; }

        public ErrorCategory Category { get; private set; }

        public object TargetObject { get; private set; }

        public override string ToString()
        {
            return Exception.Message;
        }
    }

    /// <summary>
    /// A command that ended with a terminating error: one the cmdlet threw, or an exception that
    /// escaped it (ErrorRecord.Exception).
    /// </summary>
    public class CmdletInvocationException : Exception
    {
        public CmdletInvocationException(ErrorRecord errorRecord)
            : base(errorRecord.Exception.Message, errorRecord.Exception)
        {
            ErrorRecord = errorRecord;
        }

        public ErrorRecord ErrorRecord { get; private set; }
    }

    /// <summary>
    /// The arguments of a command do not fit its parameters.
    /// </summary>
    public class ParameterBindingException : Exception
    {
        public ParameterBindingException(string message)
            : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletAttribute : Attribute
    {
        public CmdletAttribute(string verbName, string nounName)
        {
            VerbName = verbName;
            NounName = nounName;
        }

        public string VerbName { get; private set; }

        public string NounName { get; private set; }

        public bool SupportsShouldProcess { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ParameterAttribute : Attribute
    {
        public ParameterAttribute()
        {
            Position = int.MinValue;
        }

        public bool Mandatory { get; set; }

        public int Position { get; set; }

        public bool ValueFromPipeline { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(params string[] aliasNames)
        {
            AliasNames = new Collection<string>(aliasNames);
        }

        public Collection<string> AliasNames { get; private set; }
    }

    /// <summary>
    /// A check of a parameter's argument before it is bound.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public abstract class ValidateArgumentsAttribute : Attribute
    {
        /// <summary>
        /// Null when the argument passes, else why it does not.
        /// </summary>
        internal abstract string Check(object argument);
    }

    public sealed class ValidateNotNullAttribute : ValidateArgumentsAttribute
    {
        internal override string Check(object argument)
        {
            return argument == null ? "The argument is null." : null;
        }
    }

    public sealed class ValidateNotNullOrEmptyAttribute : ValidateArgumentsAttribute
    {
        internal override string Check(object argument)
        {
            return argument == null || argument as string == string.Empty ? "The argument is null or empty." : null;
        }
    }

    public sealed class ValidateSetAttribute : ValidateArgumentsAttribute
    {
        public ValidateSetAttribute(params string[] validValues)
        {
            ValidValues = validValues;
        }

        public string[] ValidValues { get; private set; }

        internal override string Check(object argument)
        {
            return ValidValues.Contains(Convert.ToString(argument), StringComparer.OrdinalIgnoreCase)
                ? null
                : string.Format("The argument \"{0}\" does not belong to the set \"{1}\".", argument, string.Join(",", ValidValues));
        }
    }

    /// <summary>
    /// A cmdlet whose further parameters depend on the ones already bound.
    /// </summary>
    public interface IDynamicParameters
    {
        object GetDynamicParameters();
    }

    public struct SwitchParameter
    {
        private readonly bool _isPresent;

        public SwitchParameter(bool isPresent)
        {
            _isPresent = isPresent;
        }

        public bool IsPresent
        {
            get { return _isPresent; }
        }

        public bool ToBool()
        {
            return _isPresent;
        }
    }

    public static class VerbsCommon
    {
        public const string Get = "Get";
        public const string New = "New";
        public const string Remove = "Remove";
        public const string Set = "Set";
    }

    public static class VerbsLifecycle
    {
        public const string Start = "Start";
        public const string Stop = "Stop";
    }

    public static class VerbsDiagnostic
    {
        public const string Test = "Test";
    }

    /// <summary>
    /// A cmdlet as a snap-in registers it: its name and the class that implements it.
    /// </summary>
    public sealed class CmdletConfigurationEntry
    {
        public CmdletConfigurationEntry(string name, Type implementingType)
        {
            Name = name;
            ImplementingType = implementingType;
        }

        public string Name { get; private set; }

        public Type ImplementingType { get; private set; }
    }

    /// <summary>
    /// A snap-in that lists its cmdlets itself.
    /// </summary>
    public abstract class CustomPSSnapIn
    {
        public abstract Collection<CmdletConfigurationEntry> Cmdlets { get; }
    }
}
