/*
 * Writes incoming records as delimited lines to FileName, one line per record, under a single
 * header line taken from the first record's field names. The first Process call after construction
 * or Reset deletes any existing file. Each call then opens the file in append mode if no writer is
 * open, and Complete, which runs at the end of every Process call, flushes and closes it.
 * Successive batches therefore accumulate in one file, and Reset clears the deletion, header and
 * writer state for a new run.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System.IO;
using System.Runtime.CompilerServices;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class CSVOutputActivity : ActivityBase
    {
        private List<string> HeaderFields { get; set; } = new List<string>();
        private StreamWriter? _writer = null;

        [JsonIgnore]
        private bool clearedExistingFile = false;
        private string m_fileName = string.Empty;
        private char m_delimiter = ',';

        private bool m_fieldsInQuotes;

        public CSVOutputActivity()
        {
            Name = "TCSV Output";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.None;
            ActivityType = "CSVOutput";
            Category = ActivityCategory.Output;
            Icon = PackIconKind.FileDelimitedOutline;
            Description = "The CSV Output activity provides the ability to write a stream of data to a specified file, using the designated delimieter (defaulting to comma)";
        }

        public override ActivityGroup ActivityGroup => ActivityGroup.Output;

        public string FileName
        {
            get => m_fileName;
            set
            {
                m_fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        public char Delimiter
        {
            get => m_delimiter;
            set
            {
                m_delimiter = value;
                OnPropertyChanged("Delimiter");
            }
        }

        public bool FieldsEnclosedQuotes
        {
            get => m_fieldsInQuotes;
            set
            {
                m_fieldsInQuotes = value;
                OnPropertyChanged("FieldsEnclosedQuotes");
            }
        }

        [JsonIgnore]
        private bool HeaderWritten { get; set; } = false;

        public bool ContinueOnError { get; set; }

        public override void Reset()
        {
            base.Reset();
            clearedExistingFile = false;
            HeaderWritten = false;
            _writer = null;
        }

        /// <summary>
        /// Synchronized locks on the instance, so concurrent calls write whole batches one after
        /// another rather than interleaving lines.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            try
            {
                List<DataRecord> result = new List<DataRecord>();
                if (!clearedExistingFile)
                {
                    if (File.Exists(FileName))
                    {
                        File.Delete(FileName);
                    }
                    clearedExistingFile = true;
                }
                try
                {
                    if (_writer == null)
                    {
                        // Append creates the file when it is missing and keeps lines from earlier
                        // calls, since Complete closes the writer after every batch.
                        _writer = new StreamWriter(new FileStream(this.FileName, FileMode.Append, FileAccess.Write));
                    }
                    foreach (var item in input)
                    {
                        // The header comes from the first record written in the run, and later
                        // records are written by value alone, so columns line up only when their
                        // values follow the same field order.
                        if (!HeaderWritten)
                        {
                            string header = string.Join(Delimiter, item.Fields.Keys.Select(Enclose));
                            _writer.WriteLine(header);
                            HeaderWritten = true;
                        }
                        _writer.WriteLine(string.Join(Delimiter, item.Values.Values.Select(Enclose)));
                        RecordsProcessed++;
                    }
                    _writer.Flush();
                }
                catch (Exception)
                {
                    // A failure stops the rest of this batch and counts as one error, however many
                    // records remain. The exception is not rethrown, so without ContinueOnError
                    // only the status and the cancelled token signal it.
                    ErroredRecords++;
                    if (!ContinueOnError)
                    {
                        ExecutionStatus = ActivityExecutionStatus.Faulted;
                        CancellationTokenSource.Cancel(); 
                    }
                }
                // Complete may change ExecutionStatus, so a fault is captured first and reapplied
                // afterwards; otherwise the status ends as Success.
                bool faulted = ExecutionStatus == ActivityExecutionStatus.Faulted;
                Complete();
                ExecutionStatus = faulted ? ActivityExecutionStatus.Faulted : ActivityExecutionStatus.Success;
                // No record is ever added, so the returned list is always empty.
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A value is enclosed in quotes, its quotes doubled, when FieldsEnclosedQuotes is set or it
        /// holds the delimiter, a quote or a line break.
        /// </summary>
        private string Enclose(object? Value)
        {
            string text = Value?.ToString() ?? string.Empty;
            // For example, with a comma delimiter a,b becomes "a,b" and say "hi" becomes "say
            // ""hi""".
            if (FieldsEnclosedQuotes || text.IndexOfAny(new[] { Delimiter, '"', '\r', '\n' }) >= 0)
            {
                return "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            return text;
        }

        public override void Complete()
        {
            base.Complete();
            if (_writer != null && _writer.BaseStream.CanWrite)
            {
                _writer.Flush();
                _writer.Close();
                _writer.Dispose();
                // Nulling the writer makes the next Process call open a new one in append mode.
                _writer = null;
            }
            
        }
    }
}
