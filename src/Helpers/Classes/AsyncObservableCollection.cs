using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace Helpers.Classes
{
    /// <summary>
    /// An ObservableCollection that may be changed from any thread: its change events are raised
    /// on the synchronization context (the UI thread) it was created on.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
                base.OnCollectionChanged(e);
            else
                _synchronizationContext.Send(_ => base.OnCollectionChanged(e), null);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
                base.OnPropertyChanged(e);
            else
                _synchronizationContext.Send(_ => base.OnPropertyChanged(e), null);
        }
    }
}
