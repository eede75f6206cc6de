/*
 * Defines a pass-through transform activity that writes one log line per record through the base
 * Log method and forwards a clone of each.
 */
using MaterialDesignThemes.Wpf;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class LoggingActivity : ActivityBase
    {
        public LoggingActivity() : base()
        {
            Name = "Logging";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "Logging";
            Category = ActivityCategory.Transform;
            Icon = PackIconKind.Console;
            Description = "The Logging activity writes each record, field by field, to the workflow log and passes it on.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            var results = new List<DataRecord>();
            foreach (var dataRecord in input)
            {
                // Only the values are printed, in the dictionary's order, as Name = Ada, Age = 3;
                // a null value prints as nothing after the equals sign, and field types are not
                // shown.
                Log(string.Join(", ", dataRecord.Values.Select(v => $"{v.Key} = {v.Value}")));
                results.Add(dataRecord.Clone());
                RecordsProcessed++;
            }
            Complete();
            return results;
        }
    }
}
