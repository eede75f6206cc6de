/*
 * Runs the configured Query against the database described by Connection and returns each result
 * row as a data record. The connector comes from DBConnectorFactory for that configuration and is
 * disposed when Process leaves, whether it returns or throws. Connections exposes the saved
 * configurations from the activity's settings and is left out of serialization.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Ixtetor.Common.Connectivity.Database;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Connectivity.Core.Database;

namespace Ixtetor.Common.Core.Activity
{
    public class DBInputActivity : ActivityBase
    {
        public override ActivityGroup ActivityGroup => ActivityGroup.Input;

        [JsonIgnore]
        public List<DatabaseConnectorConfiguration> Connections
        {
            get
            {
                return m_settings.Connections;
            }
        }
        public DatabaseConnectorConfiguration Connection { get; set; }
        private string m_query;

        public string Query
        {
            get { return m_query; }
            set
            {
                m_query = value;
                OnPropertyChanged("Query");
            }
        }

        public DBInputActivity()
        {
            Name = "Database Input";
            InputMode = InputMode.Source;
            OutputMode = OutputMode.Single;
            ActivityType = "DBInput";
            Category = ActivityCategory.Input;
            Icon = PackIconKind.DatabaseOutline;
            Description = "The database Import activity provides the ability for importing data from any of the supported database technologies. Each row in the results will be published as a separate data record to the resulting processing pipeline.";
        }

        /// <summary>
        /// Adds nothing to the base preview.
        /// </summary>
        public override Task<List<DataField>> Preview(List<DataField> DataFields)
        {
            return base.Preview(DataFields);
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            Log("Initializing");
            ExecutionStatus = ActivityExecutionStatus.Running;
            using (IDatabaseDataConnector DatabaseConnector = DBConnectorFactory.GetConnectorInstance(Connection))
            {
                Log("Opening connection");
                // Failures from Open or GetData are not caught here; they propagate after the
                // connector is disposed, and this method leaves the status at Running.
                DatabaseConnector.Open();
                Log("Connection opened");
                // When the connector reports that it cannot receive, no query runs and an empty
                // list is returned after Complete.
                if (DatabaseConnector.CanReceive())
                {
                    Log("Executing query");
                    List<DataRecord> results = DatabaseConnector.GetData(Query);
                    // Adds to the running count rather than replacing it.
                    RecordsProcessed += results.Count;
                    Log($"{results.Count} results returned");
                    Complete();
                    return results;
                }
                else
                {
                    Complete();
                    return new List<DataRecord>();
                }
            }
        }
    }
}
