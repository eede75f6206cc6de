namespace Ixtetor.Common.Core.Workflow;

/// <summary>
/// An activity that merges one message from each of its two inputs.
/// </summary>
public interface IStreamJoinerActivity<T>
{
    T ProcessMultiple(Tuple<T, T> tuple);
}
