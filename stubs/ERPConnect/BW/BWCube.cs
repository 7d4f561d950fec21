// Stands in for the SAP RFC library (ERPConnect45): BW query cubes of the SAP system held in memory.
// A cube reads its fact table: selected dimensions and properties group the rows, measures are summed,
// and variables restrict the rows by their ranges.
using System.Collections.Generic;
using System.Data;
using ERPConnect.Queries;

namespace ERPConnect.BW
{
    public enum BWVariableSelectionType
    {
        Single,
        Interval,
        Complex
    }

    public class Property
    {
        internal Property(string name, string caption, string dataType, string field)
        {
            Name = name;
            Caption = caption;
            DataType = dataType;
            Field = field;
        }

        /// <summary>The property's name in brackets, e.g. [20COUNTRY].</summary>
        public string Name { get; private set; }

        public string Caption { get; private set; }

        /// <summary>The dictionary type, e.g. CHAR or FLTP.</summary>
        public string DataType { get; private set; }

        public bool SelectForFlatMDX { get; set; }

        internal string Field { get; private set; }
    }

    public class Dimension
    {
        internal Dimension(string name, string caption, string description, string dataType, string field)
        {
            Name = name;
            Caption = caption;
            Description = description;
            DataType = dataType;
            Field = field;
            Properties = new List<Property>();
        }

        public string Name { get; private set; }

        public string Caption { get; private set; }

        public string Description { get; private set; }

        /// <summary>The dictionary type, e.g. CHAR or FLTP.</summary>
        public string DataType { get; private set; }

        public List<Property> Properties { get; private set; }

        public bool SelectForFlatMDX { get; set; }

        internal string Field { get; private set; }
    }

    public class DimensionCollection : ItemCollection<Dimension>
    {
    }

    public class BWVariable
    {
        internal BWVariable(string name, string caption, BWVariableSelectionType selectionType, string field)
        {
            Name = name;
            Caption = caption;
            SelectionType = selectionType;
            Field = field;
            SingleRange = new Range();
            ComplexRanges = new RangeCollection();
        }

        public string Name { get; private set; }

        public string Caption { get; private set; }

        public BWVariableSelectionType SelectionType { get; private set; }

        /// <summary>The range of a Single or Interval variable; it counts once LowValue is set.</summary>
        public Range SingleRange { get; private set; }

        /// <summary>The ranges of a Complex variable.</summary>
        public RangeCollection ComplexRanges { get; private set; }

        internal string Field { get; private set; }
    }

    public class BWVariableCollection : ItemCollection<BWVariable>
    {
    }

    public class BWCube
    {
        private readonly SapCube definition;

        internal BWCube(SapCube definition)
        {
            this.definition = definition;
            Dimensions = new DimensionCollection();
            Measures = new DimensionCollection();
            Variables = new BWVariableCollection();
        }

        public DimensionCollection Dimensions { get; private set; }

        public DimensionCollection Measures { get; private set; }

        public BWVariableCollection Variables { get; private set; }

        /// <summary>
        /// The flat result: one column for each selected dimension, then each selected property, then
        /// each selected measure; one row for each combination of the selected dimensions and properties.
        /// </summary>
        public DataTable Execute()
        {
            return definition.Execute(this);
        }
    }

    /// <summary>Runs an MDX statement against the cubes of the SAP system.</summary>
    public class MDXExecuter
    {
        private readonly R3Connection connection;

        public MDXExecuter(R3Connection connection)
        {
            this.connection = connection;
        }

        public string MDX { get; set; }

        public DataTable Result { get; private set; }

        public void Execute()
        {
            Result = connection.RequireOpen().Cubes.ExecuteMdx(MDX);
        }
    }
}
