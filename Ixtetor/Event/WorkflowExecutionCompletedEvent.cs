/*
 * Prism event whose payload is a WorkflowExecutionContext, handed to each subscriber.
 */
using Prism.Events;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Event
{
    public class WorkflowExecutionCompletedEvent:PubSubEvent<WorkflowExecutionContext>
    {
    }
}
