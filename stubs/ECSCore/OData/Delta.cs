// Stands in for ASP.NET Web API OData v3's Delta<TEntity>: the body of a PATCH or MERGE request,
// read by the JSON formatter as a dynamic object. It records the properties of TEntity that the body
// sets, and Patch writes them, and only them, onto an entity.
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Reflection;

namespace System.Web.Http.OData
{
    public class Delta<TEntity> : DynamicObject where TEntity : class
    {
        private readonly Dictionary<PropertyInfo, object> _changed = new Dictionary<PropertyInfo, object>();

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            PropertyInfo property = typeof(TEntity).GetProperty(binder.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null || !property.CanWrite)
                return false;
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            _changed[property] = value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return true;
        }

        public void Patch(TEntity original)
        {
            foreach (var change in _changed)
                change.Key.SetValue(original, change.Value);
        }
    }
}
