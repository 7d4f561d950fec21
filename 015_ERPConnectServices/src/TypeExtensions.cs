using System;
using System.Linq;

namespace ERPConnectServices
{
    internal static class TypeExtensions
    {
        /// <summary>
        /// Whether <paramref name="type"/> derives from or implements <paramref name="baseType"/>,
        /// which may be a generic type definition such as ERPJsonConverter&lt;&gt;. A type does not
        /// inherit from itself.
        /// </summary>
        public static bool InheritsOrImplements(this Type type, Type baseType)
        {
            if (type == null || baseType == null || type == baseType)
                return false;

            if (!baseType.IsGenericTypeDefinition)
                return baseType.IsAssignableFrom(type);

            if (baseType.IsInterface)
                return type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == baseType);

            for (Type current = type.BaseType; current != null; current = current.BaseType)
            {
                if (current.IsGenericType && current.GetGenericTypeDefinition() == baseType)
                    return true;
            }

            return false;
        }
    }
}
