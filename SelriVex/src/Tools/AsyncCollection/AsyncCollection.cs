/*
 * Collects items fetched batch by batch from an abstract source into a private list, exposed
 * read-only with change notifications for data binding. QueryItemsAsync keeps awaiting NextBatch
 * until it returns null, which sets Done and raises PropertyChanged, or until cancellation is
 * requested. Batches are appended with an Add notification or, when PrependBatches is set,
 * inserted at the front with a Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex.Tools.AsyncCollection
{
    public abstract class AsyncCollection<T> : IReadOnlyCollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly List<T> _list = new List<T>();

        public int Count => _list.Count;

        public bool Done { get; private set; } = false;

        public bool PrependBatches { get; set; } = false;

        public async Task QueryItemsAsync(CancellationToken? cancelToken = null)
        {
            // Cancellation is checked only between batches, and a null token never cancels; once
            // Done is set, later calls return at once.
            while (!Done && !(cancelToken?.IsCancellationRequested ?? false))
            {
                var batch = await NextBatch(cancelToken);

                if (batch is null)
                {
                    Done = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Done)));
                    continue;
                }

                if (PrependBatches)
                {
                    _list.InsertRange(0, batch);
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
                else
                {
                    var index = _list.Count;
                    _list.AddRange(batch);
                    // Example: with 3 items and a 2-item batch, index is 3 and the event carries
                    // the two new items at index 3.
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _list.GetRange(index, _list.Count - index), index));
                }
            }
        }

        /// <summary>
        /// Only null ends the query; an empty batch does not, so the loop calls again.
        /// </summary>
        public abstract Task<IEnumerable<T>> NextBatch(CancellationToken? cancelToken = null);

        public IEnumerator<T> GetEnumerator() => _list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }
}
