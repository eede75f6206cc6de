/*
 * Defines a transform activity that compiles its C# expression into a function of the record, runs
 * it on a copy of each incoming record and writes the result into the chosen field. FieldName and
 * Expression raise change notifications so a bound view stays in step. Process compiles once per
 * run, then returns the whole list of altered copies after marking completion.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class AlterActivity : ActivityBase
    {
        private string m_fieldName = string.Empty;
        private string m_expression = string.Empty;

        public AlterActivity() : base()
        {
            Name = "Alter";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "Alter";
            Category = ActivityCategory.Transform;
            Icon = PackIconKind.Pencil;
            Description = "The Alter activity sets a field of each record, adding it where missing, to the value of a C# expression over the record, named item.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        public string FieldName
        {
            get => m_fieldName;
            set
            {
                m_fieldName = value;
                OnPropertyChanged("FieldName");
            }
        }

        public string Expression
        {
            get => m_expression;
            set
            {
                m_expression = value;
                OnPropertyChanged("Expression");
            }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;

            // The record type's assembly is referenced so the expression can use DataRecord
            // members, and the text becomes a lambda body, so item.Values["Price"] compiles to
            // item => item.Values["Price"].
            var options = ScriptOptions.Default.AddReferences(typeof(DataRecord).Assembly);
            var evalTask = CSharpScript.EvaluateAsync<Func<DataRecord, object>>("item => " + Expression, options);
            // Blocks until compiled, so an error in the expression throws here, before any record
            // is touched.
            evalTask.Wait();
            Func<DataRecord, object> evalFunc = evalTask.Result;

            var results = new List<DataRecord>();
            foreach (var dataRecord in input)
            {
                // Works on a copy so the caller's record keeps its own field and value
                // dictionaries.
                var record = dataRecord.Clone();
                object value = evalFunc(record);
                // The field's type is the value's runtime type: an expression of 2 * 3 stores
                // Int32, while a null result stores typeof(object).
                record.Fields[FieldName] = value?.GetType() ?? typeof(object);
                record.Values[FieldName] = value;
                results.Add(record);
                RecordsProcessed++;
            }

            Complete();
            return results;
        }
    }
}
