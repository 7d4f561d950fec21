#pragma warning disable 618

namespace ERPConnectServices.XtractQL
{
  using System;
  using System.Windows.Forms;
  using System.Runtime.CompilerServices;

  #region Exception classes
  /// <summary>
  /// Some specialized application exceptions
  /// </summary>
  [Serializable()]
  sealed class XQLException : Exception
  { ///<summary>Constructor</summary>
    public XQLException() : base() {}
    ///<summary>Constructor</summary>
    ///<param name="message">The message to be carried with the exception</param>
    public XQLException(string message) : base(message) { }
    ///<summary>Constructor</summary>
    ///<param name="format">The message to be carried with the exception</param>
    ///<param name="arg">Optional parameters to be used if the strinf contains format elements</param>
    public XQLException(string format, params object[] arg) : this(string.Format(format,arg)) { }
    ///<summary>Constructor</summary>
    ///<param name="message">The message to be carried with the exception</param>
    ///<param name="innerException">Another exception if this is rethrown to add more context information</param>
    public XQLException(string message, Exception innerException) : base(message, innerException) { }
  }
  #endregion XQLException class
}

#region Namespace ERPConnectServices
namespace ERPConnectServices
{
  #region XQLParameterType enumeration
  /// <summary>
  /// Direction of a parameter in a stored procedure or parameterized query
  /// </summary>
  public enum XQLParameterType
  {
    /// <summary>
    /// The values are explicit, so they stay fixed if members are reordered. Input is zero and is
    /// therefore the default for a parameter whose direction is never set.
    /// </summary>
    Input        = 0,
    Output       = 1,
    OutputInput  = 2
  };
  #endregion
}
#endregion Namespace ERPConnectServices

#region Namespace ERPConnectServices.XtractQL
namespace ERPConnectServices.XtractQL
{
  #region Enums
  /// <summary>
  /// The members after NONE take implicit consecutive values, so inserting or reordering a member
  /// renumbers every member after it. Any code that stores or compares these values as integers
  /// would then disagree with the parser.
  /// </summary>
  enum TokenKind
  {
    /// <summary>
    /// NONE is zero, so it is the value of any TokenKind field that is never assigned.
    /// </summary>
    NONE = 0,
    Select, Top, Skip, From, Query, Table, Into, Where, Include, Exclude, Using,
    Execute, Function, Exporting, Importing, Tables, TablesStructure, TablesDataTable, WithOptions, Of, Describe, Get, Fields, As, Variants,
    SelectionParameters, Workspace, Usergroup, TableName, QueryName, FunctionName, Catalog, Structure, MDX, QueryBW, CubeName, Measures, Variables,
    Dimensions, DimensionsProperties, Integer, Number, Variable, Identifier, String, StringPassThrough,
    ParenthesisOpen, ParenthesisClose, Asterisk, Dot, Comma, Semikolon, Equal, NotEqual,
    GreaterThan, LessThan, GreaterThanOrEqual, LessThanOrEqual, Between, Or, And, MatchesPattern,
    /// <summary>
    /// EOT marks the end of the token stream.
    /// </summary>
    Not, In, Is, Null, EOT
  }
  #endregion
}
#endregion
