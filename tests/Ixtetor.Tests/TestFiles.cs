using Ixtetor.Common.Core.Activity;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Tests;

/// <summary>
/// Folders, CSV files and small workflows the tests write, and a bounded run of the engine.
/// </summary>
internal static class TestFiles
{
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ixtetor-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string WriteCsv(string Folder, string Name, params string[] Lines)
    {
        string path = Path.Combine(Folder, Name);
        File.WriteAllLines(path, Lines);
        return path;
    }

    public static CSVImportActivity CsvInput(string FileName) => new CSVImportActivity { FileName = FileName };

    public static CSVOutputActivity CsvOutput(string Folder) => new CSVOutputActivity { FileName = Path.Combine(Folder, "out.csv") };

    /// <summary>
    /// A workflow of the activities, each linked to the next.
    /// </summary>
    public static Workflow Chain(params IActivity[] Activities)
    {
        var workflow = new Workflow();
        foreach (var activity in Activities)
        {
            workflow.Activities.Add(activity);
        }
        for (int i = 1; i < Activities.Length; i++)
        {
            Link(workflow, Activities[i - 1], Activities[i]);
        }
        return workflow;
    }

    public static void Link(Workflow Workflow, IActivity Source, IActivity Target)
    {
        Workflow.Connections.Add(new ActivityLink { Source = Source, Target = Target });
    }

    /// <summary>
    /// Runs the workflow through the engine, failing the test if the run does not return in time.
    /// </summary>
    public static WorkflowExecutionContext Run(Workflow Workflow, WorkflowExecutionContext Context = null)
    {
        using var engine = new WorkflowEngine();
        var run = Task.Run(() => engine.RunWorkflow(Workflow, null, Context));
        Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "the workflow did not complete");
        return run.Result;
    }

    public static string[] ReadOutput(CSVOutputActivity Output) => File.ReadAllLines(Output.FileName);
}
