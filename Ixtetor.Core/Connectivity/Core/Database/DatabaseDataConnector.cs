/*
 * Wraps one ADO.NET connection that callers open, query and dispose in turn, with GetData reading
 * the whole result set into a list of records.
 */
using System.Data;
using System.Data.Common;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Connectivity.Core.Database;

/// <summary>
/// Reads query results through an ADO.NET connection of any provider.
/// </summary>
public class DatabaseDataConnector : IDatabaseDataConnector
{
    /// <summary>
    /// Owned by the connector and disposed together with it.
    /// </summary>
    private readonly DbConnection m_connection;

    public DatabaseDataConnector(DbConnection Connection)
    {
        m_connection = Connection;
    }

    public void Open()
    {
        m_connection.Open();
    }

    public bool CanReceive()
    {
        return m_connection.State == ConnectionState.Open;
    }

    /// <summary>
    /// Needs Open first, runs the query text exactly as given, and reads every row before
    /// returning.
    /// </summary>
    public List<DataRecord> GetData(string Query)
    {
        var results = new List<DataRecord>();
        using (DbCommand command = m_connection.CreateCommand())
        {
            command.CommandText = Query;
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var record = new DataRecord();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string name = reader.GetName(i);
                        // When a column name repeats, the later column's type and value replace
                        // the earlier ones, because the indexer overwrites.
                        record.Fields[name] = reader.GetFieldType(i);
                        // A database null is stored as a plain null value while the field keeps
                        // the column's type.
                        record.Values[name] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }
                    results.Add(record);
                }
            }
        }
        return results;
    }

    public void Dispose()
    {
        m_connection.Dispose();
    }
}
