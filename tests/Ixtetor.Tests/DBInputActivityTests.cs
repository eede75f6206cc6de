/*
 * Integration tests that create a randomly named table on a live PostgreSQL or MariaDB server and
 * read it with DBInputActivity into a CSV output. They then read it again through the connector to
 * check the column types and the NULL value.
 */
using System.Data.Common;
using Ixtetor.Common.Connectivity.Database;
using Ixtetor.Common.Core.Activity;
using Ixtetor.Connectivity.Core.Database;
using MySqlConnector;
using Npgsql;

namespace Ixtetor.Tests;

/// <summary>
/// Against the PostgreSQL and MariaDB servers that tests/run.sh starts; it hands over their
/// connection strings in the environment.
/// </summary>
public class DBInputActivityTests
{
    private static DatabaseConnectorConfiguration Configuration(DatabaseType Type)
    {
        // Any type other than PostgreSQL, MySQL included, reads the MariaDB variable.
        string variable = Type == DatabaseType.PostgreSQL ? "IXTETOR_TEST_POSTGRESQL" : "IXTETOR_TEST_MARIADB";
        string connectionString = Environment.GetEnvironmentVariable(variable);
        // A missing variable fails the test rather than skipping it.
        Assert.False(string.IsNullOrEmpty(connectionString), $"{variable} is not set: run the tests with tests/run.sh");
        return new DatabaseConnectorConfiguration { Id = "test", Name = "Test", DatabaseType = Type, ConnectionString = connectionString };
    }

    /// <summary>
    /// Creates a table of three rows, one of them with a NULL name, and returns its name.
    /// </summary>
    private static string CreateTable(DatabaseConnectorConfiguration Configuration)
    {
        // An N-format GUID holds only hex digits, so the name is a plain identifier, and each run
        // gets its own table.
        string table = "items_" + Guid.NewGuid().ToString("N");
        using DbConnection connection = Configuration.DatabaseType == DatabaseType.PostgreSQL
            ? new NpgsqlConnection(Configuration.ConnectionString)
            : new MySqlConnection(Configuration.ConnectionString);
        connection.Open();
        using var create = connection.CreateCommand();
        // The table name goes into the SQL text directly because identifiers cannot be parameters;
        // the row values below are sent as parameters.
        create.CommandText = $"CREATE TABLE {table} (id INT, name VARCHAR(50), quantity INT)";
        create.ExecuteNonQuery();
        foreach (var (id, name, quantity) in new (int, string, int)[] { (1, "Ann", 5), (2, null, 7), (3, "Cy", 11) })
        {
            using var insert = connection.CreateCommand();
            insert.CommandText = $"INSERT INTO {table} (id, name, quantity) VALUES (@id, @name, @quantity)";
            // A null name is sent as DBNull.Value, so the row stores SQL NULL.
            foreach (var (parameterName, value) in new (string, object)[] { ("id", id), ("name", (object)name ?? DBNull.Value), ("quantity", quantity) })
            {
                var parameter = insert.CreateParameter();
                parameter.ParameterName = parameterName;
                parameter.Value = value;
                insert.Parameters.Add(parameter);
            }
            insert.ExecuteNonQuery();
        }
        return table;
    }

    [Theory]
    [InlineData(DatabaseType.PostgreSQL)]
    [InlineData(DatabaseType.MySQL)]
    public void DBInputRowsAreWrittenToCsv(DatabaseType Type)
    {
        var configuration = Configuration(Type);
        string table = CreateTable(configuration);
        // ORDER BY id fixes the row order that the assertions below depend on.
        var input = new DBInputActivity { Connection = configuration, Query = $"SELECT id, name, quantity FROM {table} ORDER BY id" };
        var output = TestFiles.CsvOutput(TestFiles.NewFolder());

        TestFiles.Run(TestFiles.Chain(input, output));

        // The NULL name becomes an empty field between two commas, as in 2,,7.
        Assert.Equal(new[] { "id,name,quantity", "1,Ann,5", "2,,7", "3,Cy,11" }, TestFiles.ReadOutput(output));
        Assert.Equal(3, input.RecordsProcessed);

        using var connector = DBConnectorFactory.GetConnectorInstance(configuration);
        connector.Open();
        var records = connector.GetData($"SELECT id, name, quantity FROM {table} ORDER BY id");
        // Fields maps each column name to its .NET type in query order: INT reads as int and
        // VARCHAR as string.
        Assert.Equal(new[] { typeof(int), typeof(string), typeof(int) }, records[0].Fields.Values);
        Assert.Equal(new[] { "id", "name", "quantity" }, records[0].Fields.Keys);
        // NULL comes back as null, and INT values compare equal to a boxed int.
        Assert.Null(records[1].Values["name"]);
        Assert.Equal(7, records[1].Values["quantity"]);
    }
}
