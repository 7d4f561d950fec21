/*
 * Extracts @-prefixed parameter names from a statement and moves their values to and from a single
 * string. GetParametersWithValues builds the list with GetParameters, then fills in values parsed
 * with DesignHelper.Split. GetParameterValuesAsString writes values back out with
 * DesignHelper.Join, and both use the "=" and "#st;" arguments for each name and value.
 */
namespace ERPConnectServices.Designer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    internal static class XtractQLHelper
    {
        // collect the parameters from statement
        //
        public static List<XtractQLParameter> GetParameters(string statement)
        {
            var list = new List<XtractQLParameter>();

            if (!string.IsNullOrWhiteSpace(statement))
            {
                // A parameter is @ followed by a letter or underscore and at least one more
                // letter, digit or underscore, so "@a" is not matched while "@a1" gives "a1";
                // names keep the order of their first appearance.
                var rxParameters = new Regex(@"(?<Parameter>@[a-zA-Z_][a-zA-Z0-9_]+)");
                var matches = rxParameters.Matches(statement);
                foreach (Match match in matches)
                {
                    // Parameters
                    //
                    var parameters = match.Groups["Parameter"];
                    if (parameters.Success)
                    {
                        foreach (Capture capture in parameters.Captures)
                        {
                            // Duplicates are skipped, so "@ab = @ab" yields one parameter named
                            // "ab".
                            var name = capture.Value.Replace("@", string.Empty);
                            if (list.Any(x => x.Name == name))
                            {
                                continue;
                            }

                            // Values start empty until GetParametersWithValues fills them.
                            var parameter = new XtractQLParameter(name, string.Empty);
                            list.Add(parameter);
                        }
                    }
                }
            }

            return list;
        }

        // collect the parameters from statement with values
        //
        public static List<XtractQLParameter> GetParametersWithValues(string statement, string values)
        {
            var parameters = XtractQLHelper.GetParameters(statement);
            if (parameters.Count > 0)
            {
                foreach (var pair in DesignHelper.Split(values ?? string.Empty))
                {
                    // Only entries that split into exactly two parts are used. Names are matched
                    // case-sensitively and names not in the statement are ignored, so parameters
                    // without an entry keep an empty value.
                    var parts = DesignHelper.Split("=", "#st;", pair ?? string.Empty);
                    if (parts.Length == 2)
                    {
                        var parameter = parameters.FirstOrDefault(x => x.Name == parts[0]);
                        if (parameter != null)
                        {
                            parameter.Value = parts[1] ?? string.Empty;
                        }
                    }
                }
            }

            return parameters;
        }

        // get the parameter values as string
        //
        public static string GetParameterValuesAsString(List<XtractQLParameter> parameters)
        {
            // An empty list yields an empty string.
            if (parameters.Count > 0)
            {
                var pairs = new List<string>();
                foreach (var parameter in parameters)
                {
                    pairs.Add(DesignHelper.Join("=", "#st;", parameter.Name, parameter.Value));
                }

                if (pairs.Count > 0)
                {
                    return DesignHelper.Join(pairs.ToArray());
                }
            }

            return string.Empty;
        }

        // convert double quotes in statement
        //
        public static string ConvertDoubleQuotesInStatement(string statement)
        {
            // Each double quote is doubled, so a"b becomes a""b; null or whitespace-only input
            // yields an empty string.
            if (!string.IsNullOrWhiteSpace(statement))
            {
                return statement.Replace("\"", "\"\"");
            }

            return string.Empty;
        }
    }
}
