// Stands in for the MonitoredUndo library (not on the package registry): only the members the
// designers call. Each change is recorded on the undo root of the changed object, inside the
// change-set batch that is open on that root, or as a change set of its own.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace MonitoredUndo
{
    /// <summary>
    /// An object whose changes are recorded; GetUndoRoot names the document they belong to.
    /// </summary>
    public interface ISupportsUndo
    {
        object GetUndoRoot();
    }

    /// <summary>
    /// One recorded change: which member of which object went from OldValue to NewValue.
    /// </summary>
    internal sealed record Change(object Target, string PropertyName, object OldValue, object NewValue, string Description);

    /// <summary>
    /// Turns property and collection changes into changes on the undo root of the changed object.
    /// </summary>
    public class ChangeFactory
    {
        public void OnChanging(object instance, string propertyName, object oldValue, object newValue)
        {
            OnChanging(instance, propertyName, oldValue, newValue, propertyName);
        }

        public void OnChanging(object instance, string propertyName, object oldValue, object newValue, string descriptionOfChange)
        {
            Record(instance, new Change(instance, propertyName, oldValue, newValue, descriptionOfChange));
        }

        /// <summary>
        /// Records the items that left (OldItems) and entered (NewItems) the collection.
        /// </summary>
        public void OnCollectionChanged(object instance, string propertyName, object collection, NotifyCollectionChangedEventArgs e)
        {
            Record(instance, new Change(collection, propertyName, e.OldItems, e.NewItems, propertyName + " " + e.Action));
        }

        // An object without an undo root (not ISupportsUndo, or not yet attached) records nothing.
        private static void Record(object instance, Change change)
        {
            var root = (instance as ISupportsUndo)?.GetUndoRoot();
            if (root != null)
                UndoService.Current[root].Add(change);
        }
    }

    public static class DefaultChangeFactory
    {
        public static ChangeFactory Current { get; } = new ChangeFactory();
    }

    /// <summary>
    /// Keeps one UndoRoot per root object (compared by reference).
    /// </summary>
    public class UndoService
    {
        private readonly Dictionary<object, UndoRoot> _roots = new(ReferenceEqualityComparer.Instance);

        public static UndoService Current { get; } = new UndoService();

        public UndoRoot this[object root]
        {
            get
            {
                lock (_roots)
                {
                    if (!_roots.TryGetValue(root, out var undoRoot))
                        _roots[root] = undoRoot = new UndoRoot();
                    return undoRoot;
                }
            }
        }
    }

    /// <summary>
    /// The undo history of one document: a stack of change sets, newest last.
    /// </summary>
    public class UndoRoot
    {
        private readonly List<List<Change>> _undoStack = new();
        private List<Change> _batch;
        private int _batchDepth;
        private bool _consolidateChangesForSameInstance;

        /// <summary>
        /// Changes until the matching EndChangeSetBatch form one change set (batches nest). With
        /// consolidation, repeated changes of one member of one object keep the first old value
        /// and the last new value.
        /// </summary>
        public void BeginChangeSetBatch(string batchDescription, bool consolidateChangesForSameInstance)
        {
            if (_batchDepth++ > 0)
                return;
            _batch = new List<Change>();
            _consolidateChangesForSameInstance = consolidateChangesForSameInstance;
        }

        public void EndChangeSetBatch()
        {
            if (_batchDepth == 0 || --_batchDepth > 0)
                return;
            if (_batch.Count > 0)
                _undoStack.Add(_batch);
            _batch = null;
        }

        internal void Add(Change change)
        {
            if (_batch == null)
            {
                _undoStack.Add(new List<Change> { change });
                return;
            }
            var earlier = _consolidateChangesForSameInstance
                ? _batch.FindIndex(c => ReferenceEquals(c.Target, change.Target) && c.PropertyName == change.PropertyName)
                : -1;
            if (earlier < 0)
                _batch.Add(change);
            else
                _batch[earlier] = change with { OldValue = _batch[earlier].OldValue };
        }
    }
}
