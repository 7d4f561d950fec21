/*
 * Static helpers for the modelling designer's validation and code generation. They obtain an
 * R3Connection from the model's connection string, prompting for one and storing it if empty, and
 * collect Table, Function and XtractQL definitions from the store. They map ABAP and RFC types to
 * .NET type names and then to C# or Visual Basic keywords, and check or repair identifiers against
 * a reserved-word list. CreateStructureFieldDefinitionRecursive ties several of these together: it
 * builds field definitions from RFC columns, fixes names via CheckFieldNaming and numbers
 * duplicate structure names. All mutable state lives in caller-owned lists and dictionaries passed
 * in, which these methods change in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;

using ERPConnect;

using ERPConnect.Services;
using ERPConnect.Utils;

namespace ERPConnectServices.Designer
{
    internal static class DesignHelper
    {
        #region Methods

        /// <summary>
        /// Uses the first ECSModel in the store; indexing [0] throws if the store holds none. An
        /// empty connection string triggers the dialog: Cancel returns null, while OK saves the new
        /// string into the model before it is parsed. A string that yields no R3Connection shows an
        /// error box and also returns null, so callers must handle null in both cases.
        /// </summary>
        public static R3Connection GetConnectionInstance(Microsoft.VisualStudio.Modeling.Store store)
        {
            ECSModel currentECSModel = store.ElementDirectory.FindElements<ECSModel>()[0];
            if (string.IsNullOrEmpty(currentECSModel.ConnectionString))
            {
                var dialog = new ConnectionDialog();
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return null;
                // The model property is written inside a store transaction and committed, so the
                // new connection string is kept in the model.
                using (var transaction = currentECSModel.Store.TransactionManager.BeginTransaction("Updating ConnectionString"))
                {
                    currentECSModel.ConnectionString = dialog.Connection.ToString();
                    transaction.Commit();
                }
            }

            var rfcConnection = new Connection(currentECSModel.ConnectionString).ToR3Connection();
            if (rfcConnection == null)
            {
                System.Windows.Forms.MessageBox.Show("The connection parameters are not not valid.",
                    "ERPConnect Services", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }

            return rfcConnection;
        }

        /// <summary>
        /// A freshly generated Guid matches no element, so every Table, Function and XtractQL in
        /// the store is included.
        /// </summary>
        public static Definitions GetDefinitions(Microsoft.VisualStudio.Modeling.Store store)
        {
            return GetDefinitions(store, Guid.NewGuid());
        }

        /// <summary>
        /// Each element whose Id differs from id is parsed from its InternalXML into the matching
        /// Definitions list. Passing an element's own Id leaves that element out of the result.
        /// </summary>
        public static Definitions GetDefinitions(Microsoft.VisualStudio.Modeling.Store store, Guid id)
        {
            var definitions = new Definitions();
            foreach (var table in store.ElementDirectory.FindElements<Table>())
            {
                if (table.Id != id)
                    definitions.Tables.Add(TableDefinition.Create(table.InternalXML));
            }
            foreach (var function in store.ElementDirectory.FindElements<Function>())
            {
                if (function.Id != id)
                    definitions.Functions.Add(FunctionDefinition.Create(function.InternalXML));
            }
            foreach (var xtractQL in store.ElementDirectory.FindElements<XtractQL>())
            {
                if (xtractQL.Id != id)
                    definitions.XtractQLs.Add(XtractQLDefinition.Create(xtractQL.InternalXML));
            }
            return definitions;
        }

        /// <summary>
        /// The attribute is mandatory, so a missing attribute throws.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name)
        {
            return GetXmlAttributeValue(node, name, true, string.Empty);
        }

        /// <summary>
        /// The attribute is optional; defaultValue is returned when it is absent.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name, string defaultValue)
        {
            return GetXmlAttributeValue(node, name, false, defaultValue);
        }

        /// <summary>
        /// A present attribute returns its value even when that value is empty. A missing one
        /// throws when mandatory is set, else returns defaultValue.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name, bool mandatory, string defaultValue)
        {
            var attribut = node.Attributes[name];
            if (attribut != null)
                return attribut.Value;
            if(mandatory)
                throw new InvalidOperationException(string.Format("Attribute '{0}' missing for element '{1}'.", name, node.Name));
            return defaultValue;
        }

        #region GetTypeNames

        /// <summary>
        /// Maps a single-letter ABAP type code to a .NET type name, matched case-sensitively.
        /// Unknown codes, including null, fall back to "String", while 'h', 'r' and 'l' throw
        /// ERPException.
        /// </summary>
        public static string GetTypeName(string abapTypeName)
        {
            #region ExtTable.rfc_abaptype_datatype_to_VBCSharp_datatype

            switch (abapTypeName)
            {
                case "C": return "String"; // Text-Bereich 
                case "N": return "String"; // Textzeichenketten (ausschliesslich Ziffern)
                case "D": return "String"; // Datumsfeld (Typ D, ABAP-Datum im Format JJJJMMTT)
                case "T": return "String"; // Uhrzeitfeld (Typ T, ABAP-Zeit im Format HHmmss)
                case "X": return "String"; // Binaer-Daten / Pointer auf Binaer-Werte
                case "I": return "Int32"; // Integer-Wert (inkl. Vorzeichen)
                case "b": return "Int32"; // Einbyte-Integerwert
                case "s": return "Int32"; // Zweibyte-Integerwert

                case "P": return "Decimal"; // gepackte Zahl P

                case "F": return "Double"; // Floatingpoint-Zahl
                case "g": return "String"; // variable Zeichenkette (mit Limitation auf 132 char)
                case "y": return "String"; // eventuell suggeriert die Var. länge nur bei xstring
                case "u": return "String"; // XStruktur
                case "v": return "String"; // XStruktur
                case "h": throw new ERPException("Data type (ABAPType 'h') is not supported with ERPConnect Services"); // Tabellenbreich, TabelleTYP als Tabellenkopf
                case "V": return "String"; // STRING-Schnittstellen im Parameter VALUETAB werden als volle Feldlänge übergeben

                case "r": throw new ERPException("Data type (ABAPType 'r') is not supported with ERPConnect Services"); // ab SAP 4.0B String (Method-Pointer)       
                case "l": throw new ERPException("Data type (ABAPType 'l') is not supported with ERPConnect Services"); // ab SAP 4.0B String (Data-Ojbect-Pointer)
                default: return "String";
            }

            #endregion
        }

        /// <summary>
        /// Case-sensitive: only "FLTP" and "NUMC" give "Decimal"; everything else, including
        /// "fltp", gives "String".
        /// </summary>
        public static string GetTypeName2(string dataType)
        {
            switch (dataType)
            {
                case "FLTP": return "Decimal"; //vglKapa für FLTP = 16 Byte; volle gültige Stellenzahl 16
                case "NUMC": return "Decimal";
                default: return "String";
            }
        }

        /// <summary>
        /// Unlike GetTypeName2, "NUMC" stays "String" here; only "FLTP" becomes "Decimal".
        /// </summary>
        public static string GetTypeNameBW(string typeName)
        {
            if (typeName == "FLTP")
                return "Decimal"; //vglKapa für FLTP = 16 Byte; volle gültige Stellenzahl 16            
            return "String"; // in BW wird alles ober den xml-Kontext provideD
        }

        /// <summary>
        /// ITAB and STRUCTURE are returned as marker strings rather than .NET types. Other helpers
        /// test DataType against exactly these strings to decide whether to descend into nested
        /// fields.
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
                default: return "String"; // CHAR und weitere
            }
        }

        /// <summary>
        /// Matching ignores case and treats null as empty, for example "Int32" gives "int" and null
        /// gives "string". Unlisted names such as "ITAB" also become "string".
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
                case "STRING":
                default: return "string";
            }
        }

        /// <summary>
        /// Same matching as the C# variant, for example "byte[]" gives "Byte()" and unknown names
        /// give "String".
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
                case "STRING":
                default: return "String";
            }
        }

        /// <summary>
        /// Matching ignores case; null and unlisted values give "Public", and "protected internal"
        /// gives "Protected Friend".
        /// </summary>
        public static string GetAccessModifierVisualBasic(string accessModifier)
        {
            switch ((accessModifier ?? string.Empty).ToUpper())
            {
                case "PRIVATE": return "private";
                case "PROTECTED": return "protected";
                case "PROTECTED INTERNAL": return "Protected Friend";
                case "INTERNAL": return "Friend";
                case "PUBLIC":
                default: return "Public";
            }
        }

        /// <summary>
        /// Both arguments are ignored; the result is "public" for every input.
        /// </summary>
        public static string GetAccessModifierForClassesCSharp(string accessModifier, bool createObjectsOutsideOfContextClass)
        {
            return "public";
        }

        /// <summary>
        /// Both arguments are ignored; the result is "Public" for every input.
        /// </summary>
        public static string GetAccessModifierForClassesVisualBasic(string accessModifier, bool createObjectsOutsideOfContextClass)
        {
            return "Public";
        }

        /// <summary>
        /// Only DECIMAL is checked, by trying decimal.Parse with the current culture. For example
        /// ("decimal", "abc") gives false, while any other data type gives true without looking at
        /// value. A null dataType throws on ToUpper.
        /// </summary>
        public static bool CanConvertValueIntoDataType(string dataType, string value)
        {
            switch (dataType.ToUpper())
            {
                case "DECIMAL":
                    try
                    {
                        decimal.Parse(value);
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
        /// Produces a source-code literal: DECIMAL gives Convert.ToDecimal("1.5"), anything else
        /// gives "1.5" in quotes. Backslashes and double quotes in the value are escaped.
        /// </summary>
        public static string ConvertValueIntoDataTypeCSharp(string dataType, string value)
        {
            // A null value stays null here and is formatted as empty, so "string" with null yields
            // two quote characters.
            value = value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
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

        #region Validation for identifier and field names

        /// <summary>
        /// Upper-case words, including keywords from both C# and Visual Basic, that IsReservedName
        /// compares against after upper-casing the candidate.
        /// </summary>
        private static readonly string[] _reservedNames = new string[] { "ABSTRACT", "ADDHANDLER", "ALIAS", "ANSI", "AS", "ASSEMBLY", 
            "AUTO", "BASE", "BINARY", "BOOL", "BREAK", "BYREF", "BYTE", "BYVAL", "CASE", "CATCH", "CHAR", "CHECKED", "CLASS", 
            "CONST", "CONTINUE", "CUSTOM", "DATE", "DECIMAL", "DEFAULT", "DELEGATE", "DIRECTCAST", "DO", "DOUBLE", "EACH", 
            "ELSE", "ELSEIF", "END", "ENUM", "ERROR", "EVENT", "EXPLICIT", "EXTERN", "FALSE", "FINALLY", "FIXED", "FLOAT", 
            "FOR", "FOREACH", "FRIEND", "FROM", "GET", "GLOBAL", "GOTO", "GROUP", "HANDLES", "IF", "IMPLEMENTS", "IMPLICIT", 
            "IN", "INT", "INTERFACE", "INTERNAL", "INTO", "IS", "JOIN", "KEY", "LET", "LIB", "LOCK", "LONG", "LOOP", "ME", 
            "MODULE", "MUSTINHERIT", "MUSTOVERRIDE", "MYBASE", "MYCLASS", "NAMESPACE", "NARROWING", "NEXT", "NOTHING", 
            "NOTINHERITABLE", "NOTOVERRIDABLE", "NULL", "OBJECT", "OF", "OFF", "ON", "OPERATOR", "OPTION", "OPTIONAL", 
            "ORDERBY", "OUT", "OVERLOADS", "OVERRIDABLE", "OVERRIDE", "OVERRIDES", "PARAMARRAY", "PARAMS", "PARTIAL", 
            "PRESERVE", "PRIVATE", "PROTECTED", "PUBLIC", "RAISEEVENT", "READONLY", "REF", "REMOVEHANDLER", "RESUME", 
            "RETURN", "SBYTE", "SEALED", "SELECT", "SET", "SHADOWS", "SHARED", "SHORT", "SIZEOF", "STACKALLOC", "STATIC", 
            "STEP", "STRING", "STRUCT", "STRUCTURE", "SUB", "SWITCH", "TEXT", "THEN", "THIS", "THROW", "TO", "TRUE", 
            "TRY", "TRYCAST", "TYPEOF", "UINT", "ULONG", "UNCHECKED", "UNICODE", "UNSAFE", "UNTIL", "USHORT", "USING", "VALUE", 
            "VALUES", "VAR", "VIRTUAL", "VOID", "VOLATILE", "WHEN", "WHERE", "WHILE", "WIDENING", "WITHEVENTS", "WRITEONLY", "YIELD" };

        #region Main Methods

        /// <summary>
        /// A null name is never reserved. Otherwise the check ignores case, so "Class" and "class"
        /// both match "CLASS".
        /// </summary>
        public static bool IsReservedName(string name)
        {
            string fixedNameUpperCase;

            if (null == name)
                return false;

            fixedNameUpperCase = name.ToUpper();

            return _reservedNames.Contains(fixedNameUpperCase);
        }

        /// <summary>
        /// Rejects null or empty names and names starting with a digit. Every character must be a
        /// lower- or upper-case letter, digit or underscore, so "a-b" and "1a" fail while "_a1"
        /// passes.
        /// </summary>
        public static bool IsValidIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false; // no def

            // Equivalent to testing name[0].
            if (System.Char.IsDigit(name.Substring(0, 1).ToCharArray()[0]))
                return false; //firstChar(0-9)
            foreach (char c in name.ToCharArray())
            {
                if (!System.Char.IsLower(c) && !System.Char.IsUpper(c) && c != '_' && !System.Char.IsDigit(c))
                    return false; // any char is not allowed
            }
            return true; // must be alright
        }

        /// <summary>
        /// Replaces every disallowed character with '_' and prefixes '_' when the result starts
        /// with a digit, for example "1A-B" becomes "_1A_B". Reserved words are not handled here;
        /// CheckFieldNaming covers those.
        /// </summary>
        public static string ConvertNameToValidIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;

            var sb = new StringBuilder();

            foreach (char c in name.ToCharArray())
            {
                sb.Append(System.Char.IsLower(c) || System.Char.IsUpper(c) || System.Char.IsDigit(c) || c == '_' ? c : '_');
            }
            var newValue = sb.ToString();
            return System.Char.IsDigit(newValue.ToCharArray()[0]) ? "_" + newValue : newValue;
        }

        /// <summary>
        /// Returns true when no field fails. A field fails if it is not skipped and its effective
        /// name (Property if set, else Name, upper-cased) is reserved or repeats an earlier one.
        /// Nested STRUCTURE and ITAB fields are checked by a recursive call with a fresh name list,
        /// so uniqueness is enforced per level only. Exists stops at the first failure.
        /// </summary>
        public static bool ValidateForUniqueNameInFields(List<StructureFieldDefinition> fields)
        {
            // Captured by the lambda below and overwritten on every field.
            string fieldName;
            var fieldNames = new List<string>();

            return !fields.Exists(
                e =>
                {
                    if (!Convert.ToBoolean(e.Skip))
                    {
                        fieldName = (string.IsNullOrEmpty(e.Property)) ? (e.Name.ToUpper()) : (e.Property.ToUpper());

                        // reserved (case insensitive) ?  
                        // unique in list ?
                        if (IsReservedName(fieldName) || fieldNames.Contains(fieldName))
                            return true; // validation fail

                        // add to list
                        fieldNames.Add(fieldName);

                        // deep scan
                        if ((e.DataType == "STRUCTURE" || e.DataType == "ITAB") && !ValidateForUniqueNameInFields(e.StructureFields))
                        {
                            return true;
                        }
                    }
                    return false;
                }
                );
        }

        /// <summary>
        /// Names are stored upper-cased, so adding "Foo" after "FOO" throws; null or empty names
        /// are ignored and not recorded.
        /// </summary>
        public static void ValidateForUniqueNameInObject(List<string> usedList, string name)
        {
            // should never happen
            if (string.IsNullOrEmpty(name)) 
                return; 

            if (usedList.Contains(name.ToUpper()))
                throw new InvalidOperationException("Name is not unique");

            usedList.Add(name.ToUpper());
        }

        /// <summary>
        /// Unlike ValidateForUniqueNameInFields, one shared list is used at every depth. A
        /// StructureName repeated anywhere in the nested tree therefore throws from
        /// ValidateForUniqueNameInObject.
        /// </summary>
        public static void ValidateForUniqueNameInObjectRecursive(List<string> structureNames, List<StructureFieldDefinition> structureFields)
        {
            if (structureNames == null || structureFields == null)
                return;

            foreach (var field in structureFields)
            {
                ValidateForUniqueNameInObject(structureNames, field.StructureName);

                if (field.DataType == "STRUCTURE" || field.DataType == "ITAB")
                {
                    ValidateForUniqueNameInObjectRecursive(structureNames, field.StructureFields);
                }

            }
        }

        /// <summary>
        /// Every non-skipped field must have a valid, non-reserved identifier: its Property when
        /// set, otherwise its Name. The first failing field returns false.
        /// </summary>
        public static bool ValidateForValidStructureFields(List<StructureFieldDefinition> fields)
        {
            foreach (var field in fields)
            {
                if (!Convert.ToBoolean(field.Skip))
                {
                    // valid identifier ?
                    if (string.IsNullOrEmpty(field.Property))
                    {
                        if (!IsValidIdentifier(field.Name) || IsReservedName(field.Name))
                            return false; // needs Property not to be empty    
                    }
                    else if (!IsValidIdentifier(field.Property) || IsReservedName(field.Property))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A true result signals a problem. If any field name is invalid, true is returned with
        /// type unchanged. Otherwise type is set to a marker when an outer name already exists in
        /// definitions. With no structureName the candidates are name + "Structure" and name +
        /// "Table"; for example name "ADDR" checks "ADDRStructure" and then "ADDRTable". Nested
        /// STRUCTURE and ITAB fields are then checked the same way using their own Name and
        /// StructureName.
        /// </summary>
        public static bool ExistsStructureWithIdenticalNameRecursive(List<StructureFieldDefinition> structureFields, string name,
            string structureName, Definitions definitions, ref string type)
        {
            // firstly validate all fields which would be processed
            if (!ValidateForValidStructureFields(structureFields))
                return true;

            // Secondly check if outer structure exists
            if (string.IsNullOrEmpty(structureName))
            {
                if(definitions.ExistsObjectWithIdenticalName(name + "Structure"))
                {
                    type = "STRUCTUREALREADYINUSE";
                    return true;
                }
                if(definitions.ExistsObjectWithIdenticalName(name + "Table"))
                {
                    type = "TABLEALREADYINUSE";
                    return true;
                }
            }
            else
            {
                if(definitions.ExistsObjectWithIdenticalName(structureName))
                {
                    type = "STRUCTUREALREADYINUSE";
                    return true;
                }
                if(definitions.ExistsObjectWithIdenticalName(structureName + "Table"))
                {
                    type = "TABLEALREADYINUSE";
                    return true;
                }
            }

            // deep scan ...
            foreach (var field in structureFields)
            {
                if (field.DataType == "STRUCTURE" || field.DataType == "ITAB")
                {
                    if (ExistsStructureWithIdenticalNameRecursive(field.StructureFields, field.Name,
                        field.StructureName, definitions, ref type))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Property is changed only when needed. An invalid Name gets its converted form, for
        /// example "A-B" becomes "A_B". A reserved result gets a trailing "1", so "CLASS" becomes
        /// "CLASS1". A valid, non-reserved Name leaves Property untouched.
        /// </summary>
        public static void CheckFieldNaming(StructureFieldDefinition f)
        {
            string checkData = f.Name;

            if (!IsValidIdentifier(checkData))
            {
                checkData = ConvertNameToValidIdentifier(checkData);
                f.Property = checkData;
            }

            if (IsReservedName(checkData))
                f.Property = checkData + "1";
        }
        #endregion

        #endregion

        #region Helper Methods

        /// <summary>
        /// Only the exact Environment.NewLine sequence is removed before escaping; other line-break
        /// characters pass through to SecurityElement.Escape.
        /// </summary>
        public static string EncodeXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return xml;
            return System.Security.SecurityElement.Escape(xml.Replace(Environment.NewLine, string.Empty));
        }
        
        /// <summary>
        /// Reverses the five entity escapes; line breaks removed by EncodeXml are not restored.
        /// </summary>
        public static string DecodeXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return xml;

            // "&amp;" is replaced last; doing it first would turn "&amp;lt;" into "<" instead of
            // "&lt;".
            return xml.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "&");
        }

        #region Split and Join

        /// <summary>
        /// Joins with "|" and writes any "|" inside an element as "#ts;", so ["a|b", "c"] gives
        /// "a#ts;b|c".
        /// </summary>
        public static string Join(string[] text)
        {
            return Join("|", "#ts;", text);
        }

        /// <summary>
        /// Null elements become empty strings, and no delimiter follows the last element.
        /// </summary>
        public static string Join(string delimiter, string replacement, params string[] text)
        {
            var mySB = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                mySB.Append((text[i] ?? string.Empty).Replace(delimiter, replacement));
                if (i + 1 < text.Length)
                    mySB.Append(delimiter);
            }
            return mySB.ToString();
        }

        /// <summary>
        /// Inverse of Join(string[]): "a#ts;b|c" gives ["a|b", "c"].
        /// </summary>
        public static string[] Split(string text)
        {
            return Split("|", "#ts;", text);
        }

        /// <summary>
        /// Null or empty text gives an empty array. Empty entries are kept, so "a||b" yields three
        /// parts, with the middle one empty.
        /// </summary>
        public static string[] Split(string delimiter, string replacement, string text)
        {
            if (string.IsNullOrEmpty(text))
                return new string[] { };

            string[] parts = text.Split(new string[] { delimiter }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Replace(replacement, delimiter);
            }
            return parts;
        }

        #endregion

        #region Reuse Class Helper 

        /// <summary>
        /// With reuse enabled, a class already recorded for abapTypeName is returned, with
        /// generatedObjectMap checked before temporaryUsedObjectMap. Otherwise className is
        /// returned unchanged.
        /// </summary>
        public static string GetReuseClass(string className, bool reuseClasses,
            string abapTypeName, Dictionary<string, string> generatedObjectMap, Dictionary<string, string> temporaryUsedObjectMap)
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

        public static string GetReuseClass(string className, bool reuseClasses,
            string abapTypeName, Dictionary<string, string> generatedObjectMap)
        {
            // Index 0 selects the first "|"-separated part of a stored entry.
            return GetReuseClass(className, reuseClasses, abapTypeName, generatedObjectMap, 0);
        }

        /// <summary>
        /// A stored entry may hold several names separated by "|", and index picks one; for "A|B"
        /// with index 1 the result is "B". An index past the last part throws. Parts are not
        /// unescaped as in Split.
        /// </summary>
        public static string GetReuseClass(string className, bool reuseClasses,
            string abapTypeName, Dictionary<string, string> generatedObjectMap, int index)
        {
            if (reuseClasses)
            {
                if (generatedObjectMap.ContainsKey(abapTypeName))
                {
                    return generatedObjectMap[abapTypeName].Split("|".ToCharArray())[index];
                }
            }
            return className;
        }

        /// <summary>
        /// The first class recorded for an ABAP type wins; later calls for the same type leave the
        /// map unchanged.
        /// </summary>
        public static void SetReuseClass(string className, bool reuseClasses,
            string abapTypeName, Dictionary<string, string> generatedObjectMap)
        {
            if (reuseClasses)
            {
                if (!generatedObjectMap.ContainsKey(abapTypeName))
                {
                    generatedObjectMap.Add(abapTypeName, className);
                }
            }
        }

        /// <summary>
        /// Returns true when a class should be emitted. With reuse off this is always true and
        /// nothing is recorded. With reuse on, the first call for an ABAP type records className
        /// and returns true, and later calls return false so the earlier class is reused.
        /// </summary>
        public static bool CanGenerateClass(string className, bool reuseClasses,
            string abapTypeName, Dictionary<string, string> generatedObjectMap)
        {
            if (!reuseClasses || (reuseClasses && !generatedObjectMap.ContainsKey(abapTypeName)))
            {
                SetReuseClass(className, reuseClasses, abapTypeName, generatedObjectMap);
                return true;
            }
            return false;
        }

        #endregion Reuse Class Helper

        #region CreateStructure Helper

        /// <summary>
        /// Writes a summary block at the given indent. Each "#NEWLINE#" starts a new "/// " line,
        /// so "A#NEWLINE#B" produces four lines in all. A null builder or empty text writes
        /// nothing.
        /// </summary>
        public static void WriteXmlCommentForCSharp(StringBuilder sb, string text, string indent)
        {
            if (sb == null || string.IsNullOrEmpty(text))
                return;

            indent = indent ?? string.Empty;

            string formattedText = text.Replace("#NEWLINE#", "\r\n" + indent + "/// ");
            sb.AppendFormat("{0}/// <summary>", indent).AppendLine();
            sb.AppendFormat("{0}/// {1}", indent, formattedText).AppendLine();
            sb.AppendFormat("{0}/// </summary>", indent).AppendLine();
        }

        /// <summary>
        /// Visual Basic counterpart of the C# writer, using "''' " as the line prefix.
        /// </summary>
        public static void WriteXmlCommentForVisualBasic(StringBuilder sb, string text, string indent)
        {
            if (sb == null || string.IsNullOrEmpty(text))
                return;

            indent = indent ?? string.Empty;

            string formattedText = text.Replace("#NEWLINE#", "\r\n" + indent + "''' ");
            sb.AppendFormat("{0}''' <summary>", indent).AppendLine();
            sb.AppendFormat("{0}''' {1}", indent, formattedText).AppendLine();
            sb.AppendFormat("{0}''' </summary>", indent).AppendLine();
        }

        /// <summary>
        /// Returns how often the name was seen before this call and then counts this occurrence,
        /// ignoring case. The first "Addr" returns 0 and stores 1; a later "ADDR" returns 1 and
        /// stores 2. An empty name or null dictionary returns 0 without recording anything.
        /// </summary>
        public static int GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(string structureName, Dictionary<string, int> structureNamesInCurrentObject)
        {
            if (string.IsNullOrEmpty(structureName) || structureNamesInCurrentObject == null)
                return 0;

            string structureNameInUpper = structureName.ToUpper();
            if (structureNamesInCurrentObject.ContainsKey(structureNameInUpper))
            {
                var structureNameCount = structureNamesInCurrentObject[structureNameInUpper];
                structureNamesInCurrentObject[structureNameInUpper]++;
                return structureNameCount;
            }

            structureNamesInCurrentObject.Add(structureNameInUpper, 1);

            return 0;
        }

        /// <summary>
        /// Rebuilds fields from columns in two passes. The first creates one field per column,
        /// marked not skipped, with names repaired by CheckFieldNaming and nested metadata copied.
        /// The second sets StructureName for repaired names and numbers duplicate nested structures
        /// using the counts in definitions plus this object's running dictionary. It then recurses
        /// into each nested column set with the same dictionary.
        /// </summary>
        public static void CreateStructureFieldDefinitionRecursive(RFCTableColumnCollection columns, List<StructureFieldDefinition> fields, Definitions definitions, Dictionary<string, int> structureNamesInCurrentObject)
        {
            if (columns == null || fields == null)
                return;

            // Clearing first lets a repeated call rebuild the list instead of appending to it.
            fields.Clear();
            foreach (var column in columns)
            {
                var field = new StructureFieldDefinition(column.Name, false.ToString(), string.Empty, DesignHelper.GetTypeNameFromRFCTYPE(column.Type), column.Type.ToString(), column.Length.ToString(), column.Decimals.ToString(), column.Offset.ToString());
                fields.Add(field);
                CheckFieldNaming(field);
                if (field.DataType == "STRUCTURE" || field.DataType == "ITAB")
                {
                    if (column.NestedColumns != null)
                    {
                        field.FixedLength = column.NestedColumns.FixedLength.ToString();
                        field.ABAPStructureName = column.NestedColumns.ABAPStructureName;
                    }
                }
            }

            // Fields were added in column order, so c keeps each field aligned with its source
            // column.
            int c = 0;
            foreach (var field in fields)
            {
                string checkData = field.Name;

                if (!IsValidIdentifier(checkData))
                {
                    checkData = ConvertNameToValidIdentifier(checkData);
                    field.StructureName = checkData + "Structure";
                }

                if (field.DataType == "STRUCTURE" || field.DataType == "ITAB")
                {
                    int numberOfStructuresWithIdenticalNameAlreadyInTheDesignDefinitions = definitions.GetNumberOfStructuresWithIdenticalName(field.Name);
                    // Called even when definitions already hold matches, so the per-object counter
                    // advances for every nested structure.
                    var numberOfStructuresWithIdenticalNameInCurrentObject = GetAndUpdateNumberOfStructuresWithIdenticalNameInCurrentObject(field.Name, structureNamesInCurrentObject);

                    var numberOfStructuresWithIdenticalName = numberOfStructuresWithIdenticalNameAlreadyInTheDesignDefinitions + numberOfStructuresWithIdenticalNameInCurrentObject;
                    // Example: "ADDR" with 1 match in definitions and none yet in this object
                    // gives 1 + 0 = 1, raised to 2, so Property "ADDR2" and StructureName
                    // "ADDRStructure2". A reserved name with no duplicates gets suffix 1.
                    if(numberOfStructuresWithIdenticalName > 0 || DesignHelper.IsReservedName(field.Name))
                    {
                        numberOfStructuresWithIdenticalName++;
                        field.Property = checkData + numberOfStructuresWithIdenticalName;
                        field.StructureName = checkData + "Structure" + numberOfStructuresWithIdenticalName;
                    }

                    CreateStructureFieldDefinitionRecursive(columns[c].NestedColumns, field.StructureFields, definitions, structureNamesInCurrentObject);
                }
            
                c++;
            }
        }

        /// <summary>
        /// Converts the RFC function with ToERPFunction and returns its serialized XML text.
        /// </summary>
        public static string GetERPFunctionXmlFrom(ERPConnect.RFCFunction function)
        {
            return DataContractSerializerHelper.SerializeNamespaceOptimized(function.ToERPFunction(), null, int.MaxValue, false, false, false);
        }
        #endregion

        #endregion

        #endregion
    }
}
