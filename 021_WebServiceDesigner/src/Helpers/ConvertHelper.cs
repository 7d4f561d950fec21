using System;
using System.CodeDom;
using System.Linq;
using System.Text;
namespace WebServiceDesigner.Helpers
{
    #region Usings
    #endregion

    /// <summary>
    /// Static helpers for identifier checks, escaping and delimiter-safe joining of strings kept in
    /// settings.
    /// </summary>
    static class ConvertHelper
    {
        #region Lists

        /// <summary>
        /// Compared after upper-casing the name, so every entry must be upper case; matching is
        /// whole-name, not prefix. "STRUCTURE" appears twice, which does not change the result of
        /// Contains.
        /// </summary>
        private static string[] _reservedNames =
            {
                "TABLE", "STRUCTURE", 
                "ABSTRACT", "ADDHANDLER", "ALIAS", "ANSI", "AS", 
                "ASSEMBLY", "AUTO", "BASE", "BINARY", "BOOL", "BOOLEAN", "BREAK", "BYREF", 
                "BYTE", "BYVAL", "CASE", "CATCH", "CHAR",
                "CHECKED", "CLASS", "CONST", "CONTINUE", "CUSTOM", "DATE", "DATETIME", 
                "DECIMAL", "DEFAULT", "DELEGATE", "DIRECTCAST", "DO", "DOUBLE",
                "EACH", "ELSE", "ELSEIF", "END", "ENUM", 
                "ERROR", "EVENT", "EXPLICIT", "EXTERN", "FALSE",
                "FINALLY", "FIXED", "FLOAT", "FOR", "FOREACH", "FRIEND", "FROM", "GET", 
                "GLOBAL", "GOTO", "GROUP", "HANDLES", "IF", "IMPLEMENTS", "IMPLICIT",
                "IN", "INT", "INT32", "INT64", "INTERFACE", "INTERNAL", "INTO", "IS",
                "JOIN", "KEY", "LET", "LIB", "LOCK", "LONG", "LOOP",
                "ME", "MODULE", "MUSTINHERIT", "MUSTOVERRIDE", "MYBASE", "MYCLASS",
                "NAMESPACE", "NARROWING", "NEXT", "NOTHING", "NOTINHERITABLE", "NOTOVERRIDABLE", "NULL",
                "OBJECT", "OF", "OFF", "ON", "OPERATOR", "OPTION", "OPTIONAL", "ORDERBY", "OUT", "OVERLOADS", "OVERRIDABLE", "OVERRIDE", "OVERRIDES", 
                "PARAMARRAY", "PARAMS", "PARTIAL", "PRESERVE", "PRIVATE", "PROTECTED", "PUBLIC", 
                "RAISEEVENT", "READONLY", "REF", "REMOVEHANDLER", "RESUME", "RETURN",
                "SBYTE", "SEALED", "SELECT", "SET", "SHADOWS", "SHARED", "SHORT", "SINGLE", "SIZEOF", "STACKALLOC", "STATIC", "STEP",
                "STRING", "STRUCT", "STRUCTURE", "SUB", "SWITCH",
                "TEXT", "THEN", "THIS", "THROW", "TO", "TRUE", "TRY", "TRYCAST", "TYPEOF",
                "UINT", "ULONG", "UNCHECKED", "UNICODE", "UNSAFE", "UNTIL", "USHORT", "USING", 
                "VALUE", "VALUES", "VAR", "VIRTUAL", "VOID", "VOLATILE",
                "WHEN", "WHERE", "WHILE", "WIDENING", "WITHEVENTS", "WRITEONLY",
                "YIELD"
            };
        #endregion


        #region Methods
        /// <summary>
        /// Joins the specified strings with the specified delimiter. If a string to be joined contains the specified delimiter, the delimiter will be replaced to avoid sttring split errors later.
        /// </summary>
        /// <param name="delimiter">Indicates the delimiter will be used for joining the strings.</param>
        /// <param name="replacement">Indicates the replacement of specified delimiter.</param>
        /// <param name="text">The strings to be joined with.</param>
        /// <returns>The string that containes the joned strings if the original string list is not null or empty; else, String.Empty.</returns>
        public static string Join(string delimiter, string replacement, params string[] text)
        {
            // A null array throws here; null elements become empty strings, so joining ("a", null)
            // with "#" gives "a#".
            StringBuilder sb = new StringBuilder();
            // An empty array yields an empty string, which Split turns back into an empty array
            // rather than one empty element.
            for (int i = 0; i < text.Length; i++)
            {
                // Replace the original delimiter with the replacement in the original string to avoid a later splitting error.
                sb.Append((text[i] ?? string.Empty).Replace(delimiter, replacement));

                // Do not append a delimiter at the end of the joined string.
                if (i + 1 < text.Length)
                    sb.Append(delimiter);
            }

            // Round trip with Split only holds if the replacement never occurs in the input text
            // itself; otherwise Split turns it into a delimiter too.
            return sb.ToString();
        }

        /// <summary>
        /// Splits the specified text with the specified delimiter. If a string should not be splitted, the specified replacement will be replaced back.
        /// </summary>
        /// <param name="delimiter">Indicates the delimiter will be used for splitting the strings.</param>
        /// <param name="replacement">Indicates the replacement of specified delimiter.</param>
        /// <param name="text">The text to be split.</param>
        /// <returns>String array containing the splitted values.</returns>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            // Null or empty input gives zero elements, matching what Join produced for an empty
            // array.
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }
            else
            {
                // StringSplitOptions.None keeps empty fields, so "a##b" gives three values and
                // field positions stay aligned.
                string[] values = text.Split(new string[] { delimiter }, StringSplitOptions.None);
                for (int i = 0; i < values.Length; i++)
                {
                    // Restores delimiters that Join escaped, e.g. "x&hs;y" becomes "x#y" with
                    // delimiter "#" and replacement "&hs;".
                    values[i] = values[i].Replace(replacement, delimiter);
                }

                return values;
            }
        }

        /// <summary>
        /// Encodes the specifed text to another representation.
        /// </summary>
        /// <param name="text">The text to be encoded.</param>
        /// <returns>The encoded text.</returns>
        public static string Encode(string text)
        {
            // Null stays null and empty stays empty instead of throwing.
            if (string.IsNullOrEmpty(text))
                return text;

            // Currently only backslash needs to be encoded.
            return text.Replace("\\", @"\u005C");
        }

        /// <summary>
        /// Decodes the specifed text from the text representation.
        /// </summary>
        /// <param name="text">The text to be decoded.</param>
        /// <returns>The decoded text.</returns>
        public static string Decode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // Currently only backslash needs to be decoded.
            return text.Replace(@"\u005C", @"\");
        }

        /// <summary>
        /// Determines whether the specifed string is a valid identifier. Only the combinations of letters, digits and underscores are permitted.
        /// </summary>
        /// <param name="name">The string to be checked.</param>
        /// <returns>True if the specifed string is a valid identifier; otherwise false.</returns>
        public static bool IsValidIdentifier(this string name)
        {
            // StartsWithLetterOrUnderscore fills letters for the loop below; the loop re-checks
            // every character, including the first.
            char[] letters;
            if (!name.StartsWithLetterOrUnderscore(out letters))
                return false;

            foreach (char item in letters)
            {
                // IsLower/IsUpper accept any Unicode cased letter, not just ASCII; uncased letters
                // and digits of other scripts follow char rules as well.
                if (!char.IsLower(item) && !char.IsUpper(item) && !char.IsDigit(item) && item != '_')
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specifed string is a valid namespace. Only the combinations of letters, digits, underscores and dots are permitted.
        /// </summary>
        /// <param name="name">The string to be checked.</param>
        /// <returns>True if the specifed string is a valid namespace; otherwise false.</returns>
        public static bool IsValidNamespace(string name)
        {
            char[] letters;
            if (!name.StartsWithLetterOrUnderscore(out letters))
                return false;

            foreach (char item in letters)
            {
                // Dots are accepted anywhere after the first character, so consecutive or trailing
                // dots such as "a..b." also pass.
                if (!char.IsLower(item) && !char.IsUpper(item) && !char.IsDigit(item) && item != '_' && item != '.')
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specifed name is a reserved name. Dummy names, such as table, structure etc., are regarded to be reserved names.
        /// </summary>
        /// <param name="name">The name going to be checked.</param>
        /// <returns>True if the specifed name is a reserved name; otherwise false.</returns>
        public static bool IsReservedName(this string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            // ToUpper uses the current culture, so the match can vary with culture for non-ASCII
            // letters.
            return _reservedNames.Contains(name.ToUpper());
        }

        /// <summary>
        /// Converts the specified string name to a valid identifier, all invalid characters will be removed.
        /// </summary>
        /// <param name="name">The string to be converted.</param>
        /// <returns>Returns a valid identifier string name.</returns>
        public static string ConvertNameToValidIdentifier(this string name)
        {
            // Null or empty is returned unchanged, so callers may still get an empty name back.
            if (string.IsNullOrEmpty(name))
                return name;

            StringBuilder sb = new StringBuilder();

            char[] letters = name.ToCharArray();
            foreach (char item in letters)
            {
                if (char.IsLower(item) || char.IsUpper(item) || char.IsDigit(item) || item == '_')
                    sb.Append(item);
            }

            // Input made only of invalid characters, such as "-/-", ends up empty here and is
            // returned empty.
            string result = sb.ToString();

            // If the string does not begin with a letter or an underscore, we need to insert a leading underscore.
            if (result.Length == 0 || !char.IsDigit(result.ToCharArray()[0]))
                return result;
            else
                return "_" + result;
        }

        /// <summary>
        /// Converts the specified string name to a valid identifier, all invalid characters will be removed.
        /// </summary>
        /// <param name="name">The string to be converted.</param>
        /// <param name="oldChar">The character to be converted; typically characters removed.</param>
        /// <param name="newChar">The character to be used for the conversion of oldChar.</param>
        /// <returns>Returns a valid identifier string name.</returns>
        public static string ConvertNameToValidIdentifier(this string name, char oldChar, char newChar)
        {
            if (string.IsNullOrEmpty(name))
                return name;

            // The replacement runs before filtering, so replacing '-' with '_' keeps "a-b" as
            // "a_b" instead of "ab".
            return ConvertHelper.ConvertNameToValidIdentifier(name.Replace(oldChar, newChar));
        }
        #endregion
    }
}
