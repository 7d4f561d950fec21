/*
 * Provides string guard and helper extensions. The guards throw ArgumentNullException for null,
 * empty or whitespace-only input, and the GetOr forms return the string so it can be used inline.
 * The rest are small text utilities for formatting, trimming ends, clipping, extracting text and
 * searching. Most of them treat null or whitespace-only input as "no value" through
 * IsNullOrWhiteSpace and return it unchanged instead of throwing.
 */
namespace ERPConnectServices
{
    using System;
    using System.Linq;
    using System.Security.Principal;
    using System.Text;

    internal static class StringExtensions
    {
        public static void ThrowIfNullOrEmpty(this string s, string name)
        {
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>
        /// Always reports "s" as the parameter name.
        /// </summary>
        public static void ThrowIfNullOrWhiteSpace(this string s)
        {
            if (s.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException("s");
            }
        }

        public static void ThrowIfNullOrWhiteSpace(this string s, string name)
        {
            if (s.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void ThrowIfNullOrWhiteSpace(this string s, string name, string message)
        {
            if (s.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException(name, message);
            }
        }

        public static void ThrowIfNullOrWhiteSpace(this string s, string name, string format, params object[] args)
        {
            if (s.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException(name, format.ReplaceWith(args));
            }
        }

        public static string GetOrThrowIfNullOrEmpty(this string s, string name)
        {
            if (s.IsNullOrEmpty())
            {
                throw new ArgumentNullException(name);
            }
            return s;
        }

        public static string GetOrThrowIfNullOrEmpty(this string s, string name, string message)
        {
            if (s.IsNullOrEmpty())
            {
                throw new ArgumentNullException(name, message);
            }
            return s;
        }

        public static string GetOrThrowIfNullOrWhiteSpace(this string s, string name)
        {
            if (s.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException(name);
            }
            return s;
        }

        public static string GetOrThrowIfNullOrWhiteSpace(this string s, string name, string message)
        {
            if (s.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException(name, message);
            }
            return s;
        }

        /// <summary>
        /// This string overload is chosen over the generic object ValueOrDefault. Unlike that one,
        /// it also treats empty and whitespace-only strings as missing.
        /// </summary>
        public static string ValueOrDefault(this string s)
        {
            return s.ValueOrDefault(null);
        }

        public static string ValueOrDefault(this string s, string defaultValue)
        {
            return s.IsNullOrWhiteSpace() ? defaultValue : s;
        }

        /// <summary>
        /// Null or whitespace input comes back as it was. For example, "a" becomes "a/", while "a/"
        /// is left as is.
        /// </summary>
        public static string AddSlash(this string s)
        {
            if (s.IsNullOrWhiteSpace())
            {
                return s;
            }
            return s.EndsWith("/") ? s : s + "/";
        }

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// An empty string has no non-whitespace character, so it counts as whitespace, and so does
        /// null.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string s)
        {
            if (s != null)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    if (!char.IsWhiteSpace(s[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A blank format is returned unformatted. Otherwise string.Format throws FormatException
        /// if a placeholder refers past args.
        /// </summary>
        public static string ReplaceWith(this string s, params object[] args)
        {
            return s.IsNullOrWhiteSpace() ? s : string.Format(s, args);
        }

        public static string RemoveFromEnd(this string s, string value)
        {
            // Removes one trailing occurrence. For example, "file.txt" with ".txt" gives "file".
            return s != null && s.EndsWith(value) ? s.Substring(0, s.LastIndexOf(value)) : s;
        }

        /// <summary>
        /// The result length equals maxLength, with three characters spent on "...". For example,
        /// "abcdefgh" clipped to 6 gives "abc...". If maxLength is 3 or less, the string is left
        /// whole.
        /// </summary>
        public static string Clip(this string s, int maxLength)
        {
            if (!s.IsNullOrWhiteSpace() && maxLength > 3 && s.Length > maxLength)
            {
                s = s.Substring(0, maxLength - 3) + "...";
            }
            return s;
        }

        public static string ToValidJsonPropertyName(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            var sb = new StringBuilder();
            foreach (char c in s.ToCharArray())
            {
                // IsLower and IsUpper accept only lowercase and uppercase letters, so other letter
                // categories (for example, letters with no case) are replaced by '_'.
                sb.Append(char.IsLower(c) || char.IsUpper(c) || char.IsDigit(c) || c == '_' ? c : '_');
            }
            var result = sb.ToString();
            // A leading digit is prefixed with '_'. For example, "1st-name" becomes "_1st_name".
            return (char.IsDigit(result[0])) ? "_" + result : result;
        }

        /// <summary>
        /// Empty input gives an empty string, while a missing marker gives null, so callers must
        /// handle both.
        /// </summary>
        public static string SubstringBetween(this string s, string prefix, string suffix)
        {
            if (s.IsNullOrEmpty() || prefix.IsNullOrEmpty() || suffix.IsNullOrEmpty())
            {
                return string.Empty;
            }

            var indexPrefix = s.IndexOf(prefix);
            // The suffix is searched from the start of the string. If the first suffix comes
            // before the prefix, the result is null even when a later suffix follows the prefix.
            // For example, "[a](b)" with "(" and ")" gives "b".
            var indexSuffix = s.IndexOf(suffix);

            if (indexPrefix > -1 && indexSuffix > -1 && indexSuffix > indexPrefix)
            {
                var sb = new StringBuilder();
                indexPrefix += prefix.Length;
                while (indexPrefix < indexSuffix)
                {
                    sb.Append(s[indexPrefix++]);
                }
                return sb.ToString();
            }
            return null;
        }

        /// <summary>
        /// nth counts from 1. Each search starts one character after the previous match, so
        /// overlapping matches count. For example, "aaa" searched for "aa" with nth 2 gives 1. With
        /// fewer than nth matches, the result is -1.
        /// </summary>
        public static int NthIndexOf(this string str, string value, int nth = 1)
        {
            if (nth <= 0)
            {
                throw new ArgumentException("Can not find the zeroth index of substring in string. Must start with 1");
            }

            int result = str.IndexOf(value);
            for (int i = 1; i < nth; i++)
            {
                if (result == -1)
                {
                    return -1;
                }

                result = str.IndexOf(value, result + 1);
            }

            return result;
        }
    }
}
