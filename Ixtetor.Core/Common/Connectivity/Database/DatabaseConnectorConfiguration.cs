namespace Ixtetor.Common.Connectivity.Database;

/// <summary>
/// A database connection the user set up in the settings.
/// </summary>
public class DatabaseConnectorConfiguration
{
    public string Id { get; set; }
    public string Name { get; set; }
    public DatabaseType DatabaseType { get; set; }
    public string ConnectionString { get; set; }
}

public enum DatabaseType
{
    PostgreSQL,
    MySQL,
}
