/*
 * Holds a workflow's activities together with the links between them and an ActivityLocation per
 * string key. Only WorkflowName raises PropertyChanged; the other members change silently.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Runtime.CompilerServices;

namespace Ixtetor.Common.Core.Workflow;

public class Workflow : INotifyPropertyChanged
{
    public string Id { get; set; }
    public string Version { get; set; }
    #region Observable Properties

    private string m_workflowName = "New Workflow"; 
    public string WorkflowName
    {
        get => m_workflowName;
        set
        {
            m_workflowName = value;
            OnPropertyChanged(nameof(WorkflowName));
        }
    }

    public string Description { get; set; }
    public ObservableCollection<IActivity> Activities { get; set; } = new ObservableCollection<IActivity>();
    public DateTime LastModifiedTimestamp { get; set; }
    public DateTime CreatedTimestamp { get; set; }
    /// <summary>
    /// Public fields, unlike the properties above, so replacing them raises no notification.
    /// </summary>
    public List<ActivityLink> Connections = new List<ActivityLink>();
    public Dictionary<string, ActivityLocation> ActivityLocations = new Dictionary<string, ActivityLocation>();
    /// <summary>
    /// Calls Reset on each activity in collection order; connections and locations are left
    /// unchanged.
    /// </summary>
    public void Reset()
    {
        foreach (IActivity Activity in Activities)
        {
            Activity.Reset();
        }
    }
    #endregion
    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
