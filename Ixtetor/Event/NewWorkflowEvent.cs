/*
 * Payloadless Prism event that the header's add command publishes when the designer view is
 * already active.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class NewWorkflowEvent : PubSubEvent
    {
    }
}
