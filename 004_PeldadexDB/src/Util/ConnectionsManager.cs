/*
 * Reads connection strings from the application's configuration, either the last listed entry or
 * one looked up by name.
 */
using System.Configuration;

namespace Peldadex.DB.Util
{
    public static class ConnectionsManager
    {
        public static string GetConnectionString()
        {
            // The application's own entry comes after those inherited from machine.config.
            var connectionStrings = System.Configuration.ConfigurationManager.ConnectionStrings;
            return connectionStrings[connectionStrings.Count - 1].ConnectionString;
        }

        public static string GetConnectionString(string name)
        {
            // If no entry has this name, the indexer returns null, so reading ConnectionString
            // throws.
            return System.Configuration.ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }
    }
}
