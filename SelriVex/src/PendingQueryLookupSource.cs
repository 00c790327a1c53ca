/*
 * Builds the query source for a mask field's lookup. It collects the fields to group by and
 * delegates all counting and querying to a PendingQueryIndexSource over the lookup field's index.
 * The online and offline-filter flags come from the constructor and are handed to that inner
 * source.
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
    /// Erstellt eine Pending-Query über einen Lookup-Ausdruck eines Maskenfeldes.
    /// </summary>
    public class PendingQueryLookupSource : IPendingQuerySource
    {
        public EcmClientMaskField MaskField { get; }

        public EcmContext Context => MaskField.Context;

        public bool ApplyOfflineFilters { get; }
        public bool Online { get; }

        private PendingQueryIndexSource indexSource;

        /// <summary>
        /// Erstellt eine neue Query für das Maskenfeld basierend auf seinen Lookup-Angaben.
        /// </summary>
        public PendingQueryLookupSource(EcmClientMaskField maskField, bool online, bool applyOfflineFilters)
        {
            MaskField = maskField;
            Online = online;
            ApplyOfflineFilters = applyOfflineFilters;
            // The grouping order is the lookup field first, then the select-button display field
            // when select buttons are shown and one is set, then the field of each column in
            // FieldColumns order.
            List<EcmFieldDefinition> groupfields = new List<EcmFieldDefinition>();
            groupfields.Add(MaskField.EcmField.LookupField);
            if (MaskField.showSelectButtons && MaskField.SelectButtonDisplayField != null)
            {
                groupfields.Add(MaskField.SelectButtonDisplayField);
            }
            groupfields.AddRange(from c in MaskField.FieldColumns select c.EcmField);
            // The inner source is created once, so the set of grouping fields is fixed for the
            // lifetime of this instance.
            indexSource = new PendingQueryIndexSource(MaskField.EcmField.LookupField.IndexDefinition, Online, ApplyOfflineFilters, groupfields);
        }


        public Task<long> Count(EcmClientFilterGroup filterGroup, CancellationToken? token = null)
        {
            return indexSource.Count(filterGroup);
        }

        public Task<List<Entry>> Query(EcmClientFilterGroup filterGroup, EcmClientSort orderBy, long offset, int count, CancellationToken? token = null)
        {
            return indexSource.Query(filterGroup, orderBy, offset, count, token);
        }
    }
}
