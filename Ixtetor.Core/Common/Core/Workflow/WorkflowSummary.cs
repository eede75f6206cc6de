namespace Ixtetor.Common.Core.Workflow;

/// <summary>
/// An entry of the recent workflows list.
/// </summary>
public class WorkflowSummary
{
    public string FileName { get; set; }
    public string WorkflowName { get; set; }
}
