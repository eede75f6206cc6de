/*
 * Payloadless Prism event published by the header's run-current command.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class RunWorkflowEvent : PubSubEvent
    {
    }
}
