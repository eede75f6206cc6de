/*
 * Defines a transform activity that multiplies records, emitting Count independent clones of each
 * input record in input order and returning the full list after completion.
 */
using MaterialDesignThemes.Wpf;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class DuplicatorActivity : ActivityBase
    {
        private int m_count = 2;

        public DuplicatorActivity() : base()
        {
            Name = "Duplicator";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "Duplicator";
            Category = ActivityCategory.Transform;
            Icon = PackIconKind.ContentDuplicate;
            Description = "The Duplicator activity passes on each record followed by copies of it, Count times in all.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public int Count
        {
            get => m_count;
            set
            {
                m_count = value;
                OnPropertyChanged("Count");
            }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            var results = new List<DataRecord>();
            foreach (var dataRecord in input)
            {
                // Count 2 over three records gives six outputs while RecordsProcessed ends at
                // three, and a Count of zero or less drops every record.
                for (int i = 0; i < Count; i++)
                {
                    results.Add(dataRecord.Clone());
                }
                RecordsProcessed++;
            }
            Complete();
            return results;
        }
    }
}
