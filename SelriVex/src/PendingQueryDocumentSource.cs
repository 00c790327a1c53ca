/*
 * Serves a single document element as a one-row query source. Online, it fetches the element
 * through WebServiceRequests.GetClientDocument and wraps it in one Entry. Offline, it reads the
 * rows of the index's storage table whose STORAGE_ELEMENT_ID equals ElementId. Filter group, sort,
 * offset and count are ignored in both modes.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Exceptions;
using SelriVex.WebService;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex
{
    /// <summary>
    /// Erstellt eine Pending-Query über einen Elementen-Index.
    /// Diese Query ist immer für die Bearbeitung von EcmClientDataElementen geeignet.
    /// </summary>
    public class PendingQueryDocumentSource : IPendingQuerySource
    {
        public EcmContext Context { get; }
        public bool Online { get; }
        public EcmIndexDefinition IndexDefinition { get; }
        public string ElementId { get; }
        public Table StorageTable { get; }

        /// <summary>
        /// Erstellt eine neue Query für Abfragen der Elemente eines Indizes.
        /// Das resultierende Entry liegt in der Struktur von EcmClientDataElement vor.
        /// </summary>
        public PendingQueryDocumentSource(EcmContext context,EcmIndexDefinition definition, string elementId,bool online)
        {
            Context = context;
            Online = online;
            IndexDefinition=definition;
            // Derived once here and used both to read offline rows and to build the online Entry.
            StorageTable = IndexDefinition.ToStorageTable();
            ElementId = elementId;
        }

        public Task<long> Count(EcmClientFilterGroup filterGroup, CancellationToken? token = null)
        {
            // Always reports one row whatever the filter, so a PendingQuery over this source only
            // requests index 0.
            return Task.FromResult(1L);
        }

        public async Task<List<Entry>> Query(EcmClientFilterGroup filterGroup, EcmClientSort orderBy, long offset, int count, CancellationToken? token = null)
        {
            if (Online)
            {
                return await QueryOnline(filterGroup, orderBy, offset, count, token);
            }
            return await QueryOffline(filterGroup, orderBy, offset, count);
        }

        private async Task<List<Entry>> QueryOnline(EcmClientFilterGroup filterGroup, EcmClientSort orderBy, long offset, int count, CancellationToken? token = null)
        {
            var res = await WebServiceRequests.GetClientDocument(Context, IndexDefinition.remoteId, ElementId,token);
            res.ThrowOnError();
            var node = res.SelectSingle("ecmClientDataElement");
            // A reply without an ecmClientDataElement node becomes a DocumentNotFoundException
            // naming ElementId.
            if (node == null) throw new DocumentNotFoundException(ElementId);
            Entry entry = new Entry(StorageTable, node.ConvertTo<EcmClientDataElement>(Context),Online);
            return new List<Entry> { entry };
        }

        private Task<List<Entry>> QueryOffline(EcmClientFilterGroup filterGroup, EcmClientSort orderBy, long offset, int count)
        {
            // Returns every stored row matching ElementId, wrapped in an already completed task.
            return Task.FromResult(StorageTable.QueryBy("STORAGE_ELEMENT_ID", ElementId));
        }
    }
}
