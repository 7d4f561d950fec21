/*
 * Tests whether a string begins with a letter (any Unicode letter, per Char.IsLetter) or an
 * underscore; null and empty strings give false, and one overload also returns the characters,
 * null for null input.
 */
using System;

namespace BCSConnector
{
    static class StringExtensions
    {
        public static Boolean StartsWithLetterOrUnderscore(this String s)
        {
            char[] chars;
            return StartsWithLetterOrUnderscore(s, out chars);
        }

        public static Boolean StartsWithLetterOrUnderscore(this String s, out char[] chars)
        {
            if (s == null)
            {
                chars = null;
                return false;
            }
            // The array is handed back even when the result is false, so callers get the
            // characters of any non-null string.
            chars = s.ToCharArray();
            return chars.Length > 0 && (Char.IsLetter(chars[0]) || chars[0] == '_');
        }
    }
}
