/*
 * Prism event carrying a view name; the header enables save, run and stop only for the designer
 * view.
 */
using Prism.Events;

namespace Ixtetor.Event
{
    public class ViewNavigationEvent:PubSubEvent<string>
    {
    }
}
