using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Helpers
{
    //===============================================================================
    //
    // ExpressionHelper
    //
    //===============================================================================
    class ExpressionHelper
    {
        //===============================================================================
        //
        // [+] Static method(s)
        //
        //===============================================================================

        //-------------------------------------------------------------------------------
        //
        // Generate test source code
        //
        public static string GenerateSourceCode(List<ExpressionItem> items, IEnumerable<MappingItem> objects)
        {
            // Both arguments are checked before any context lookups, so a missing list fails
            // before the source text is started.
            items.ThrowIfNull("items");
            objects.ThrowIfNull("objects");


            // The package name becomes the generated class name and the operation name becomes the
            // method name. The web service supplies the custom data types that are emitted after
            // the class.
            var package = ObjectContext.Get<PackageInfo>();
            var webService = ObjectContext.Get<WebServiceInfo>();
            var webServiceOperation = ObjectContext.Get<WebServiceOperationInfo>();
            var customDataTypes = webService.CustomDataTypes;


            // Each using block around AppendBracketOpen wraps one brace pair, so the nesting of
            // the blocks in this method mirrors the nesting of the generated namespace, class and
            // method.
            var sourceCode = new SourceCode();

            sourceCode.AppendLineWithIndent("using System;");
            sourceCode.AppendLineWithIndent("using System.Collections;");  //based; required for foreach, etc...
            sourceCode.AppendLineWithIndent("using System.Collections.Generic;");  //based; required for List, etc...
            sourceCode.AppendLineWithIndent("using System.Collections.ObjectModel;");  //based; required for ObservableCollection, etc...
            sourceCode.AppendLineWithIndent("using System.Data;");  //based; required for DataTable, etc...
            sourceCode.AppendLineWithIndent("using System.Globalization;");  //based; required for ...ConnectServices
            sourceCode.AppendLineWithIndent("using System.Linq;");  //extend; required for Enumerable with Where(), Select(), First(), etc...
            sourceCode.AppendLine(false);
            sourceCode.AppendLineWithIndent("#pragma warning disable 219");  //hide warnings such as 'VariableName' is assigned but its value is never used
            sourceCode.AppendLine(false);
            using (sourceCode.AppendLineWithIndent("namespace {0}", SourceCodeHelper.GetNamespace()).AppendBracketOpen())
            {
                using (sourceCode.AppendLineWithIndent("public class {0}", package.Name).AppendBracketOpen())
                {
                    using (sourceCode.AppendLineWithIndent("public void {0}()", webServiceOperation.Name).AppendBracketOpen())
                    {
                        //Generates variables
                        DataType dataType = null;
                        // Each mapping item becomes a local variable in the generated method.
                        // Field and Property items get a prefix so their names cannot clash with a
                        // Parameter or Variable of the same name. For example, a Field whose
                        // identifier is Amount is declared as _field_Amount.
                        foreach (MappingItem parameterItem in objects)
                        {
                            string parameterItemName = parameterItem.NameAsIdentifier;

                            if (parameterItem.Type == "Field") parameterItemName = "_field_" + parameterItemName;
                            if (parameterItem.Type == "Property") parameterItemName = "_property_" + parameterItemName;

                            // Known data types are declared with their C# type and default value.
                            // Structure and Table map to the ERPStructure and ERPTable stubs
                            // emitted later by GenerateERPConnectServicesCompatibleSourceCode. Any
                            // other unknown type produces no declaration at all.
                            dataType = DataTypeHelper.GetDataType(parameterItem.DataType);
                            if (dataType != null)
                            {
                                sourceCode.AppendLineWithIndent("{0} {1} = {2};", dataType.CSharpTypeName, parameterItemName, dataType.CSharpDefaultValue);
                            }
                            else if (parameterItem.DataType == "Structure")
                            {
                                sourceCode.AppendLineWithIndent("ERPStructure {0} = null;", parameterItemName);
                            }
                            else if (parameterItem.DataType == "Table")
                            {
                                sourceCode.AppendLineWithIndent("ERPTable {0} = null;", parameterItemName);
                            }

                            // Each placeholder text (the item's Value) is replaced in every
                            // expression by the local name declared above, so the expression
                            // compiles against that variable. This changes the Text of the passed
                            // items, which is why Validate passes copies.
                            foreach (var item in items)
                            {
                                item.Text = item.Text.Replace(parameterItem.Value, parameterItemName);
                            }
                        }
                        sourceCode.AppendLine(false);

                        //Generates method
                        var suffix = Guid.NewGuid().ToString().Replace("-", string.Empty);
                        var typeName = string.Empty;
                        // Each expression becomes a local initialised with its rewritten text.
                        // Compiling it therefore also checks that the expression can be assigned
                        // to the declared type.
                        foreach (var item in items)
                        {
                            dataType = DataTypeHelper.GetDataType(item.TypeName);
                            if (dataType != null)
                            {
                                typeName = dataType.CSharpTypeName;
                            }
                            else
                            {
                                if (item.TypeName == "Structure") typeName = "ERPStructure";
                                if (item.TypeName == "Table") typeName = "ERPTable";
                            }

                            sourceCode.AppendLineWithIndent("{0} __expression_{1}__{2}__ = {3};", typeName, suffix, ConvertHelper.ConvertNameToValidIdentifier(item.Name), item.Text);
                        }
                    }
                }
                // The custom data types and the ERP stubs are placed inside the namespace but
                // after the class, so the generated method can refer to them by simple name.
                sourceCode.AppendLine(false);

                //Generates custom data types
                foreach (var customDataTypeItem in customDataTypes)
                {
                    sourceCode.AppendLine(customDataTypeItem.GetClassCode(false));
                }

                // The stubs are emitted last, after the custom types, in the same namespace.
                GenerateERPConnectServicesCompatibleSourceCode(sourceCode);
            }

            // The method returns only the assembled text. Compiling it is left to the caller, as
            // Validate does.
            return sourceCode.Text;
        }

        //-------------------------------------------------------------------------------
        //
        // Generate ERPConnect / ERPConnectServices compatible source code
        //
        public static void GenerateERPConnectServicesCompatibleSourceCode(SourceCode sourceCode)
        {
            // Each stub class exposes only member shapes that expressions may use. Every getter
            // returns null or 0, and every setter discards its value, because only the signatures
            // matter when the generated code is compiled for checking.
            using (sourceCode.AppendLineWithIndent("public class ERPTable : IEnumerable<ERPStructure>").AppendBracketOpen())
            {
                sourceCode.AppendLineWithIndent("public string Name { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public ERPTableColumnCollection Columns { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public ERPStructureCollection Rows { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public int RowCount { get { return 0; } set { } }");
                sourceCode.AppendLineWithIndent("public object this[int rowIndex] { get { return null; } }");
                sourceCode.AppendLineWithIndent("public object this[int rowIndex, int columnIndex] { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public object this[int rowIndex, string columnName] { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public DataTable ToADOTable() { return null; }");
                sourceCode.AppendLineWithIndent("public DataTable ToADOTable(string[] columns, string filter) { return null; }");
                // The explicit non-generic GetEnumerator is required to implement
                // IEnumerable<ERPStructure>. It is the reason the generated code includes "using
                // System.Collections".
                sourceCode.AppendLineWithIndent("public IEnumerator<ERPStructure> GetEnumerator() { return null; }");
                sourceCode.AppendLineWithIndent("IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }");
            }
            sourceCode.AppendLine(false);

            // ERPStructure derives from ObservableCollection<object>, so its int indexer needs
            // "new" to hide the inherited one. The string indexer adds access by column name.
            using (sourceCode.AppendLineWithIndent("public class ERPStructure : ObservableCollection<object>").AppendBracketOpen())
            {
                sourceCode.AppendLineWithIndent("public ERPTableColumnCollection Columns { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public int Length { get { return 0; } }");
                sourceCode.AppendLineWithIndent("public new object this[int index] { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public object this[string columnName] { get { return null; } set { } }");
            }
            sourceCode.AppendLine(false);

            // This stub gives Rows the collection type expected by ERPTable, with two-dimensional
            // indexers by row and column.
            using (sourceCode.AppendLineWithIndent("public class ERPStructureCollection : ObservableCollection<ERPStructure>").AppendBracketOpen())
            {
                sourceCode.AppendLineWithIndent("public ERPTableColumnCollection Columns { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public object this[int rowIndex, int columnIndex] { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public object this[int rowIndex, string columnName] { get { return null; } set { } }");
            }
            sourceCode.AppendLine(false);

            using (sourceCode.AppendLineWithIndent("public class ERPTableColumnCollection : ObservableCollection<ERPTableColumn>").AppendBracketOpen())
            {
                sourceCode.AppendLineWithIndent("public int FixedLength { get { return 0; } set { } }");
                sourceCode.AppendLineWithIndent("public string ABAPStructureName { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public ERPTableColumn this[string columnName] { get { return null; } }");
                sourceCode.AppendLineWithIndent("public int RowLength { get { return 0; } }");
                sourceCode.AppendLineWithIndent("public int IndexOf(string columnName) { return 0; }");
            }
            sourceCode.AppendLine(false);

            // NestedColumns refers back to ERPTableColumnCollection, so the stubs are mutually
            // dependent and must be emitted together.
            using (sourceCode.AppendLineWithIndent("public class ERPTableColumn").AppendBracketOpen())
            {
                sourceCode.AppendLineWithIndent("public string Name { get { return null; } set { } }");
                sourceCode.AppendLineWithIndent("public int Length { get { return 0; } set { } }");
                sourceCode.AppendLineWithIndent("public int Decimals { get { return 0; } set { } }");
                sourceCode.AppendLineWithIndent("public int Offset { get { return 0; } set { } }");
                sourceCode.AppendLineWithIndent("public ERPTableColumnCollection NestedColumns { get { return null; } set { } }");
            }
            sourceCode.AppendLine(false);
        }

        //-------------------------------------------------------------------------------
        //
        // Validate expression objects
        //
        public static bool ValidateExpressionObjects(string text, IEnumerable<MappingItem> objects, out string expressionObject)
        {
            // Only objects is checked. A null text is handled by ParseExpressionObjects, which
            // treats it as empty.
            objects.ThrowIfNull("objects");
            expressionObject = null;

            // An unterminated "${" makes the parser throw. The catch turns that into false and
            // leaves expressionObject null, which Validate uses to choose its generic message.
            try
            {
                foreach (var expressionObjectItem in ParseExpressionObjects(text))
                {
                    // Matching is exact string equality against the full placeholder, including
                    // "${" and "}". The first placeholder with no matching Value is reported.
                    if (!objects.Any(o => o.Value == expressionObjectItem))
                    {
                        expressionObject = expressionObjectItem;
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        //-------------------------------------------------------------------------------
        //
        // Parse expression objects
        //
        public static IEnumerable<string> ParseExpressionObjects(string text)
        {
            // active is the current "${" nesting depth, and only outermost objects are yielded,
            // with any nested ones kept inside their text. For example, "a ${x${y}} b" yields
            // "${x${y}}": the depth goes 1, 2, 1, 0, and the string is yielded at 0.
            var active = 0;
            var result = new StringBuilder();
            // The two appended newlines let the loop stop at Length - 1 while text[i + 1] stays in
            // range for every real character. The final padding character is never examined.
            text = (text ?? string.Empty) + "\n\n";

            for (var i = 0; i < text.Length - 1; i++)
            {
                if (text[i] == '$' && text[i + 1] == '{')
                {
                    active++; result.Append("${");
                    // This skips the "{" that was already appended together with the "$".
                    i++;
                    continue;
                }
                // A "}" outside any object is ignored. A lone "{" inside an object is appended as
                // ordinary text and does not raise the depth.
                if (text[i] == '}' && active > 0)
                {
                    result.Append("}");
                    if (--active == 0) { yield return result.ToString(); result.Clear(); }
                    continue;
                }
                if (active > 0)
                {
                    result.Append(text[i]);
                    continue;
                }
            }//end for...

            // Because this is an iterator, the exception is raised only when enumeration reaches
            // the end. Any complete objects found earlier have already been yielded to the caller
            // by then.
            if (active > 0)
            {
                throw new InvalidOperationException("At least one expression object definition does not end correctly.");
            }

            if (result.Length > 0)
            {
                yield return result.ToString();
            }
        }

        //-------------------------------------------------------------------------------
        //
        // Validate
        //
        public static bool Validate(string name, string text, string dataType, IEnumerable<MappingItem> objects, out string errorMessage)
        {
            // A single expression is wrapped as a one-item list, so both overloads share the same
            // checking and compiling path.
            return Validate(new List<ExpressionItem> { new ExpressionItem { Name = name, TypeName = dataType, Text = text } }, objects, out errorMessage);
        }

        //-------------------------------------------------------------------------------
        //
        // Validate
        //
        public static bool Validate(List<ExpressionItem> items, IEnumerable<MappingItem> objects, out string errorMessage)
        {
            //Attempts to validate...
            var expressionObject = string.Empty;
            // In the first pass, every item's placeholders are checked against objects before any
            // compiling is done. The first failing item stops the validation with a message naming
            // it.
            foreach (var item in items)
            {
                if (!ValidateExpressionObjects(item.Text, objects, out expressionObject))
                {
                    // A null expressionObject means the text could not be parsed. Otherwise, it
                    // holds the placeholder that matched no mapping item.
                    if (expressionObject == null)
                        errorMessage = "Expression is not valid for '{0}'.".ReplaceWith(item.Name ?? string.Empty);
                    else
                        errorMessage = "Expression object '{0}' is not valid for '{1}'.".ReplaceWith(expressionObject ?? string.Empty, item.Name ?? string.Empty);
                    return false;
                }
            }

            //Validates...
            var errorMessageOutput = new StringWriter();
            // The printer writes compiler diagnostics into errorMessageOutput and counts errors,
            // and that count decides the result below.
            var mono_csharp_printer = new Mono.CSharp.StreamReportPrinter(errorMessageOutput);
            // ParseOnly is set, but the evaluator still resolves the declared classes, so type
            // mismatches and unknown members are reported as errors too.
            var mono_csharp_settings = new Mono.CSharp.CompilerSettings { ParseOnly = true };
            var mono_csharp_context = new Mono.CSharp.CompilerContext(mono_csharp_settings, mono_csharp_printer);
            var evaluator = new Mono.CSharp.Evaluator(mono_csharp_context);

            // GenerateSourceCode rewrites the Text of the passed items, so it gets copies and the
            // caller's items keep their text.
            var sourceCode = GenerateSourceCode(items.Select(i => new ExpressionItem { Name = i.Name, TypeName = i.TypeName, Text = i.Text }).ToList(), objects);

            // These references serve the "using System.Data" line of the generated source (the
            // DataTable extensions live in that namespace too).
            evaluator.ReferenceAssembly(typeof(DataTable).Assembly);  //required for DataTable, ...
            evaluator.ReferenceAssembly(typeof(DataTableExtensions).Assembly);  //required for DataTableExtensions, ...
            // The whole generated unit is compiled, so a failure anywhere in it makes the
            // validation fail, including in the custom data type code.
            evaluator.Compile(sourceCode);

            // The text written by the printer is returned as the message, but the result depends
            // only on the error count.
            errorMessage = errorMessageOutput.ToString();

            return mono_csharp_printer.ErrorsCount == 0;
        }

        //-------------------------------------------------------------------------------
        //
        // Parse value
        //
        public static string ParseValue(string value, MappingItemCollection mainItems)
        {
            // This overload passes no names for building identifiers, so only Parameter and
            // Variable objects get replacements that do not depend on those missing values.
            return ParseValue(value, mainItems, null, null, null, null, null);
        }
        public static string ParseValue(string value, MappingItemCollection mainItems, MappingItemCollection mainItemsUsed, string functionOrTableName, string itemName = null, string sourceItemName = null, string loopBaseName = null)
        {
            // objects collects the referenced items without duplicate names. When mainItemsUsed is
            // given, it records the same items, so repeated calls can accumulate which items a
            // mapping uses.
            var objects = new MappingItemCollection();
            foreach (var expressionObject in ParseExpressionObjects(value))
            {
                // Unlike ValidateExpressionObjects, an unknown placeholder throws here instead of
                // returning false. An unterminated "${" also throws, from the parser.
                var parameter = mainItems.GetByValue(expressionObject);
                if (parameter == null)
                {
                    throw new InvalidOperationException("Expression object '{0}' is not valid.".ReplaceWith(expressionObject));
                }
                objects.AddIfNameNotExists(parameter);

                if (mainItemsUsed != null)
                {
                    mainItemsUsed.AddIfNameNotExists(parameter);
                }
            }

            // Each item type maps its placeholder to a different name form. For example, with
            // identifier Amount, a Field with itemName "row" becomes row_Amount, and a Property
            // with sourceItemName "src" becomes src.Amount.
            foreach (var parameter in objects)
            {
                if (parameter.Type == "Parameter" || parameter.Type == "Variable")
                {
                    value = value.Replace(parameter.Value, parameter.NameAsIdentifier);
                    continue;
                }

                // Any type starting with "Function:" is accepted. It shares the
                // functionOrTableName prefix with Table items.
                if (parameter.Type.StartsWith("Function:"))
                {
                    value = value.Replace(parameter.Value, "{0}_{1}".ReplaceWith(functionOrTableName, parameter.NameAsIdentifier));
                    continue;
                }

                if (parameter.Type == "Field")
                {
                    value = value.Replace(parameter.Value, "{0}_{1}".ReplaceWith(itemName, parameter.NameAsIdentifier));
                    continue;
                }
                if (parameter.Type == "Property")
                {
                    value = value.Replace(parameter.Value, "{0}.{1}".ReplaceWith(sourceItemName, parameter.NameAsIdentifier));
                    continue;
                }
                // Loop items use the raw Name rather than NameAsIdentifier, so the
                // loopBaseName_Name form depends on the name already being usable in code.
                if (parameter.Type.StartsWith("Loop"))
                {
                    value = value.Replace(parameter.Value, "{0}_{1}".ReplaceWith(loopBaseName, parameter.Name));
                    continue;
                }

                if (parameter.Type == "Table")
                {
                    value = value.Replace(parameter.Value, "{0}_{1}".ReplaceWith(functionOrTableName, parameter.NameAsIdentifier));
                    continue;
                }

                // An item whose type matches none of the cases above aborts the whole conversion,
                // so a value is never returned with some placeholders left unreplaced.
                throw new InvalidOperationException("Item type '{0}' is unknown in method.".ReplaceWith(parameter.Type));
            }//end foreach...
            return value;
        }

        //-------------------------------------------------------------------------------
        //
        // Is expression object used in text
        //
        public static bool IsExpressionObjectUsed(string text, string value)
        {
            // The comparison is exact against the full placeholder. Because parsing is lazy, a
            // match before an unterminated "${" returns true, while reaching the unterminated part
            // throws.
            foreach (var expressionObject in ParseExpressionObjects(text ?? string.Empty))
            {
                if (expressionObject == value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
