// Stand-in for Enterprise Library Data's Database: only the members that DataAccess.DataBase calls.
// It hands on to the ADO.NET provider its connection string entry names; with Mono.Data.Sqlite
// (SQL Server's stand-in here) each command text is first rewritten by SqlServerOnSqlite.
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        private readonly string connectionString;
        private readonly DbProviderFactory factory;
        private readonly bool onSqlite;

        public Database(string connectionString, string providerName)
        {
            this.connectionString = connectionString;
            factory = DbProviderFactories.GetFactory(providerName);
            onSqlite = providerName == SqlServerOnSqlite.ProviderName;
        }

        public DbProviderFactory DbProviderFactory
        {
            get { return factory; }
        }

        public DbConnection CreateConnection()
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand command = factory.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = onSqlite ? SqlServerOnSqlite.Rewrite(query) : query;
            return command;
        }
    }
}
