namespace Ixtetor.Common.Core.Workflow;

/// <summary>
/// The activities name a category by what they do, the engine by where it stands in the flow:
/// sources are the start nodes the engine feeds, sinks get its draining node.
/// </summary>
public enum ActivityCategory
{
    StartEvent,
    EndEvent,
    Gateway,
    Processing,
    Input = StartEvent,
    Output = EndEvent,
    Flow = Gateway,
    Transform = Processing,
}

public enum ActivityGroup
{
    Core,
    Input,
    Output,
    JoinFlow,
}

/// <summary>
/// Source and None have no input port.
/// </summary>
public enum InputMode
{
    None,
    Source,
    Single,
    Dual,
    SingleInput = Single,
    DualInput = Dual,
    Merge = Dual,
}

/// <summary>
/// None and Terminate have no output port; Multiple broadcasts to every link.
/// </summary>
public enum OutputMode
{
    None,
    Terminate,
    Single,
    Multiple,
    SimpleOutput = Single,
    Branch = Single,
    DualOutput = Multiple,
    Auto = Multiple,
}

public enum ActivityExecutionStatus
{
    NotStarted,
    Running,
    Success,
    Faulted,
    Finished,
    Complete,
}

public enum BatchMode
{
    None,
}
