/*
 * Pauses for a configurable number of seconds on each Process call, then marks the activity
 * complete and passes on clones of the input. The wait runs on the cancellation token's wait
 * handle, so cancelling the token ends the pause early.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class DelayActivity : ActivityBase
    {
        /// <summary>
        /// Seconds, fractions allowed; defaults to one second.
        /// </summary>
        private double m_delayRate = 1;

        public DelayActivity() : base()
        {
            Name = "Delay";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "Delay";
            Category = ActivityCategory.Transform;
            Icon = PackIconKind.ClockFast;
            Description =
                "The Delay activity provides the ability to designate a time delay between the receipt of a data record and the publication of it to the next activity. Identified in seconds or fractions of a second, each record will be paused for the specified time before continued. Useful for throttling to slow-performing processes.";
        }

        public double DelayRate
        {
            get
            {
                return m_delayRate;
            }
            set
            {
                m_delayRate = value;
                OnPropertyChanged("DelayRate");
            }
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            // There is one wait per call, not per record. Seconds become whole milliseconds by
            // truncation: 0.25 gives 250 ms and 0.0004 gives 0. A rate of -1 gives -1, which
            // WaitOne treats as an infinite wait that only cancellation ends.
            CancellationTokenSource.Token.WaitHandle.WaitOne((int)(m_delayRate * 1000));

            Complete();

            // ToList builds the clones before returning, so the list is complete when Process
            // returns.
            return input.Select(i => i.Clone()).ToList();
        }
    }
}
