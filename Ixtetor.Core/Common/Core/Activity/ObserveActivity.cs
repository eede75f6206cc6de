/*
 * Defines a pass-through activity that copies each record into a DataTable while forwarding
 * clones, then publishes that table as Results for the results view. Results is excluded from
 * JSON, so the captured rows are not saved with the workflow. Each run builds a new table that
 * replaces the previous one.
 */
using System.Data;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class ObserveActivity : ActivityBase
    {
        private DataTable m_results = new DataTable();

        public ObserveActivity() : base()
        {
            Name = "Observe";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "Observe";
            Category = ActivityCategory.Transform;
            Icon = PackIconKind.Eye;
            Description = "The Observe activity keeps the records that pass through it, to be looked at in its results view, and passes them on.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        /// <summary>
        /// The records of the last run, a column a field.
        /// </summary>
        [JsonIgnore]
        public DataTable Results
        {
            get => m_results;
            private set
            {
                m_results = value;
                OnPropertyChanged("Results");
            }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            var results = new List<DataRecord>();
            var table = new DataTable();
            foreach (var dataRecord in input)
            {
                // Columns grow as new field names appear, and rows added earlier hold DBNull in a
                // column that appears later.
                foreach (string field in dataRecord.Fields.Keys.Where(f => !table.Columns.Contains(f)))
                {
                    table.Columns.Add(field);
                }
                DataRow row = table.NewRow();
                foreach (var value in dataRecord.Values)
                {
                    // Null values are stored as DBNull, the value a DataTable uses for a missing
                    // cell.
                    row[value.Key] = value.Value ?? DBNull.Value;
                }
                table.Rows.Add(row);
                results.Add(dataRecord.Clone());
                RecordsProcessed++;
            }
            // Assigned once after the loop, so the view is notified of the finished table rather
            // than once per row.
            Results = table;
            Complete();
            return results;
        }
    }
}
