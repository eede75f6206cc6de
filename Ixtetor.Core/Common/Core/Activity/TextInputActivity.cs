/*
 * Defines a source activity with no input port that turns its Text into one record per line, each
 * with a single string field named Text.
 */
using MaterialDesignThemes.Wpf;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class TextInputActivity : ActivityBase
    {
        private string m_text = string.Empty;

        public TextInputActivity()
        {
            Name = "Text Input";
            InputMode = InputMode.Source;
            OutputMode = OutputMode.Single;
            ActivityType = "TextInput";
            Category = ActivityCategory.Input;
            Icon = PackIconKind.TextBoxOutline;
            Description = "The Text Input activity publishes each line of the entered text as a separate data record, with a single field named Text.";
        }

        /// <summary>
        /// Grouped with the input activities rather than with Core.
        /// </summary>
        public override ActivityGroup ActivityGroup => ActivityGroup.Input;

        public string Text
        {
            get => m_text;
            set
            {
                m_text = value;
                OnPropertyChanged("Text");
            }
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            var results = new List<DataRecord>();
            // Null or empty text yields no records at all, not one empty line.
            if (!string.IsNullOrEmpty(Text))
            {
                // CRLF is matched before LF, so no trailing carriage return remains, and empty
                // lines are kept: a, blank, b gives three records, and a trailing newline adds a
                // final empty one.
                foreach (string line in Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                {
                    var record = new DataRecord();
                    record.Fields.Add("Text", typeof(string));
                    record.Values.Add("Text", line);
                    results.Add(record);
                    RecordsProcessed++;
                }
            }
            Complete();
            return results;
        }
    }
}
