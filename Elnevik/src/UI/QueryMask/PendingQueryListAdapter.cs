using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using SelriVex.Tools.Logger;
using Xamarin.Forms;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.UI.QueryMask
{
    /// <summary>
    /// List view over the cache of a PendingQuery, usable as ItemsSource. It holds one row model
    /// per cached entry, from position 0 up to the first gap in the cache, and follows the query:
    /// a filled cache block appends its rows (Add), an invalidation clears them (Reset). Rows and
    /// events change on the main thread, so Count always matches what the list has been told.
    /// </summary>
    public class PendingQueryListAdapter : IReadOnlyList<QueryView.EntryModel>, IList, INotifyCollectionChanged
    {
        private readonly SelriVex.PendingQuery pending;
        private readonly Func<Entry, long, QueryView.EntryModel> makeModel;
        private readonly List<QueryView.EntryModel> rows = new List<QueryView.EntryModel>();
        private readonly object sync = new object();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Starts empty and follows the query's events until Unsubscribe; SyncAsync takes over
        /// rows the query has cached already.
        /// </summary>
        public PendingQueryListAdapter(SelriVex.PendingQuery pending, Func<Entry, long, QueryView.EntryModel> makeModel)
        {
            this.pending = pending ?? throw new ArgumentNullException(nameof(pending));
            this.makeModel = makeModel ?? throw new ArgumentNullException(nameof(makeModel));

            pending.CacheModified += Pending_CacheModified;
            pending.QueryInvalidated += Pending_QueryInvalidated;
        }

        /// <summary>
        /// Stops following the query; the rows already taken stay.
        /// </summary>
        public void Unsubscribe()
        {
            pending.CacheModified -= Pending_CacheModified;
            pending.QueryInvalidated -= Pending_QueryInvalidated;
        }

        public int Count
        {
            get
            {
                lock (sync)
                {
                    return rows.Count;
                }
            }
        }

        public QueryView.EntryModel this[int index]
        {
            get
            {
                lock (sync)
                {
                    return rows[index];
                }
            }
        }

        private void Pending_CacheModified(long startIndex, long count)
        {
            SyncAsync().ContinueWith(t => Log.Error(LOG_CHANNEL.UI, "Query list: rows not taken over.", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Appends the rows the query has cached beyond the current ones, from position Count up to
        /// the first gap (a cache holding 0..19 and 40..59 gives rows 0..19). The cache is read
        /// under the query's semaphore, which the query writes it under, and the rows are appended
        /// on the main thread; the task completes once they are. A reset posted by an invalidation
        /// never overtakes rows read before it, since the query clears its cache under the same
        /// semaphore and the rows are posted before it is released.
        /// </summary>
        public async Task SyncAsync()
        {
            var applied = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            await pending.Semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                var cached = new List<Entry>();
                for (long i = 0; pending.Cache.TryGetValue(i, out Entry entry); i++)
                {
                    cached.Add(entry);
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        Append(cached);
                        applied.SetResult(true);
                    }
                    catch (Exception ex)
                    {
                        applied.SetException(ex);
                    }
                });
            }
            finally
            {
                pending.Semaphore.Release();
            }

            await applied.Task.ConfigureAwait(false);
        }

        private void Append(List<Entry> cached)
        {
            var added = new List<QueryView.EntryModel>();
            int index;
            lock (sync)
            {
                index = rows.Count;
                for (int i = index; i < cached.Count; i++)
                {
                    added.Add(makeModel(cached[i], i));
                }
                rows.AddRange(added);
            }

            if (added.Count > 0)
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, index));
            }
        }

        private void Pending_QueryInvalidated()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                lock (sync)
                {
                    rows.Clear();
                }
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            });
        }

        /// <summary>
        /// Enumerates a copy, so a block arriving meanwhile does not break the enumeration.
        /// </summary>
        public IEnumerator<QueryView.EntryModel> GetEnumerator()
        {
            List<QueryView.EntryModel> copy;
            lock (sync)
            {
                copy = rows.ToList();
            }
            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #region IList (read-only, for ItemsSource)

        object IList.this[int index]
        {
            get => this[index];
            set => throw new NotSupportedException();
        }

        bool IList.IsReadOnly => true;

        bool IList.IsFixedSize => false;

        bool ICollection.IsSynchronized => false;

        object ICollection.SyncRoot => sync;

        bool IList.Contains(object value) => IndexOf(value) >= 0;

        int IList.IndexOf(object value) => IndexOf(value);

        private int IndexOf(object value)
        {
            lock (sync)
            {
                return value is QueryView.EntryModel model ? rows.IndexOf(model) : -1;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            lock (sync)
            {
                ((ICollection)rows).CopyTo(array, index);
            }
        }

        int IList.Add(object value) => throw new NotSupportedException();

        void IList.Clear() => throw new NotSupportedException();

        void IList.Insert(int index, object value) => throw new NotSupportedException();

        void IList.Remove(object value) => throw new NotSupportedException();

        void IList.RemoveAt(int index) => throw new NotSupportedException();

        #endregion
    }
}
