using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Connectivity.Core.Database;

public interface IDatabaseDataConnector : IDisposable
{
    void Open();

    bool CanReceive();

    /// <summary>
    /// One record a row, its fields named and typed by the columns; DBNull becomes null.
    /// </summary>
    List<DataRecord> GetData(string Query);
}
