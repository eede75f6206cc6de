/*
 * Prism event carrying a ProcessingState, which the header uses to switch run and stop
 * availability.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class ProcessingStatusEvent:PubSubEvent<ProcessingState>
    {
    }
}
