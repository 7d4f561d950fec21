/*
 * Wraps an ERPConnect R3Connection built from the connection string and keeps its own
 * ConnectionState beside it. Open creates and opens a new R3Connection on each call, and Close
 * closes the current one. Commands from CreateDbCommand are bound to this connection, and changing
 * databases and transactions throw.
 */
using System.Data;
using System.Data.Common;
using ERPConnect;

namespace ERPConnectServices
{
    /// <summary>
    /// An ADO.NET connection to an SAP system. The connection string is the ERPConnect one, such
    /// as ASHOST="host" SYSNR="00" USER="user" PASSWD="secret" LANG="EN" CLIENT="800".
    /// </summary>
    public sealed class XQLConnection : DbConnection
    {
        private string _connectionString;
        private R3Connection _connection;
        private ConnectionState _state = ConnectionState.Closed;

        public XQLConnection()
        {
        }

        public XQLConnection(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// The open SAP connection that commands run on; null until Open.
        /// </summary>
        public R3Connection Connection
        {
            get { return _connection; }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get { return _connection == null ? string.Empty : _connection.Host; }
        }

        public override string ServerVersion
        {
            get { return string.Empty; }
        }

        public override ConnectionState State
        {
            get { return _state; }
        }

        public override void Open()
        {
            // A new R3Connection replaces any earlier one without closing it. If Open throws, the
            // unopened object stays in _connection and State stays Closed.
            _connection = new R3Connection(_connectionString);
            _connection.Open();
            _state = ConnectionState.Open;
        }

        public override void Close()
        {
            if (_connection != null)
            {
                // The R3Connection is kept after closing, so DataSource still reports its host.
                _connection.Close();
            }
            // State becomes Closed whether or not a connection exists, so Close before Open only
            // leaves State Closed.
            _state = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw XQLException.CreateNotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw XQLException.CreateNotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            // The command starts with null text, so CommandText must be set before executing.
            return new XQLCommand(null, this);
        }
    }
}
