using System;

namespace WebServiceDesigner
{
    /// <summary>
    /// A collection of helper <see cref="T:String"/> extensions.
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Throws <see cref="T:ArgumentNullException"/> if string s is null or empty.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="name">Parameter name of this string</param>
        public static void ThrowIfNullOrEmpty(this string s, string name)
        {
            // Empty strings throw too, though whitespace-only strings pass.
            if (string.IsNullOrEmpty(s)) { throw new ArgumentNullException(name); }
        }
        
        /// <summary>
        /// Throws <see cref="T:ArgumentNullException"/> if string s is null or contains only whitespaces.
        /// </summary>
        /// <param name="s">The string</param>
        public static void ThrowIfNullOrWhiteSpace(this string s)
        {
            // The parameter name is always reported as "s", whatever the caller's argument is
            // called.
            if (s.IsNullOrWhiteSpace()) { throw new ArgumentNullException("s"); }
        }

        /// <summary>
        /// Throws <see cref="T:ArgumentNullException"/> if string s is null or contains only whitespaces.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="name">Parameter name of this string</param>
        public static void ThrowIfNullOrWhiteSpace(this string s, string name)
        {
            if (s.IsNullOrWhiteSpace()) { throw new ArgumentNullException(name); }
        }

        /// <summary>
        /// Throws <see cref="T:ArgumentNullException"/> if string s is null or contains only whitespaces.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="name">Parameter name of this string</param>
        /// <param name="message">Message for the thrown exception</param>
        public static void ThrowIfNullOrWhiteSpace(this string s, string name, string message)
        {
            if (s.IsNullOrWhiteSpace()) { throw new ArgumentNullException(name, message); }
        }

        /// <summary>
        /// Throws <see cref="T:ArgumentNullException"/> if string s is null or contains only whitespaces.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="name">Parameter name of this string</param>
        /// <param name="format">Message format for the thrown exception</param>
        /// <param name="args">Message format arguments</param>
        public static void ThrowIfNullOrWhiteSpace(this string s, string name, string format, params object[] args)
        {
            // The message is built only when throwing, so a bad format string surfaces here
            // instead of as the expected exception.
            if (s.IsNullOrWhiteSpace()) { throw new ArgumentNullException(name, format.ReplaceWith(args)); }
        }

        /// <summary>
        /// Returns the string s or throws <see cref="T:ArgumentNullException"/> if string s is null or contains only whitespaces.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="name">Parameter name of this string</param>
        public static string GetOrThrowIfNullOrWhiteSpace(this string s, string name)
        {
            if (s.IsNullOrWhiteSpace()) { throw new ArgumentNullException(name); }
            return s;
        }

        /// <summary>
        /// Returns the string if it's not null or contains only whitespaces. Otherwise throws <see cref="T:ArgumentNullException"/>.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="name">Parameter name of this string</param>
        /// <param name="message">Message for the thrown exception</param>
        public static string GetOrThrowIfNullOrWhiteSpace(this string s, string name, string message)
        {
            if (s.IsNullOrWhiteSpace()) { throw new ArgumentNullException(name, message); }
            return s;
        }

        /// <summary>
        /// Returns the string if it is not null or whitespace, null otherwise.
        /// </summary>
        /// <param name="s">The string</param>
        public static string ValueOrDefault(this string s)
        {
            return s.ValueOrDefault(null);
        }

        /// <summary>
        /// Returns the string if it is not null or whitespace, else returns defaultValue.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="defaultValue">The default value in case the string is null or whitespace</param>
        public static string ValueOrDefault(this string s, string defaultValue)
        {
            if (s.IsNullOrWhiteSpace()) { return defaultValue; }
            else { return s; }
        }
        
        /// <summary>
        /// Wrapper for <see cref="String.IsNullOrEmpty(string)"/>.
        /// </summary>
        /// <param name="s">The string</param>
        /// <returns>True if the value parameter is null or an empty string (""); otherwise, false</returns>
        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// Indicates whether a specified string is null, empty, or consists only of white-space characters.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string s)
        {
            // A null string and an empty string both fall through to true; the loop only runs for
            // non-null input.
            if (s != null)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    // Any single non-whitespace character is enough to return false, so " a " is
                    // not whitespace.
                    if (!char.IsWhiteSpace(s[i])) { return false; }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a copy of this System.String object with each format item in this string
        /// replaced with the provided formatted values, using the conventions of the current culture. If this
        /// string is null or contains only whitespaces, this method returns the input string untouched.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="args">The format values</param>
        /// See <see cref="T:String.Format(string, object[])"/>
        public static string ReplaceWith(this string s, params object[] args)
        {
            // Null or whitespace-only format strings are returned as-is without calling
            // string.Format, so they never throw.
            if (!s.IsNullOrWhiteSpace()) { return string.Format(s, args); }
            else { return s; }
         }

        /// <summary>
        /// Checks whether the string starts with a letter or underscore.
        /// </summary>
        /// <param name="s">The string</param>
        /// <returns>True if the value parameter starts with a letter or underscore; otherwise, false</returns>
        public static bool StartsWithLetterOrUnderscore(this string s)
        {
            char[] chars;
            return s.StartsWithLetterOrUnderscore(out chars);
        }

        /// <summary>
        /// Checks whether the string starts with a letter or underscore.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="chars">This string chars are return in this out parameter.</param>
        /// <returns>True if the value parameter starts with a letter or underscore; otherwise, false</returns>
        public static bool StartsWithLetterOrUnderscore(this string s, out char[] chars)
        {
            // Null input yields a null chars array, while an empty string yields an empty array
            // and false.
            if (s != null)
            {
                chars = s.ToCharArray();

                // Only the first character is tested; for example "_abc" and "Äb" return true,
                // "1ab" returns false.
                return ((chars.Length > 0) && (char.IsLetter(chars[0]) || (chars[0] == '_')));
            }

            chars = null;
            return false;
        }

        /// <summary>
        /// Converts only the first character to lowercase, leaving the others unchanged.
        /// </summary>
        /// <param name="s">The string</param>
        /// <returns>A string which has the first letter converted to lowercase.</returns>
        public static string LowercaseFirst(this string s)
        {
            // Check for empty string
            if (s.IsNullOrEmpty()) { return s; }

            // Return the lowercase variant
            return char.ToLowerInvariant(s[0]) + (s.Length == 1 ? string.Empty : s.Substring(1));
        }

        /// <summary>
        /// Converts only the first character to uppercase, leaving the others unchanged.
        /// </summary>
        /// <param name="s">The string</param>
        /// <returns>A string which has the first letter converted to uppercase.</returns>
        public static string UppercaseFirst(this string s)
        {
            // Check for empty string
            if (s.IsNullOrEmpty()) { return s; }

            // Return the uppercase variant
            return char.ToUpperInvariant(s[0]) + (s.Length == 1 ? string.Empty : s.Substring(1));
        }

        /// <summary>
        /// If the string is "True" (ignoring case), return value true, else false.
        /// </summary>
        /// <param name="s">The string</param>
        /// <returns>The converted value of the string</returns>
        public static bool AsBoolean(this string s)
        {
            // Any text other than "true" or "false" in any case, including null, gives false.
            return s.AsBoolean(false);
        }

        /// <summary>
        /// If the string is "True" (ignoring case), return value true. 
        /// If the string is "False" (ignoring case), return value false. 
        /// If the string is neither of these, return specified default value.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="defaultValue">The string is neither "True" nor "False"</param>
        /// <returns>The converted value of the string</returns>
        public static bool AsBoolean(this string s, bool defaultValue)
        {
            bool value;

            // bool.TryParse ignores case and surrounding whitespace, so " TRUE " parses as true.
            if (bool.TryParse(s, out value)) { return value; }

            return defaultValue;
        }

        /// <summary>
        /// If the string is a valid integer (starting with + or - or not), return the parsed value, 
        /// else return zero.
        /// </summary>
        /// <param name="s">The string</param>
        /// <returns>The converted value of the string</returns>
        public static int AsInteger(this string s)
        {
            // Unparsable, null or out-of-range input such as "99999999999" returns zero.
            return s.AsInteger(0);
        }

        /// <summary>
        /// If the string is a valid integer (starting with + or - or not), return the parsed value, 
        /// else return specified default value.
        /// </summary>
        /// <param name="s">The string</param>
        /// <param name="defaultValue">The string is not parsable</param>
        /// <returns>The converted value of the string</returns>
        public static int AsInteger(this string s, int defaultValue)
        {
            int value;

            // int.TryParse uses the current culture and rejects values outside the Int32 range,
            // which then return the default.
            if (int.TryParse(s, out value)) { return value; }

            return defaultValue;
        }

        /// <summary>
        /// If T o is null, executes an action.
        /// </summary>
        public static T RunIfNull<T>(this T o, Action action) where T : class
        {
            // The action runs only when the object is null; the object itself is returned
            // unchanged either way, so calls can be chained.
            if (o == null && action != null)
            {
                action();
            }

            return o;
        }
    }
}
