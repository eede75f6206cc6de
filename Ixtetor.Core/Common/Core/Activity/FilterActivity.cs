/*
 * Defines a transform activity that compiles its Condition as a C# predicate over item and keeps
 * clones of the records it accepts. The predicate is built once per run, and a compile error or an
 * exception thrown by the predicate propagates out of Process.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class FilterActivity : ActivityBase
    {
        private string m_condition = string.Empty;

        public FilterActivity() : base()
        {
            Name = "Filter";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "Filter";
            Category = ActivityCategory.Transform;
            Icon = PackIconKind.Filter;
            Description = "The Filter activity passes on only the records for which a C# condition over the record, named item, is true.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public string Condition
        {
            get => m_condition;
            set
            {
                m_condition = value;
                OnPropertyChanged("Condition");
            }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;

            var options = ScriptOptions.Default.AddReferences(typeof(DataRecord).Assembly);
            // The condition must have type bool, so item.Values.ContainsKey("Id") becomes item =>
            // item.Values.ContainsKey("Id").
            var evalTask = CSharpScript.EvaluateAsync<Func<DataRecord, bool>>("item => " + Condition, options);
            evalTask.Wait();
            Func<DataRecord, bool> evalFunc = evalTask.Result;

            var results = new List<DataRecord>();
            foreach (var dataRecord in input)
            {
                // The predicate receives the input record itself, not a copy, and only accepted
                // records are cloned.
                if (evalFunc(dataRecord))
                {
                    results.Add(dataRecord.Clone());
                }
                // Counts every record examined, so 10 in and 4 kept leaves RecordsProcessed at 10.
                RecordsProcessed++;
            }

            Complete();
            return results;
        }
    }
}
