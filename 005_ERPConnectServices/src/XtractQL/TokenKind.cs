/*
 * Enumerates the XtractQL token kinds: keywords, literal and name kinds, punctuation, comparison
 * and logical operators, and a final EOT kind.
 */
namespace ERPConnectServices.XtractQL
{
    /// <summary>
    /// Values are implicit and count from 0 in declaration order, so inserting or reordering
    /// members renumbers every later kind.
    /// </summary>
    internal enum TokenKind
    {
        /// <summary>
        /// NONE is 0, the default value of any unassigned TokenKind field or array element.
        /// </summary>
        NONE,
        Select,
        Top,
        Skip,
        From,
        Query,
        Table,
        Into,
        Where,
        Include,
        Exclude,
        Using,
        Execute,
        Function,
        Exporting,
        Importing,
        Tables,
        TablesStructure,
        TablesDataTable,
        WithOptions,
        Of,
        Describe,
        Get,
        Fields,
        As,
        Variants,
        SelectionParameters,
        Workspace,
        Usergroup,
        TableName,
        QueryName,
        FunctionName,
        Catalog,
        Structure,
        MDX,
        QueryBW,
        CubeName,
        Measures,
        Variables,
        Dimensions,
        DimensionsProperties,
        Integer,
        Number,
        Variable,
        Identifier,
        String,
        StringPassThrough,
        ParenthesisOpen,
        ParenthesisClose,
        Asterisk,
        Dot,
        Comma,
        Semikolon,
        Equal,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterThanOrEqual,
        LessThanOrEqual,
        Between,
        Or,
        And,
        MatchesPattern,
        Not,
        In,
        Is,
        Null,
        /// <summary>
        /// EOT is the last of 68 members counted from 0, so its value is 67.
        /// </summary>
        EOT
    }
}
