using Ixtetor.Common.Configuration;
using Ixtetor.Common.Core.Logging;

namespace Ixtetor.Common.Core.Workflow;

/// <summary>
/// A processing step of a workflow, as the engine, the workflow and the designer see it.
/// </summary>
public interface IActivity
{
    string Id { get; set; }
    string Name { get; set; }
    string ActivityType { get; }
    ActivityCategory Category { get; }
    ActivityGroup ActivityGroup { get; }
    InputMode InputMode { get; }
    OutputMode OutputMode { get; }
    Action? CompleteCallback { get; set; }

    event EventHandler<LoggingEventArgs> OnLogEvent;
    event EventHandler<List<DataField>>? OnDataFieldsChanged;

    IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource);
    Task<List<DataField>> Preview(List<DataField> DataFields);
    void Reset();
    void SetSettings(Settings Settings);
}
