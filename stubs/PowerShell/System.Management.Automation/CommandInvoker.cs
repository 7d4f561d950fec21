// Stand-in for the part of the PowerShell shell that runs one command: it finds the cmdlet by name
// among the cmdlets it was given (a snap-in's), binds the arguments as the shell does, and runs the
// cmdlet. Arguments are the words of a command line: "-Name value", "-Switch", "-Switch:$false",
// and values without a name for the parameters that have a position. Parameter names and their
// aliases match without regard to case. A value becomes the parameter's type as the shell converts
// a string: unchanged for a string, through the type's constructor that takes a string (the pipe
// binds), else through the type's converter. The [Validate*] attributes are checked as each value
// is bound. Once the cmdlet's own parameters are bound, a cmdlet with dynamic parameters hands out
// the object whose properties take the arguments left; then every mandatory parameter must be
// bound. The cmdlet runs BeginProcessing, ProcessRecord and EndProcessing; what it writes is kept
// (output, warnings, errors), and warnings and errors are also written to the host's text writer.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace System.Management.Automation
{
    public sealed class CommandInvoker : ICommandRuntime
    {
        private readonly Dictionary<string, CmdletConfigurationEntry> _cmdlets;
        private readonly TextWriter _host;

        public CommandInvoker(IEnumerable<CmdletConfigurationEntry> cmdlets, TextWriter host)
        {
            _cmdlets = cmdlets.ToDictionary(c => c.Name, StringComparer.OrdinalIgnoreCase);
            _host = host ?? TextWriter.Null;
        }

        public Collection<object> Output { get; private set; }

        public Collection<string> Warnings { get; private set; }

        public Collection<ErrorRecord> Errors { get; private set; }

        /// <summary>
        /// Runs the command and gives back its output. A terminating error ends it with a
        /// CmdletInvocationException, arguments that do not fit with a ParameterBindingException.
        /// </summary>
        public Collection<object> Invoke(string commandName, params string[] arguments)
        {
            CmdletConfigurationEntry entry;
            if (!_cmdlets.TryGetValue(commandName, out entry))
            {
                throw new ParameterBindingException(string.Format("The term '{0}' is not recognized as the name of a cmdlet.", commandName));
            }
            var cmdlet = (Cmdlet)Activator.CreateInstance(entry.ImplementingType, true);
            Bind(cmdlet, arguments);
            Output = new Collection<object>();
            Warnings = new Collection<string>();
            Errors = new Collection<ErrorRecord>();
            cmdlet.CommandRuntime = this;
            try
            {
                cmdlet.Run();
            }
            catch (CmdletInvocationException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new CmdletInvocationException(new ErrorRecord(exception, exception.GetType().Name, ErrorCategory.NotSpecified, null));
            }
            return Output;
        }

        private static void Bind(Cmdlet cmdlet, string[] arguments)
        {
            List<PropertyInfo> parameters = Parameters(cmdlet.GetType());
            var bound = new HashSet<PropertyInfo>();
            var named = new List<KeyValuePair<string, string>>();
            var positional = new Queue<string>();
            for (int i = 0; i < arguments.Length; i++)
            {
                string argument = arguments[i];
                if (argument.Length < 2 || argument[0] != '-' || char.IsDigit(argument[1]))
                {
                    positional.Enqueue(argument);
                    continue;
                }
                string name = argument.Substring(1);
                string value = null;
                int colon = name.IndexOf(':');
                if (colon >= 0)
                {
                    value = name.Substring(colon + 1);
                    name = name.Substring(0, colon);
                }
                else
                {
                    PropertyInfo parameter = Find(parameters, name);
                    if (parameter == null || parameter.PropertyType != typeof(SwitchParameter))
                    {
                        if (i + 1 == arguments.Length)
                            throw new ParameterBindingException(string.Format("Missing an argument for parameter '{0}'.", name));
                        value = arguments[++i];
                    }
                }
                named.Add(new KeyValuePair<string, string>(name, value));
            }

            var left = new List<KeyValuePair<string, string>>();
            foreach (var pair in named)
            {
                PropertyInfo parameter = Find(parameters, pair.Key);
                if (parameter == null)
                    left.Add(pair);
                else
                    Set(cmdlet, parameter, pair.Value, bound);
            }
            foreach (PropertyInfo parameter in parameters.Where(p => Attribute(p).Position >= 0 && !bound.Contains(p)).OrderBy(p => Attribute(p).Position))
            {
                if (positional.Count == 0)
                    break;
                Set(cmdlet, parameter, positional.Dequeue(), bound);
            }
            if (positional.Count > 0)
                throw new ParameterBindingException(string.Format("A positional parameter cannot be found that accepts argument '{0}'.", positional.Peek()));

            var dynamicCmdlet = cmdlet as IDynamicParameters;
            object dynamicParameters = dynamicCmdlet == null ? null : dynamicCmdlet.GetDynamicParameters();
            List<PropertyInfo> dynamicProperties = dynamicParameters == null ? new List<PropertyInfo>() : Parameters(dynamicParameters.GetType());
            foreach (var pair in left)
            {
                PropertyInfo parameter = Find(dynamicProperties, pair.Key);
                if (parameter == null)
                    throw new ParameterBindingException(string.Format("A parameter cannot be found that matches parameter name '{0}'.", pair.Key));
                Set(dynamicParameters, parameter, pair.Value, bound);
            }

            PropertyInfo missing = parameters.Concat(dynamicProperties).FirstOrDefault(p => Attribute(p).Mandatory && !bound.Contains(p));
            if (missing != null)
                throw new ParameterBindingException(string.Format("Missing mandatory parameter '{0}'.", missing.Name));
        }

        private static List<PropertyInfo> Parameters(Type type)
        {
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.IsDefined(typeof(ParameterAttribute), true)).ToList();
        }

        private static ParameterAttribute Attribute(PropertyInfo parameter)
        {
            return (ParameterAttribute)parameter.GetCustomAttributes(typeof(ParameterAttribute), true)[0];
        }

        private static PropertyInfo Find(List<PropertyInfo> parameters, string name)
        {
            return parameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)
                || p.GetCustomAttributes(typeof(AliasAttribute), true).Cast<AliasAttribute>().Any(a => a.AliasNames.Contains(name, StringComparer.OrdinalIgnoreCase)));
        }

        private static void Set(object target, PropertyInfo parameter, string text, HashSet<PropertyInfo> bound)
        {
            if (bound.Contains(parameter))
                throw new ParameterBindingException(string.Format("Cannot bind parameter '{0}' because it is specified more than once.", parameter.Name));
            object value;
            try
            {
                value = Convert(text, parameter.PropertyType);
            }
            catch (Exception exception)
            {
                exception = exception is TargetInvocationException ? exception.InnerException : exception;
                throw new ParameterBindingException(string.Format("Cannot process argument transformation on parameter '{0}'. {1}", parameter.Name, exception.Message));
            }
            foreach (ValidateArgumentsAttribute validation in parameter.GetCustomAttributes(typeof(ValidateArgumentsAttribute), true))
            {
                string refusal = validation.Check(value);
                if (refusal != null)
                    throw new ParameterBindingException(string.Format("Cannot validate argument on parameter '{0}'. {1}", parameter.Name, refusal));
            }
            parameter.SetValue(target, value, null);
            bound.Add(parameter);
        }

        private static object Convert(string text, Type type)
        {
            if (text == "$null")
                return null;
            if (type == typeof(SwitchParameter))
                return new SwitchParameter(text == null || !string.Equals(text, "$false", StringComparison.OrdinalIgnoreCase));
            if (type == typeof(string))
                return text;
            if (type == typeof(bool))
                return string.Equals(text, "$true", StringComparison.OrdinalIgnoreCase) || bool.Parse(text);
            ConstructorInfo constructor = type.GetConstructor(new[] { typeof(string) });
            return constructor != null ? constructor.Invoke(new object[] { text }) : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        void ICommandRuntime.WriteObject(object sendToPipeline)
        {
            Output.Add(sendToPipeline);
        }

        void ICommandRuntime.WriteWarning(string text)
        {
            Warnings.Add(text);
            _host.WriteLine("WARNING: " + text);
        }

        void ICommandRuntime.WriteError(ErrorRecord errorRecord)
        {
            Errors.Add(errorRecord);
            _host.WriteLine("ERROR: " + errorRecord);
        }

        bool ICommandRuntime.ShouldProcess(string target)
        {
            return true;
        }

        void ICommandRuntime.ThrowTerminatingError(ErrorRecord errorRecord)
        {
            throw new CmdletInvocationException(errorRecord);
        }
    }
}
