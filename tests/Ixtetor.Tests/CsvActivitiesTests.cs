/*
 * Runs small workflows through the TestFiles helpers and compares the CSV lines written. It also
 * calls Process directly to check status and cancellation after errors. A last test checks that
 * AsyncObservableCollection notifies when it is made without a synchronization context.
 */
using Ixtetor.Common.Core.Activity;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Common.Utility;

namespace Ixtetor.Tests;

/// <summary>
/// The CSV input and output and the batch activity: the rows they read and write, and how a
/// read or write error ends the run.
/// </summary>
public class CsvActivitiesTests
{
    /// <summary>
    /// Chains a text input giving one record per line, the given activities in order, and the
    /// output; it runs the chain and returns the output's lines.
    /// </summary>
    private static string[] RunText(string Text, CSVOutputActivity Output, params IActivity[] Between)
    {
        var activities = new List<IActivity> { new TextInputActivity { Text = Text } };
        activities.AddRange(Between);
        activities.Add(Output);
        TestFiles.Run(TestFiles.Chain(activities.ToArray()));
        return TestFiles.ReadOutput(Output);
    }

    [Fact]
    public void OutputEnclosesValuesThatWouldBreakTheRow()
    {
        var quoted = TestFiles.CsvOutput(TestFiles.NewFolder());
        quoted.FieldsEnclosedQuotes = true;

        // With the helper's settings only values holding a comma or a quote are enclosed, with
        // inner quotes doubled; with FieldsEnclosedQuotes every value, header included, is
        // enclosed.
        Assert.Equal(new[] { "Text", "\"Oslo, Norway\"", "\"say \"\"hi\"\"\"", "plain" },
            RunText("Oslo, Norway\nsay \"hi\"\nplain", TestFiles.CsvOutput(TestFiles.NewFolder())));
        Assert.Equal(new[] { "\"Text\"", "\"plain\"" }, RunText("plain", quoted));
    }

    [Fact]
    public void InputNumbersEveryRepeatedColumn()
    {
        string folder = TestFiles.NewFolder();
        var output = TestFiles.CsvOutput(folder);

        // A repeated header gets numbered copies: A, A_2, A_3, while B keeps its name.
        TestFiles.Run(TestFiles.Chain(TestFiles.CsvInput(TestFiles.WriteCsv(folder, "in.csv", "A,A,A,B", "1,2,3,4")), output));

        Assert.Equal(new[] { "A,A_2,A_3,B", "1,2,3,4" }, TestFiles.ReadOutput(output));
    }

    [Fact]
    public void BatchPassesOnTheRecordsItCollects()
    {
        // Three records with BatchCount 2 leave an uneven last batch, and all three must still be
        // written in order.
        Assert.Equal(new[] { "Text", "a", "b", "c" }, RunText("a\nb\nc", TestFiles.CsvOutput(TestFiles.NewFolder()), new BatchActivity { BatchCount = 2 }));
    }

    [Fact]
    public void AnErrorWithoutContinueOnErrorFaultsAndCancels()
    {
        string folder = TestFiles.NewFolder();
        // Row "2" has one field against a two-column header, and the output folder does not exist.
        var input = TestFiles.CsvInput(TestFiles.WriteCsv(folder, "in.csv", "Id,Name", "1,Ann", "2", "3,Cy"));
        var output = new CSVOutputActivity { FileName = Path.Combine(folder, "missing", "out.csv") };
        var readCancel = new CancellationTokenSource();
        var writeCancel = new CancellationTokenSource();

        // Input rethrows its error while output does not, yet both must end Faulted and cancel the
        // token they were given.
        Assert.ThrowsAny<Exception>(() => input.Process(DataRecord.NullDataRecords(), readCancel));
        output.Process(new[] { new DataRecord() }, writeCancel);

        Assert.Equal((ActivityExecutionStatus.Faulted, true), (input.ExecutionStatus, readCancel.IsCancellationRequested));
        Assert.Equal((ActivityExecutionStatus.Faulted, true), (output.ExecutionStatus, writeCancel.IsCancellationRequested));
    }

    [Fact]
    public void FieldsMadeWithoutAContextStillNotify()
    {
        var previous = SynchronizationContext.Current;
        // The collection is made with no context, and a context is set only before Add, which must
        // still raise exactly one CollectionChanged.
        SynchronizationContext.SetSynchronizationContext(null);
        var fields = new AsyncObservableCollection<string>();
        int raised = 0;
        fields.CollectionChanged += (sender, e) => raised++;
        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        try
        {
            fields.Add("Id");
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        Assert.Equal(1, raised);
    }
}
