/*
 * An ADO.NET provider factory that hands out new XQL connections, commands, parameters and
 * connection string builders from one shared instance. That instance is created in the static
 * constructor and exposed in the public static Instance field, where DbProviderFactories looks for
 * it.
 */
using System.Data.Common;

namespace ERPConnectServices
{
    public class XQLProviderFactory : DbProviderFactory
    {
        #region Constructors

        static XQLProviderFactory()
        {
            Instance = new XQLProviderFactory();
        }

        #endregion Constructors

        #region Instance

        public static XQLProviderFactory Instance;

        #endregion

        #region Properties

        public override bool CanCreateDataSourceEnumerator
        {
            // No data source enumerator is offered, so the base CreateDataSourceEnumerator returns
            // null.
            get { return false; }
        }

        #endregion Properties

        #region Methods

        public override DbConnection CreateConnection()
        {
            return new XQLConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new XQLCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new XQLParameter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new XQLConnectionStringBuilder();
        }

        #endregion Methods
    }
}
