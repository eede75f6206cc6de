/*
 * Declares a directed connection from a source activity to a target activity.
 */
namespace Ixtetor.Common.Core.Workflow;

public class ActivityLink
{
    public IActivity Source { get; set; }
    public IActivity Target { get; set; }
}
