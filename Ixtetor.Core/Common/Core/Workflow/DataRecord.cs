namespace Ixtetor.Common.Core.Workflow;

/// <summary>
/// One record flowing through a workflow: its field types and values, both keyed by field name.
/// </summary>
public class DataRecord
{
    public Dictionary<string, Type> Fields { get; set; } = new Dictionary<string, Type>();
    public Dictionary<string, object> Values { get; set; } = new Dictionary<string, object>();

    public DataRecord Clone()
    {
        return new DataRecord
        {
            Fields = new Dictionary<string, Type>(Fields),
            Values = new Dictionary<string, object>(Values),
        };
    }

    /// <summary>
    /// One empty record: what the engine posts to the start nodes.
    /// </summary>
    public static List<DataRecord> NullDataRecords()
    {
        return new List<DataRecord> { new DataRecord() };
    }
}
