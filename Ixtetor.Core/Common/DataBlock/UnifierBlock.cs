using System.Threading.Tasks.Dataflow;

namespace Ixtetor.Common.DataBlock;

/// <summary>
/// Pairs one message from each target, applies the function to the pair and offers the result.
/// The targets are buffers, so their Completion can be awaited.
/// </summary>
public class UnifierBlock<T>
{
    private readonly JoinBlock<T, T> m_join = new JoinBlock<T, T>();
    private readonly TransformBlock<Tuple<T, T>, T> m_unifier;

    public UnifierBlock(Func<Tuple<T, T>, T> Unifier)
    {
        m_unifier = new TransformBlock<Tuple<T, T>, T>(Unifier);
        Target1.LinkTo(m_join.Target1);
        Target2.LinkTo(m_join.Target2);
        m_join.LinkTo(m_unifier);
    }

    public BufferBlock<T> Target1 { get; } = new BufferBlock<T>();
    public BufferBlock<T> Target2 { get; } = new BufferBlock<T>();

    public ISourceBlock<T> GetSourceBlock()
    {
        return m_unifier;
    }
}
