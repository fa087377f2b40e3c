// Stand-in for Enterprise Library Data's DatabaseFactory: only the member that DataAccess.DataBase calls.
using System.Configuration;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>
        /// The database named by that &lt;connectionStrings&gt; entry of the application's config.
        /// </summary>
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
            {
                throw new ConfigurationErrorsException("No connection string named '" + name + "' in the application's config.");
            }
            return new Database(settings.ConnectionString, settings.ProviderName);
        }
    }
}
