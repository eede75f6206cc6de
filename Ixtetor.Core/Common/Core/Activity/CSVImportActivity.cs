/*
 * Reads a delimited text file into a list of data records, one per data row, and builds a preview
 * table of the file's first rows. Process and the preview share HeaderFields. Process fills it
 * from the header row or, when there is no header, with generated FIELD_n names on the first data
 * row, and every record is keyed by those names. Reset and RefreshCSVFilePreview both clear
 * HeaderFields, so header state carries over between calls only until one of them runs.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.VisualBasic.FileIO;
using System.Data;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class CSVImportActivity : ActivityBase
    {
        public DataTable ImportData { get; set; } = new DataTable();
        private string m_fileName = string.Empty;
        public bool HasHeader { get; set; } = true;
        private char m_delimiter = ',';
        private List<string> HeaderFields { get; set; } = new List<string>();
        private bool m_fieldsInQuotes;

        public CSVImportActivity()
        {
            Name = "CSV Input";
            InputMode = InputMode.Source;
            OutputMode = OutputMode.Single;
            ActivityType = "CSVInput";
            Category = ActivityCategory.Input;
            MaxRecordCount = 0;
            Icon = PackIconKind.FileDelimited;
            Description = "The CSV Import activity provides the ability for importing CSV or other data delimited by a single character. Each row in the CSV file will be published as a separate data record to the resulting processing pipeline.";
        }

        public override ActivityGroup ActivityGroup => ActivityGroup.Input;

        public string FileName
        {
            get => m_fileName;
            set
            {
                m_fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Zero-based index, counted in rows read by the parser, of the row that holds the column
        /// names when HasHeader is set; earlier rows are skipped.
        /// </summary>
        public int HeaderRowNumber { get; set; }

        public int MaxRecordCount { get; set; }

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
        public bool ContinueOnError { get; set; }

        public int ErroredRecords { get; set; }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            try
            {
                Log("Running Activity");
                // Rows are collected into a list rather than yielded, so the status change,
                // Complete and closing the file all happen before the caller sees any record.
                List<DataRecord> result = new List<DataRecord>();
                using (TextFieldParser csvParser = new TextFieldParser(FileName))
                {
                    csvParser.Delimiters = new string[] { Delimiter.ToString() };
                    csvParser.HasFieldsEnclosedInQuotes = FieldsEnclosedQuotes;
                    while (!csvParser.EndOfData)
                    {
                        try
                        {
                            string[] RowFields = csvParser.ReadFields();
                            // RecordsProcessed counts every parsed row, including skipped and
                            // failed ones, so it serves as the row index. With HeaderRowNumber 2,
                            // rows 0 and 1 are skipped, row 2 supplies the names and rows 3 onward
                            // become records.
                            if (HasHeader && RecordsProcessed == HeaderRowNumber)
                            {
                                CreateHeaderRow(RowFields);
                            }
                            else
                            {
                                // Rows before the header row are dropped; the counter is
                                // incremented here because continue bypasses the increment at the
                                // end of the loop.
                                if (HasHeader && HeaderFields.Count == 0)
                                {
                                    RecordsProcessed++;
                                    continue;
                                }

                                // Without a header, the first data row fixes the column count: 3
                                // fields yield FIELD_1 to FIELD_3, and every later row must also
                                // have 3 or it fails below.
                                if (HeaderFields.Count == 0) CreateBlankHeaderRow(RowFields.Length);

                                if (RowFields.Length != HeaderFields.Count) throw new Exception("The row length does not match the header field length");

                                result.Add(CreateDataRow(RowFields));

                                // Only returned records count toward the limit, and a
                                // MaxRecordCount of zero or less means no limit; with 5, the loop
                                // stops right after the fifth record is added.
                                if (result.Count >= (MaxRecordCount > 0 ? MaxRecordCount : int.MaxValue)) break;
                            }
                        }
                        catch (Exception)
                        {
                            // Without ContinueOnError the run is marked Faulted, the token passed
                            // in is cancelled and the exception is rethrown; otherwise the row is
                            // skipped.
                            ErroredRecords++;
                            if (!ContinueOnError)
                            {
                                ExecutionStatus = ActivityExecutionStatus.Faulted;
                                CancellationTokenSource.Cancel();
                                throw;
                            }
                        }
                        RecordsProcessed++;
                    }
                }
                ExecutionStatus = ActivityExecutionStatus.Success;
                Complete();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CreateBlankHeaderRow(int length)
        {
            for (int i = 0; i < length; i++)
            {
                HeaderFields.Add($"FIELD_{i + 1}");
            }
        }

        /// <summary>
        /// Renames case-insensitive duplicates with a numeric suffix: Id, id, ID become Id, id_2
        /// and ID_3, because ID_2 already clashes with id_2.
        /// </summary>
        private void CreateHeaderRow(string[] Fields)
        {
            foreach (string field in Fields)
            {
                string fieldName = field;
                for (int copy = 2; HeaderFields.Any(a => a.ToUpper() == fieldName.ToUpper()); copy++)
                {
                    fieldName = $"{field}_{copy}";
                }
                if (HeaderFields.All(a => a.ToUpper() != fieldName.ToUpper())) HeaderFields.Add(fieldName);
            }
        }

        /// <summary>
        /// Each record gets its own string-typed field for every header and one value per field
        /// keyed by header name; the length check in Process keeps HeaderFields[i] in range.
        /// </summary>
        private DataRecord CreateDataRow(string[] fields)
        {
            DataRecord result = new DataRecord();
            foreach (string header in HeaderFields)
            {
                result.Fields.Add(header, typeof(string));
            }
            for (int i = 0; i < fields.Length; i++)
            {
                result.Values.Add(HeaderFields[i], fields[i]);
            }
            return result;
        }

        public override void Reset()
        {
            RecordsProcessed = 0;
            ExecutionStatus = ActivityExecutionStatus.NotStarted;
            HeaderFields.Clear();
        }

        public void RefreshCSVFilePreview()
        {
            HeaderFields.Clear();
            ImportData = GetDataTableFromCSVFile(this.FileName);
        }

        /// <summary>
        /// The preview always treats the first line as column names, ignoring HasHeader and
        /// HeaderRowNumber, and loads at most 10 further rows. Any exception is swallowed, and the
        /// table built up to that point is returned.
        /// </summary>
        private DataTable GetDataTableFromCSVFile(string FilePath)
        {
            var csvData = new DataTable();
            try
            {
                List<string> headers = new List<string>();
                using (TextFieldParser csvParser = new TextFieldParser(FilePath))
                {
                    csvParser.SetDelimiters(new string[] { Delimiter.ToString() });
                    csvParser.HasFieldsEnclosedInQuotes = FieldsEnclosedQuotes;
                    //Read columns from CSV file
                    var colFields = csvParser.ReadFields();
                    foreach (string column in colFields)
                    {
                        var datacolumn = new DataColumn(column);
                        datacolumn.AllowDBNull = true;
                        csvData.Columns.Add(datacolumn);
                        headers.Add(column);
                    }
                    int rows;
                    for (rows = 0; !csvParser.EndOfData && rows < 10; rows++)
                    {
                        var fieldData = csvParser.ReadFields();
                        //Making empty value as null
                        for (int i = 0; i < fieldData.Length; i++)
                        {
                            if (fieldData[i] == "")
                            {
                                fieldData[i] = null;
                            }
                        }
                        csvData.Rows.Add(fieldData);
                    }
                    // Both HeaderFields and the activity's Fields are set from the first line, so
                    // the columns are known before Process runs; Fields keeps the raw names while
                    // HeaderFields gets the deduplicated ones.
                    CreateHeaderRow(headers.ToArray());
                    this.Fields.Clear();
                    foreach (string header in headers)
                    {
                        this.Fields.Add(new DataField() { FieldType = typeof(string), Name = header });
                    }
                }
            }
            catch (Exception)
            {

            }
            return csvData;
        }
    }
}
