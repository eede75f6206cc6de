/*
 * Runs core activities between a four-row CSV input and a CSV output and compares the written
 * lines. Logging and observe must pass rows on unchanged while recording them, and text input must
 * split on both line-break styles. A bad script expression must throw a compilation error.
 */
using Ixtetor.Common.Core.Activity;
using Ixtetor.Common.Core.Workflow;
using Microsoft.CodeAnalysis.Scripting;

namespace Ixtetor.Tests;

/// <summary>
/// The activities CoreActivityModule registers beside the others, each run by the engine in a
/// small workflow that ends in a CSV output.
/// </summary>
public class ModuleActivitiesTests
{
    /// <summary>
    /// A header plus four rows; the expressions below cast Qty to string before parsing it.
    /// </summary>
    private static readonly string[] Rows = { "Id,Name,Qty", "1,Ann,5", "2,Bob,7", "3,Cy,11", "4,Dee,2" };

    private static string[] RunThrough(IActivity Activity)
    {
        string folder = TestFiles.NewFolder();
        var output = TestFiles.CsvOutput(folder);
        TestFiles.Run(TestFiles.Chain(TestFiles.CsvInput(TestFiles.WriteCsv(folder, "in.csv", Rows)), Activity, output));
        return TestFiles.ReadOutput(output);
    }

    /// <summary>
    /// Worked cases on Qty 5, 7, 11 and 2. Alter appends Total as double the Qty, and Filter keeps
    /// only values above 5 (7 and 11). Duplicator with Count 2 writes each row twice in a row, and
    /// sampling with SampleRate 2 keeps the first and third rows.
    /// </summary>
    public static TheoryData<IActivity, string[]> Transforms => new()
    {
        { new AlterActivity { FieldName = "Total", Expression = "int.Parse((string)item.Values[\"Qty\"]) * 2" },
            new[] { "Id,Name,Qty,Total", "1,Ann,5,10", "2,Bob,7,14", "3,Cy,11,22", "4,Dee,2,4" } },
        { new FilterActivity { Condition = "int.Parse((string)item.Values[\"Qty\"]) > 5" },
            new[] { "Id,Name,Qty", "2,Bob,7", "3,Cy,11" } },
        { new DuplicatorActivity { Count = 2 },
            new[] { "Id,Name,Qty", "1,Ann,5", "1,Ann,5", "2,Bob,7", "2,Bob,7", "3,Cy,11", "3,Cy,11", "4,Dee,2", "4,Dee,2" } },
        { new SamplingActivity { SampleRate = 2 },
            new[] { "Id,Name,Qty", "1,Ann,5", "3,Cy,11" } },
    };

    [Theory]
    [MemberData(nameof(Transforms))]
    public void TransformsWriteTheirRows(IActivity Activity, string[] Expected)
    {
        Assert.Equal(Expected, RunThrough(Activity));
    }

    [Fact]
    public void LoggingAndObserveKeepWhatPassesAndPassItOn()
    {
        var logging = new LoggingActivity();
        var messages = new List<string>();
        logging.OnLogEvent += (sender, e) => messages.Add(e.Message);
        var observe = new ObserveActivity();

        Assert.Equal(Rows, RunThrough(logging));
        Assert.Equal(Rows, RunThrough(observe));

        // Each message joins name = value pairs with commas, in column order.
        Assert.Equal(new[] { "Id = 1, Name = Ann, Qty = 5", "Id = 2, Name = Bob, Qty = 7", "Id = 3, Name = Cy, Qty = 11", "Id = 4, Name = Dee, Qty = 2" }, messages);
        Assert.Equal(4, observe.Results.Rows.Count);
        Assert.Equal("Cy", observe.Results.Rows[2]["Name"]);
    }

    [Fact]
    public void TextInputGivesARecordALine()
    {
        string folder = TestFiles.NewFolder();
        var input = new TextInputActivity { Text = "alpha\nbeta gamma\r\ndelta" };
        var output = TestFiles.CsvOutput(folder);

        TestFiles.Run(TestFiles.Chain(input, output));

        // Both \n and \r\n end a line, and the column a text input gives is named Text.
        Assert.Equal(new[] { "Text", "alpha", "beta gamma", "delta" }, TestFiles.ReadOutput(output));
    }

    public static TheoryData<IActivity> BadExpressions => new()
    {
        new AlterActivity { FieldName = "Total", Expression = "item.Values[\"Qty\"] *" },
        new FilterActivity { Condition = "item.NoSuchMember" },
    };

    [Theory]
    [MemberData(nameof(BadExpressions))]
    public void ABadExpressionFailsAsTheJoinsDoes(IActivity Activity)
    {
        // Script compile errors surface from Process as the Roslyn scripting
        // CompilationErrorException.
        Assert.Throws<CompilationErrorException>(() => Activity.Process(DataRecord.NullDataRecords(), new CancellationTokenSource()));
    }
}
