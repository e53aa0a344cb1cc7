// Stand-in for an Entity Framework 4 provider for MariaDB, which no registry serves (SQL Server
// can't be had here). Registered under the invariant name "MariaDb.EntityProvider" in
// <system.data><DbProviderFactories>; the model's SSDL and the connection string name it.
using System;
using System.Data.Common;
using MySqlConnector;

namespace MariaDb.EntityProvider
{
    public sealed class MariaDbProviderFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly MariaDbProviderFactory Instance = new MariaDbProviderFactory();

        // Mono's System.Data.Entity asks for its schema resources (XSDs, SQL Server's manifest) and
        // has none: they are embedded in this assembly under the same names.
        static MariaDbProviderFactory()
        {
            var self = typeof(MariaDbProviderFactory).Assembly;
            AppDomain.CurrentDomain.ResourceResolve += (sender, e) => self.GetManifestResourceInfo(e.Name) != null ? self : null;
        }

        public override DbConnection CreateConnection()
        {
            return new MariaDbConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new MariaDbCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new MySqlParameter();
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? MariaDbProviderServices.Instance : null;
        }
    }
}
