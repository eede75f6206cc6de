/*
 * Payloadless Prism event published by the header's stop command.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class StopCurrentWorkflowEvent : PubSubEvent
    {
    }
}
