/*
 * Static helpers for a Visual Studio modeling designer that turns ABAP tables, functions and
 * XtractQL elements into generated C# and Visual Basic classes. GetConnectionInstance and
 * GetDefinitions read the model Store: the first may prompt for and persist a connection string,
 * and the second gathers the definitions of the other elements so that names can be checked for
 * clashes. The type methods form a chain in which ABAP or RFC types become .NET names such as
 * "Int32", and GetTypeNameCSharp or GetTypeNameVisualBasic then turn those names into language
 * keywords. CreateStructureFieldDefinitionRecursive builds field trees from RFC column metadata,
 * using the naming and numbering helpers to rename fields. Many helpers change lists and
 * dictionaries that the caller owns, so calls made in sequence share that state and the first
 * registration of a name or ABAP type wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ERPConnect;
using ERPConnectServices.Client.ERPObject;
using ERPConnectServices.Designer.Configuration;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    internal static class DesignHelper
    {
        #region Methods

        /// <summary>
        /// Returns null when the user cancels the dialog or the stored parameters give no
        /// R3Connection, so callers must treat null as "no connection". The first ECSModel in the
        /// store is used; indexing [0] throws if the store holds none. A connection string chosen
        /// in the dialog is written inside a store transaction and committed, so later calls skip
        /// the dialog.
        /// </summary>
        public static R3Connection GetConnectionInstance(Store store)
        {
            var model = store.ElementDirectory.FindElements<ECSModel>()[0];

            if (String.IsNullOrEmpty(model.ConnectionString))
            {
                var dlg = new ConnectionDialog();
                if (dlg.ShowDialog() != DialogResult.OK) return null;

                using (var transaction = model.Store.TransactionManager.BeginTransaction("Updating ConnectionString"))
                {
                    model.ConnectionString = dlg.Connection.ToString();
                    transaction.Commit();
                }
            }

            var connection = new Connection(model.ConnectionString).ToR3Connection();
            if (connection == null)
            {
                MessageBox.Show("The connection parameters are not not valid.", "ERPConnect Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            return connection;
        }

        /// <summary>
        /// Passes a fresh Guid that matches no element, so every table, function and XtractQL in
        /// the store is included.
        /// </summary>
        public static Definitions GetDefinitions(Store store)
        {
            return GetDefinitions(store, Guid.NewGuid());
        }

        /// <summary>
        /// Builds Definitions from the stored InternalXML of each Table, Function and XtractQL
        /// element, skipping the one whose Id equals id. Name-clash checks against the result
        /// therefore do not count the element being edited.
        /// </summary>
        public static Definitions GetDefinitions(Store store, Guid id)
        {
            var definitions = new Definitions();

            foreach (var table in store.ElementDirectory.FindElements<Table>())
            {
                if (table.Id == id) continue;
                definitions.Tables.Add(TableDefinition.Create(table.InternalXML));
            }

            foreach (var function in store.ElementDirectory.FindElements<Function>())
            {
                if (function.Id == id) continue;
                definitions.Functions.Add(FunctionDefinition.Create(function.InternalXML));
            }

            foreach (var xtractql in store.ElementDirectory.FindElements<XtractQL>())
            {
                if (xtractql.Id == id) continue;
                definitions.XtractQLs.Add(XtractQLDefinition.Create(xtractql.InternalXML));
            }

            return definitions;
        }

        /// <summary>
        /// Mandatory lookup: throws InvalidOperationException when the attribute is absent.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name)
        {
            return GetXmlAttributeValue(node, name, true, string.Empty);
        }

        /// <summary>
        /// Optional lookup: returns defaultValue when the attribute is absent.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name, string defaultValue)
        {
            return GetXmlAttributeValue(node, name, false, defaultValue);
        }

        public static string GetXmlAttributeValue(XmlNode node, string name, bool mandatory, string defaultValue)
        {
            // A present attribute always wins, even when its value is empty; mandatory and
            // defaultValue only matter when it is missing.
            var attr = node.Attributes[name];
            if (attr != null) return attr.Value;

            if (mandatory) throw new InvalidOperationException(String.Format("Attribute '{0}' missing for element '{1}'.", name, node.Name));

            return defaultValue;
        }

        /// <summary>
        /// Maps a one-letter ABAP type code to a .NET type name. Codes 'h', 'r' and 'l' throw
        /// ERPException, and any unlisted code falls back to "String". For example, "P" gives
        /// "Decimal" and "b" gives "Int32".
        /// </summary>
        public static string GetTypeName(string abapTypeName)
        {
            switch (abapTypeName)
            {
                case "C": // Character
                    return "String";
                case "N": // Numeric Chars
                    return "String";
                case "D": // Date
                    return "String";
                case "T": // Time
                    return "String";
                case "X": // Binary
                    return "String";
                case "I": // Integer (4 Bytes)
                    return "Int32";
                case "b": // Integer (1 Byte)
                    return "Int32";
                case "s": // Integer (2 Bytes)
                    return "Int32";
                case "P": // Packed Number
                    return "Decimal";
                case "F": // Floating-Point
                    return "Double";
                case "g": // Character String
                    return "String";
                case "y": // CHAR (MANDT) 11Bytes
                    return "String";
                case "u": // STRUCTURE
                    return "String";
                case "v": // STRUCTURE
                    return "String";
                case "h": // STANDARD TABLE
                    throw new ERPException("Data type (ABAPType 'h') is not supported with ERPConnect Services");
                case "V": // CHAR(x) VARCHAR
                    return "String";
                case "r": // REFERENCE
                    throw new ERPException("Data type (ABAPType 'r') is not supported with ERPConnect Services");
                case "l": // STRING
                    throw new ERPException("Data type (ABAPType 'l') is not supported with ERPConnect Services");
                default:
                    return "String";
            }
        }

        /// <summary>
        /// "FLTP" and "NUMC" give "Decimal"; every other value, null included, gives "String".
        /// </summary>
        public static string GetTypeName2(string dataType)
        {
            switch (dataType)
            {
                case "FLTP":
                    return "Decimal";
                case "NUMC":
                    return "Decimal";
                default:
                    return "String";
            }
        }

        /// <summary>
        /// Only "FLTP" maps to "Decimal"; all other names give "String".
        /// </summary>
        public static string GetTypeNameBW(string typeName)
        {
            switch (typeName)
            {
                case "FLTP":
                    return "Decimal";
                default:
                    return "String";
            }
        }

        /// <summary>
        /// CHAR, DATE and TIME fall through to the default, so they share "String" with any
        /// unlisted RFC type. TABLE and STRUCTURE return the markers "ITAB" and "STRUCTURE", which
        /// other helpers here test for to decide whether to recurse into nested fields.
        /// </summary>
        public static string GetTypeNameFromRFCTYPE(RFCTYPE rfcType)
        {
            switch (rfcType)
            {
                case RFCTYPE.RFCTYPE_FLOAT:
                    return "Double";
                case RFCTYPE.RFCTYPE_INT:
                case RFCTYPE.RFCTYPE_INT1:
                case RFCTYPE.RFCTYPE_INT2:
                    return "Int32";
                case RFCTYPE.RFCTYPE_BCD:
                    return "Decimal";
                case RFCTYPE.RFCTYPE_BYTE:
                case RFCTYPE.RFCTYPE_XSTRING:
                    return "Byte[]";
                case RFCTYPE.RFCTYPE_TABLE:
                    return "ITAB";
                case RFCTYPE.RFCTYPE_STRUCTURE:
                    return "STRUCTURE";
                case RFCTYPE.RFCTYPE_CHAR:
                case RFCTYPE.RFCTYPE_DATE:
                case RFCTYPE.RFCTYPE_TIME:
                default:
                    return "String";
            }
        }

        /// <summary>
        /// Matching ignores case: "Int32" becomes "INT32" and yields "int". Null, and markers such
        /// as "ITAB" or "STRUCTURE", yield "string".
        /// </summary>
        public static string GetTypeNameCSharp(string typeName)
        {
            switch (typeName?.ToUpper() ?? string.Empty)
            {
                case "INT32":
                    return "int";
                case "FLOAT":
                    return "float";
                case "DOUBLE":
                    return "double";
                case "DECIMAL":
                    return "decimal";
                case "BYTE[]":
                    return "byte[]";
                default:
                    return "string";
            }
        }

        /// <summary>
        /// Same mapping as GetTypeNameCSharp in Visual Basic spelling: "Byte[]" becomes "Byte()"
        /// and "Float" becomes "Single". Null or unknown input gives "String".
        /// </summary>
        public static string GetTypeNameVisualBasic(string typeName)
        {
            switch ((typeName ?? string.Empty).ToUpper())
            {
                case "INT32":
                    return "Integer";
                case "FLOAT":
                    return "Single";
                case "DOUBLE":
                    return "Double";
                case "DECIMAL":
                    return "Decimal";
                case "BYTE[]":
                    return "Byte()";
                default:
                    return "String";
            }
        }

        /// <summary>
        /// Null or unrecognised modifiers give "Public"; matching ignores case.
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

        public static string GetAccessModifierForClassesCSharp(string accessModifier, bool createObjectsOutsideOfContextClass)
        {
            return "public";
        }

        public static string GetAccessModifierForClassesVisualBasic(string accessModifier, bool createObjectsOutsideOfContextClass)
        {
            return "Public";
        }

        /// <summary>
        /// Only "DECIMAL" (any case) checks the value, by attempting Decimal.Parse, which uses the
        /// current culture; any parse exception means false. Other data types return true without
        /// looking at the value. A null dataType throws on ToUpper.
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
        /// The value is embedded between quotes, with backslashes and double quotes escaped.
        /// </summary>
        public static string ConvertValueIntoDataTypeCSharp(string dataType, string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again: a"b\c becomes a\"b\\c. A null value stays null and
            // formats as an empty literal, "".
            value = value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
            switch (dataType.ToUpper())
            {
                // For example, "1.5" becomes Convert.ToDecimal("1.5"), so the generated code
                // converts the text at run time.
                case "DECIMAL": return String.Format("Convert.ToDecimal(\"{0}\")", value);
            }

            return String.Format("\"{0}\"", value);
        }

        public static string ConvertValueIntoDataTypeVisualBasic(string dataType, string value)
        {
            return String.Empty;
        }

        /// <summary>
        /// Matching ignores case because the name is upper-cased before comparison with the
        /// all-upper-case list. Null or empty names count as not reserved.
        /// </summary>
        public static bool IsReservedName(string name)
        {
            if (String.IsNullOrEmpty(name)) return false;
            return _reservedNames.Contains(name.ToUpper());
        }

        /// <summary>
        /// Upper-case keywords from both C# and Visual Basic, such as STACKALLOC and ADDHANDLER, so
        /// one check serves both output languages.
        /// </summary>
        static string[] _reservedNames = { "ABSTRACT", "ADDHANDLER", "ALIAS", "ANSI", "AS", "ASSEMBLY", "AUTO", "BASE", "BINARY", "BOOL", "BREAK", "BYREF", "BYTE", "BYVAL", "CASE", "CATCH", "CHAR",
                                                       "CHECKED", "CLASS", "CONST", "CONTINUE", "CUSTOM", "DATE", "DECIMAL", "DEFAULT", "DELEGATE", "DIRECTCAST", "DO", "DOUBLE", "EACH", "ELSE", "ELSEIF",
                                                       "END", "ENUM", "ERROR", "EVENT", "EXPLICIT", "EXTERN", "FALSE", "FINALLY", "FIXED", "FLOAT", "FOR", "FOREACH", "FRIEND", "FROM", "GET", "GLOBAL",
                                                       "GOTO", "GROUP", "HANDLES", "IF", "IMPLEMENTS", "IMPLICIT", "IN", "INT", "INTERFACE", "INTERNAL", "INTO", "IS", "JOIN", "KEY", "LET", "LIB", "LOCK",
                                                       "LONG", "LOOP", "ME", "MODULE", "MUSTINHERIT", "MUSTOVERRIDE", "MYBASE", "MYCLASS", "NAMESPACE", "NARROWING", "NEXT", "NOTHING", "NOTINHERITABLE",
                                                       "NOTOVERRIDABLE", "NULL", "OBJECT", "OF", "OFF", "ON", "OPERATOR", "OPTION", "OPTIONAL", "ORDERBY", "OUT", "OVERLOADS", "OVERRIDABLE", "OVERRIDE",
                                                       "OVERRIDES", "PARAMARRAY", "PARAMS", "PARTIAL", "PRESERVE", "PRIVATE", "PROTECTED", "PUBLIC", "RAISEEVENT", "READONLY", "REF", "REMOVEHANDLER",
                                                       "RESUME", "RETURN", "SBYTE", "SEALED", "SELECT", "SET", "SHADOWS", "SHARED", "SHORT", "SIZEOF", "STACKALLOC", "STATIC", "STEP", "STRING", "STRUCT",
                                                       "STRUCTURE", "SUB", "SWITCH", "TEXT", "THEN", "THIS", "THROW", "TO", "TRUE", "TRY", "TRYCAST", "TYPEOF", "UINT", "ULONG", "UNCHECKED", "UNICODE", "UNSAFE",
                                                       "UNTIL", "USHORT", "USING", "VALUE", "VALUES", "VAR", "VIRTUAL", "VOID", "VOLATILE", "WHEN", "WHERE", "WHILE", "WIDENING", "WITHEVENTS", "WRITEONLY",
                                                       "YIELD"};

        /// <summary>
        /// Accepts only letters (Char.IsUpper or IsLower, which includes non-ASCII letters), digits
        /// and underscores, with no leading digit. "_x1" passes; "1abc" and "a-b" fail. Reserved
        /// words are not checked here.
        /// </summary>
        public static bool IsValidIdentifier(string name)
        {
            if (String.IsNullOrEmpty(name)) return false;

            var firstChar = name.Substring(0, 1).ToCharArray()[0];
            if (Char.IsDigit(firstChar)) return false;

            foreach (var c in name.ToCharArray())
            {
                if (Char.IsLower(c)) continue;
                if (Char.IsUpper(c)) continue;
                if (c == '_') continue;
                if (Char.IsDigit(c)) continue;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces each character that IsValidIdentifier rejects with '_', then prefixes '_' when
        /// the result starts with a digit: "1st-name" gives "_1st_name". Null or empty input is
        /// returned unchanged, and reserved words are not handled.
        /// </summary>
        public static string ConvertNameToValidIdentifier(string name)
        {
            if (String.IsNullOrEmpty(name)) return name;

            var sb = new StringBuilder();

            foreach (var c in name.ToCharArray())
            {
                var valid = Char.IsLower(c) || Char.IsUpper(c) || Char.IsDigit(c) || c == '_';
                sb.Append(valid ? c : '_');
            }

            var result = sb.ToString();
            var firstChar = result.ToCharArray();

            return Char.IsDigit(firstChar[0]) ? "_" + result : result;
        }

        /// <summary>
        /// Returns true when no conflict is found. The lambda passed to Exists records names as a
        /// side effect and stops at the first field that is reserved or repeats an earlier name,
        /// compared in upper case. Property is used when set, otherwise Name. Skipped fields are
        /// neither checked nor recorded. Nested STRUCTURE or ITAB fields are checked recursively
        /// with their own fresh name list, so names only need to be unique within one level.
        /// </summary>
        public static bool ValidateForUniqueNameInFields(List<StructureFieldDefinition> fields)
        {
            var fieldNames = new List<String>();
            return !fields.Exists(e =>
            {
                var name = String.Empty;

                if (!Convert.ToBoolean(e.Skip))
                {
                    if (String.IsNullOrEmpty(e.Property))
                        name = e.Name.ToUpper();
                    else
                        name = e.Property.ToUpper();

                    if (IsReservedName(name)) return true;
                    if (fieldNames.Contains(name)) return true;

                    fieldNames.Add(name);

                    if ((e.DataType == "STRUCTURE") || (e.DataType == "ITAB"))
                    {
                        if (!ValidateForUniqueNameInFields(e.StructureFields)) return true;
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// Adds the upper-cased name to usedList, or throws InvalidOperationException if it is
        /// already there. Null or empty names are ignored. Entries in usedList must be upper case
        /// for the check to match.
        /// </summary>
        public static void ValidateForUniqueNameInObject(List<string> usedList, string name)
        {
            if (!String.IsNullOrEmpty(name))
            {
                if (usedList.Contains(name.ToUpper()))
                    throw new InvalidOperationException("Name is not unique");

                usedList.Add(name.ToUpper());
            }
        }

        /// <summary>
        /// Unlike ValidateForUniqueNameInFields, this walks the whole tree with one shared list, so
        /// a StructureName must be unique across all nesting levels. A null list or null field
        /// collection makes the call return without any check.
        /// </summary>
        public static void ValidateForUniqueNameInObjectRecursive(List<string> structureNames, List<StructureFieldDefinition> structureFields)
        {
            if ((structureNames == null) || (structureFields == null)) return;

            foreach (var field in structureFields)
            {
                ValidateForUniqueNameInObject(structureNames, field.StructureName);

                if ((field.DataType == "STRUCTURE") || (field.DataType == "ITAB"))
                    ValidateForUniqueNameInObjectRecursive(structureNames, field.StructureFields);
            }
        }

        /// <summary>
        /// Checks only this level: each non-skipped field's Property, or Name when Property is
        /// empty, must be a valid identifier and not a reserved word. Nested fields are checked
        /// when ExistsStructureWithIdenticalNameRecursive recurses.
        /// </summary>
        public static bool ValidateForValidStructureFields(List<StructureFieldDefinition> fields)
        {
            foreach (var field in fields)
            {
                if (Convert.ToBoolean(field.Skip)) continue;

                if (String.IsNullOrEmpty(field.Property))
                {
                    if (!IsValidIdentifier(field.Name)) return false;
                    if (IsReservedName(field.Name)) return false;
                }
                else
                {
                    if (!IsValidIdentifier(field.Property)) return false;
                    if (IsReservedName(field.Property)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true on the first problem found. Invalid field names at any level also count as
        /// a problem, and in that case type is left unchanged. When a clash is found, type is set
        /// to "STRUCTUREALREADYINUSE" or "TABLEALREADYINUSE" so the caller can tell which class
        /// name is taken.
        /// </summary>
        public static bool ExistsStructureWithIdenticalNameRecursive(List<StructureFieldDefinition> structureFields, string name, string structureName, Definitions definitions, ref string type)
        {
            if (!ValidateForValidStructureFields(structureFields)) return true;

            // Without an explicit structure name, the class names are derived from the field name:
            // name "ADDR" checks "ADDRStructure" and then "ADDRTable".
            if (String.IsNullOrEmpty(structureName))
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

            // Nested structures are checked depth first, each with its own Name and StructureName;
            // the first clash returns immediately.
            foreach (var field in structureFields)
            {
                if ((field.DataType == "STRUCTURE") || (field.DataType == "ITAB"))
                {
                    if (ExistsStructureWithIdenticalNameRecursive(field.StructureFields, field.Name, field.StructureName, definitions, ref type))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets Property only when Name must change. "MY-FIELD" gets Property "MY_FIELD", and
        /// "CLASS" (valid but reserved) gets "CLASS1". When the name was converted, the reserved
        /// check applies to the converted name.
        /// </summary>
        public static void CheckFieldNaming(StructureFieldDefinition f)
        {
            var name = f.Name;

            if (!IsValidIdentifier(name))
            {
                name = ConvertNameToValidIdentifier(name);
                f.Property = name;
            }

            if (IsReservedName(name)) f.Property = name + "1";
        }

        /// <summary>
        /// Removes Environment.NewLine sequences, then escapes &lt;, &gt;, &amp;, " and ' via
        /// SecurityElement.Escape. Line breaks therefore do not survive a round trip through
        /// DecodeXml.
        /// </summary>
        public static string EncodeXml(string xml)
        {
            if (String.IsNullOrEmpty(xml)) return xml;

            var result = xml.Replace(Environment.NewLine, string.Empty);
            result = System.Security.SecurityElement.Escape(result);

            return result;
        }

        public static string DecodeXml(string xml)
        {
            // Decodes "&amp;" last, so text like "&amp;lt;" yields "&lt;" rather than "<".
            return String.IsNullOrEmpty(xml) ? xml : xml.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "&");
        }

        /// <summary>
        /// Uses "|" as separator and "#ts;" to stand in for any "|" inside an element; Split
        /// reverses this.
        /// </summary>
        public static string Join(string[] text)
        {
            return Join("|", "#ts;", text);
        }

        /// <summary>
        /// Each element has every delimiter replaced by the replacement text, and null elements
        /// become empty: {"a|b", "c"} gives "a#ts;b|c". An empty array gives "".
        /// </summary>
        public static string Join(string delimiter, string replacement, params string[] text)
        {
            var sb = new StringBuilder();

            for (var i = 0; i < text.Length; i++)
            {
                sb.Append((text[i] ?? string.Empty).Replace(delimiter, replacement));
                if (i + 1 < text.Length) sb.Append(delimiter);
            }

            return sb.ToString();
        }

        public static string[] Split(string text)
        {
            return Split("|", "#ts;", text);
        }

        /// <summary>
        /// Reverses Join: "a#ts;b|c" gives {"a|b", "c"}. Null or empty text gives an empty array
        /// rather than one empty element.
        /// </summary>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            if (String.IsNullOrEmpty(text)) return new string[] { };

            var result = text.Split(new[] { delimiter }, StringSplitOptions.None);

            for (var i = 0; i < result.Length; i++)
            {
                result[i] = result[i].Replace(replacement, delimiter);
            }

            return result;
        }

        /// <summary>
        /// With reuse enabled, returns the class already registered for abapTypeName, checking
        /// generatedObjectMap before temporaryUsedObjectMap. Otherwise it returns className. The
        /// stored value is returned whole, without splitting on "|".
        /// </summary>
        public static string GetReuseClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
        {
            if (reuseClasses)
            {
                if (generatedObjectMap.ContainsKey(abapTypeName))
                    return generatedObjectMap[abapTypeName];

                if (temporaryUsedObjectMap.ContainsKey(abapTypeName))
                    return temporaryUsedObjectMap[abapTypeName];
            }

            return className;
        }

        /// <summary>
        /// Delegates with index 0, so a stored "|"-separated value yields only its first part.
        /// </summary>
        public static string GetReuseClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap)
        {
            return GetReuseClass(className, reuseClasses, abapTypeName, generatedObjectMap, 0);
        }

        /// <summary>
        /// Stored values can hold several "|"-separated class names; index chooses one. For
        /// example, "AStructure|ATable" with index 1 gives "ATable". An index past the last part
        /// throws.
        /// </summary>
        public static string GetReuseClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap, int index)
        {
            if (reuseClasses)
            {
                if (generatedObjectMap.ContainsKey(abapTypeName))
                {
                    var result = generatedObjectMap[abapTypeName].Split("|".ToCharArray());
                    return result[index];
                }
            }

            return className;
        }

        /// <summary>
        /// The first registration for an ABAP type wins; later calls and calls with reuse disabled
        /// change nothing.
        /// </summary>
        public static void SetReuseClass(string className, bool reuseClasses, string abapTypeName, Dictionary<string, string> generatedObjectMap)
        {
            if (reuseClasses && !generatedObjectMap.ContainsKey(abapTypeName))
                generatedObjectMap.Add(abapTypeName, className);
        }
        /// <summary>
        /// With reuse disabled, this always returns true and records nothing. With reuse enabled,
        /// only the first call for an ABAP type registers className and returns true; later calls
        /// return false, and the caller then takes the name from GetReuseClass.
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
        /// Each "#NEWLINE#" marker in text is replaced by a line break plus indent and "/// ", so
        /// multi-line text stays inside one summary block. Null sb or empty text writes nothing.
        /// </summary>
        public static void WriteXmlCommentForCSharp(StringBuilder sb, string text, string indent)
        {
            if ((sb == null) || string.IsNullOrEmpty(text)) return;

            var safeIndent = indent ?? string.Empty;
            var comment = text.Replace("#NEWLINE#", "\r\n" + safeIndent + "/// ");

            sb.AppendFormat("{0}/// <summary>", safeIndent).AppendLine();
            sb.AppendFormat("{0}/// {1}", safeIndent, comment).AppendLine();
            sb.AppendFormat("{0}/// </summary>", safeIndent).AppendLine();
        }

        /// <summary>
        /// Visual Basic counterpart of WriteXmlCommentForCSharp, using "'''" as the comment prefix.
        /// </summary>
        public static void WriteXmlCommentForVisualBasic(StringBuilder sb, string text, string indent)
        {
            if ((sb == null) || string.IsNullOrEmpty(text)) return;

            var safeIndent = indent ?? string.Empty;
            var comment = text.Replace("#NEWLINE#", "\r\n" + safeIndent + "''' ");

            sb.AppendFormat("{0}''' <summary>", safeIndent).AppendLine();
            sb.AppendFormat("{0}''' {1}", safeIndent, comment).AppendLine();
            sb.AppendFormat("{0}''' </summary>", safeIndent).AppendLine();
        }

        /// <summary>
        /// Returns how many times the name was seen before this call, then increments the count.
        /// Names are compared in upper case. "Addr", "ADDR" and "addr" in turn return 0, 1 and 2.
        /// Empty names or a null dictionary return 0 and record nothing.
        /// </summary>
        public static int GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(string structureName, Dictionary<string, int> structureNamesInCurrentObject)
        {
            if (String.IsNullOrEmpty(structureName) || (structureNamesInCurrentObject == null)) return 0;

            var uname = structureName.ToUpper();

            if (structureNamesInCurrentObject.ContainsKey(uname))
            {
                var result = structureNamesInCurrentObject[uname];
                structureNamesInCurrentObject[uname] = structureNamesInCurrentObject[uname] + 1;
                return result;
            }

            structureNamesInCurrentObject.Add(uname, 1);

            return 0;
        }

        /// <summary>
        /// Rebuilds fields from scratch (it is cleared first), so fields[i] matches columns[i] in
        /// the second loop. The same structureNamesInCurrentObject dictionary is passed down every
        /// recursion level, so duplicate structure names are counted across the whole object tree.
        /// </summary>
        public static void CreateStructureFieldDefinitionRecursive(RFCTableColumnCollection columns, List<StructureFieldDefinition> fields, Definitions definitions, Dictionary<string, int> structureNamesInCurrentObject)
        {
            if ((columns == null) || (fields == null)) return;

            fields.Clear();

            foreach (var column in columns)
            {
                // Skip is "False" and the .NET type comes from GetTypeNameFromRFCTYPE; length,
                // decimals and offset are stored as strings.
                var field = new StructureFieldDefinition(column.Name, false.ToString(), string.Empty, GetTypeNameFromRFCTYPE(column.Type), column.Type.ToString(), column.Length.ToString(), column.Decimals.ToString(), column.Offset.ToString());
                fields.Add(field);

                CheckFieldNaming(field);

                if (((field.DataType == "STRUCTURE") || (field.DataType == "ITAB")) && (column.NestedColumns != null))
                {
                    // Nested metadata is copied only for STRUCTURE or ITAB fields that have nested
                    // columns.
                    field.FixedLength = column.NestedColumns.FixedLength.ToString();
                    field.ABAPStructureName = column.NestedColumns.ABAPStructureName;
                }
            }

            // The second pass runs after every field exists, and i keeps the field index in step
            // with the column index.
            var i = 0;
            foreach (var item in fields)
            {
                var field = item;
                var name = field.Name;

                if (!IsValidIdentifier(name))
                {
                    name = ConvertNameToValidIdentifier(name);
                    // StructureName is set here only for names that needed conversion; otherwise
                    // the value from construction is kept unless numbering below replaces it.
                    field.StructureName = name + "Structure";
                }

                if ((field.DataType == "STRUCTURE") || (field.DataType == "ITAB"))
                {
                    // Counts earlier uses of the raw field name in other definitions and within
                    // this object. For example, 1 in definitions plus 0 locally gives 1, which is
                    // incremented to 2, so field "ADDR" becomes Property "ADDR2" and StructureName
                    // "ADDRStructure2". A reserved name with no earlier uses gets suffix 1, which
                    // overrides the Property set by CheckFieldNaming.
                    var numberOfStructuresWithIdenticalName = definitions.GetNumberOfStructuresWithIdenticalName(field.Name);
                    numberOfStructuresWithIdenticalName += GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(field.Name, structureNamesInCurrentObject);

                    if ((numberOfStructuresWithIdenticalName > 0) || (IsReservedName(field.Name)))
                    {
                        numberOfStructuresWithIdenticalName++;
                        field.Property = name + numberOfStructuresWithIdenticalName;
                        field.StructureName = name + "Structure" + numberOfStructuresWithIdenticalName;
                    }

                    // Fills the nested field list; a field without nested columns returns at the
                    // null check.
                    CreateStructureFieldDefinitionRecursive(columns[i].NestedColumns, field.StructureFields, definitions, structureNamesInCurrentObject);
                }
                i++;
            }
        }

        /// <summary>
        /// Converts the function with ToERPFunction and serializes the result with
        /// DataContractSerializerHelper.SerializeNamespaceOptimized.
        /// </summary>
        public static string GetERPFunctionXmlFrom(RFCFunction function)
        {
            return DataContractSerializerHelper.SerializeNamespaceOptimized(function.ToERPFunction());
        }
        #endregion
    }
}
