/*
 * Defines the entry activity of a flow: it takes no input. Process logs that it is executing,
 * marks itself complete and returns DataRecord.NullDataRecords() as its output.
 */
using System.Collections.Generic;
using MaterialDesignThemes.Wpf;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class StartActivity : ActivityBase
    {
        public StartActivity()
        {
            Name = "Start";
            InputMode = InputMode.None;
            OutputMode = OutputMode.Multiple;
            ActivityType = "Start";
            Category = ActivityCategory.StartEvent;
            Icon = PackIconKind.Play;
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        /// <summary>
        /// The input argument is not read.
        /// </summary>
        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, System.Threading.CancellationTokenSource CancellationTokenSource)
        {
            Log("Start Task - Executing");

            Complete();

            return DataRecord.NullDataRecords();
        }
    }
}
