/*
 * Defines a flow activity with one input and multiple outputs whose Process returns a clone of
 * every input record, in input order, without evaluating any criteria itself.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MaterialDesignThemes.Wpf;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.CodeAnalysis.Text;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class ConditionActivity : ActivityBase
    {
        public ConditionActivity() : base()
        {
            Name = "Condition";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Multiple;
            ActivityType = "Condition";
            Category = ActivityCategory.Flow;
            Icon = PackIconKind.SourceFork;
            Description = "The condition activity evaluates the defined criteria and publishes records which return true to the first connection and those that return false to the second connection.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        /// <summary>
        /// This method never calls Complete, so the execution status stays as it was; empty input
        /// gives an empty list.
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
