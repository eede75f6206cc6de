/*
 * Payloadless Prism event published by the header's run-all command.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class RunAllWorkflowsEvent : PubSubEvent
    {
    }
}
