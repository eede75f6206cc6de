/*
 * Prism pub/sub event with no payload; subscribers receive only the notification itself.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class ClearWorkflowConsoleEvent : PubSubEvent
    {
    }
}
