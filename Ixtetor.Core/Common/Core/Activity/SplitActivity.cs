/*
 * Defines a flow activity with one input and multiple outputs whose Process returns one list
 * holding a clone of each input record.
 */
using MaterialDesignThemes.Wpf;
using System.Collections.Generic;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class SplitActivity : ActivityBase
    {
        public SplitActivity() : base()
        {
            Name = "Split";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Multiple;
            ActivityType = "Split";
            Category = ActivityCategory.Flow;
            Icon = PackIconKind.CallSplit;
            Description =
                "The split activity publishes inbound records to both connected output activities, effectively duplicating the inbound data to both resulting streams.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        /// <summary>
        /// Process applies no filtering and never calls Complete. Empty input yields an empty list,
        /// and the returned records are new clones rather than the input instances.
        /// </summary>
        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, System.Threading.CancellationTokenSource CancellationTokenSource)
        {
            var records = new List<DataRecord>();
            foreach (var dataRecord in input)
                records.Add(dataRecord.Clone());

            return records;
        }
    }
}
