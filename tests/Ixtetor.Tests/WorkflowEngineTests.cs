/*
 * Exercises WorkflowEngine and workflow files end to end, using CSV files written to fresh
 * temporary folders. The tests cover saving and loading, a join, the delay activity, stopping a
 * run, refreshing data fields along the links, a second run on one engine, and a link back up the
 * chain. Runs that could hang are put on a task with a timeout, so a stuck engine fails the test
 * instead of blocking it.
 */
using Ixtetor.Common.Core.Activity;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Tests;

public class WorkflowEngineTests
{
    [Fact]
    public void SavedJoinWorkflowLoadsAndWritesTheJoinedRows()
    {
        string folder = TestFiles.NewFolder();
        var people = TestFiles.CsvInput(TestFiles.WriteCsv(folder, "people.csv", "Id,Name", "1,Ann", "2,Bob", "3,Cy"));
        var cities = TestFiles.CsvInput(TestFiles.WriteCsv(folder, "cities.csv", "Id,City", "2,Oslo", "3,Rome", "4,Lima"));
        // People ids 1–3 are matched against city ids 2–4, so only 2 and 3 match. The expected
        // output keeps those two rows with the left columns first, and the right side's Id is
        // renamed Id_1.
        var join = new JoinActivity { JoinExpression = "item1.Values[\"Id\"].Equals(item2.Values[\"Id\"])" };
        var output = TestFiles.CsvOutput(folder);
        var workflow = TestFiles.Chain(people, join, output);
        // Insert puts cities second, which makes the join the third activity, as asserted after
        // loading. Cities then gets its own link into the join, so the join has two sources.
        workflow.Activities.Insert(1, cities);
        TestFiles.Link(workflow, cities, join);

        var file = new FileInfo(Path.Combine(folder, "join.vrt"));
        WorkflowFile.Save(new WorkflowFile { Workflow = workflow, FileVersion = "1.0.0" }, file);
        Workflow loaded = WorkflowFile.Load(file).Workflow;

        // Only the loaded copy is run, so the output rows show the join and its links survive the
        // file.
        var context = TestFiles.Run(loaded);

        Assert.Equal(new[] { "Id,Name,Id_1,City", "2,Bob,2,Oslo", "3,Cy,3,Rome" }, File.ReadAllLines(output.FileName));
        Assert.IsType<JoinActivity>(loaded.Activities[2]);
        Assert.True(context.EndTime >= context.StartTime);
    }

    [Fact]
    public void WorkflowUtilsKeepsTheWorkflowItSaves()
    {
        string folder = TestFiles.NewFolder();
        // in.csv is never written, because only saving and loading are tested here, not a run.
        var input = TestFiles.CsvInput(Path.Combine(folder, "in.csv"));
        var workflow = TestFiles.Chain(input, new DelayActivity { DelayRate = 2.5 });
        workflow.WorkflowName = "Throttled import";
        workflow.ActivityLocations.Add(input.Id, new ActivityLocation { ActivityId = input.Id, Location = new System.Drawing.Point(120, 340) });
        string fileName = Path.Combine(folder, "saved.vrt");

        WorkflowUtils.SaveWorkflow(fileName, workflow);
        Workflow loaded = WorkflowUtils.LoadWorkflow(fileName);

        Assert.Equal("Throttled import", loaded.WorkflowName);
        Assert.Equal(input.FileName, Assert.IsType<CSVImportActivity>(loaded.Activities[0]).FileName);
        Assert.Equal(2.5, Assert.IsType<DelayActivity>(loaded.Activities[1]).DelayRate);
        // Comparing ids shows the loaded link refers to the loaded activities.
        Assert.Equal((input.Id, loaded.Activities[1].Id), (loaded.Connections[0].Source.Id, loaded.Connections[0].Target.Id));
        Assert.Equal(new System.Drawing.Point(120, 340), loaded.ActivityLocations[input.Id].Location);
    }

    [Fact]
    public void DelayCopiesEveryRow()
    {
        string folder = TestFiles.NewFolder();
        var input = TestFiles.CsvInput(TestFiles.WriteCsv(folder, "in.csv", "Id,Name", "1,Ann", "2,Bob", "3,Cy"));
        var output = TestFiles.CsvOutput(folder);

        TestFiles.Run(TestFiles.Chain(input, new DelayActivity { DelayRate = 0.1 }, output));

        Assert.Equal(new[] { "Id,Name", "1,Ann", "2,Bob", "3,Cy" }, TestFiles.ReadOutput(output));
        // Three data rows are counted, and the header line is not one of them.
        Assert.Equal(3, output.RecordsProcessed);
    }

    [Fact]
    public void StopExecutionEndsARunningWorkflowPromptly()
    {
        string folder = TestFiles.NewFolder();
        var input = TestFiles.CsvInput(TestFiles.WriteCsv(folder, "in.csv", "Id", "1"));
        var workflow = TestFiles.Chain(input, new DelayActivity { DelayRate = 60 }, TestFiles.CsvOutput(folder));
        var context = new WorkflowExecutionContext(workflow);
        using var engine = new WorkflowEngine();

        var run = Task.Run(() => engine.RunWorkflow(workflow, null, context));
        // The half-second pause gives the run time to start before it is stopped.
        Thread.Sleep(500);
        context.StopExecution();

        // Wait throws an AggregateException holding the OperationCanceledException. If Wait only
        // timed out, it would return false and ThrowsAny would fail.
        var ended = Assert.ThrowsAny<AggregateException>(() => run.Wait(TimeSpan.FromSeconds(10)));
        Assert.IsAssignableFrom<OperationCanceledException>(ended.InnerException);
    }

    [Fact]
    public void RefreshCarriesCsvHeaderFieldsDownstreamBeforeItsCallback()
    {
        string folder = TestFiles.NewFolder();
        var input = TestFiles.CsvInput(TestFiles.WriteCsv(folder, "in.csv", "Id,Name,City", "1,Ann,Oslo"));
        // Reads the CSV preview first, so the input has header fields for the refresh to pass on.
        input.RefreshCSVFilePreview();
        var delay = new DelayActivity();
        var output = TestFiles.CsvOutput(folder);
        var workflow = TestFiles.Chain(input, delay, output);
        using var engine = new WorkflowEngine();

        Refresh(engine, workflow, input);
        Assert.Equal(new[] { "Id", "Name", "City" }, output.Fields.Select(f => f.Name));
        Assert.Equal(new[] { "Id", "Name", "City" }, delay.Fields.Select(f => f.Name));

        // A second refresh on the same engine follows a link added since the first.
        var sampling = new SamplingActivity();
        workflow.Activities.Add(sampling);
        TestFiles.Link(workflow, delay, sampling);
        Refresh(engine, workflow, input);
        Assert.Equal(new[] { "Id", "Name", "City" }, sampling.Fields.Select(f => f.Name));
    }

    private static void Refresh(WorkflowEngine Engine, Workflow Workflow, IActivity Start)
    {
        var finished = new ManualResetEventSlim();
        // Completion is awaited through the onFinished callback, with a 10-second bound.
        Engine.RefreshWorkflowDataFields(Workflow, Start, onFinished: finished.Set);
        Assert.True(finished.Wait(TimeSpan.FromSeconds(10)), "the refresh did not finish");
    }

    [Fact]
    public void ASecondRunOnTheSameEngineWritesTheNewRows()
    {
        string folder = TestFiles.NewFolder();
        string inFile = TestFiles.WriteCsv(folder, "in.csv", "Id,Name", "1,Ann");
        var output = TestFiles.CsvOutput(folder);
        var workflow = TestFiles.Chain(TestFiles.CsvInput(inFile), output);
        using var engine = new WorkflowEngine();

        // The first run is synchronous and unbounded, and only the second is put on a task with a
        // timeout.
        engine.RunWorkflow(workflow);
        TestFiles.WriteCsv(folder, "in.csv", "Id,Name", "2,Bob");
        // Reset is called between the runs. The output then holds only the new row, which shows
        // out.csv is rewritten rather than appended to.
        workflow.Reset();
        Assert.True(Task.Run(() => engine.RunWorkflow(workflow)).Wait(TimeSpan.FromSeconds(60)), "the second run did not complete");

        Assert.Equal(new[] { "Id,Name", "2,Bob" }, TestFiles.ReadOutput(output));
    }

    [Fact]
    public void ALinkBackToAnEarlierActivityIsBuiltOnce()
    {
        string folder = TestFiles.NewFolder();
        var input = TestFiles.CsvInput(TestFiles.WriteCsv(folder, "in.csv", "Id", "1", "2"));
        var first = new DelayActivity { DelayRate = 0 };
        var second = new DelayActivity { DelayRate = 0 };
        var output = TestFiles.CsvOutput(folder);
        var workflow = TestFiles.Chain(input, first, second, output);
        // This link from second back to first makes a cycle, yet the output still holds each input
        // row exactly once.
        TestFiles.Link(workflow, second, first);

        TestFiles.Run(workflow);

        Assert.Equal(new[] { "Id", "1", "2" }, TestFiles.ReadOutput(output));
    }
}
