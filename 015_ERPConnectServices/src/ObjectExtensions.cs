/*
 * Supplies guard and conversion helpers written as extension methods on any object. The ThrowIf
 * family throws when a boolean condition holds, and the receiver itself is not examined. The
 * ThrowIfNull and GetOrThrowIfNull families check the receiver for null, and the GetOr forms
 * return it so a check can be chained inline. The As and ValueOrDefault helpers return a fallback
 * instead of throwing. Formatted messages go through StringExtensions.ReplaceWith.
 */
namespace ERPConnectServices
{
    using System;
    using System.Security.Principal;

    internal static class ObjectExtensions
    {
        /// <summary>
        /// When called with only two strings, overload resolution picks the message overload below,
        /// so no formatting happens.
        /// </summary>
        public static void ThrowIf(this object o, bool condition, string format, params object[] args)
        {
            o.ThrowIf(condition, format.ReplaceWith(args));
        }

        public static void ThrowIf(this object o, bool condition, string message)
        {
            if (condition)
            {
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// Activator needs T to have a public constructor that takes one string. Otherwise
        /// Activator itself throws instead of T.
        /// </summary>
        public static void ThrowIf<T>(this object o, bool condition, string message)
            where T : Exception
        {
            if (condition)
            {
                throw Activator.CreateInstance(typeof(T), message) as T;
            }
        }

        public static void ThrowIfNull(this object o, string name)
        {
            if (o == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void ThrowIfNull(this object o, string name, Exception innerException)
        {
            if (o == null)
            {
                throw new ArgumentNullException(name, innerException);
            }
        }

        public static void ThrowIfNull(this object o, string name, string format, params object[] args)
        {
            if (o == null)
            {
                throw new ArgumentNullException(name, format.ReplaceWith(args));
            }
        }

        public static void ThrowIfNull(this object o, string name, string message)
        {
            if (o == null)
            {
                throw new ArgumentNullException(name, message);
            }
        }

        /// <summary>
        /// Here the string argument becomes the exception message, not a parameter name.
        /// </summary>
        public static void ThrowIfNull<T>(this object o, string message)
            where T : Exception
        {
            if (o == null)
            {
                throw Activator.CreateInstance(typeof(T), message) as T;
            }
        }

        public static void ThrowIfNotNull<T>(this object o, string message)
            where T : Exception
        {
            if (o != null)
            {
                throw Activator.CreateInstance(typeof(T), message) as T;
            }
        }

        public static T GetOrThrowIfNull<T>(this T o, string name)
            where T : class
        {
            if (o == null)
            {
                throw new ArgumentNullException(name);
            }
            return o;
        }

        public static T GetOrThrowIfNull<T>(this T o, string name, string format, params object[] args)
            where T : class
        {
            if (o == null)
            {
                throw new ArgumentNullException(name, format.ReplaceWith(args));
            }
            return o;
        }

        public static T GetOrThrowIfNull<T>(this T o, string name, string message)
            where T : class
        {
            if (o == null)
            {
                throw new ArgumentNullException(name, message);
            }
            return o;
        }

        /// <summary>
        /// For a non-nullable value type, o is never null, so o is returned unchanged.
        /// </summary>
        public static T ValueOrDefault<T>(this T o)
        {
            return o.ValueOrDefault(default(T));
        }

        public static T ValueOrDefault<T>(this T o, T defaultValue)
        {
            return o == null ? defaultValue : o;
        }

        /// <summary>
        /// Only an actual string is returned. Any other type gives defaultValue, and nothing is
        /// converted with ToString.
        /// </summary>
        public static string AsString(this object o, string defaultValue = null)
        {
            var s = o as string;
            return s != null ? s : defaultValue;
        }

        /// <summary>
        /// Matches a boxed int exactly. A boxed long, short or numeric string returns defaultValue.
        /// </summary>
        public static int AsInteger(this object o, int defaultValue = 0)
        {
            if (o != null && o is int)
            {
                return (int)o;
            }

            return defaultValue;
        }

        public static bool AsBoolean(this object o, bool defaultValue = false)
        {
            return o != null && o is bool ? (bool) o : defaultValue;
        }
    }
}
