using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
 
using System.Threading;

namespace Ixtetor.Common.Utility;

/// <summary>
/// Collection that raises its change notifications on the thread that created it, through the
/// SynchronizationContext captured at construction.
/// </summary>
public class AsyncObservableCollection<T> : ObservableCollection<T>
{
	/// <summary>
	/// Captured once, when the instance is created; later calls are compared against it to decide
	/// whether to raise directly or marshal.
	/// </summary>
	private SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
	public AsyncObservableCollection()
    {
    }

    public AsyncObservableCollection(IEnumerable<T> list)
        : base(list)
    {
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // Send is synchronous, so a caller on another thread blocks until the creator thread's
        // handlers have run. A creator thread without a context has none to send to.
        if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
        {
            // Execute the PropertyChanged event on the current thread
            RaiseCollectionChanged(e);
        }
        else
        {
            // Raises the PropertyChanged event on the creator thread
            _synchronizationContext.Send(RaiseCollectionChanged, e);
        }
    }

    private void RaiseCollectionChanged(object param)
    {
        // We are in the creator thread, call the base implementation directly
        base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
		{
			// Execute the PropertyChanged event on the current thread
			RaisePropertyChanged(e);
		}
		else
		{
			// Raises the PropertyChanged event on the creator thread
			_synchronizationContext.Send(RaisePropertyChanged, e);
		}
	}

	private void RaisePropertyChanged(object param)
	{
		// We are in the creator thread, call the base implementation directly
		base.OnPropertyChanged((PropertyChangedEventArgs)param);
	}
}
