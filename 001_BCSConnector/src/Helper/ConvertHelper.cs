using System;
using System.Linq;
using System.Text;

namespace BCSConnector.Helper
{
    internal class ConvertHelper
    {
        /// <summary>
        /// Joins the array of strings by the given delimiter.
        /// </summary>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="replacement">The replacement.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string Join(string delimiter, string replacement, params string[] text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                string t = text[i] ?? string.Empty;
                sb.Append(t.Replace(delimiter, replacement));
                if (i + 1 < text.Length)
                    sb.Append(delimiter);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Splits the given string text into an array of strings by the given delimiter.
        /// </summary>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="replacement">The replacement.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            if (String.IsNullOrEmpty(text))
                return new string[0];

            string[] parts = text.Split(new string[] { delimiter }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Replace(replacement, delimiter);
            }

            return parts;
        }

        /// <summary>
        /// Replaces BCS supported characters for identifier type with an encoded unicode character value.
        /// Faulty characters and their encoded values are:
        /// 1. Backslash(\) replaced with the code point '\u005C'
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string Encode(string text)
        {
            if (String.IsNullOrEmpty(text))
                return text;

            return text.
                Replace(@"\", @"\u005C");
        }

        /// <summary>
        /// Reverts encoded BCS supported characters back to their original value.
        /// Faulty characters and their encoded values are:
        /// 1. Backslash(\) replaced with the code point '\u005C'
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string Decode(string text)
        {
            if (String.IsNullOrEmpty(text))
                return text;

            return text.
                Replace(@"\u005C", @"\");
        }

        /// <summary>
        /// Determines whether the specified name is a valid C# identifier.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static bool IsValidIdentifier(string name)
        {
            char[] characters;
            if (!name.StartsWithLetterOrUnderscore(out characters))
                return false;

            foreach (var c in characters)
            {
                if (!Char.IsLower(c) && !Char.IsUpper(c) && !Char.IsDigit(c) && c != '_')
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified name is a valid C# namespace.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static bool IsValidNamespace(string name)
        {
            char[] characters;
            if (!name.StartsWithLetterOrUnderscore(out characters))
                return false;

            foreach (var c in characters)
            {
                if (!Char.IsLower(c) && !Char.IsUpper(c) && !Char.IsDigit(c) && c != '_' && c != '.')
                    return false;
            }

            return true;
        }

        private static string[] _reservedNames = new string[] {"ABSTRACT", "ADDHANDLER", "ALIAS", "ANSI",
        "AS", "ASSEMBLY", "AUTO", "BASE", "BINARY", "BOOL", "BREAK", "BYREF", "BYTE", "BYVAL",
        "CASE", "CATCH", "CHAR", "CHECKED", "CLASS", "CONST", "CONTINUE", "CUSTOM", "DATE", "DECIMAL",
        "DEFAULT", "DELEGATE", "DIRECTCAST", "DO", "DOUBLE", "EACH", "ELSE", "ELSEIF", "END", "ENUM",
        "ERROR", "EVENT", "EXPLICIT", "EXTERN", "FALSE", "FINALLY", "FIXED", "FLOAT", "FOR", "FOREACH",
        "FRIEND", "FROM", "GET", "GLOBAL", "GOTO", "GROUP", "HANDLES", "IF", "IMPLEMENTS", "IMPLICIT",
        "IN", "INT", "INTERFACE", "INTERNAL", "INTO", "IS", "JOIN", "KEY", "LET", "LIB", "LOCK", "LONG",
        "LOOP", "ME", "MODULE", "MUSTINHERIT", "MUSTOVERRIDE", "MYBASE", "MYCLASS", "NAMESPACE", "NARROWING",
        "NEXT", "NOTHING", "NOTINHERITABLE", "NOTOVERRIDABLE", "NULL", "OBJECT", "OF", "OFF", "ON", "OPERATOR",
        "OPTION", "OPTIONAL", "ORDERBY", "OUT", "OVERLOADS", "OVERRIDABLE", "OVERRIDE", "OVERRIDES", "PARAMARRAY",
        "PARAMS", "PARTIAL", "PRESERVE", "PRIVATE", "PROTECTED", "PUBLIC", "RAISEEVENT", "READONLY", "REF",
        "REMOVEHANDLER", "RESUME", "RETURN", "SBYTE", "SEALED", "SELECT", "SET", "SHADOWS", "SHARED", "SHORT",
        "SIZEOF", "STACKALLOC", "STATIC", "STEP", "STRING", "STRUCT", "STRUCTURE", "SUB", "SWITCH", "TEXT",
        "THEN", "THIS", "THROW", "TO", "TRUE", "TRY", "TRYCAST", "TYPEOF", "UINT", "ULONG", "UNCHECKED",
        "UNICODE", "UNSAFE", "UNTIL", "USHORT", "USING", "VALUE", "VALUES", "VAR", "VIRTUAL", "VOID", "VOLATILE",
        "WHEN", "WHERE", "WHILE", "WIDENING", "WITHEVENTS", "WRITEONLY", "YIELD"};

        /// <summary>
        /// Determines whether the specified name is a reserved name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// 	<c>true</c> if the specified name is reserved name; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsReservedName(string name)
        {
            if(String.IsNullOrEmpty(name))
                return false;

            return _reservedNames.Contains(name.ToUpper());
        }

        /// <summary>
        /// Converts the given name to a valid identifier by removing invalid characters.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Returns the name to valid identifier.</returns>
        public static string ConvertNameToValidIdentifier(string name)
        {
            if (String.IsNullOrEmpty(name))
                return name;

            StringBuilder sb = new StringBuilder();
            foreach (var c in name.ToCharArray())
            {
                if (Char.IsLower(c) || Char.IsUpper(c) || Char.IsDigit(c) || c == '_')
                    sb.Append(c);
            }

            string s = sb.ToString();
            if (s.Length > 0 && Char.IsDigit(s.ToCharArray()[0]))
                return "_" + s;
            else
                return s;
        }
    }
}
