/*
 * Adjusts Json.NET contract resolution for ERP types in three ways: camel-cased property names,
 * ERPType properties written as enum names, and object contracts for certain collection types.
 * Collection types that derive from ERPObject and declare their own data-member properties are
 * serialized as JSON objects of those properties instead of as arrays of their items.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;

namespace ERPConnectServices
{
    /// <summary>
    /// Resolves json contracts for <see cref="ERPObject"/> objects.
    /// </summary>
    internal class ERPJsonContractResolver : DefaultContractResolver
    {
        protected override JsonContract CreateContract(Type objectType)
        {
            // Only public properties declared on the type itself count, so a collection that
            // inherits its DataMember properties from a base class still gets the default
            // contract.
            if (
                typeof(System.Collections.IEnumerable).IsAssignableFrom(objectType) &&
                typeof(ERPObject).IsAssignableFrom(objectType) &&
                objectType.GetProperties().Any(p => p.DeclaringType == objectType && p.GetCustomAttributes(typeof(DataMemberAttribute), false).Length > 0))
            {
                var contract = CreateObjectContract(objectType);
                return contract;
            }

            return base.CreateContract(objectType);
        }

        protected override IList<JsonProperty> CreateProperties(Type objectType, MemberSerialization memberSerialization)
        {
            var result = base.CreateProperties(objectType, memberSerialization);

            if (typeof(ERPObject).IsAssignableFrom(objectType))
            {
                // A converter already set on the property, for example by an attribute, is kept.
                // Otherwise the value is written as its name, such as "CHAR", rather than as a
                // number.
                foreach (var e in result.Where(p => p.PropertyType == typeof(ERPType)))
                {
                    if (e.Converter == null)
                        e.Converter = new Newtonsoft.Json.Converters.StringEnumConverter();
                }
            }

            return result;
        }

        protected override string ResolvePropertyName(string propertyName)
        {
            return ToCamelCase(propertyName);
        }

        public static string ToCamelCase(string s)
        {
            if (s == null || s.Length == 0)
            {
                return s;
            }

            if (!char.IsUpper(s[0]))
            {
                return s;
            }

            // A name with no lowercase letters, such as "ID", is returned unchanged.
            if (IsAllCapsString(s))
            {
                return s;
            }
            var sb = new StringBuilder();
            for (var i = 0; i < s.Length; i++)
            {
                if (i == 0 || i + 1 >= s.Length || char.IsUpper(s[i + 1]))
                {
                    var c = char.ToLower(s[i]);
                    sb.Append(c);
                }
                else
                {
                    sb.Append(s.Substring(i));
                    break;
                }
            }
            return sb.ToString();
        }

        public static bool IsAllCapsString(string s)
        {
            // Non-letters are removed first, so digits and underscores do not count: "MAX_LEN"
            // counts as all caps. An input with no letters at all also counts as all caps.
            var input = Regex.Replace(s, @"[^a-zA-Z]", "");
            for (var i = 0; i < input.Length; i++)
            {
                if (!char.IsUpper(input[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
