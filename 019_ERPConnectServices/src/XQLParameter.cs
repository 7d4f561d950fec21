/*
 * An ADO.NET parameter that carries only a name and a value. Type, direction and source version
 * are fixed, and setting them to anything else throws. The source-column, size and null-mapping
 * members throw on any access, so callers that bind by DbType or Size fail here.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;

namespace ERPConnectServices
{
    [DebuggerDisplay("ParameterName = {ParameterName}, Value = {Value}")]
    public class XQLParameter : DbParameter
    {
        private string _parameterName;
        private object _value;

        #region Constructors

        public XQLParameter()
        {
        }

        public XQLParameter(string parameterName)
        {
            _parameterName = parameterName;
        }

        public XQLParameter(string parameterName, object value)
        {
            _parameterName = parameterName;
            Value = value;
        }

        #endregion Constructors

        #region Properties

        public override DbType DbType
        {
            get { return DbType.Object; }
            // Assigning DbType.Object is accepted as a no-op; any other type throws.
            set { if (value != DbType.Object) throw XQLException.CreateNotSupportedException(); }
        }

        public override ParameterDirection Direction
        {
            get { return ParameterDirection.InputOutput; }
            set { if (value != ParameterDirection.InputOutput) throw XQLException.CreateNotSupportedException(); }
        }

        public override bool IsNullable
        {
            get { return true; }
            // Assignments are ignored; the getter reports true whatever is set.
            set { }
        }

        public override string ParameterName
        {
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        public override string SourceColumn
        {
            // Both reading and writing throw, unlike the fixed-value properties above, which
            // accept their one value.
            get { throw XQLException.CreateNotSupportedException(); }
            set { throw XQLException.CreateNotSupportedException(); }
        }

        public override DataRowVersion SourceVersion
        {
            get { return DataRowVersion.Original; }
            set { if (value != DataRowVersion.Original) throw XQLException.CreateNotSupportedException(); }
        }

        /// <summary>
        /// The value is stored as given, null included, with no conversion or type check.
        /// </summary>
        public override object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override int Size
        {
            get { throw XQLException.CreateNotSupportedException(); }
            set { throw XQLException.CreateNotSupportedException(); }
        }

        public override bool SourceColumnNullMapping
        {
            get { throw XQLException.CreateNotSupportedException(); }
            set { throw XQLException.CreateNotSupportedException(); }
        }

        #endregion Properties

        /// <summary>
        /// There is nothing to reset because DbType is always Object.
        /// </summary>
        public override void ResetDbType() { }
    }
}
