namespace Ixtetor.Common.Core.Workflow;

/// <summary>
/// One run of a workflow: its times, and the way to stop it.
/// </summary>
public class WorkflowExecutionContext
{
    public WorkflowExecutionContext(Workflow Workflow)
    {
        this.Workflow = Workflow;
    }

    public Workflow Workflow { get; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }

    public event EventHandler OnCancel;

    public void StopExecution()
    {
        OnCancel?.Invoke(this, EventArgs.Empty);
    }
}
