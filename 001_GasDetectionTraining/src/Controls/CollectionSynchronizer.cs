using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GasDetectionTraining.Controls
{
    /// <summary>
    /// Keeps target filled with one created item per item of source, in the same order, following
    /// the source's collection changes until disposed. Changes are applied through dispatcher when
    /// one is given (e.g. on the main thread), else at once.
    /// </summary>
    public class CollectionSynchronizer<TTarget, TSource> : IDisposable
    {
        private readonly IList<TTarget> _target;
        private readonly IEnumerable<TSource> _source;
        private readonly Func<TSource, TTarget> _create;
        private readonly Action<TTarget> _itemAdded;
        private readonly Action<TTarget> _itemRemoved;
        private readonly Action<Action> _dispatcher;
        private bool _disposed;

        public event Action SynchronizeBegin;

        public event Action SynchronizeEnd;

        public CollectionSynchronizer(IList<TTarget> target, IEnumerable<TSource> source, Func<TSource, TTarget> create,
            Action<TTarget> itemAdded = null, Action<TTarget> itemRemoved = null, Action<Action> dispatcher = null)
        {
            _target = target;
            _source = source;
            _create = create;
            _itemAdded = itemAdded;
            _itemRemoved = itemRemoved;
            _dispatcher = dispatcher ?? (action => action());

            if (_source is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged += OnSourceChanged;
            }
            _dispatcher(Synchronize);
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _dispatcher(Synchronize);
        }

        /// <summary>
        /// Rebuilds target from the source as it is now.
        /// </summary>
        private void Synchronize()
        {
            if (_disposed)
            {
                return;
            }
            SynchronizeBegin?.Invoke();
            foreach (var item in _target.ToList())
            {
                _target.Remove(item);
                _itemRemoved?.Invoke(item);
            }
            foreach (var item in _source.ToList())
            {
                var created = _create(item);
                _target.Add(created);
                _itemAdded?.Invoke(created);
            }
            SynchronizeEnd?.Invoke();
        }

        public void Dispose()
        {
            _disposed = true;
            if (_source is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged -= OnSourceChanged;
            }
        }
    }
}
