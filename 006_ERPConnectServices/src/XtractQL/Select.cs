/*
 * Holds the parts of one select statement as plain mutable state: the source kind, name, target,
 * row limits, variant, where clause with its variables, field lists, ranges and options. The
 * constructor gives every member a non-null default. Nothing here checks values, and any property,
 * including each collection, can later be replaced or set to null.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace ERPConnectServices.XtractQL
{
	#region class Select

	internal class Select
  {
    #region Members

    /// <summary>
    /// Kind of source the statement reads; the constructor starts it at Unknown.
    /// </summary>
    public enum Types
    {
      Query,
      QueryBW,
      Table,
      Unknown
    }
    
    Types			  type;
    string		  name;
    string		  into;
    /// <summary>
    /// Top and Skip start at zero, and nothing here keeps them non-negative.
    /// </summary>
    int			    top;
    int       skip;
    string    variant;
    string    whereClause;
    StringCollection whereClauseVariables;
    StringCollection  fields;
    /// <summary>
    /// Kept apart from Fields, and nothing here keeps the two collections the same length.
    /// </summary>
    StringCollection  fieldsAs;
    /// <summary>
    /// Untyped keys and values, so callers must agree on what they store.
    /// </summary>
    Hashtable         ranges;
    /// <summary>
    /// A StringDictionary compares keys without regard to case and stores them in lowercase.
    /// </summary>
    StringDictionary	withOptions;

    #endregion

    #region Properties

    public Types Type
    {
      get{return type;}
      set{type = value;}
    }

    public string Name
    {
      get{return name;}
      set{name = value;}
    }

    public string Into
    {
      get{return into;}
      set{into = value;}
    }

    public int Top
    {
      get{return top;}
      set{top = value;}
    }

    public int Skip
    {
      get{return skip;}
      set{skip = value;}
    }

    public string Variant
    {
      get{return variant;}
      set{variant = value;}
    }

    public string WhereClause
    {
      get{return whereClause;}
      set{whereClause = value;}
    }

    public StringCollection WhereClauseVariables
    {
      get{return whereClauseVariables;}
      set{whereClauseVariables = value;}
    }
    
    public StringCollection Fields
		{
			get{return fields;}
			set{fields = value;}
		}
		
		public StringCollection FieldsAs
		{
			get{return fieldsAs;}
			set{fieldsAs = value;}
		}

		public Hashtable Ranges
		{
			get{return ranges;}
			set{ranges = value;}
		}

		public StringDictionary WithOptions
		{
			get{return withOptions;}
			set{withOptions = value;}
		}

    #endregion

    #region Constructor

    public Select()
    {
      Type = Types.Unknown;
      Name = string.Empty;
      Into = string.Empty;
      Top = 0;
      Skip = 0;
      Variant = string.Empty;
      WhereClause = string.Empty;
      WhereClauseVariables = new StringCollection();
      Fields = new StringCollection();
      FieldsAs = new StringCollection();
      Ranges = new Hashtable();
			WithOptions = new StringDictionary();
    }
    
    #endregion
	}

	#endregion
}
