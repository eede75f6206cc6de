/*
 * Background activities the application can be in, with Idle as zero.
 */
namespace Ixtetor.Event
{
    public enum ProcessingState
    {

        Idle = 0,
        RunningWorkflow,
        ValidatingWorkflow,
        CheckingForUpdates,
        CheckingNews,

    }
}
