/*
 * Extracts @-prefixed parameter names from an XtractQL statement, fills them from stored
 * name=value text, writes them back out, and doubles the double quotes in a statement.
 * GetParametersWithValues builds on GetParameters. GetParameterValuesAsString joins pairs with the
 * same "=" and "#st;" arguments that GetParametersWithValues passes to DesignHelper.Split.
 */
namespace ERPConnectServices.Designer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.VisualStudio.Modeling.Design;
    using System.ComponentModel.Design;
    using System.Text.RegularExpressions;
    using ERPConnectServices.XtractQL;

    /// <summary>
    /// This class contains some helper logic for XtractQL data extension.
    /// </summary>
    internal static class XtractQLHelper
    {
        public static List<XtractQLParameter> GetParameters(string statement)
        {
            List<XtractQLParameter> parameters = new List<XtractQLParameter>();
            if (!string.IsNullOrWhiteSpace(statement))
            {
                // A name needs a letter or underscore after @ plus at least one more word
                // character. "@ab" matches, but "@a" alone does not. Names keep their
                // first-appearance order.
                Regex regex = new Regex(@"(?<Parameter>@[a-zA-Z_][a-zA-Z0-9_]+)");
                foreach (Match match in regex.Matches(statement))
                {
                    Group parameterGroup = match.Groups["Parameter"];
                    if (parameterGroup.Success)
                    {
                        foreach (Capture capture in parameterGroup.Captures)
                        {
                            // Add parameter name without leading parameter operator '@', once
                            // for each name, so "@ab = @ab" yields one parameter named "ab".
                            string name = capture.Value.Replace("@", string.Empty);
                            if (!parameters.Exists(p => p.Name == name))
                            {
                                parameters.Add(new XtractQLParameter(name, string.Empty));
                            }
                        }
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Entries that do not split into exactly two parts, or whose name matches no parameter,
        /// are ignored. Parameters that have no stored value keep an empty value.
        /// </summary>
        public static List<XtractQLParameter> GetParametersWithValues(string statement, string values)
        {
            List<XtractQLParameter> parameters = GetParameters(statement);
            if (parameters.Count > 0)
            {
                string[] vs = DesignHelper.Split(values ?? string.Empty);
                foreach (string v in vs)
                {
                    string[] s = DesignHelper.Split("=", "#st;", v ?? string.Empty);
                    if (s.Length == 2)
                    {
                        // Names are unique, so the value goes to the one parameter of that name.
                        XtractQLParameter parameter = parameters.FirstOrDefault(x => x.Name == s[0]);
                        if (parameter != null)
                        {
                            parameter.Value = s[1] ?? string.Empty;
                        }
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Returns an empty string for an empty list. Otherwise each name and value are joined with
        /// "=" and "#st;", and the entries are then combined by DesignHelper's default Join.
        /// </summary>
        public static string GetParameterValuesAsString(List<XtractQLParameter> parameters)
        {
            if (parameters.Count > 0)
            {
                List<string> parametersAsString = new List<string>();
                foreach (XtractQLParameter parameter in parameters)
                {
                    parametersAsString.Add(DesignHelper.Join("=", "#st;", new string[] { parameter.Name, parameter.Value }));
                }

                if (parametersAsString.Count > 0)
                {
                    return DesignHelper.Join(parametersAsString.ToArray());
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Doubles each double quote: say "x" becomes say ""x"". A blank or whitespace statement
        /// returns an empty string rather than the input.
        /// </summary>
        public static string ConvertDoubleQuotesInStatement(string statement)
        {
            if (!string.IsNullOrWhiteSpace(statement))
            {
                return statement.Replace("\"", "\"\"");
            }

            return string.Empty;
        }
    }
}
