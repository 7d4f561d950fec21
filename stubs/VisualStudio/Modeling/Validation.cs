// Stand-in for the Visual Studio DSL modeling SDK: validation. The controller calls every method marked
// [ValidationMethod] for the asked categories on each element of classes with validation enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.VisualStudio.Modeling.Validation
{
    /// <summary>
    /// LogError drops the elements it is given, so a message here is tied to no model element,
    /// unlike the modeling SDK, which records them with the message.
    /// </summary>
    [Flags]
    public enum ValidationCategories { None = 0, Open = 1, Save = 2, Menu = 4, Custom = 8, Load = 16 }

    public enum ValidationState { Disabled, Enabled, Inherited }

    public enum ViolationType { Error, Warning, Message }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ValidationStateAttribute : Attribute
    {
        public ValidationStateAttribute(ValidationState state) { State = state; }
        public ValidationState State { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ValidationMethodAttribute : Attribute
    {
        public ValidationMethodAttribute(ValidationCategories categories) { Categories = categories; }
        public ValidationCategories Categories { get; }
    }

    public sealed class ValidationMessage
    {
        internal ValidationMessage(string description, string code, ViolationType type)
        {
            Description = description; Code = code; Type = type;
        }
        public string Description { get; }
        public string Code { get; }
        public ViolationType Type { get; }
        public override string ToString() { return Type + " " + Code + ": " + Description; }
    }

    public class ValidationContext
    {
        internal readonly List<ValidationMessage> messages = new List<ValidationMessage>();
        internal ValidationContext(ValidationCategories categories) { Categories = categories; }
        public ValidationCategories Categories { get; }
        public void LogError(string description, string code, params ModelElement[] elements) { messages.Add(new ValidationMessage(description, code, ViolationType.Error)); }
    }

    public class ValidationController
    {
        private readonly List<ValidationMessage> messages = new List<ValidationMessage>();

        public IList<ValidationMessage> ValidationMessages { get { return messages.AsReadOnly(); } }

        public bool Validate(Store store, ValidationCategories categories) { return Validate(store.ElementDirectory.AllElements, categories); }
        /// <summary>
        /// This validates every element in the partition's store, not only the partition's own
        /// elements as the modeling SDK does.
        /// </summary>
        public bool Validate(Partition partition, ValidationCategories categories) { return Validate(partition.Store, categories); }

        /// <summary>Returns true when no error was logged.</summary>
        public bool Validate(IEnumerable<ModelElement> elements, ValidationCategories categories)
        {
            messages.Clear();
            var context = new ValidationContext(categories);
            foreach (ModelElement element in elements.ToList())
            {
                if (!IsEnabled(element.GetType())) continue;
                for (Type type = element.GetType(); type != null && type != typeof(ModelElement); type = type.BaseType)
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attribute = (ValidationMethodAttribute)Attribute.GetCustomAttribute(method, typeof(ValidationMethodAttribute));
                        if (attribute != null && (attribute.Categories & categories) != 0) method.Invoke(element, new object[] { context });
                    }
            }
            messages.AddRange(context.messages);
            return !messages.Any(m => m.Type == ViolationType.Error);
        }

        private static bool IsEnabled(Type type)
        {
            return type.GetCustomAttributes(typeof(ValidationStateAttribute), true).Cast<ValidationStateAttribute>().Any(a => a.State == ValidationState.Enabled);
        }
    }
}
