using System.Configuration;

namespace Peldadex.DB.Util
{
    public static class ConnectionsManager
    {
        public static string GetConnectionString()
        {
            // Index 0 may be an entry inherited from machine.config, not this application's own.
            return System.Configuration.ConfigurationManager.ConnectionStrings[0].ConnectionString;
        }

        public static string GetConnectionString(string name)
        {
            // An unknown name returns null, so this throws NullReferenceException.
            return System.Configuration.ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }
    }
}
