namespace Ixtetor.Common.Core.Workflow;

public class DataField
{
    public string Name { get; set; }
    public Type FieldType { get; set; }

    /// <summary>
    /// An unnamed field; previews skip it.
    /// </summary>
    public static DataField NullDataField()
    {
        return new DataField { FieldType = typeof(object) };
    }
}
