// Stands in for the SAP RFC library (ERPConnect45): SAP Queries (SQ01) of the SAP system held in
// memory. A query reads its base table; selection parameters and variants restrict the rows.
using System;
using System.Data;

namespace ERPConnect.Queries
{
    public enum WorkSpace
    {
        Standard,
        Global
    }

    public enum Sign
    {
        Include,
        Exclude
    }

    public enum RangeOption
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterEqual,
        LessThan,
        LessEqual,
        Between,
        Contains
    }

    /// <summary>One selection range: sign, option, low and high value.</summary>
    public class Range
    {
        internal Range()
        {
            Sign = Sign.Include;
            Option = RangeOption.Equal;
        }

        public Range(Sign sign, RangeOption option, string lowValue, string highValue)
        {
            Sign = sign;
            Option = option;
            LowValue = lowValue;
            HighValue = highValue;
        }

        public Sign Sign { get; set; }

        public RangeOption Option { get; set; }

        public string LowValue { get; set; }

        public string HighValue { get; set; }
    }

    public class RangeCollection : ItemCollection<Range>
    {
        public new void Add(Range range)
        {
            Items.Add(range);
        }
    }

    public class QueryField
    {
        internal QueryField(string name, string description, string abapType, int length, int decimals)
        {
            Name = name;
            Description = description;
            ABAPType = abapType;
            Length = length;
            Decimals = decimals;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }

        /// <summary>The one-letter ABAP type of the field.</summary>
        public string ABAPType { get; private set; }

        public int Length { get; private set; }

        public int Decimals { get; private set; }
    }

    public class QueryFieldCollection : ItemCollection<QueryField>
    {
    }

    public class QuerySelectionParameter
    {
        internal QuerySelectionParameter(string name, string fieldName, string descriptionText, string kind, string abapType, int length, bool noDisplay, bool obligatory)
        {
            Name = name;
            FieldName = fieldName;
            DescriptionText = descriptionText;
            Kind = kind;
            ABAPType = abapType;
            Length = length;
            NoDisplay = noDisplay;
            Obligatory = obligatory;
            Ranges = new RangeCollection();
        }

        public string Name { get; private set; }

        /// <summary>The field of the base table the parameter restricts.</summary>
        public string FieldName { get; private set; }

        public string DescriptionText { get; private set; }

        /// <summary>"S" for a select option, "P" for a single-value parameter.</summary>
        public string Kind { get; private set; }

        public string ABAPType { get; private set; }

        public int Length { get; private set; }

        public bool NoDisplay { get; private set; }

        public bool Obligatory { get; private set; }

        internal RangeCollection Ranges { get; private set; }

        public void AddRange(Sign sign, RangeOption option, string lowValue, string highValue)
        {
            Ranges.Add(new Range(sign, option, lowValue, highValue));
        }
    }

    public class QuerySelectionParameterCollection : ItemCollection<QuerySelectionParameter>
    {
    }

    /// <summary>An SAP Query: its output fields, selection parameters and a result after Execute.</summary>
    public class Query
    {
        private readonly SapQuery definition;

        internal Query(SapQuery definition)
        {
            this.definition = definition;
            Fields = new QueryFieldCollection();
            SelectionParameters = new QuerySelectionParameterCollection();
            MaxRows = int.MaxValue;
        }

        public QueryFieldCollection Fields { get; private set; }

        public QuerySelectionParameterCollection SelectionParameters { get; private set; }

        /// <summary>The name of a stored variant whose ranges are added to the selection.</summary>
        public string Variant { get; set; }

        public int MaxRows { get; set; }

        public DataTable Result { get; private set; }

        public void Execute()
        {
            Result = definition.Execute(this);
        }
    }
}
