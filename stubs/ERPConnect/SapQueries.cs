// Stands in for an SAP system: its SAP Queries (per workspace and user group, over one table, with
// selection parameters and stored variants) and its BW query cubes (over one table: dimensions with
// properties group the rows, measures are summed, variables restrict the rows), as its data file
// defines them. MDX statements are read in their plain form:
// SELECT {[Measures].[M], ...} ON COLUMNS [, {[DIM].MEMBERS, ...} ON ROWS] FROM [CUBE].
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ERPConnect.BW;
using ERPConnect.Queries;

namespace ERPConnect
{
    internal class SapQuery
    {
        public WorkSpace WorkSpace;
        public string UserGroup;
        public string Name;
        public string Text;
        public SapStructure Table;
        public List<SapField> Fields = new List<SapField>();
        public List<XElement> Selections = new List<XElement>();
        public List<XElement> Variants = new List<XElement>();

        public DataTable Execute(Query query)
        {
            List<KeyValuePair<int, List<Range>>> restrictions = query.SelectionParameters
                .Select(p => new KeyValuePair<int, List<Range>>(Table.IndexOf(p.FieldName), new List<Range>(p.Ranges.Items))).ToList();
            if (!string.IsNullOrEmpty(query.Variant))
            {
                XElement variant = Variants.FirstOrDefault(v => (string)v.Attribute("name") == query.Variant);
                if (variant == null)
                    throw new ERPException("Variant " + query.Variant + " does not exist for query " + Name);
                foreach (XElement range in variant.Elements("range"))
                {
                    string field = (string)Selections.First(s => (string)s.Attribute("name") == (string)range.Attribute("selection")).Attribute("field");
                    restrictions.Add(new KeyValuePair<int, List<Range>>(Table.IndexOf(field), new List<Range> { SapQueryCatalog.ReadRange(range) }));
                }
            }
            DataTable result = new DataTable(Name);
            foreach (SapField field in Fields)
                result.Columns.Add(field.Name, AbapValue.ClrType(field.RfcType));
            List<int> indexes = Fields.Select(f => Table.IndexOf(f.Name)).ToList();
            IEnumerable<object[]> rows = Table.Rows.Where(row => restrictions.All(r => Selection.InRanges(Table.Fields[r.Key], row[r.Key], r.Value)));
            foreach (object[] row in rows.Take(query.MaxRows))
                result.Rows.Add(indexes.Select(i => row[i]).ToArray());
            return result;
        }
    }

    internal class SapQueryCatalog
    {
        private readonly List<SapQuery> queries = new List<SapQuery>();
        private readonly List<XElement> userGroups;

        public SapQueryCatalog(SapSystem system, XElement data)
        {
            userGroups = data.Elements("usergroup").ToList();
            foreach (XElement element in data.Elements("query"))
            {
                SapQuery query = new SapQuery
                {
                    WorkSpace = ReadWorkSpace(element),
                    UserGroup = (string)element.Attribute("usergroup"),
                    Name = (string)element.Attribute("name"),
                    Text = (string)element.Attribute("text") ?? string.Empty,
                    Table = system.Structure((string)element.Attribute("table")),
                    Selections = element.Elements("selection").ToList(),
                    Variants = element.Elements("variant").ToList()
                };
                query.Fields = element.Elements("field").Select(f => query.Table.Fields[query.Table.IndexOf((string)f.Attribute("name"))]).ToList();
                queries.Add(query);
            }
        }

        private static WorkSpace ReadWorkSpace(XElement element)
        {
            return (string)element.Attribute("workspace") == "G" ? WorkSpace.Global : WorkSpace.Standard;
        }

        /// <summary>A range of a variant: sign I/E, option EQ, NE, GT, GE, LT, LE, BT or CP, low, high.</summary>
        public static Range ReadRange(XElement element)
        {
            string[] options = { "EQ", "NE", "GT", "GE", "LT", "LE", "BT", "CP" };
            RangeOption[] values = { RangeOption.Equal, RangeOption.NotEqual, RangeOption.GreaterThan, RangeOption.GreaterEqual, RangeOption.LessThan, RangeOption.LessEqual, RangeOption.Between, RangeOption.Contains };
            return new Range((string)element.Attribute("sign") == "E" ? Sign.Exclude : Sign.Include,
                values[Array.IndexOf(options, (string)element.Attribute("option") ?? "EQ")], (string)element.Attribute("low"), (string)element.Attribute("high"));
        }

        public Query Create(WorkSpace workSpace, string userGroup, string name)
        {
            SapQuery definition = queries.FirstOrDefault(q => q.WorkSpace == workSpace && q.UserGroup == userGroup && q.Name == name);
            if (definition == null)
                throw new ERPException("Query " + name + " of user group " + userGroup + " does not exist");
            Query query = new Query(definition);
            foreach (SapField field in definition.Fields)
                query.Fields.Add(new QueryField(field.Name, field.Text, field.InternalType, field.Length, field.Decimals));
            foreach (XElement selection in definition.Selections)
            {
                SapField field = definition.Table.Fields[definition.Table.IndexOf((string)selection.Attribute("field"))];
                query.SelectionParameters.Add(new QuerySelectionParameter((string)selection.Attribute("name"), field.Name,
                    (string)selection.Attribute("text") ?? field.Text, (string)selection.Attribute("kind") ?? "S", field.InternalType, field.Length,
                    (bool?)selection.Attribute("nodisplay") ?? false, (bool?)selection.Attribute("obligatory") ?? false));
            }
            return query;
        }

        private static bool Like(string value, string pattern)
        {
            return string.IsNullOrEmpty(pattern) || Selection.Matches(value, pattern, '*', '+');
        }

        public DataTable SearchForUserGroups(WorkSpace workSpace, string userGroupPattern)
        {
            DataTable result = new DataTable("USERGROUPS");
            result.Columns.Add("UserGroup");
            result.Columns.Add("DescriptionText");
            foreach (XElement group in userGroups.Where(g => ReadWorkSpace(g) == workSpace && Like((string)g.Attribute("name"), userGroupPattern)))
                result.Rows.Add((string)group.Attribute("name"), (string)group.Attribute("text"));
            return result;
        }

        public DataTable SearchForQueries(WorkSpace workSpace, string userGroupPattern, string queryPattern, string descriptionPattern)
        {
            DataTable result = new DataTable("QUERIES");
            result.Columns.Add("QueryName");
            result.Columns.Add("DescriptionText");
            result.Columns.Add("UserGroup");
            foreach (SapQuery query in queries.Where(q => q.WorkSpace == workSpace && Like(q.UserGroup, userGroupPattern) && Like(q.Name, queryPattern) && Like(q.Text, descriptionPattern)))
                result.Rows.Add(query.Name, query.Text, query.UserGroup);
            return result;
        }

        public DataTable SearchForVariants(WorkSpace workSpace, string userGroup, string queryName)
        {
            SapQuery query = queries.FirstOrDefault(q => q.WorkSpace == workSpace && q.UserGroup == userGroup && q.Name == queryName);
            if (query == null)
                throw new ERPException("Query " + queryName + " of user group " + userGroup + " does not exist");
            DataTable result = new DataTable("VARIANTS");
            result.Columns.Add("VariantName");
            result.Columns.Add("DescriptionText");
            foreach (XElement variant in query.Variants)
                result.Rows.Add((string)variant.Attribute("name"), (string)variant.Attribute("text"));
            return result;
        }
    }

    internal class SapCube
    {
        public string Name;
        public string Text;
        public SapStructure Table;
        public XElement Definition;

        private SapField Field(XElement element)
        {
            return Table.Fields[Table.IndexOf((string)element.Attribute("field"))];
        }

        public BWCube Create()
        {
            BWCube cube = new BWCube(this);
            foreach (XElement element in Definition.Elements("dimension"))
            {
                SapField field = Field(element);
                Dimension dimension = new Dimension((string)element.Attribute("name"), (string)element.Attribute("caption"), field.Text, field.DataType, field.Name);
                foreach (XElement property in element.Elements("property"))
                    dimension.Properties.Add(new Property((string)property.Attribute("name"), (string)property.Attribute("caption"), Field(property).DataType, Field(property).Name));
                cube.Dimensions.Add(dimension);
            }
            foreach (XElement element in Definition.Elements("measure"))
            {
                SapField field = Field(element);
                cube.Measures.Add(new Dimension((string)element.Attribute("name"), (string)element.Attribute("caption"), field.Text, field.DataType, field.Name));
            }
            foreach (XElement element in Definition.Elements("variable"))
            {
                BWVariableSelectionType type = (BWVariableSelectionType)Enum.Parse(typeof(BWVariableSelectionType), (string)element.Attribute("type"));
                cube.Variables.Add(new BWVariable((string)element.Attribute("name"), (string)element.Attribute("caption"), type, Field(element).Name));
            }
            return cube;
        }

        /// <summary>One column per selected dimension, property and measure, in that order; one row per
        /// combination of the selected dimension and property values, the measures summed.</summary>
        public DataTable Execute(BWCube cube)
        {
            List<Dimension> dimensions = cube.Dimensions.Where(d => d.SelectForFlatMDX).ToList();
            List<Property> properties = cube.Dimensions.SelectMany(d => d.Properties).Where(p => p.SelectForFlatMDX).ToList();
            List<Dimension> measures = cube.Measures.Where(m => m.SelectForFlatMDX).ToList();
            List<int> groupBy = dimensions.Select(d => Table.IndexOf(d.Field)).Concat(properties.Select(p => Table.IndexOf(p.Field))).ToList();
            List<int> sums = measures.Select(m => Table.IndexOf(m.Field)).ToList();

            List<KeyValuePair<int, List<Range>>> restrictions = new List<KeyValuePair<int, List<Range>>>();
            foreach (BWVariable variable in cube.Variables)
            {
                List<Range> ranges = variable.SelectionType == BWVariableSelectionType.Complex
                    ? variable.ComplexRanges.Items.ToList()
                    : variable.SingleRange.LowValue == null ? new List<Range>() : new List<Range> { variable.SingleRange };
                if (ranges.Count > 0)
                    restrictions.Add(new KeyValuePair<int, List<Range>>(Table.IndexOf(variable.Field), ranges));
            }

            DataTable result = new DataTable(Name);
            foreach (Dimension dimension in dimensions)
                result.Columns.Add(dimension.Name, typeof(string));
            foreach (Property property in properties)
                result.Columns.Add(property.Name.Trim('[', ']'), typeof(string));
            foreach (Dimension measure in measures)
                result.Columns.Add(measure.Name, typeof(decimal));

            var groups = Table.Rows
                .Where(row => restrictions.All(r => Selection.InRanges(Table.Fields[r.Key], row[r.Key], r.Value)))
                .GroupBy(row => string.Join("\u0001", groupBy.Select(i => AbapValue.ToText(row[i]))))
                .OrderBy(g => g.Key, StringComparer.Ordinal);
            foreach (var group in groups)
            {
                object[] first = group.First();
                // Every selected measure is summed with decimal addition whatever aggregation the
                // key figure has in a real BW system, and dimension and property values come back
                // as trimmed text rather than as typed values.
                result.Rows.Add(groupBy.Select(i => (object)AbapValue.ToText(first[i]).TrimEnd())
                    .Concat(sums.Select(i => (object)group.Sum(row => Convert.ToDecimal(row[i])))).ToArray());
            }
            return result;
        }
    }

    internal class SapCubeCatalog
    {
        private readonly List<SapCube> cubes;

        public SapCubeCatalog(SapSystem system, XElement data)
        {
            cubes = data.Elements("cube").Select(c => new SapCube
            {
                Name = (string)c.Attribute("name"),
                Text = (string)c.Attribute("text") ?? string.Empty,
                Table = system.Structure((string)c.Attribute("table")),
                Definition = c
            }).ToList();
        }

        public BWCube Create(string name)
        {
            SapCube cube = cubes.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            if (cube == null)
                throw new ERPException("Cube " + name + " does not exist");
            return cube.Create();
        }

        /// <summary>BAPI_MDPROVIDER_GET_CUBES: every cube of the system in CUBES (all are query cubes).</summary>
        public void List(RFCFunction function)
        {
            RFCTable result = function.Tables["CUBES"];
            foreach (SapCube cube in cubes)
            {
                RFCStructure row = result.AddRow();
                row["CUBE_NAM"] = cube.Name;
                row["DSCRPTN"] = cube.Text;
            }
        }

        public DataTable ExecuteMdx(string mdx)
        {
            List<string> tokens = Regex.Matches(mdx ?? string.Empty, @"\[[^\]]*\]|[A-Za-z_0-9$]+|[{}(),.]").Cast<Match>().Select(m => m.Value).ToList();
            int from = tokens.FindIndex(t => t.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            // Only "FROM" followed by exactly one cube token is accepted here, so a WHERE slicer
            // or any other clause after the cube name makes the statement invalid, though MDX
            // itself allows a WHERE clause.
            if (tokens.Count == 0 || !tokens[0].Equals("SELECT", StringComparison.OrdinalIgnoreCase) || from < 0 || from + 2 != tokens.Count)
                throw new ERPException("MDX statement is not valid: " + mdx);
            BWCube cube = Create(tokens[from + 1].Trim('[', ']'));
            for (int i = 1; i < from; i++)
            {
                string token = tokens[i].ToUpperInvariant();
                if (token == "MEMBERS" || token == "ON" || token == "COLUMNS" || token == "ROWS" || token == "NON" || token == "EMPTY" || "{}(),.".Contains(token))
                    continue;
                if (!token.StartsWith("["))
                    throw new ERPException("MDX statement is not valid: " + mdx);
                string name = tokens[i].Trim('[', ']');
                if (name.Equals("Measures", StringComparison.OrdinalIgnoreCase) && i + 2 < from && tokens[i + 1] == ".")
                {
                    name = tokens[i += 2].Trim('[', ']');
                    Dimension measure = cube.Measures.FirstOrDefault(m => m.Name == name);
                    if (measure == null)
                        throw new ERPException("Measure " + name + " does not exist in cube " + tokens[from + 1]);
                    measure.SelectForFlatMDX = true;
                    continue;
                }
                Dimension dimension = cube.Dimensions.FirstOrDefault(d => d.Name == name);
                if (dimension == null)
                    throw new ERPException("Dimension " + name + " does not exist in cube " + tokens[from + 1]);
                dimension.SelectForFlatMDX = true;
                while (i + 2 < from && tokens[i + 1] == "." && tokens[i + 2].StartsWith("["))
                    i += 2;
            }
            return cube.Execute();
        }
    }
}
