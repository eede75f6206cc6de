/*
 * Holds the program's saved settings, from the installation id and licence to the cached news,
 * recent workflows and database connections, with every collection starting empty rather than
 * null.
 */
using Ixtetor.Common.Connectivity.Database;
using Ixtetor.Common.Core.Information;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Configuration;

/// <summary>
/// The program's settings, kept encrypted by SettingsService.
/// </summary>
public class Settings
{
    public string InstallationId { get; set; }
    public License License { get; set; } = new License();
    public NewsCollection News { get; set; } = new NewsCollection();
    public List<WorkflowSummary> RecentWorkflows { get; set; } = new List<WorkflowSummary>();
    public List<DatabaseConnectorConfiguration> Connections { get; set; } = new List<DatabaseConnectorConfiguration>();

    /// <summary>
    /// Appends a name and file entry with no check for an existing one, so adding the same file
    /// twice leaves two entries.
    /// </summary>
    public void AddRecentWorkflow(Workflow Workflow, string FileName)
    {
        RecentWorkflows.Add(new WorkflowSummary
        {
            FileName = FileName,
            WorkflowName = Workflow.WorkflowName,
        });
    }
}
