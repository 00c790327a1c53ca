/*
 * Provides an always-empty query source: the count is zero and every query returns the same empty
 * list, ignoring filter, sort and range.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex
{
    /// <summary>
    /// Erzeugt eine leere Tabelle
    /// </summary>
    public class PendingQueryNullSource:IPendingQuerySource
    {
        private readonly List<Entry> emptyList=new List<Entry>();
        public PendingQueryNullSource(EcmContext context)
        {
            Context = context;
        }

        public EcmContext Context { get; }

        public Task<long> Count(EcmClientFilterGroup filterGroup, CancellationToken? token = null)
        {
            // A PendingQuery over this source rejects every index above 0 and caches nothing.
            return Task.FromResult(0L);
        }

        public Task<List<Entry>> Query(EcmClientFilterGroup filterGroup, EcmClientSort orderBy, long offset, int count, CancellationToken? token = null)
        {
            return Task.FromResult(emptyList);
        }
    }
}
