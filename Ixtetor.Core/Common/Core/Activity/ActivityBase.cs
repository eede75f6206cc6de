/*
 * Abstract base for activities that turn a sequence of DataRecord into another through the
 * abstract Process method. It keeps a Fields collection of DataField and raises
 * OnDataFieldsChanged with a snapshot list whenever that collection gains or loses items,
 * including after Fields is swapped for a new collection. Record counters are read and written
 * under a private lock. Every property notification also raises OnPropertiesUpdated. Preview
 * merges incoming field definitions into Fields by name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Ixtetor.Common.Configuration;
using Ixtetor.Common.Core.Logging;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Common.Utility;
using MaterialDesignThemes.Wpf;

namespace Ixtetor.Common.Core.Activity;

public abstract class ActivityBase : IActivity, INotifyPropertyChanged
{

    /// <summary>
    /// Null until SetSettings is called; subclasses must allow for that.
    /// </summary>
    protected Settings? m_settings;
    #region Properties
    public string Id { get; set; }

    private bool m_isValid; 
    public string Name { get; set; }


    [JsonIgnore] 
    public abstract ActivityGroup ActivityGroup { get; }

    [JsonIgnore]
    public Action? CompleteCallback { get; set; }

    /// <summary>
    /// Guards the record counters and the status read.
    /// </summary>
    private readonly object _lock = new();

    public BatchMode BatchMode { get; protected set; }

    public bool IsValid
    {
        get => m_isValid;
        set
        {
            m_isValid = value;
            OnPropertyChanged(nameof(IsValid));
        }
    }

    public PackIconKind Icon { get; protected set; } = PackIconKind.Shape;

    /// <summary>
    /// Initialized here, before either constructor runs, so both constructors can subscribe to it
    /// at once.
    /// </summary>
    private AsyncObservableCollection<DataField> m_fields = new AsyncObservableCollection<DataField>();
    [JsonIgnore] public InputMode InputMode { get; protected set; }
    [JsonIgnore] public OutputMode OutputMode { get; protected set; }

    [JsonIgnore] public ActivityCategory Category { get; protected set; } = ActivityCategory.Processing;

    [JsonIgnore] public string ActivityType { get; protected set; }

    [JsonIgnore] public virtual string Description { get; protected set; } = "No Description Available";

    protected ActivityBase()
    {
        Id = Guid.NewGuid().ToString();
        Fields.CollectionChanged += Fields_CollectionChanged;
    }

    private void Fields_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // ToList hands handlers a copy, so edits made to Fields afterwards do not change the list
        // they received.
        OnDataFieldsChanged?.Invoke(this,Fields.ToList());
    }

    protected ActivityBase(string Id)
    {
        this.Id = Id;
        Fields.CollectionChanged += Fields_CollectionChanged;
    }
    public AsyncObservableCollection<DataField> Fields
    {
        get => m_fields;
        set
        {
            // Detaching from the old collection stops its later edits from raising
            // OnDataFieldsChanged for this activity. The swap itself raises only PropertyChanged,
            // not OnDataFieldsChanged.
            m_fields.CollectionChanged -= Fields_CollectionChanged;
            m_fields = value;
            m_fields.CollectionChanged += Fields_CollectionChanged;
            OnPropertyChanged(nameof(Fields));
        }
    }

    [JsonIgnore]
    public int RecordsProcessed
    {
        get
        {
            lock (_lock) return m_recordsProcessed;
        }
        set
        {
            lock (_lock)
            {
                m_recordsProcessed = value;
            }

            // Raised after the lock is released, so handlers do not run while holding it.
            OnPropertyChanged();
        }
    }

    [JsonIgnore]
    public int ErroredRecords
    {
        get
        {
            lock (_lock) return m_erroredRecords;
        }
        set
        {
            lock (_lock)
            {
                m_erroredRecords = value;
            }

            OnPropertyChanged();
        }
    }

    public event EventHandler<List<DataField>>? OnDataFieldsChanged; 
    private int m_recordsProcessed;
    private int m_erroredRecords;

    [JsonIgnore]
    public ActivityExecutionStatus ExecutionStatus
    {
        get
        {
            lock (_lock) return m_status;
        }
        set
        {
            m_status = value;
            OnPropertyChanged();
        }
    }

    private ActivityExecutionStatus m_status;
    #endregion


    /// <summary>
    /// Only RecordsProcessed is cleared; ErroredRecords keeps its value.
    /// </summary>
    public virtual void Reset()
    {
        RecordsProcessed = 0;
        ExecutionStatus = ActivityExecutionStatus.NotStarted;
    }

    public virtual void Complete()
    {
        // Status is set first so the callback already sees Finished.
        ExecutionStatus = ActivityExecutionStatus.Finished;
        CompleteCallback?.Invoke();
    }
    public abstract IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource);

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        // The null property name marks the whole object as changed for listeners of this second
        // event.
        OnPropertiesUpdated?.Invoke(this, new PropertyChangedEventArgs(null));
    }

    protected virtual void Log(string Message)
    {
        // Stamped with the activity's Name, local time and Info level.
        OnLogEvent?.Invoke(this, new LoggingEventArgs(Message, Name, DateTime.Now, LogLevel.Info));
    }

    public event EventHandler OnPropertiesUpdated;
    public event EventHandler<LoggingEventArgs> OnLogEvent;
    /// <summary>
    /// Merges by name, ignoring case; fields missing from the input stay. Example: Fields holds
    /// "Age" as a number and the input holds "age" as text, so the old field is removed and the new
    /// one appended, raising OnDataFieldsChanged twice. With the same type the existing field is
    /// kept. Any exception sets IsValid false, and the current fields are still returned.
    /// </summary>
    public virtual Task<List<DataField>> Preview(List<DataField> DataFields)
    {
        try
        {
            foreach (DataField dataField in DataFields)
            {
                // Entries with a null or empty name are skipped.
                if (!string.IsNullOrEmpty(dataField.Name))
                {
                    DataField? Field = Fields.FirstOrDefault(f =>
                        f.Name.Equals(dataField.Name, StringComparison.CurrentCultureIgnoreCase));
                    if (Field == null)
                        Fields.Add(dataField);
                    else
                    {
                        if (Field.FieldType != dataField.FieldType)
                        {
                            Fields.Remove(Field);
                            Fields.Add(dataField);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            IsValid = false;
        }

        return Task.FromResult(Fields.ToList());
    }

    public void SetSettings(Settings Settings)
    {
        m_settings = Settings;
    }
}
