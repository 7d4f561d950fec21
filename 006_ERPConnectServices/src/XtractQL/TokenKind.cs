using System;

namespace ERPConnectServices.XtractQL
{
	/// <summary>
	/// Defines all Tokens.
	/// </summary>
	internal enum TokenKind
	{
		/// <summary>
		/// Token is not defined.
		/// </summary>
		NONE = 0,

		// Marker for complete or partial block commands
		Select,
		/// <summary>
		/// Only NONE has an explicit value, so the rest are numbered by position: Select is 1 and
		/// Top is 2. Inserting or reordering members renumbers every later token.
		/// </summary>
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

		/* Object Tokens */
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

		/* Variable Tokens */
		Integer,
		Number,
		Variable,

		/* String Tokens */
		Identifier,
		String,
		StringPassThrough,


		/* Special Tokens */
		ParenthesisOpen,
		ParenthesisClose,
		Asterisk,
		Dot,
		Comma,
		Semikolon,

		/* operators */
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
		/// EOT stays last and closes a token sequence.
		/// </summary>
		EOT		// End of Tokens			
	}
}
