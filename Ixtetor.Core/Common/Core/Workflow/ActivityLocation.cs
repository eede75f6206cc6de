/*
 * Pairs an activity id with a two-dimensional point location.
 */
namespace Ixtetor.Common.Core.Workflow;

public class ActivityLocation
{
    public string ActivityId { get; set; }
    public System.Drawing.Point Location { get; set; }
}
