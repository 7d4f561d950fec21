/*
 * Every Execute method builds a new XQLDataReader over this command and its XQLConnection, then
 * takes its result from that reader. So a connection must be set before any of them is called.
 * Only CommandType.Text is accepted, and Cancel is not supported.
 */
using System.Data;
using System.Data.Common;

namespace ERPConnectServices
{
    /// <summary>
    /// An XtractQL script run on an XQLConnection. Parameters are handed to the script as
    /// @variables, and every value the script leaves behind comes back in Parameters.
    /// </summary>
    public sealed class XQLCommand : DbCommand
    {
        private XQLConnection _connection;
        private readonly XQLParameterCollection _parameters = new XQLParameterCollection();

        public XQLCommand()
        {
        }

        public XQLCommand(string commandText, XQLConnection connection)
        {
            CommandText = commandText;
            _connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType
        {
            get { return CommandType.Text; }
            // Any other command type throws, so reading CommandType always yields Text.
            set { if (value != CommandType.Text) throw XQLException.CreateNotSupportedException(); }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new XQLParameterCollection Parameters
        {
            get { return _parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            // The cast throws InvalidCastException for another provider's DbConnection; null is
            // stored as is.
            set { _connection = (XQLConnection)value; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// Runs the script and returns the table it wrote into RETVAL.
        /// </summary>
        public DataTable ExecuteDataTable()
        {
            XQLDataReader reader = new XQLDataReader(this, _connection);
            reader.Read();
            return reader.Result;
        }

        public override int ExecuteNonQuery()
        {
            // Unlike the other Execute methods, this passes a third argument of true. The count
            // comes from the reader's RecordsAffected after one Read.
            XQLDataReader reader = new XQLDataReader(this, _connection, true);
            reader.Read();
            return reader.RecordsAffected;
        }

        public override object ExecuteScalar()
        {
            XQLDataReader reader = new XQLDataReader(this, _connection);
            // Returns the first column of the first row, or null when Read finds no row; later
            // rows are left unread.
            return reader.Read() ? reader.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The behavior flags are not passed on, so a flag such as CloseConnection has no
            // effect here.
            return new XQLDataReader(this, _connection);
        }

        protected override DbParameter CreateDbParameter()
        {
            return new XQLParameter();
        }

        /// <summary>
        /// Nothing is prepared in advance; calling this has no effect.
        /// </summary>
        public override void Prepare()
        {
        }

        public override void Cancel()
        {
            throw XQLException.CreateNotSupportedException();
        }
    }
}
