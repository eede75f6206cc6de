/*
 * Defines a transform activity that thins the stream by passing on clones of every SampleRate-th
 * record, counting from the first.
 */
using MaterialDesignThemes.Wpf;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class SamplingActivity : ActivityBase
    {
        private int m_sampleRate = 10;

        public SamplingActivity() : base()
        {
            Name = "Sampling";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "Sampling";
            Category = ActivityCategory.Transform;
            Icon = PackIconKind.Eyedropper;
            Description = "The Sampling activity passes on one record in every SampleRate records, starting with the first.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public int SampleRate
        {
            get => m_sampleRate;
            set
            {
                m_sampleRate = value;
                OnPropertyChanged("SampleRate");
            }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            var results = new List<DataRecord>();
            int index = 0;
            foreach (var dataRecord in input)
            {
                // The post-increment tests the position before advancing: with rate 10, positions
                // 0, 10 and 20 pass, so 25 records give 3. Rate 1 keeps all, and rate 0 throws
                // DivideByZeroException.
                if (index++ % SampleRate == 0)
                {
                    results.Add(dataRecord.Clone());
                }
                // Counts every input record, whether passed or not.
                RecordsProcessed++;
            }
            Complete();
            return results;
        }
    }
}
