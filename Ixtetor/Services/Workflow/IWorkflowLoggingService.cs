namespace Ixtetor.Services.Workflow
{
    /// <summary>
    /// The workflow logging service the program registers and the designer is handed; the
    /// designer writes the engine's log to its console itself, so nothing asks this anything yet.
    /// </summary>
    public interface IWorkflowLoggingService
    {
    }

    public class ConsoleWorkflowLoggingService : IWorkflowLoggingService
    {
    }
}
