/*
 * Prism event carrying the path of the workflow file chosen in the header's open dialog.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class OpenWorkflowEvent : PubSubEvent<string>
    {
    }
}
