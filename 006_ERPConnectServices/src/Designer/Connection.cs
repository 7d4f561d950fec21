/*
 * Holds SAP logon settings and turns them into a space-separated KEY=value string or an
 * R3Connection. The string constructor first rewrites a comma or semicolon list of friendly keys
 * through ConvertConnectionString. Parse then fills the fields, sets Type from which server fields
 * are present, and keeps unknown pairs in Extensions. Validate gates the outputs: the ToString
 * overloads return empty and ToR3Connection returns null unless it passes, and Test opens and
 * closes the resulting connection.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

using ERPConnect;

using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;

namespace ERPConnectServices.Designer
{
  internal class Connection
  {
    #region Class fields

    /// <summary>
    /// Decides which server fields Validate requires and ToString writes.
    /// </summary>
    public ConnectionType Type;
    /// <summary>
    /// Space-separated KEY="value" pairs that Parse did not recognise, appended at the end of
    /// ToString's output.
    /// </summary>
    public string Extensions;
    public string Client;
    public string Language;
    public string Username;
    public string Password;
    public string Host;
    public string SystemNumber;
    public string MessageServer;
    public string LogonGroup;
    public string SID;
    public string HTTPUrl;

    #endregion Class fields

    #region Constructors

    /// <summary>
    /// Fields start as empty text rather than null, so the IsNullOrEmpty checks see empty values
    /// and AddValueToConnectionString gets non-null input.
    /// </summary>
    public Connection()
    {
      this.Type = ConnectionType.SingleApplicationServer;
      this.Extensions = string.Empty;
      this.Client = string.Empty;
      this.Language = string.Empty;
      this.Username = string.Empty;
      this.Password = string.Empty;
      this.Host = string.Empty;
      this.SystemNumber = string.Empty;
      this.MessageServer = string.Empty;
      this.LogonGroup = string.Empty;
      this.SID = string.Empty;
      this.HTTPUrl = string.Empty;
    }

    /// <summary>
    /// A null or empty string leaves the defaults; a malformed one makes Parse throw ERPException.
    /// </summary>
    public Connection(string connectionString) : this()
    {
      string cs = this.ConvertConnectionString(connectionString);
      if( string.IsNullOrEmpty(cs) ) return;

      this.Parse(cs);
    }

    #endregion

    #region Private operations

    /// <summary>
    /// Rewrites a friendly form such as Client=800;Host=sap1 into CLIENT=800 ASHOST=sap1. A piece
    /// is skipped unless it splits into exactly one key and one value. Only quotes are trimmed from
    /// values, so inner spaces stay and force quoting. If no known key appears, the input comes
    /// back unchanged and is parsed as native form.
    /// </summary>
    private string ConvertConnectionString(string connectionString)
    {
      if( string.IsNullOrEmpty(connectionString) ) return string.Empty;

      bool converted = false;
      var sapConnectionString = new System.Text.StringBuilder();
      foreach( string v in (connectionString ?? string.Empty).Split(",;".ToCharArray()) ) {
        string[] kv = v.Split("=".ToCharArray());
        if( kv.Length == 2 ) {
          string k = kv[0].Trim().ToUpper();
          string s = kv[1].Trim("'\"".ToCharArray());
          switch( k ) {
          case "CLIENT":
            converted = true;
            this.AddValueToConnectionString(sapConnectionString, "CLIENT", s);
            break;
          case "LANGUAGE":
            converted = true;
            this.AddValueToConnectionString(sapConnectionString, "LANG", s);
            break;
          case "USERNAME":
            converted = true;
            this.AddValueToConnectionString(sapConnectionString, "USER", s);
            break;
          case "PASSWORD":
            converted = true;
            this.AddValueToConnectionString(sapConnectionString, "PASSWD", s);
            break;
          case "HOST":
            converted = true;
            this.AddValueToConnectionString(sapConnectionString, "ASHOST", s);
            break;
          case "SYSTEM":
          case "SYSTEMNUMBER":
            converted = true;
            this.AddValueToConnectionString(sapConnectionString, "SYSNR", s);
            break;
          }
        }
      }

      return converted ? sapConnectionString.ToString() : connectionString;
    }

    /// <summary>
    /// Pairs are separated by one space. A value with no spaces is written bare. A value with
    /// spaces has each double quote turned into '*' and is then wrapped in quotes, so a "b" c gives
    /// KEY="a *b* c". The value must not be null.
    /// </summary>
    private void AddValueToConnectionString(StringBuilder sb, string key, string value)
    {
      string v = value;
      if( sb.Length > 0 ) sb.Append(" ");
      if( !v.Contains(" ") ) {
        sb.AppendFormat("{0}={1}", key, v);
        return;
      }

      if( v.Contains("\"") ) v = v.Replace("\"", "*");
      sb.AppendFormat("{0}=\"{1}\"", key, v);
    }

    private void Parse(string connectionString)
    {
      var sb = new StringBuilder();
      try {
        // \G makes each match start where the previous one ended, so matching stops at the first
        // text that is not a pair. A value is either a quoted run, where a doubled quote stands
        // for one quote, or a run of non-space characters.
        const string regexpr = @"\G\s*(?<Key>\w+)\s*\=\s*(?<Value>(\x22)((?!\1).|\1{2})*\1|((?!\x20).)*)\s*";
        MatchCollection ms = new Regex(regexpr).Matches(connectionString);
        if( ms == null || ms.Count == 0 ) throw new ERPException("Format is not valid.");
        foreach( Match m in ms ) {
          if( !m.Success ) throw new ERPException("Format is not valid.");

          string v = m.Value;
          // Splitting at the first '=' only keeps any '=' inside the value.
          string[] kv = v.Split("=".ToCharArray(), 2);
          string k = kv[0].Trim().ToUpper();
          string s = kv[1].Trim(" \"".ToCharArray());
          switch( k ) {
          case "CLIENT": this.Client = s; break;
          case "LANG": this.Language = s; break;
          case "USER": this.Username = s; break;
          case "PASSWD": this.Password = s; break;
          case "ASHOST": this.Host = s; break;
          case "SYSNR": this.SystemNumber = s; break;
          case "MSHOST": this.MessageServer = s; break;
          case "GROUP": this.LogonGroup = s; break;
          case "R3NAME": this.SID = s; break;
          case "HTTPURL": this.HTTPUrl = s; break;
          default:
            if( sb.Length > 0 ) sb.Append(" ");
            sb.AppendFormat("{0}=\"{1}\"", k, s);
            break;
          }
        }

        this.Extensions = sb.ToString();
        // A message server wins over an HTTP URL when both are set.
        if( !string.IsNullOrEmpty(this.MessageServer) )
          this.Type = ConnectionType.LoadBalancing;
        else if( !string.IsNullOrEmpty(this.HTTPUrl) )
          this.Type = ConnectionType.HTTPUrl;
        else
          this.Type = ConnectionType.SingleApplicationServer;
      } catch( Exception exc ) {
        // ERPException passes through as is, and any other failure is wrapped, so callers only
        // catch ERPException.
        if( exc is ERPException ) throw;
        throw new ERPException("ConnectionString could not be processed.", exc);
      }
    }
    #endregion

    #region Operations
    /// <summary>
    /// Client, language, user and password are always required, plus the fields for Type. The
    /// system number must also parse as an int, so "00" passes and "0a" fails.
    /// </summary>
    public bool Validate()
    {
      if( string.IsNullOrEmpty(this.Client) || string.IsNullOrEmpty(this.Language) ||
          string.IsNullOrEmpty(this.Username) || string.IsNullOrEmpty(this.Password) )
        return false;

      switch( this.Type ) {
      case ConnectionType.SingleApplicationServer:
        int sn;
        return !string.IsNullOrEmpty(this.Host) && !string.IsNullOrEmpty(this.SystemNumber) &&
               int.TryParse(this.SystemNumber, out sn);
      case ConnectionType.LoadBalancing:
        return !string.IsNullOrEmpty(this.MessageServer) && !string.IsNullOrEmpty(this.LogonGroup) &&
               !string.IsNullOrEmpty(this.SID);
      case ConnectionType.HTTPUrl:
        return !string.IsNullOrEmpty(this.HTTPUrl);
      default:
        return false;
      }
    }

    public bool Test()
    {
      Exception exception = null;
      return this.Test(out exception);
    }

    /// <summary>
    /// Returns true only after Open and Close both succeed. Invalid data yields an
    /// InvalidOperationException, and errors from opening are returned through exception rather
    /// than thrown.
    /// </summary>
    public bool Test(out Exception exception)
    {
      exception = null;
      if( this.Validate() ) {
        try {
          R3Connection cn = this.ToR3Connection();
          if( cn != null ) {
            cn.Open(); cn.Close();
            return true;
          }
        } catch( Exception exc ) {
          exception = exc;
        }
      } else
        exception = new InvalidOperationException("Connection data are not valid");

      return false;
    }

    /// <summary>
    /// Builds a template that begins USER=""{0}"" PASSWD=""{1}"", ready for string.Format with the
    /// user and password.
    /// </summary>
    public string ToFormatString()
    {
      return this.ToString(false, false);
    }

    public override string ToString()
    {
      return this.ToString(true, true);
    }

    public string ToString(bool obfuscatePassword)
    {
      return this.ToString(obfuscatePassword, true);
    }

    /// <summary>
    /// The key order is fixed: USER, PASSWD, LANG, CLIENT, then the keys for Type, then Extensions.
    /// The first flag picks which of two password transforms applies. The second flag, when false,
    /// writes format placeholders instead of the user and password.
    /// </summary>
    public string ToString(bool obfuscatePassword, bool fillUserAndPasswd)
    {
      if( !this.Validate() ) return string.Empty;

      var connectionString = string.Empty;
      if( fillUserAndPasswd ) {
        connectionString = string.IsNullOrEmpty(this.Password) ? string.Empty : this.Password;
        connectionString = obfuscatePassword ?
          Obfuscation.ObfuscateMore(connectionString) : Obfuscation.DeobfuscateMore(connectionString);
      }

      var sb = new StringBuilder();
      if( fillUserAndPasswd ) {
        this.AddValueToConnectionString(sb, "USER", this.Username);
        this.AddValueToConnectionString(sb, "PASSWD", connectionString);
      } else {
        this.AddValueToConnectionString(sb, "USER", "\"\"{0}\"\"");
        this.AddValueToConnectionString(sb, "PASSWD", "\"\"{1}\"\"");
      }

      this.AddValueToConnectionString(sb, "LANG", this.Language);
      this.AddValueToConnectionString(sb, "CLIENT", this.Client);

      switch( this.Type ) {
      case ConnectionType.SingleApplicationServer:
        this.AddValueToConnectionString(sb, "ASHOST", this.Host);
        this.AddValueToConnectionString(sb, "SYSNR", this.SystemNumber);
        break;
      case ConnectionType.LoadBalancing:
        this.AddValueToConnectionString(sb, "MSHOST", this.MessageServer);
        this.AddValueToConnectionString(sb, "R3NAME", this.SID);
        this.AddValueToConnectionString(sb, "GROUP", this.LogonGroup);
        break;
      case ConnectionType.HTTPUrl:
        this.AddValueToConnectionString(sb, "HTTPURL", this.HTTPUrl);
        break;
      }

      if( !string.IsNullOrEmpty(this.Extensions) ) sb.Append(" ").Append(this.Extensions);
      return sb.ToString();
    }

    /// <summary>
    /// Any exception from the R3Connection constructor becomes a null result.
    /// </summary>
    public R3Connection ToR3Connection()
    {
      if( this.Validate() ) {
        try {
          string cs = this.ToString(false);
          return new R3Connection(cs);
        } catch {
        }
      }
      return null;
    }
    #endregion
  }
}
