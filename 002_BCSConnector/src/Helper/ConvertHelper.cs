using System;
using System.Linq;
using System.Text;

namespace BCSConnector.Helper
{
    /// <summary>
    /// Class <c>ConvertHelper</c> contains handy methods to simplify convert and conversion methods. 
    /// </summary>
    internal static class ConvertHelper
    {
        #region Class Fields

        private static string[] _reservedNames = new string[]
            {
                "ABSTRACT", "ADDHANDLER", "ALIAS", "ANSI", "AS", "ASSEMBLY", "AUTO", "BASE", "BINARY", 
                "BOOL", "BREAK", "BYREF", "BYTE", "BYVAL", 
                "CASE", "CATCH", "CHAR", "CHECKED", "CLASS", "CONST", "CONTINUE", "CUSTOM", 
                "DATE", "DECIMAL", "DEFAULT", "DELEGATE", "DIRECTCAST", "DO", "DOUBLE", 
                "EACH", "ELSE", "ELSEIF", "END", "ENUM", "ERROR", "EVENT", "EXPLICIT", "EXTERN", 
                "FALSE", "FINALLY", "FIXED", "FLOAT", "FOR", "FOREACH", "FRIEND", "FROM", 
                "GET", "GLOBAL", "GOTO", "GROUP", "HANDLES", 
                "IF", "IMPLEMENTS", "IMPLICIT", "IN", "INT", "INTERFACE", "INTERNAL", "INTO", "IS", 
                "JOIN", "KEY", "LET", "LIB", "LOCK", "LONG", 
                "LOOP", "ME", "MODULE", "MUSTINHERIT", "MUSTOVERRIDE", "MYBASE", "MYCLASS",
                "NAMESPACE", "NARROWING", "NEXT", "NOTHING", "NOTINHERITABLE", "NOTOVERRIDABLE", "NULL", 
                "OBJECT", "OF", "OFF", "ON", "OPERATOR", "OPTION", "OPTIONAL", "ORDERBY", "OUT", "OVERLOADS", "OVERRIDABLE", "OVERRIDE", "OVERRIDES", 
                "PARAMARRAY", "PARAMS", "PARTIAL", "PRESERVE", "PRIVATE", "PROTECTED", "PUBLIC", 
                "RAISEEVENT", "READONLY", "REF", "REMOVEHANDLER", "RESUME", "RETURN", 
                "SBYTE", "SEALED", "SELECT", "SET", "SHADOWS", "SHARED", "SHORT", "SIZEOF", "STACKALLOC", "STATIC", "STEP", "STRING", "STRUCT", 
                "STRUCTURE", "SUB", "SWITCH", 
                "TEXT", "THEN", "THIS", "THROW", "TO", "TRUE", "TRY", "TRYCAST", "TYPEOF", 
                "UINT", "ULONG", "UNCHECKED", "UNICODE", "UNSAFE", "UNTIL", "USHORT", "USING", 
                "VALUE", "VALUES", "VAR", "VIRTUAL", "VOID", "VOLATILE", 
                "WHEN", "WHERE", "WHILE", "WIDENING", "WITHEVENTS", "WRITEONLY", 
                "YIELD"
            };

        #endregion

        #region Class Methods

        /// <summary>
        /// Method joins an array of <see cref="string"/> to a delimited <see cref="string"/>.
        /// </summary>
        /// <param name="delimiter">A delimiter character</param>
        /// <param name="replacement">A replacement for the delimiter character if it is part of one of the joining strings</param>
        /// <param name="text">An array of <see cref="string"/></param>
        /// <returns>A joined delimited <see cref="string"/></returns>
        public static string Join(string delimiter, string replacement, params string[] text)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < text.Length; i++)
            {
                sb.Append((text[i] ?? string.Empty).Replace(delimiter, replacement));

                if (i + 1 < text.Length)
                {
                    sb.Append(delimiter);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Method splits a delimited <see cref="string"/> into a <see cref="string"/> array
        /// </summary>
        /// <param name="delimiter">A delimiter character</param>
        /// <param name="replacement">A replacement character for detected substring duplicates of the delimiter character</param>
        /// <param name="text"><see cref="string"/> contains the delimited value</param>
        /// <returns>A <see cref="string"/> array of delimited elements</returns>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }

            string[] splittedValue = text.Split(new string[] { delimiter }, StringSplitOptions.None);

            for (int i = 0; i < splittedValue.Length; i++)
            {
                splittedValue[i] = splittedValue[i].Replace(replacement, delimiter);
            }

            return splittedValue;
        }

        /// <summary>
        /// Method replaces all <c>`\´</c> characters with <c>`\u005C´</c> and returns the updated value.
        /// </summary>
        /// <param name="text">The source <see cref="string"/></param>
        /// <returns>A <see cref="string"/> value with replaced <c>`\´</c> signs</returns>
        public static string Encode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            else
            {
                return text.Replace(@"\", @"\u005C");
            }
        }

        /// <summary>
        /// Method replaces all <c>`\u005C´</c> characters with <c>`\´</c> and returns the updated value.
        /// </summary>
        /// <param name="text">The source <see cref="string"/></param>
        /// <returns>A <see cref="string"/> value with replaced <c>`\u005C´</c> signs</returns>
        public static string Decode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            else
            {
                return text.Replace(@"\u005C", @"\");
            }
        }

        /// <summary>
        /// Method checks whether a <see cref="string"/> is valid identifier for C#, Visual Basic
        /// </summary>
        /// <param name="name"><see cref="string"/> name to validate</param>
        /// <returns>True if the name is an valid identifier otherwise false</returns>
        public static bool IsValidIdentifier(string name)
        {
            char[] chars;

            if (!name.StartsWithLetterOrUnderscore(out chars))
            {
                return false;
            }

            for (int i = 0; i < chars.Length; i++)
            {
                char ch = chars[i];

                if (!char.IsLower(ch)
                    && !char.IsUpper(ch)
                    && !char.IsDigit(ch)
                    && ch != '_')
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method checks whether a <see cref="string"/> is valid namespace identifier for C#, Visual Basic
        /// </summary>
        /// <param name="name"><see cref="string"/> name to validate</param>
        /// <returns>True if the name is an valid identifier otherwise false</returns>
        public static bool IsValidNamespace(string name)
        {
            char[] chars;

            if (!name.StartsWithLetterOrUnderscore(out chars))
            {
                return false;
            }

            for (int i = 0; i < chars.Length; i++)
            {
                char ch = chars[i];

                if (!char.IsLower(ch)
                    && !char.IsUpper(ch)
                    && !char.IsDigit(ch)
                    && ch != '_'
                    && ch != '.')
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method checks whether a <see cref="string"/> is a reserved language name for C#, Visual Basic
        /// </summary>
        /// <param name="name"><see cref="string"/> name to validate</param>
        /// <returns>True if the name is an valid identifier otherwise false</returns>
        public static bool IsReservedName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            return _reservedNames.Contains(name.ToUpper());
        }

        /// <summary>
        /// Method produces an valid ABAP variable identifier with characters which are compatible with C#, Visual Basic.
        /// </summary>
        /// <param name="name"><see cref="string"/> to convert</param>
        /// <returns>a converted valid <see cref="string"/>identifier name.</returns>
        public static string ConvertNameToValidIdentifier(this string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            StringBuilder sb = new StringBuilder();

            foreach (char c in name.ToCharArray())
            {
                if (char.IsLower(c)
                    || char.IsUpper(c)
                    || char.IsDigit(c)
                    || c == '_')
                {
                    sb.Append(c);
                }
            }

            string s = sb.ToString();

            if (s.Length > 0 && char.IsDigit(s.ToCharArray()[0]))
            {
                return string.Concat('_', s);
            }

            return s;
        }

        #endregion
    }
}
