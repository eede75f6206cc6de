/*
 * Concatenates two record streams into one, padding each record with null values for fields that
 * only the other stream has. Field sets are read from the first record of each stream. Item1
 * records are emitted first, then Item2 records. The single-stream Process always throws, so
 * callers use ProcessMultiple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MaterialDesignThemes.Wpf;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class UnionActivity : ActivityBase, IStreamJoinerActivity<IEnumerable<DataRecord>>
    {
        public UnionActivity() : base()
        {
            Name = "Union";
            InputMode = InputMode.Dual;
            OutputMode = OutputMode.Single;
            ActivityType = "Union";
            Category = ActivityCategory.Flow;
            Icon = PackIconKind.VectorUnion;
            Description =
                "The Union activity provides the ability to re-integrate two separate processing streams into a single stream with a super set of data fields for each record.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public object BatchMode { get; }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, System.Threading.CancellationTokenSource CancellationTokenSource)
        {
            throw new NotImplementedException("This method should not be used for this activity");
        }

        public IEnumerable<DataRecord> ProcessMultiple(Tuple<IEnumerable<DataRecord>, IEnumerable<DataRecord>> tuple)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            var results = new List<DataRecord>();

            // Only the first record's fields stand for each stream. Later records are expected to
            // share them, since Add below requires each padded name to be absent.
            var item1HeaderSet = tuple.Item1.FirstOrDefault()?.Fields;
            var item2HeaderSet = tuple.Item2.FirstOrDefault()?.Fields;

            // Example: first records {A, B} and {B, C} give C to pad Item1 records and A to pad
            // Item2 records. If one stream is empty, the Where that reads its null header set is
            // used only in the loop over that empty stream, so it never runs.
            var item2RecordListFields = item2HeaderSet?.Where(i => !item1HeaderSet.ContainsKey(i.Key)) ?? Enumerable.Empty<KeyValuePair<string, Type>>();
            var item1RecordListFields = item1HeaderSet?.Where(i => !item2HeaderSet.ContainsKey(i.Key)) ?? Enumerable.Empty<KeyValuePair<string, Type>>();

            foreach (var dataRecord in tuple.Item1)
            {
                var newRecord = dataRecord.Clone();
                foreach (var field in item2RecordListFields)
                {
                    newRecord.Fields.Add(field.Key, field.Value);
                    newRecord.Values.Add(field.Key, null);
                }

                results.Add(newRecord);
                // The output count is the sum of both input counts.
                RecordsProcessed++;
            }

            foreach (var dataRecord in tuple.Item2)
            {
                var newRecord = dataRecord.Clone();
                foreach (var field in item1RecordListFields)
                {
                    newRecord.Fields.Add(field.Key, field.Value);
                    newRecord.Values.Add(field.Key, null);
                }

                results.Add(newRecord);
                RecordsProcessed++;
            }

            Complete();

            return results;
        }
    }
}
