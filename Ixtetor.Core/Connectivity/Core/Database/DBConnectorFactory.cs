/*
 * Maps a stored connection configuration to a connector whose ADO.NET connection matches the
 * database type; the connection is created from the stored string but not opened.
 */
using Ixtetor.Common.Connectivity.Database;
using MySqlConnector;
using Npgsql;

namespace Ixtetor.Connectivity.Core.Database;

public static class DBConnectorFactory
{
    public static IDatabaseDataConnector GetConnectorInstance(DatabaseConnectorConfiguration Configuration)
    {
        switch (Configuration.DatabaseType)
        {
            case DatabaseType.PostgreSQL:
                return new DatabaseDataConnector(new NpgsqlConnection(Configuration.ConnectionString));
            case DatabaseType.MySQL:
                return new DatabaseDataConnector(new MySqlConnection(Configuration.ConnectionString));
            // Any DatabaseType value other than the two handled throws NotSupportedException.
            default:
                throw new NotSupportedException($"No connector for {Configuration.DatabaseType}");
        }
    }
}
