/*
 * Merges two record streams by a user-written C# predicate. ProcessMultiple compiles
 * JoinExpression with Roslyn scripting into a two-argument predicate and tests every Item1 record
 * against every Item2 record. JoinRecords then builds one merged record per matching pair. The
 * single-stream Process only clones its input. DataRecordComparator wraps a two-record predicate
 * as an equality comparer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using MaterialDesignThemes.Wpf;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class JoinActivity : ActivityBase, IStreamJoinerActivity<IEnumerable<DataRecord>>
    {
        /// <summary>
        /// The body of a lambda over item1 and item2 that must yield bool; an empty value means no
        /// output.
        /// </summary>
        public string JoinExpression { get; set; } = string.Empty;

        public JoinActivity() : base()
        {
            Name = "Join";
            InputMode = InputMode.Dual;
            OutputMode = OutputMode.Single;
            ActivityType = "Join";
            Category = ActivityCategory.Flow;
            Icon = PackIconKind.LinkBox;
            Description =
                "The Join activity provides the ability to re-integrate two separate processing streams into a single stream filtered by records where the join condition is true. The resulting data record fields will be a union of both sets. Where field definitions overlap they will share a common output field.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public object BatchMode { get; }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, System.Threading.CancellationTokenSource CancellationTokenSource)
        {
            var records = new List<DataRecord>();
            foreach (var dataRecord in input)
                records.Add(dataRecord.Clone());

            Complete();

            return records;
        }

        public IEnumerable<DataRecord> ProcessMultiple(Tuple<IEnumerable<DataRecord>, IEnumerable<DataRecord>> tuple)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;

            var results = new List<DataRecord>();

            // An empty expression short-circuits to an empty result and still marks the activity
            // complete.
            if (!string.IsNullOrEmpty(JoinExpression))
            {
                // Example: the text Equals(item1.Values["Id"], item2.Values["Id"]) becomes the
                // script (item1,item2) => Equals(item1.Values["Id"], item2.Values["Id"]), whose
                // value is the delegate itself.
                var joinExpression = "(item1,item2) => " + JoinExpression;
                var options = ScriptOptions.Default.AddReferences(typeof(DataRecord).Assembly);
                var evalTask = CSharpScript.EvaluateAsync<Func<DataRecord, DataRecord, bool>>(joinExpression, options);
                // Compilation is awaited synchronously, once per call, before any record is
                // compared.
                evalTask.Wait();

                Func<DataRecord, DataRecord, bool> evalFunc = evalTask.Result;

                foreach (var dataRecord in tuple.Item1)
                {
                    // Item2 is enumerated again for every Item1 record, so 3 left and 4 right
                    // records make 12 predicate calls. A left record with no match contributes
                    // nothing.
                    var records = tuple.Item2.Where(record => evalFunc(dataRecord, record)).ToList();
                    var join = JoinRecords(dataRecord, records);

                    results.AddRange(join);
                    // Counts Item1 records handled, not output records.
                    RecordsProcessed++;
                }
            }
            else
            {
                Complete();
                return new List<DataRecord>();
            }

            Complete();

            return results;
        }

        /// <summary>
        /// Clones the left record once per match and copies in each field of the match. A name
        /// already present is stored as name_1, so left {Id, Name} and right {Id, City} give {Id,
        /// Name, Id_1, City}. TryAdd drops the field if its _1 form is also taken.
        /// </summary>
        private List<DataRecord> JoinRecords(DataRecord dataRecord, List<DataRecord> matches)
        {
            List<DataRecord> returned = new();
            foreach (var match in matches)
            {
                var newRecord = dataRecord.Clone();
                foreach (var field in match.Fields)
                {
                    if (newRecord.Fields.ContainsKey(field.Key))
                    {
                        newRecord.Fields.TryAdd($"{field.Key}_1", field.Value);
                        newRecord.Values.TryAdd($"{field.Key}_1", match.Values[field.Key]);
                    }
                    else
                    {
                        newRecord.Fields.TryAdd(field.Key, field.Value);
                        newRecord.Values.TryAdd(field.Key, match.Values[field.Key]);
                    }
                }
                returned.Add(newRecord);
            }
            return returned;
        }

        /// <summary>
        /// Runs an expression as a script and returns its value; any failure adds one errored
        /// record and yields false.
        /// </summary>
        private object CalcValue(string expression)
        {
            try
            {
                var script = CSharpScript.Create(expression, ScriptOptions.Default);
                var stateTask = script.RunAsync();
                stateTask.Wait();
                return stateTask.Result.ReturnValue;
            }
            catch (Exception)
            {
                ErroredRecords++;
                return false;
            }
        }
    }

    /// <summary>
    /// An equality comparer: two nulls are equal and one null is unequal. Records that
    /// object.Equals matches are equal, and all others go to the supplied predicate.
    /// </summary>
    public class DataRecordComparator : IEqualityComparer<DataRecord>
    {
        private Func<DataRecord, DataRecord, bool> m_comparison;

        public DataRecordComparator(Func<DataRecord, DataRecord, bool> Comparison)
        {
            m_comparison = Comparison;
        }

        public bool Equals(DataRecord x, DataRecord y)
        {
            if (x == null && y == null)
                return true;

            if (x == null || y == null)
                return false;

            if (object.Equals(x, y))
                return true;
            return m_comparison(x, y);
        }

        /// <summary>
        /// Hashing uses the record's own GetHashCode, so hash-based collections call Equals only
        /// for records whose hashes match.
        /// </summary>
        public int GetHashCode([DisallowNull] DataRecord obj)
        {
            return obj.GetHashCode();
        }
    }
}
