/*
 * Wraps an IPendingQuerySource as a lazily loaded, paged row cache keyed by absolute row index.
 * GetAsync and CacheData fetch the 20-row page that holds a requested index, GetCount loads the
 * total once and keeps it, and the indexer reads only rows already cached. One SemaphoreSlim
 * guards both the cache and the count. It is not reentrant, so each method releases it before
 * calling another method that takes it. Setting FilterGroup or Sort, or calling Invalidate, drops
 * the count and every row, and CacheModified, QueryInvalidated and Loading tell listeners what
 * changed.
 */
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools.Logger;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex {
    /// <summary>
    /// Gibt einen Datensatz ab, dessen Abfrage noch nicht abgeschlossen ist.
    /// </summary>
    public class PendingQuery {
        /// <summary>
        /// Receives the first index of the fetched page and the number of rows newly added, which
        /// can be zero.
        /// </summary>
        public delegate void CacheModifiedEvent(long startIndex, long count);
        public delegate void QueryInvalidatedEvent();
        public IPendingQuerySource QuerySource { get; }

        /// <summary>
        /// Wird aufgerufen, wenn der Cache nach erfolgter Abfrage gefüllt wird.
        /// Die Parameter geben an, welcher Cache-Bereich gefüllt wurde.
        /// </summary>
        public event CacheModifiedEvent CacheModified;

        /// <summary>
        /// Gibt an, dass die zwischengespeicherten Abfragewerte nicht mehr gültig sind.
        /// Wird innerhalb von Invalidate ausgelöst.
        /// </summary>
        public event QueryInvalidatedEvent QueryInvalidated;

        public delegate void OnLoadingDeleagte(bool loading);

        private bool isLoading=false;
        /// <summary>
        /// Gibt an, ob gerade Daten nachgeladen werden.
        /// Wird über den Loading - Event signalisiert.
        /// </summary>
        public bool IsLoading { get {
                return isLoading;
            }private set {
                isLoading = value;
                Loading?.Invoke(IsLoading);
            } }
        /// <summary>
        /// Wird ausgelöst, wenn sich der Ladezustand ändert.
        /// </summary>
        public event OnLoadingDeleagte Loading;


        /// <summary>
        /// Admits one holder at a time and guards cache and count; a holder that then calls
        /// GetCount, GetAsync, CacheData or Invalidate would wait forever.
        /// </summary>
        public SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1, 1);

        private EcmClientFilterGroup filterGroup;

        public EcmClientFilterGroup FilterGroup {
            get => filterGroup;
            set
            {
                filterGroup = value;
                // Invalidate is started without being awaited, so the setter returns before the
                // count and cache are reset.
                if(AutoInvalidate)Invalidate();
            }
        }



        private EcmClientSort sort;
        public EcmClientSort Sort
        {
            get => sort;
            set
            {
                sort = value;
                if (AutoInvalidate) Invalidate();
            }
        }

        /// <summary>
        /// When false, the FilterGroup and Sort setters only store the value, and the cache follows
        /// only once the caller runs Invalidate.
        /// </summary>
        public bool AutoInvalidate { get; set; } = true;

        /// <summary>
        /// Maps absolute row index to its entry; rows enter in pages of 20 and leave only through
        /// Invalidate.
        /// </summary>
        private Dictionary<long,Entry> cache=new Dictionary<long, Entry>();
        public PendingQuery(IPendingQuerySource source) {
            QuerySource = source;
        }
        /// <summary>
        /// -1 means the total has not been loaded since construction or since the last Invalidate.
        /// </summary>
        private long count = -1;

        /// <summary>
        /// Returns the stored total and asks the source only while count is -1; the source receives
        /// the filter group but not the sort. Loading goes true before the wait and false on every
        /// exit, including a canceled wait or a failing source.
        /// </summary>
        public async Task<long> GetCount(CancellationToken? token = null) {
            try
            {
                IsLoading = true;
                if (token != null) await Semaphore.WaitAsync(token.Value);
                else await Semaphore.WaitAsync();
                try
                {
                    if (count == -1)
                    {
                        count = await QuerySource.Count(FilterGroup, token);
                    }
                }
                finally { Semaphore.Release(); }
                return count;
            }
            finally { IsLoading = false; }
        }

        public Dictionary<long, Entry> Cache { get => cache; }

        /// <summary>
        /// Gibt den indizierten Datensatz ab.
        /// Es ist sicherzustellen, dass der Datensatz gültig ist (anhand des Gesamt-Counts prüfen).
        /// Gibt null zurück, falls der Datensatz momentan nicht im lokalen Cache verfügbar ist.
        /// </summary>
        public Entry this[long iterator] {
            get {
                if (Cache.ContainsKey(iterator)) {
                    return Cache[iterator];
                }
                return null;
            }
        }

        /// <summary>
        /// Ruft asynchron einen Datensatz ab.
        /// </summary>
        public async Task<Entry> GetAsync(long iterator,CancellationToken? token=null) {
            if(token!=null)await Semaphore.WaitAsync(token.Value);
            else await Semaphore.WaitAsync();
            if (Cache.ContainsKey(iterator)) {
                var v = this[iterator];
                Semaphore.Release();
                return v;
            }
            // Released before CacheData because CacheData acquires the semaphore itself.
            Semaphore.Release();
            await CacheData(iterator,token);
            // Read without the lock, so this is null when the index lies past the total or an
            // Invalidate ran in between.
            return this[iterator];
        }

        /// <summary>
        /// Fragt den Datenbestand asynchron ab und stellt sicher, dass der Wert
        /// direkt nach Abschluss der Abfrage verfügbar ist.
        /// </summary>
        public async Task CacheData(long iterator, CancellationToken? token = null) {
            // Rejects an index at or beyond the total, e.g. 25 when the count is 25, while index 0
            // skips this check; GetCount takes the semaphore itself, so it has to run before the
            // wait below.
            if (iterator > 0 && iterator >= await GetCount(token)) {
                //ungültige Datensatznummer!
                return;
            }
            if(token!=null)await Semaphore.WaitAsync(token.Value);
            else await Semaphore.WaitAsync();


            
            Log.Trace("CacheData: " + iterator + " CacheCount: " + Cache.Count);
            // Checked again under the lock because another caller may have loaded this page while
            // this one waited.
            if (Cache.ContainsKey(iterator)) {
                Log.Trace("CacheData return");
                Semaphore.Release();
                return;
            }

            // Pages are aligned to multiples of 20: index 47 gives page 2 and offset 40, so rows
            // 40 to 59 are requested.
            long npage = iterator / 20;
            long offset = npage * 20;
            IsLoading = true;
            long added = 0;

            try {
                var query = await QuerySource.Query(FilterGroup, Sort, offset, 20,token);
                for (int i = 0; i < query.Count; i++) {
                    long iter = offset + i;
                    // Rows already cached are kept and not counted, so added falls below 20 on
                    // overlap or on a short last page.
                    if (!Cache.ContainsKey(iter)) {
                        Cache.Add(iter, query[i]);
                        added++;
                    }
                }
            } catch (Exception ex) {
                // When the query fails, the semaphore is released, the exception is passed on, and
                // CacheModified is not raised.
                Semaphore.Release();
                throw ex;
            }
            IsLoading = false;
            Semaphore.Release();
            // Raised after the semaphore is released so handlers can call GetAsync without
            // blocking; their exceptions are logged rather than reaching the caller.
            try {
                CacheModified?.Invoke(offset, added);
            } catch (Exception ex) {
                Log.Error(LOG_CHANNEL.CORE, "Unhandled Exception at CacheModified event.", ex);
            }
        }

        /// <summary>
        /// Löscht den Cache und lädt ihn asynchron neu.
        /// </summary>
        public async Task Invalidate(bool forceTriggerEvent = false) {
            // Acts only when a total has been loaded or the caller forces it.
            if(count > -1 | forceTriggerEvent) {
                await Semaphore.WaitAsync();
                count = -1;
                Cache.Clear();
                Semaphore.Release();
                // Raised after the lock is released so handlers may query again right away.
                QueryInvalidated?.Invoke();
            }
        }
        public override string ToString()
        {
            return "FG:" + filterGroup?.ToString() + "; Sort:" + Sort?.ToString() + "; " + base.ToString();
        }
    }
}
