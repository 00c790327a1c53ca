/*
 * Pulls the changed elements of one index from the web service in pages and writes them into the
 * local storage table inside one database transaction. For each page, the code updates lastSync,
 * deletes elements flagged as deleted, replaces file records and inserts the entries. Files not
 * yet on disk are handed to the worker as FileSyncBackgroundTask children, which run after this
 * task. A failure on a single row is reported and marks the index NeedSync, while any other
 * failure rolls the transaction back and also sets NeedSync. Progress counts inserted entries
 * against the total learned from the first page.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.DAO;
using SelriVex.Storage;
using SelriVex.Synchronisation;
using SelriVex.WebService;

namespace SelriVex.Tools.Background.Tasks
{
    public class IndexSyncBackgroundTask : BackgroundTask<bool>
    {
        private EcmIndexDefinition IndexDefinition { get; }

        private EcmContext Context => IndexDefinition?.Context;

        public IndexSyncBackgroundTask(EcmIndexDefinition indexDefinition) : base(MakeName(indexDefinition))
        {
            IndexDefinition = indexDefinition;
        }

        protected override async Task<bool> ExecuteAsync(CancellationToken cancellationToken)
        {
            // Everything up to Commit or CancelTransaction below happens in this one transaction,
            // so a failure on any page discards the rows of the whole run.
            await Context.Database.BeginTransactionAsync().ConfigureAwait(false);
            var table = IndexDefinition.ToStorageTable();

            var overflowWarning = false;
            var count = 0;
            var insertFailed = false;
            var totalCount = -1;
            int left;
            try
            {
                // Pages are fetched while the server reports elements left and fewer than twice
                // totalCount entries have been inserted; with totalCount 350, the loop stops after
                // 700 inserts even if more elements remain.
                do
                {
                    // Requests a page of client data, passing 100 as the last argument, through
                    // ErrorRecovery.TryWebService with a count of 3; ThrowOnError raises if the
                    // response is an error.
                    var responseDoc = await ErrorRecovery.TryWebService(() => WebServiceRequests.GetClientData(Context, IndexDefinition, cancellationToken, 100), 3, Logger.LOG_CHANNEL.WEBSERVICE);
                    responseDoc.ThrowOnError();

                    // The server's synctime is stored as lastSync after every page; when it is
                    // absent, the local time in the sortable "s" format is used instead.
                    IndexDefinition.lastSync = responseDoc.SelectSingleText("ecmClientData/synctime")
                                                ?? DateTime.Now.ToString("s");
                    IndexDefinition.Update();

                    left = int.Parse(responseDoc.SelectSingleText("ecmClientData/elementsLeft") ?? throw new SyncException("Invalid response: elementsLeft missing in response.", responseDoc));
                    var result = responseDoc.Select("ecmClientData/elements");

                    // Only the first page fixes the total: for example, a first page of 100
                    // elements with elementsLeft 250 gives totalCount 350.
                    if (totalCount < 0)
                    {
                        totalCount = left + result.Count;
                        UpdateMaxProgress(totalCount);
                        UpdateProgress(0);
                    }

                    foreach (XmlNode elementNode in result)
                    {
                        var remoteElement = elementNode.ConvertTo<EcmClientDataElement>(Context);
                        if (remoteElement.deleted)
                        {
                            // A failed delete is reported through Error and the element is
                            // skipped; deleted elements are never inserted.
                            try
                            {
                                table.Delete(remoteElement.elementId);
                                continue;
                            }
                            catch (Exception e)
                            {
                                Error("Could not delete entry [" + remoteElement.elementId + "]!", e);
                                continue;
                            }
                        }

                        if (remoteElement.Files.Any())
                        {
                            // Entries that hold a BLUEPRINT file may carry several files without a
                            // warning, but only their BLUEPRINT files are stored below.
                            var isBlueprintEntry = remoteElement.Files.Any(f => f.transferType == "BLUEPRINT");
                            if (remoteElement.Files.Count > 1 && !isBlueprintEntry)
                            {
                                Warn($"Entry [{remoteElement.elementId}] contains {remoteElement.Files.Count} files!");
                            }

                            // Loaded once per element and cleared after the first stored file
                            // replaces them, so later files of the same element are added
                            // alongside it instead of deleting one another.
                            var existingFiles = EcmControl<EcmClientFileInfoDao, EcmClientFileInfo>.QueryBy(this.Context, "elementId", remoteElement.elementId);

                            foreach (var file in remoteElement.Files)
                            {
                                file.definitionId = IndexDefinition.remoteId;
                                file.elementId = remoteElement.elementId;

                                // Files that are neither changed nor already downloaded are left
                                // untouched in the database.
                                if (file.changed || file.IsDownloaded)
                                {
                                    if (isBlueprintEntry && file.transferType != "BLUEPRINT")
                                    {
                                        continue;
                                    }
                                    foreach (var existingFile in existingFiles)
                                    {
                                        existingFile.Delete(true);
                                    }
                                    existingFiles.Clear();
                                    
                                    file.Insert();

                                    if (!file.IsDownloaded)
                                    {
                                        // Queued through the worker's listener, so the download
                                        // runs only after this whole sync task ends.
                                        RequestChildTask(new FileSyncBackgroundTask(file));
                                    }
                                }
                            }
                        }

                        try
                        {
                            table.Insert(new Entry(table, remoteElement, false));
                            count++;

                            // Warns once, when more entries arrive than the first page announced.
                            if (!overflowWarning && count > totalCount)
                            {
                                overflowWarning = true;
                                Warn("DDC " + IndexDefinition.ToString() + " delivers more entries than expected! (>" + totalCount + ")");
                            }
                        }
                        catch (Exception e)
                        {
                            // A failed insert does not stop the sync; the flag keeps NeedSync set
                            // after the final commit.
                            Error("Could not insert entry into database.", e);
                            insertFailed = true;
                            IndexDefinition.NeedSync = true;
                            IndexDefinition.Update();
                        }

                        // Progress advances for every processed element, but count rises only when
                        // an insert succeeds.
                        UpdateProgress(count);
                    }
                } while (left > 0 && count < totalCount*2);

                // A successful run clears NeedSync only if no insert failed.
                IndexDefinition.NeedSync = insertFailed;
                IndexDefinition.Update();

                Context.Database.Commit();
            }
            catch (SyncCanceledException e)
            {
                // Cancellation rolls the transaction back and is rethrown, so it becomes the
                // Task's failure.
                Context.Database.CancelTransaction();
                IndexDefinition.NeedSync = true;
                IndexDefinition.Update();
                throw e;
            }
            catch (Exception e)
            {
                // Any other failure rolls back and is only reported to listeners; the method still
                // returns true.
                Context.Database.CancelTransaction();
                IndexDefinition.NeedSync = true;
                IndexDefinition.Update();
                Warn("Could not Sync Data for DDC: " + IndexDefinition.name + " " + e.Message);
                Error("Error while pulling data for " + IndexDefinition.name, e);
            }
            
            return true;
        }

        private static string MakeName(EcmIndexDefinition indexDefinition)
        {
            return "Synchronizing data for " + indexDefinition.name;
        }
    }
}
