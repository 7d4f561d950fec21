// Stand-in for WF3's dependency properties and bindings: an object keeps its property values by
// DependencyProperty; a property bound with ActivityBind reads and writes the member of another
// activity of the same workflow (e.g. a workflow variable) instead.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System.Workflow.ComponentModel
{
    public sealed class DependencyProperty
    {
        private static readonly List<DependencyProperty> s_registered = new List<DependencyProperty>();

        private DependencyProperty(string name, Type propertyType, Type ownerType)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
        }

        public string Name { get; private set; }

        public Type PropertyType { get; private set; }

        public Type OwnerType { get; private set; }

        /// <summary>
        /// Each call appends a new property, even for a name and owner type already registered.
        /// WF3's Register throws when the owner type already has a property of that name.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            var property = new DependencyProperty(name, propertyType, ownerType);
            lock (s_registered)
                s_registered.Add(property);
            return property;
        }

        /// <summary>
        /// The properties registered for this type and its base types.
        /// </summary>
        public static IList<DependencyProperty> FromType(Type ownerType)
        {
            lock (s_registered)
                return s_registered.Where(p => p.OwnerType.IsAssignableFrom(ownerType)).ToList();
        }

        internal object DefaultValue
        {
            get { return PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null; }
        }
    }

    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, ActivityBind> _bindings = new Dictionary<DependencyProperty, ActivityBind>();

        public object GetValue(DependencyProperty dependencyProperty)
        {
            ActivityBind bind;
            if (_bindings.TryGetValue(dependencyProperty, out bind))
                return bind.GetRuntimeValue((Activity)this, dependencyProperty.PropertyType);
            object value;
            return _values.TryGetValue(dependencyProperty, out value) ? value : dependencyProperty.DefaultValue;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value)
        {
            ActivityBind bind;
            if (_bindings.TryGetValue(dependencyProperty, out bind))
                bind.SetRuntimeValue((Activity)this, value);
            else
                _values[dependencyProperty] = value;
        }

        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind)
        {
            _bindings[dependencyProperty] = bind;
        }

        /// <summary>
        /// The binding of this property, or null.
        /// </summary>
        public ActivityBind GetBinding(DependencyProperty dependencyProperty)
        {
            ActivityBind bind;
            return _bindings.TryGetValue(dependencyProperty, out bind) ? bind : null;
        }
    }

    /// <summary>
    /// Binds a property to the member Path of the activity Name in the same workflow.
    /// </summary>
    public sealed class ActivityBind
    {
        public ActivityBind(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; set; }

        public string Path { get; set; }

        public object GetRuntimeValue(Activity activity, Type targetType)
        {
            object source = FindActivity(activity);
            MemberInfo member = FindMember(source);
            var property = member as PropertyInfo;
            return property != null ? property.GetValue(source, null) : ((FieldInfo)member).GetValue(source);
        }

        public void SetRuntimeValue(Activity activity, object value)
        {
            object target = FindActivity(activity);
            MemberInfo member = FindMember(target);
            var property = member as PropertyInfo;
            if (property != null)
                property.SetValue(target, value, null);
            else
                ((FieldInfo)member).SetValue(target, value);
        }

        private Activity FindActivity(Activity activity)
        {
            Activity root = activity;
            while (root.Parent != null)
                root = root.Parent;
            Activity found = root.Name == Name ? root : root.GetActivityByName(Name);
            if (found == null)
                throw new InvalidOperationException("Activity '" + Name + "' of the binding is not in the workflow.");
            return found;
        }

        /// <summary>
        /// Path must name exactly one public instance property or field of the bound activity.
        /// WF3's binding paths can also walk nested members.
        /// </summary>
        private MemberInfo FindMember(object source)
        {
            MemberInfo member = (MemberInfo)source.GetType().GetProperty(Path, BindingFlags.Instance | BindingFlags.Public)
                ?? source.GetType().GetField(Path, BindingFlags.Instance | BindingFlags.Public);
            if (member == null)
                throw new InvalidOperationException("Activity '" + Name + "' has no member '" + Path + "'.");
            return member;
        }
    }
}
