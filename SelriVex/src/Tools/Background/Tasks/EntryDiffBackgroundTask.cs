/*
 * Compares a stored entry with its current server copy and yields an EntryDiff only when the two
 * differ. The entry's client document is fetched through ErrorRecovery.TryWebService. The returned
 * ecmClientDataElement is wrapped in a new Entry on the same storage table, and EntryDiff decides
 * whether anything changed.
 */
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Synchronisation;
using SelriVex.Tools.Exceptions;
using SelriVex.WebService;

namespace SelriVex.Tools.Background.Tasks
{
    public class EntryDiffBackgroundTask : BackgroundTask<EntryDiff>
    {
        private Entry Entry { get; }

        public EntryDiffBackgroundTask(Entry entry) : base(MakeName(entry))
        {
            Entry = entry ?? throw new System.ArgumentNullException(nameof(entry));
        }

        private static string MakeName(Entry entry)
        {
            return "Checking for changes in entry " + entry.ElementId + " online";
        }

        protected override async Task<EntryDiff> ExecuteAsync(CancellationToken cancellationToken)
        {
            // Null means there is nothing to report: the entry has no storage table, IsLocal is
            // set, or, at the end, no difference was found.
            if (Entry.StorageTable == null)
            {
                return null;
            }

            if (Entry.IsLocal)
            {
                return null;
            }

            var eclientDataElementNode = (await ErrorRecovery.TryWebService(
                    () => WebServiceRequests.GetClientDocument(Entry.Context, Entry.StorageTable.IndexDefinition.remoteId, Entry.ElementId, cancellationToken),
                    3, SelriVex.Tools.Logger.LOG_CHANNEL.WEBSERVICE))
                .SelectSingle("ecmClientDataElement");

            // A response without the element node is treated as the document being gone online;
            // the base Run stores the exception on Task.
            if (eclientDataElementNode == null)
            {
                throw new DocumentNotFoundException(Entry.ElementId);
            }

            var online = new Entry(Entry.StorageTable, eclientDataElementNode.ConvertTo<EcmClientDataElement>(Entry.Context), true);
            var diff = new EntryDiff(Entry, online, false);

            return diff.AnyDiff ? diff : null;
        }
    }
}
