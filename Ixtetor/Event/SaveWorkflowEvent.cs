/*
 * Payloadless Prism event that the header publishes on save, but only while saving is available.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class SaveWorkflowEvent : PubSubEvent
    {
    }
}
