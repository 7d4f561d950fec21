/*
 * Static helpers for the ECS model designer. They open a SAP R3Connection from the model's stored
 * connection string and turn the store's tables, functions and XtractQL elements into a
 * Definitions object. They translate ABAP and RFC type codes into .NET, C# and Visual Basic type
 * names, and check or repair field and structure names so generated classes do not clash. Several
 * methods share state through caller-owned collections: the name lists and dictionaries passed in
 * are read and mutated, so the same instance must be passed across all calls for one object.
 * CreateStructureFieldDefinitionRecursive ties the naming helpers together while building nested
 * structure fields from RFC columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ERPConnect;
using Microsoft.VisualStudio.Modeling;
using System.IO;
using System.Xml;
using System.Security;

namespace ERPConnectServices.Designer
{
    internal static class DesignHelper
    {
        #region Constants & Fields

        /// <summary>
        /// File extension of ECS model files.
        /// </summary>
        public const string ECSFileExtension = ".ecs";

        /// <summary>
        /// Upper-case words refused as generated names. IsReservedName upper-cases its input before
        /// the lookup, so entries must stay upper case for matching to work.
        /// </summary>
        private static string[] _reservedNames = new string[]
        {
            "ABSTRACT", "ADDHANDLER", "ALIAS", "ANSI", "AS", "ASSEMBLY", "AUTO", "BASE", "BINARY",
            "BOOL", "BREAK", "BYREF", "BYTE", "BYVAL", "CASE", "CATCH", "CHAR", "CHECKED", "CLASS",
            "CONST", "CONTINUE", "CUSTOM", "DATE", "DECIMAL", "DEFAULT", "DELEGATE", "DIRECTCAST",
            "DO", "DOUBLE", "EACH", "ELSE", "ELSEIF", "END", "ENUM", "ERROR", "EVENT", "EXPLICIT",
            "EXTERN", "FALSE", "FINALLY", "FIXED", "FLOAT", "FOR", "FOREACH", "FRIEND", "FROM",
            "GET", "GLOBAL", "GOTO", "GROUP", "HANDLES", "IF", "IMPLEMENTS", "IMPLICIT", "IN",
            "INT", "INTERFACE", "INTERNAL", "INTO", "IS", "JOIN", "KEY", "LET", "LIB", "LOCK",
            "LONG", "LOOP", "ME", "MODULE", "MUSTINHERIT", "MUSTOVERRIDE", "MYBASE", "MYCLASS",
            "NAMESPACE", "NARROWING", "NEXT", "NOTHING", "NOTINHERITABLE", "NOTOVERRIDABLE", "NULL",
            "OBJECT", "OF", "OFF", "ON", "OPERATOR", "OPTION", "OPTIONAL", "ORDERBY", "OUT", "OVERLOADS",
            "OVERRIDABLE", "OVERRIDE", "OVERRIDES", "PARAMARRAY", "PARAMS", "PARTIAL", "PRESERVE",
            "PRIVATE", "PROTECTED", "PUBLIC", "RAISEEVENT", "READONLY", "REF", "REMOVEHANDLER",
            "RESUME", "RETURN", "SBYTE", "SEALED", "SELECT", "SET", "SHADOWS", "SHARED", "SHORT",
            "SIZEOF", "STACKALLOC", "STATIC", "STEP", "STRING", "STRUCT", "STRUCTURE", "SUB", "SWITCH",
            "TEXT", "THEN", "THIS", "THROW", "TO", "TRUE", "TRY", "TRYCAST", "TYPEOF", "UINT", "ULONG",
            "UNCHECKED", "UNICODE", "UNSAFE", "UNTIL", "USHORT", "USING", "VALUE", "VALUES", "VAR",
            "VIRTUAL", "VOID", "VOLATILE", "WHEN", "WHERE", "WHILE", "WIDENING", "WITHEVENTS", "WRITEONLY", "YIELD"
        };

        #endregion

        #region Connection

        /// <summary>
        /// Uses the first ECSModel in the store, so the store must hold one. When its connection
        /// string is empty the user is asked for one: cancelling returns null, and a confirmed
        /// dialog is saved into the model before connecting. A null R3Connection from the parsed
        /// string is reported in a message box and also yields null, so callers must check for null
        /// in both cases.
        /// </summary>
        public static R3Connection GetConnectionInstance(Store store)
        {
            ECSModel model = store.ElementDirectory.FindElements<ECSModel>()[0];

            if (string.IsNullOrEmpty(model.ConnectionString))
            {
                ConnectionDialog dialog = new ConnectionDialog();

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                // Model properties can only be changed inside a store transaction; without Commit
                // the change is rolled back when the transaction is disposed.
                using (Transaction transaction = model.Store.TransactionManager.BeginTransaction("Updating ConnectionString"))
                {
                    model.ConnectionString = dialog.Connection.ToString();
                    transaction.Commit();
                }
            }

            R3Connection result = new Connection(model.ConnectionString).ToR3Connection();

            if (result == null) 
            {
                MessageBox.Show("The connection parameters are not not valid.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            return result;
        }

        #endregion

        #region Definitions

        /// <summary>
        /// Gets all definitions held in the store.
        /// </summary>
        public static Definitions GetDefinitions(Store store)
        {
            // A freshly created Guid matches no element, so every table, function and XtractQL is
            // included.
            return GetDefinitions(store, Guid.NewGuid());
        }

        /// <summary>
        /// Elements whose Id equals id are left out, which lets a caller compare one element
        /// against all the others without finding itself.
        /// </summary>
        public static Definitions GetDefinitions(Store store, Guid id)
        {
            Definitions definitions = new Definitions();

            foreach (Table table in store.ElementDirectory.FindElements<Table>())
            {
                if (table.Id != id)
                {
                    // Each definition is rebuilt from the element's InternalXML string rather than
                    // from the model element itself.
                    definitions.Tables.Add(TableDefinition.Create(table.InternalXML));
                }
            }

            foreach (Function function in store.ElementDirectory.FindElements<Function>())
            {
                if (function.Id != id)
                {
                    definitions.Functions.Add(FunctionDefinition.Create(function.InternalXML));
                }
            }

            foreach (XtractQL xtractQL in store.ElementDirectory.FindElements<XtractQL>())
            {
                if (xtractQL.Id != id)
                {
                    definitions.XtractQLs.Add(XtractQLDefinition.Create(xtractQL.InternalXML));
                }
            }

            return definitions;
        }

        #endregion

        #region Xml Helpers
        
        /// <summary>
        /// Mandatory form: a missing attribute throws InvalidOperationException naming both the
        /// attribute and the element.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name)
        {
            return GetXmlAttributeValue(node, name, true, string.Empty);
        }

        /// <summary>
        /// Optional form: a missing attribute yields defaultValue instead of throwing.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name, string defaultValue)
        {
            return GetXmlAttributeValue(node, name, false, defaultValue);
        }

        public static string GetXmlAttributeValue(XmlNode node, string name, bool mandatory, string defaultValue)
        {
            // An absent attribute gives null here, which decides between returning the value,
            // throwing, or falling back to the default.
            XmlAttribute attribute = node.Attributes[name];

            if (attribute != null)
            {
                return attribute.Value;
            }

            if (mandatory)
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' missing for element '{1}'.", name, node.Name));
            }

            return defaultValue;
        }

        #endregion

        #region DataType Helpers

        /// <summary>
        /// Maps a one-character ABAP type code to a .NET type name. Codes are case-sensitive, so P
        /// gives Decimal while p falls to the default String. The codes h, r and l throw
        /// ERPException instead of returning a name.
        /// </summary>
        public static string GetTypeName(string abapTypeName)
        {
            //Reference http://help.sap.com/saphelp_nw04/helpdata/en/fc/eb3a6e358411d1829f0000e829fbfe/content.htm
            switch (abapTypeName)
            {
                case "C": return "String"; //Character
                case "N": return "String"; //Character
                case "D": return "String"; //YYYYMMDD
                case "T": return "String"; //HHMMSS
                case "X": return "String"; //Byte / hex
                case "I": return "Int32"; // Integer
                case "b": return "Int32"; // 1 Byte Integer
                case "s": return "Int32"; // 2 Byte Integer
                case "P": return "Decimal"; // PackedFloat
                case "F": return "Double";
                case "g": return "String"; // String
                case "y": return "String"; //XString
                case "u": return "String";
                case "v": return "String";
                case "h": throw new ERPException("Data type (ABAPType 'h') is not supported with ERPConnect Services");
                case "V": return "String"; //CHAR VARYING
                case "r": throw new ERPException("Data type (ABAPType 'r') is not supported with ERPConnect Services"); // Reference
                case "l": throw new ERPException("Data type (ABAPType 'l') is not supported with ERPConnect Services"); // CHAR VARYING LOB
                default: return "String"; // Should never be hit, and if, then it just works with string
            }
        }

        /// <summary>
        /// Only FLTP and NUMC become Decimal; every other dictionary type code, including null,
        /// maps to String.
        /// </summary>
        public static string GetTypeName2(string dataType)
        {
            switch (dataType)
            {
                case "FLTP": return "Decimal";
                case "NUMC": return "Decimal";
                default: return "String";
            }
        }

        /// <summary>
        /// Like GetTypeName2, except that NUMC stays String and only FLTP becomes Decimal.
        /// </summary>
        public static string GetTypeNameBW(string typeName)
        {
            switch (typeName)
            {
                case "FLTP": return "Decimal";
                default: return "String";
            }
        }

        /// <summary>
        /// ITAB and STRUCTURE come back as marker names rather than .NET types. Other helpers test
        /// DataType against exactly these strings to decide when to recurse into nested fields.
        /// BYTE and XSTRING both become Byte[].
        /// </summary>
        public static string GetTypeNameFromRFCTYPE(RFCTYPE rfcType)
        {
            switch (rfcType)
            {
                case RFCTYPE.FLOAT: return "Double";
                case RFCTYPE.INT:
                case RFCTYPE.INT2:
                case RFCTYPE.INT1: return "Int32";
                case RFCTYPE.BCD: return "Decimal";
                case RFCTYPE.BYTE:
                case RFCTYPE.XSTRING: return "Byte[]";
                case RFCTYPE.ITAB: return "ITAB";
                case RFCTYPE.STRUCTURE: return "STRUCTURE";
                default: return "String";
            }
        }

        /// <summary>
        /// Accepts the names produced by the mappers above, case-insensitively. Null, the ITAB and
        /// STRUCTURE markers and anything unknown become string. Example: Int32 upper-cases to
        /// INT32 and yields int.
        /// </summary>
        public static string GetTypeNameCSharp(string typeName)
        {
            switch ((typeName ?? string.Empty).ToUpper())
            {
                case "INT32": return "int";
                case "FLOAT": return "float";
                case "DOUBLE": return "double";
                case "DECIMAL": return "decimal";
                case "BYTE[]": return "byte[]";
                default: return "string";
            }
        }

        /// <summary>
        /// Visual Basic counterpart of GetTypeNameCSharp with the same matching and fallback;
        /// Byte[] yields Byte().
        /// </summary>
        public static string GetTypeNameVisualBasic(string typeName)
        {
            switch ((typeName ?? string.Empty).ToUpper())
            {
                case "INT32": return "Integer";
                case "FLOAT": return "Single";
                case "DOUBLE": return "Double";
                case "DECIMAL": return "Decimal";
                case "BYTE[]": return "Byte()";
                default: return "String";
            }
        }

        /// <summary>
        /// Translates a C# access modifier into its Visual Basic spelling, matching
        /// case-insensitively. Null or unknown text gives Public, and internal gives Friend.
        /// </summary>
        public static string GetAccessModifierVisualBasic(string accessModifier)
        {
            switch ((accessModifier ?? string.Empty).ToUpper())
            {
                case "PUBLIC": return "Public";
                case "PRIVATE": return "private";
                case "PROTECTED": return "protected";
                case "PROTECTED INTERNAL": return "Protected Friend";
                case "INTERNAL": return "Friend";
                default: return "Public";
            }
        }

        /// <summary>
        /// Both parameters are ignored; the result is public for every input.
        /// </summary>
        public static string GetAccessModifierForClassesCSharp(string accessModifier, bool createObjectsOutsideOfContextClass)
        {
            return "public"; //A top level class can't be private in C#
        }

        /// <summary>
        /// Likewise ignores its parameters and returns Public for every input.
        /// </summary>
        public static string GetAccessModifierForClassesVisualBasic(string accessModifier, bool createObjectsOutsideOfContextClass)
        {
            return "Public"; //Because of the Namespace declaration, we can't use Friend here
        }

        /// <summary>
        /// Only the DECIMAL type, in any case, is checked, by attempting Decimal.Parse with the
        /// current culture. Every other type accepts any value.
        /// </summary>
        public static bool CanConvertValueIntoDataType(string dataType, string value)
        {
            switch (dataType.ToUpper())
            {
                case "DECIMAL":
                    try
                    {
                        Decimal.Parse(value);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                default:
                    return true;
            }
        }

        /// <summary>
        /// Builds source text for a C# expression. For DECIMAL, the value 12.5 becomes
        /// Convert.ToDecimal("12.5"); any other type gives the value wrapped in double quotes.
        /// </summary>
        public static string ConvertValueIntoDataTypeCSharp(string dataType, string value)
        {
            switch (dataType.ToUpper())
            {
                case "DECIMAL":
                    return string.Format("Convert.ToDecimal(\"{0}\")", value);
                default:
                    return string.Format("\"{0}\"", value);
            }
        }

        public static string ConvertValueIntoDataTypeVisualBasic(string dataType, string value)
        {
            return string.Empty;
        }

        #endregion

        #region Other

        /// <summary>
        /// Checks if a value is a reserved name.
        /// </summary>
        public static bool IsReservedName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // Upper-casing makes the check case-insensitive, so class, Class and CLASS all match;
            // null or empty names count as not reserved.
            return _reservedNames.Contains(name.ToUpper());
        }

        /// <summary>
        /// Checks if an name is a valid identifier.
        /// </summary>
        public static bool IsValidIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // A leading digit is rejected, so 1abc fails while _1abc passes.
            char firstChar = name.Substring(0, 1).ToCharArray()[0];

            if (char.IsDigit(firstChar))
            {
                return false;
            }

            // Every character must be an upper- or lower-case letter, a digit or an underscore.
            // Spaces, hyphens and letters that are neither upper nor lower case make the name
            // invalid. Reserved words are not checked here.
            foreach (char c in name.ToCharArray())
            {
                if (!char.IsLower(c) && !char.IsUpper(c) && c != '_' && !char.IsDigit(c))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces each character that IsValidIdentifier would reject with an underscore, then
        /// prefixes one more underscore when the result starts with a digit. Null or empty input is
        /// returned unchanged. Example: 1 Net becomes 1_Net and then _1_Net. The result can still
        /// be a reserved word.
        /// </summary>
        public static string ConvertNameToValidIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            StringBuilder sb = new StringBuilder();

            foreach (Char c in name.ToCharArray())
            {
                sb.Append(char.IsLower(c) || char.IsUpper(c) || char.IsDigit(c) || c == '_' ? c : '_');
            }

            string result = sb.ToString();

            if (char.IsDigit(result.ToCharArray()[0]))
            {
                return "_" + result;
            }

            return result;
        }

        /// <summary>
        /// Validates if all fields can be addressed as valid object field name
        /// </summary>
        public static bool ValidateForValidStructureFields(List<StructureFieldDefinition> fields)
        {
            // Skip is a string read with Convert.ToBoolean, so null counts as not skipped. For
            // each remaining field the Property override is checked when it is set, otherwise the
            // Name. Nested StructureFields are not visited.
            foreach (StructureFieldDefinition f in fields)
            {
                if (!Convert.ToBoolean(f.Skip))
                {
                    if (string.IsNullOrEmpty(f.Property))
                    {
                        if (!IsValidIdentifier(f.Name) || DesignHelper.IsReservedName(f.Name))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (!IsValidIdentifier(f.Property) || DesignHelper.IsReservedName(f.Property))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validates if all fields are unique. A reserved name is not unique obviously.
        /// </summary>
        public static bool ValidateForUniqueNameInFields(List<StructureFieldDefinition> fields)
        {
            // Names are compared upper-cased, and fieldNames holds only this level. Each nested
            // STRUCTURE or ITAB gets a fresh list through recursion, so a child may reuse a
            // parent's field name. Exists stops at the first field for which the lambda returns
            // true, and that true is negated into the result. Example: fields Id and ID collide as
            // ID, giving false.
            string name = string.Empty;
            List<string> fieldNames = new List<string>();

            return !fields.Exists(f =>
            {
                if (!Convert.ToBoolean(f.Skip))
                {
                    if (string.IsNullOrEmpty(f.Property))
                    {
                        name = f.Name.ToUpper();
                    }
                    else
                    {
                        name = f.Property.ToUpper();
                    }

                    if (DesignHelper.IsReservedName(name))
                    {
                        return true;
                    }

                    if (fieldNames.Contains(name))
                    {
                        return true;
                    }

                    fieldNames.Add(name);

                    if (f.DataType == "STRUCTURE" || f.DataType == "ITAB")
                    {
                        if (!ValidateForUniqueNameInFields(f.StructureFields))
                        {
                            return true;
                        }
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// Validates if all structure names of the current object are unique on object level.
        /// </summary>
        public static void ValidateForUniqueNameInObject(List<string> usedList, string name)
        {
            // Empty names are ignored. Otherwise the upper-cased name is checked against usedList
            // and then added to it, so the list must be shared across all calls for one object; a
            // second Address or ADDRESS throws.
            if (!string.IsNullOrEmpty(name))
            {
                if (usedList.Contains(name.ToUpper()))
                {
                    throw new InvalidOperationException("Name is not unique");
                }

                usedList.Add(name.ToUpper());
            }
        }

        public static void ValidateForUniqueNameInObjectRecursive(List<string> structureNames, List<StructureFieldDefinition> structureFields)
        {
            // Null arguments end the walk silently. Fields are visited depth-first, and each
            // StructureName is registered in the shared list before that field's own nested
            // fields.
            if (structureNames == null || structureFields == null)
            {
                return;
            }

            foreach (StructureFieldDefinition f in structureFields)
            {
                ValidateForUniqueNameInObject(structureNames, f.StructureName);

                if (f.DataType == "STRUCTURE" || f.DataType == "ITAB")
                {
                    ValidateForUniqueNameInObjectRecursive(structureNames, f.StructureFields);
                }
            }
        }

        /// <summary>
        /// Checks if a structure with identical name exists. If this is the case it
        /// returns true and sets the specific type "TABLEALREADYINUSE" or "STRUCTUREALREADYINUSE"
        /// ref parameter.
        /// </summary>
        /// <param name="structureFields">structure fields</param>
        /// <param name="name">name of the element or function</param>
        /// <param name="structureName">name of the structure</param>
        /// <param name="definitions">definitions</param>
        /// <param name="type">TABLEALREADYINUSE|STRUCTUREALREADYINUSE</param>
        public static bool ExistsStructureWithIdenticalNameRecursive(List<StructureFieldDefinition> structureFields, string name, string structureName, Definitions definitions, ref string type)
        {
            // An invalid or reserved field name is treated as a conflict: true is returned before
            // any name lookup, and type is left as it was.
            if (!ValidateForValidStructureFields(structureFields))
            {
                return true;
            }
            
            // Without an explicit structure name the candidates derive from the element name, so
            // Order checks OrderStructure and then OrderTable. With one, the structure name itself
            // and that name plus Table are checked. The first match sets type and returns.
            if (string.IsNullOrEmpty(structureName))
            {
                if (definitions.ExistsObjectWithIdenticalName(name + "Structure"))
                {
                    type = "STRUCTUREALREADYINUSE";
                    return true;
                }

                if (definitions.ExistsObjectWithIdenticalName(name + "Table"))
                {
                    type = "TABLEALREADYINUSE";
                    return true;
                }
            }
            else
            {
                if (definitions.ExistsObjectWithIdenticalName(structureName))
                {
                    type = "STRUCTUREALREADYINUSE";
                    return true;
                }

                if (definitions.ExistsObjectWithIdenticalName(structureName + "Table"))
                {
                    type = "TABLEALREADYINUSE";
                    return true;
                }
            }

            // Nested STRUCTURE and ITAB fields repeat the check with their own Name and
            // StructureName and share type. The first conflict found ends the search.
            foreach (StructureFieldDefinition f in structureFields)
            {
                if (f.DataType == "STRUCTURE" || f.DataType == "ITAB")
                {
                    if (ExistsStructureWithIdenticalNameRecursive(f.StructureFields, f.Name, f.StructureName, definitions, ref type))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets Property only when the field name needs changing: an invalid name gets its
        /// sanitized form, and a reserved result gets 1 appended. Example: MY-FIELD becomes
        /// MY_FIELD and CLASS becomes CLASS1, while a valid, unreserved name leaves Property
        /// untouched.
        /// </summary>
        public static void CheckFieldNaming(StructureFieldDefinition f)
        {
            var s = f.Name;

            if (!IsValidIdentifier(s))
            {
                s = ConvertNameToValidIdentifier(s);
                f.Property = s;
            }

            if (IsReservedName(s))
            {
                f.Property = s + "1";
            }
        }

        /// <summary>
        /// Removes every Environment.NewLine sequence, then escapes angle brackets, ampersands,
        /// quotes and apostrophes through SecurityElement.Escape. DecodeXml does not restore the
        /// removed line breaks.
        /// </summary>
        public static string EncodeXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return xml;
            }

            string result = xml.Replace(Environment.NewLine, string.Empty);
            result = SecurityElement.Escape(result);
            return result;
        }

        public static string DecodeXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return xml;
            }

            // The ampersand entity is replaced last, so double-escaped text decodes only one
            // level: &amp;lt; becomes &lt;, not <.
            return
                xml
                .Replace("&apos;", "'")
                .Replace("&quot;", "\"")
                .Replace("&gt;", ">")
                .Replace("&lt;", "<")
                .Replace("&amp;", "&");
        }

        /// <summary>
        /// Joins with | as the separator, first replacing any | inside an item with #ts; so the
        /// separator stays unambiguous; null items become empty. Example: a|b and c give a#ts;b|c,
        /// which Split turns back into the two items.
        /// </summary>
        public static string Join(string[] text)
        {
            return Join("|", "#ts;", text);
        }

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

        public static string[] Split(string text)
        {
            return Split("|", "#ts;", text);
        }

        /// <summary>
        /// Null or empty text yields an empty array, so joining a single empty item does not
        /// round-trip to one item.
        /// </summary>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[] { };
            }

            string[] items = text.Split(new string[] { delimiter }, StringSplitOptions.None);

            for (int i = 0; i < items.Length; i++)
            {
                items[i] = items[i].Replace(replacement, delimiter);
            }

            return items;
        }

        /// <summary>
        /// With reuse on, a class already generated for the ABAP type wins, then one recorded in
        /// temporaryUsedObjectMap. Otherwise, or with reuse off, className is returned.
        /// </summary>
        public static string GetReuseClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
        {
            if (reuseClasses)
            {
                if (generatedObjectMap.ContainsKey(abapTypeName))
                {
                    return generatedObjectMap[abapTypeName];
                }

                if (temporaryUsedObjectMap.ContainsKey(abapTypeName))
                {
                    return temporaryUsedObjectMap[abapTypeName];
                }
            }

            return className;
        }

        public static string GetReuseClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap)
        {
            return GetReuseClass(className, reuseClasses, abapTypeName, generatedObjectMap, 0);
        }

        /// <summary>
        /// A stored map value may hold several class names separated by |, and index picks one; A|B
        /// with index 1 gives B. An index beyond the stored names throws.
        /// </summary>
        public static string GetReuseClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap, int index)
        {
            if (reuseClasses)
            {
                if (generatedObjectMap.ContainsKey(abapTypeName))
                {
                    string[] items = generatedObjectMap[abapTypeName].Split("|".ToCharArray());
                    return items[index];
                }
            }

            return className;
        }

        /// <summary>
        /// The first class registered for an ABAP type stays, and later calls for the same type
        /// leave the map unchanged. Nothing is recorded when reuse is off.
        /// </summary>
        public static void SetReuseClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap)
        {
            if (reuseClasses && !generatedObjectMap.ContainsKey(abapTypeName))
            {
                generatedObjectMap.Add(abapTypeName, className);
            }
        }

        /// <summary>
        /// Returns true when the class should be generated. With reuse on, it records className in
        /// the same step, so a second call for that ABAP type returns false. With reuse off every
        /// call returns true and the map is untouched.
        /// </summary>
        public static bool CanGenerateClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap)
        {
            if (!reuseClasses || (reuseClasses && !generatedObjectMap.ContainsKey(abapTypeName)))
            {
                SetReuseClass(className, reuseClasses, abapTypeName, generatedObjectMap);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes a summary block at the given indent. Each #NEWLINE# marker in text becomes CRLF
        /// plus the indent and a new /// prefix, so multi-line text stays inside the doc comment. A
        /// null sb or empty text writes nothing, and a null indent counts as none.
        /// </summary>
        public static void WriteXmlCommentForCSharp(StringBuilder sb, string text, string indent)
        {
            //We assume indent only consists of spaces!
            if (sb == null || string.IsNullOrEmpty(text))
            {
                return;
            }

            string localIndent = indent ?? string.Empty;
            string newText = text.Replace("#NEWLINE#", "\r\n" + localIndent + "/// ");

            sb.AppendFormat("{0}/// <summary>", localIndent).AppendLine();
            sb.AppendFormat("{0}/// {1}", localIndent, newText).AppendLine();
            sb.AppendFormat("{0}/// </summary>", localIndent).AppendLine();
        }

        /// <summary>
        /// Same layout as the C# variant, with ''' as the comment prefix.
        /// </summary>
        public static void WriteXmlCommentForVisualBasic(StringBuilder sb, string text, string indent)
        {
            //We assume indent only consists of spaces!
            if (sb == null || string.IsNullOrEmpty(text))
            {
                return;
            }

            string localIndent = indent ?? string.Empty;
            string newText = text.Replace("#NEWLINE#", "\r\n" + localIndent + "''' ");

            sb.AppendFormat("{0}''' <summary>", localIndent).AppendLine();
            sb.AppendFormat("{0}''' {1}", localIndent, newText).AppendLine();
            sb.AppendFormat("{0}''' </summary>", localIndent).AppendLine();
        }

        /// <summary>
        /// Gets number of argument per structure name.
        /// 
        /// First the name will search in the definitions (these are already generated structures).
        /// 
        /// Then it searches in numberOfStructuresWithIdenticalName to get the counter for all
        /// structures in the current object like a function.
        /// </summary>
        public static int GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(string structureName, Dictionary<string, int> structureNamesInCurrentObject)
        {
            // Returns how many times the upper-cased name was seen before this call, then counts
            // this one. The first call for ADDR adds it with 1 and returns 0; the next returns 1
            // and stores 2. Only the dictionary is consulted, and a null or empty name or a null
            // dictionary returns 0 without recording anything.
            if (string.IsNullOrEmpty(structureName) || structureNamesInCurrentObject == null)
            {
                return 0;
            }

            string name = structureName.ToUpper();

            if (structureNamesInCurrentObject.ContainsKey(name))
            {
                int value = structureNamesInCurrentObject[name];
                structureNamesInCurrentObject[name]++;

                return value;
            }
            else
            {
                structureNamesInCurrentObject.Add(name, 1);
            }

            return 0;
        }

        /// <summary>
        /// Creates the structure definition for a ERPConnect Services structure.
        /// </summary>
        public static void CreateStructureFieldDefinitionRecursive(RFCTableColumnCollection columns, List<StructureFieldDefinition> fields, Definitions definitions, Dictionary<string, int> structureNamesInCurrentObject)
        {
            if (columns == null || fields == null)
            {
                return;
            }

            // The list is cleared and then filled in two passes. The first creates one field per
            // column in column order. The second relies on that same order, so the counter i pairs
            // each field with columns[i] to reach its nested columns.
            fields.Clear();

            foreach (RFCTableColumn column in columns)
            {
                // New fields start not skipped and with an empty Property. Type, Length, Decimals
                // and Offset are stored as strings, and DataType comes from the RFC type mapping.
                StructureFieldDefinition f = new StructureFieldDefinition(column.Name, false.ToString(), string.Empty, DesignHelper.GetTypeNameFromRFCTYPE(column.Type), column.Type.ToString(), column.Length.ToString(), column.Decimals.ToString(), column.Offset.ToString());
                fields.Add(f);
                CheckFieldNaming(f);

                if (f.DataType == "STRUCTURE" || f.DataType == "ITAB")
                {
                    if (column.NestedColumns != null)
                    {
                        // For nested types, the fixed length and ABAP structure name come from the
                        // nested column collection when it is present.
                        f.FixedLength = column.NestedColumns.FixedLength.ToString();
                        f.ABAPStructureName = column.NestedColumns.ABAPStructureName;
                    }
                }
            }

            int i = 0;

            foreach (var f in fields)
            {
                var s = f.Name;

                // The sanitized name s feeds both Property and StructureName below; StructureName
                // is set here only when the raw name is invalid.
                if (!DesignHelper.IsValidIdentifier(s))
                {
                    s = DesignHelper.ConvertNameToValidIdentifier(s);
                    f.StructureName = s + "Structure";
                }

                if (f.DataType == "STRUCTURE" || f.DataType == "ITAB")
                {
                    // The suffix count is the number of structures with this name already in
                    // definitions plus earlier ones in this object. Any clash, or a reserved name,
                    // adds one to that count. Example: one in definitions and none earlier gives
                    // 1, so Property becomes ADDR2 and StructureName becomes ADDRStructure2.
                    int numberOfGeneratedStructures = definitions.GetNumberOfStructuresWithIdenticalName(f.Name);

                    numberOfGeneratedStructures += GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(f.Name, structureNamesInCurrentObject);

                    if (numberOfGeneratedStructures > 0 || DesignHelper.IsReservedName(f.Name))
                    {
                        numberOfGeneratedStructures++;

                        f.Property = s + numberOfGeneratedStructures;
                        f.StructureName = s + "Structure" + numberOfGeneratedStructures;
                    }

                    // The recursion passes the same definitions and dictionary, so nested
                    // structures count toward the same object's names.
                    CreateStructureFieldDefinitionRecursive(columns[i].NestedColumns, f.StructureFields, definitions, structureNamesInCurrentObject);
                }

                i++;
            }
        }

        /// <summary>
        /// Get "ERPFunction" XML from an ERPConnect RFCFunction.
        /// </summary>
        public static string GetERPFunctionXmlFrom(RFCFunction function)
        {
            return DataContractSerializerHelper.SerializeNamespaceOptimized(function.ToERPFunction(), null, int.MaxValue, false, false, false);
        }

        #endregion
    }
}
