/*
 * Terminates a flow: Process counts the incoming records, marks the activity complete and returns
 * an empty list, so nothing is passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MaterialDesignThemes.Wpf;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class EndActivity : ActivityBase
    {
        public EndActivity()
        {
            Name = "End";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Terminate;
            ActivityType = "End";
            Category = ActivityCategory.EndEvent;

            Icon = PackIconKind.Stop;
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, System.Threading.CancellationTokenSource CancellationTokenSource)
        {
            // Count() enumerates the input, and the total adds to the counts from earlier calls.
            RecordsProcessed += input.Count();

            Complete();

            return new List<DataRecord>();
        }
    }
}
