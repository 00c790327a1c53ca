/*
 * Adapts an EcmIndexDefinition to IPendingQuerySource by forwarding counts and paged queries to
 * the index definition's own Count and Query. The Online, ApplyOfflineFilters and optional
 * Grouping settings are fixed at construction. They are passed along unchanged on every call.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Exceptions;
using SelriVex.WebService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex
{
    /// <summary>
    /// Erstellt eine Pending-Query über einen Index.
    /// </summary>
    public class PendingQueryIndexSource:IPendingQuerySource
    {
        private EcmIndexDefinition IndexDefinition { get; set; }
        public bool Online { get; }
        public bool ApplyOfflineFilters { get; }
        public List<EcmFieldDefinition> Grouping { get; }

        public EcmContext Context => IndexDefinition.Context;

        /// <summary>
        /// Erstellt eine neue Query für Abfragen der Elemente eines Indizes.
        /// Das resultierende Entry liegt in der Struktur von EcmClientDataElement vor.
        /// </summary>
        public PendingQueryIndexSource(EcmIndexDefinition indexDefinition,bool online,bool applyOfflineFilters, List<EcmFieldDefinition> grouping=null)
        {
            // A missing index definition fails here rather than at the first call, since Context,
            // Count and Query all dereference it.
            IndexDefinition = indexDefinition ?? throw new ArgumentNullException("indexDefinition");
            Online = online;
            Grouping = grouping;
            ApplyOfflineFilters = applyOfflineFilters;
        }

        public Task<long> Count(EcmClientFilterGroup filterGroup, CancellationToken? token = null)
        {
            // Both branches pass the same grouping value, which is null when none was given.
            if (Grouping != null)
            {
                return IndexDefinition.Count(filterGroup, Online, ApplyOfflineFilters, Grouping, token);
            }
            return IndexDefinition.Count(filterGroup, Online, ApplyOfflineFilters, null, token);
        }

        public Task<List<Entry>> Query(EcmClientFilterGroup filterGroup, EcmClientSort orderBy, long offset, int count,CancellationToken? token=null)
        {
            // With grouping, the field list is passed together with true for the extra flag;
            // without it, a typed null and false are passed, the cast giving the null argument the
            // List<EcmFieldDefinition> type.
            if (Grouping != null)
            {
                return IndexDefinition.Query(filterGroup, Grouping, Online, offset, count, ApplyOfflineFilters,true, orderBy, token);
            }
            return IndexDefinition.Query(filterGroup, (List<EcmFieldDefinition>)null, Online, offset, count, ApplyOfflineFilters,false, orderBy, token);
        }

    }
}
