/*
 * Tracks an entry created on the device that the server has not yet stored, and carries it to the
 * server. The control wraps a DAO that links the entry's elementId and index definition to an
 * optional parent entry, so a child created before its parent can wait for it. CommitAsync drives
 * the work: it uploads pending files, sends the data through CommitData, and swaps the temporary
 * elementId for the server's through AlterElementId. It then rewrites the children's foreign keys
 * through ResolveDependency and deletes the tracking record. A static semaphore lets only one
 * CommitAsync at a time run these steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Storage;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using SelriVex.WebService;

namespace SelriVex.Control
{
    public class EcmLocalEntry : EcmControl<EcmLocalEntryDao, EcmLocalEntry>
    {
        /// <summary>
        /// Filled lazily by Files and never reset, so it keeps the files found under the elementId
        /// that was current when Files was first read.
        /// </summary>
        private IEnumerable<EcmClientFileInfo> files;

        /// <summary>
        /// Both caches are resolved from the remote ids on first access. Changing
        /// ecmIndexDefinitionRemoteId or parentIndexDefinitionRemoteId afterwards does not refresh
        /// them.
        /// </summary>
        private EcmIndexDefinition indexDefinition;
        private EcmIndexDefinition parentIndexDefinition;

        public EcmLocalEntry(EcmContext context, EcmLocalEntryDao dao) : base(context, dao)
        {
        }

        /// <summary>
        /// Gets a fresh DAO from the context's DaoProvider; the other constructor wraps the DAO it
        /// is given.
        /// </summary>
        public EcmLocalEntry(EcmContext context) : base(context, context.DaoProvider.EcmLocalEntryDaoInstance())
        {
        }

        // **** Properties **** //

        public override long Id
        {
            get => DAO.id;
            set => DAO.id = value;
        }

        /// <summary>
        /// Id of the tracked entry in its storage table. AlterElementId replaces it with the
        /// server-assigned id during a commit.
        /// </summary>
        public string elementId
        {
            get => DAO.elementId;
            set => DAO.elementId = value;
        }

        public long ecmIndexDefinitionRemoteId
        {
            get => DAO.ecmIndexDefinitionRemoteId;
            set => DAO.ecmIndexDefinitionRemoteId = value;
        }

        /// <summary>
        /// A null or blank value means there is no parent dependency. ResolveDependency clears it
        /// once the child's foreign keys hold the parent's server values.
        /// </summary>
        public string parentElementId
        {
            get => DAO.parentElementId;
            set => DAO.parentElementId = value;
        }

        public long parentIndexDefinitionRemoteId
        {
            get => DAO.parentIndexDefinitionRemoteId;
            set => DAO.parentIndexDefinitionRemoteId = value;
        }

        public long localAutoIncrement
        {
            get => DAO.localAutoIncrement;
            set => DAO.localAutoIncrement = value;
        }

        public long parentAutoIncrement
        {
            get => DAO.parentAutoIncrement;
            set => DAO.parentAutoIncrement = value;
        }

        public IEnumerable<EcmClientFileInfo> Files
        {
            get
            {
                // The query result is stored on first read. Later reads reuse it even after
                // elementId has changed.
                return files ??
                       (files = EcmClientFileInfo.QueryBy(Context, "elementId", elementId));
            }
        }

        public bool HasFiles => Files.Any();

        public EcmIndexDefinition IndexDefinition
        {
            get
            {
                // Only a non-null result is cached; if the lookup returns null, it runs again on
                // the next access.
                if (indexDefinition == null) indexDefinition = EcmIndexDefinition.QueryByRemoteId(Context, ecmIndexDefinitionRemoteId);
                return indexDefinition;
            }
        }

        public EcmIndexDefinition ParentIndexDefinition
        {
            get
            {
                if (parentIndexDefinition == null)
                    parentIndexDefinition = EcmIndexDefinition.QueryByRemoteId(Context, parentIndexDefinitionRemoteId);
                return parentIndexDefinition;
            }
        }

        /// <summary>
        /// Static, so every instance shares the same single permit. Only one CommitAsync at a time
        /// runs between WaitAsync and Release.
        /// </summary>
        public static SemaphoreSlim DependencySemaphore { get; } = new SemaphoreSlim(1, 1);

        // **** Custom Methods **** //

        public override string ToString()
        {
            // Compact text form of the Id, the elementId, the parent elementId and both
            // autoincrement values, abbreviated as eId, pEId, LAI and PAI.
            return "LE: Id:" + Id + " eId:" + this.elementId + "pEId:" + this.parentElementId + " LAI: " +
                   this.localAutoIncrement + " PAI: " + this.parentAutoIncrement;
        }

        /// <summary>
        /// Uploads each of this entry's files that is not in the online cache, is not of transfer
        /// type BLUEPRINT and still needs a commit, and stores the server's fileId on each one. It
        /// returns true when there is nothing to upload.
        /// </summary>
        public async Task<bool> UploadFiles(bool onlyOneRetry)
        {
            await Context.GetValidTokenAsync().ConfigureAwait(false);

            var success = true;
            // upload files
            var pendingFiles = from f in Files
                where !f.onlineCache
                      && f.transferType != "BLUEPRINT"
                      && f.NeedsCommit
                select f;
            foreach (var file in pendingFiles)
            {
                EcmServiceResponse response;
                // When onlyOneRetry is set, the request is sent once directly; otherwise it goes
                // through ErrorRecovery.TryWebService.
                if (onlyOneRetry)
                    response = await WebServiceRequests.UploadClientFile(Context, file.GetFileData()
                    ).ConfigureAwait(false);
                else
                    response = await ErrorRecovery.TryWebService(() =>
                        WebServiceRequests.UploadClientFile(Context, file.GetFileData()
                        )).ConfigureAwait(false);
                // Response errors are raised here, before fileId is read. Once any response
                // reports failure, the success flag stays false for the rest of the loop.
                response.ThrowOnError();
                success = success && response.successful;
                // Stores the fileId returned by the server and persists it with Update.
                file.fileid = response.SelectSingle("fileId").InnerText;
                file.Update();
            }

            return success;
        }

        /// <summary>
        /// Uploads one file without the filters that UploadFiles applies, always through
        /// ErrorRecovery.TryWebService. The returned fileId is set on the file object only;
        /// persisting it is left to the caller.
        /// </summary>
        public async Task UploadFile(EcmClientFileInfo file)
        {
            // A null file is ignored without contacting the server.
            if (file == null) return;

            await Context.GetValidTokenAsync().ConfigureAwait(false);
            // upload this single file
            var response = await ErrorRecovery.TryWebService(() =>
                WebServiceRequests.UploadClientFile(Context, file.GetFileData())).ConfigureAwait(false);
            response.ThrowOnError();
            file.fileid = response.SelectSingle("fileId").InnerText;
        }


        /// <summary>
        ///     Commits this local entry to the server.
        /// </summary>
        /// <param name="autoIncField">The auto increment field of the index definition of this entry.</param>
        /// <returns>The new element id of this local entry.</returns>
        public async Task<string> CommitAsync(EcmFieldDefinition autoIncField = null, bool onlyOneRetry = false)
        {
            // A parent that is still local must be committed first, because this entry's foreign
            // keys need the parent's server values.
            if (parentElementId != null)
            {
                var pe = QueryParentEntry();
                if (pe != null && pe.IsLocal)
                    throw new SyncException("Cannot commit entry. Parent dependency is not resolved yet.", null);
            }

            Entry entry = null;
            try
            {
                entry = QueryEntry();
            }
            catch (NullReferenceException e)
            {
                // QueryEntry throws this message when the stored entry is gone. The orphaned
                // tracking record is then deleted before the exception reaches the caller.
                if (e.Message.Contains("Query for elementId"))
                    Delete(true);
                throw e;
            }

            // For an entry that is already on the server, both ids stay equal. They differ only
            // after the local id has been replaced below.
            var oldElementId = entry.ElementId;
            var newElementId = oldElementId;
            try
            {
                // The permit is held until the finally block, so the uploads, the commit, the id
                // change and the dependency resolution of two CommitAsync calls never interleave.
                await DependencySemaphore.WaitAsync().ConfigureAwait(false);

                // upload files
                if (!await UploadFiles(onlyOneRetry).ConfigureAwait(false)) throw new Exception("Upload FIles exception");

                // commit data to server
                var response = await CommitData(entry).ConfigureAwait(false);
                // Only a local entry gets a new id. The elementId in the commit status replaces
                // the temporary id in storage, in the files and in this record, and newElementId
                // keeps it for the later steps.
                if (entry.IsLocal)
                {
                    oldElementId = elementId;
                    newElementId = response.elementId;
                    AlterElementId(response.elementId, entry);
                }

                // Files still holds the list fetched under the old id, so each file is pointed at
                // the new id here and saved.
                foreach (var f in Files)
                {
                    f.elementId = newElementId;
                    f.Update();
                }

                try
                {
                    // A requery that delivers nothing is tolerated; any other sync failure aborts
                    // the commit.
                    await entry.RequeryAsync().ConfigureAwait(false);
                }
                catch (SyncException e)
                {
                    if (!e.Message.Contains("Requery did not deliver"))
                        throw e;
                }

                // Without a given field, the autoincrement field of the entry's index definition
                // is used. Its value after the requery is passed to ElementIdUpdated together with
                // both ids.
                if (autoIncField == null)
                    autoIncField = entry.StorageTable.IndexDefinition.FindAutoincrement();
                await Entry.ElementIdUpdated(oldElementId, newElementId, entry.ForceLong(autoIncField.name))
                    .ConfigureAwait(false);

                // check if this entry has dependencies themselves -> resolve them
                foreach (var le in QueryBy(Context, "parentElementId", oldElementId))
                    ResolveDependency(entry, le);

                // The tracking record is removed only after every step above has succeeded; on
                // failure it remains.
                Delete(true);
                return newElementId;
            }
            catch (Exception e)
            {
                // On failure, children still pointing at the old id are repointed to newElementId.
                // That is the server id if the id change already happened, and the old id
                // otherwise, which leaves them unchanged.
                if (oldElementId != null)
                {
                    var deps = QueryBy(Context, "parentElementId", oldElementId);
                    if (deps != null && newElementId != null)
                        foreach (var le in deps)
                        {
                            le.parentElementId = newElementId;
                            le.Update();
                        }
                }

                Log.Error(LOG_CHANNEL.CORE, "Requery failed in EcmLocalEntry.Commit()", e);
                try
                {
                    // Calls Debugger.Break when the entry can no longer be found after the
                    // failure, or when looking it up throws.
                    if (QueryEntry() == null)
                        Debugger.Break();
                }
                catch (Exception)
                {
                    Debugger.Break();
                }

                throw e;
            }
            finally
            {
                // Released on every path, including the throw when UploadFiles reports failure.
                DependencySemaphore.Release();
            }
        }

        /// <summary>
        ///     Checks if this entry has parent dependencies that are not resolved.
        /// </summary>
        public bool CheckUnsolvedDependencies()
        {
            // No parent id means there is nothing to wait for. A failed parent lookup is logged
            // and reported as unresolved (true).
            if (string.IsNullOrWhiteSpace(parentElementId)) return false;
            Entry parent = null;
            try
            {
                parent = QueryParentEntry();
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.CORE, "Checking dependencies failed because QueryParentEntry failed.", e);
                return true;
            }

            // True only when the parent entry exists and is still local.
            return parent != null && parent.IsLocal;
        }

        /// <summary>
        /// After the parent has been committed, copies the parent's autoincrement value into every
        /// field of the child's index that refers to the parent's index, clears the child's
        /// parentElementId and saves both records. For example, a parent autoincrement of 812 and
        /// two foreign fields set both fields to 812. Any error, including a missing autoincrement
        /// or missing foreign fields, surfaces as a SyncException that wraps the cause.
        /// </summary>
        private void ResolveDependency(Entry parentEntry, EcmLocalEntry child)
        {
            if (parentEntry == null) throw new ArgumentNullException(nameof(parentEntry));

            if (child == null) throw new ArgumentNullException(nameof(child));

            try
            {
                var parentAutoInc = child.ParentIndexDefinition.FindAutoincrement();
                if (parentAutoInc == null)
                    throw new NullReferenceException("No parent autoincrement found.");

                var foreigns = child.IndexDefinition.FindForeignOf(child.ParentIndexDefinition);
                if (!foreigns.Any())
                    throw new NullReferenceException("No foreign fields for index '" + child.ParentIndexDefinition.name +
                                                     "' found in index '" + child.IndexDefinition.name + "'.");

                var childEntry = child.QueryEntry();
                var autoincValue = parentEntry.ForceLong(parentAutoInc.name);
                foreach (var field in foreigns)
                    childEntry[field.name, false] = autoincValue;

                // Clearing the parent id marks the child as independent, so
                // CheckUnsolvedDependencies returns false for it and CommitAsync skips its parent
                // check.
                child.parentElementId = null;
                child.Update();
                childEntry.Update();
            }
            catch (Exception e)
            {
                throw new SyncException("Could not resolve dependency: " + e.Message, e);
            }
        }

        /// <summary>
        /// Sends an EcmClientDataElement built from this record, the optional entry and the
        /// optional temporary file to the commit service of this entry's index definition. The
        /// parsed ecmCommitStatus is returned only when it reports success; otherwise a
        /// SyncException is thrown, so callers can read elementId from the result without further
        /// checks.
        /// </summary>
        public async Task<EcmCommitStatus> CommitData(Entry entry = null, EcmClientFileInfo tempFile = null)
        {
            await Context.GetValidTokenAsync().ConfigureAwait(false);

            var el = new EcmClientDataElement(Context, this, entry,tempFile);

            // request service object
            var response = await WebServiceRequests.CommitClientData(Context, IndexDefinition.remoteId, el)
                .ConfigureAwait(false);
            response.ThrowOnError();

            var status = response.SelectSingle("ecmCommitStatus").ConvertTo<EcmCommitStatus>(Context);
            if (!status.success)
                throw new SyncException("EcmCommitStatus.success = false!", null);

            return status;
        }

        /// <summary>
        /// Renames the stored entry, its files and this record from the current elementId to eId.
        /// Without an entry, the storage table is changed by the old elementId; with one, the entry
        /// changes itself and is expected to carry the same id.
        /// </summary>
        public void AlterElementId(string eId, Entry entry = null)
        {
            if (entry == null)
                IndexDefinition.ToStorageTable().AlterElementId(elementId, eId);
            else
            {
                if (entry.ElementId != elementId) Debugger.Break();
                entry.AlterElementId(eId);
            }

            // A file that cannot be renamed is logged and skipped, so one failure doesn't stop the
            // other files or the record update.
            foreach (var f in Files)
                try
                {
                    DocumentFile.AlterFileElementId(f, eId);
                }
                catch (Exception e)
                {
                    Log.Error(LOG_CHANNEL.CORE, "Could not alter elementId on file.", f, e);
                }

            // Assigned last, because every step above finds its records by the old elementId.
            elementId = eId;
        }

        /// <summary>
        ///     Queries an existing <see cref="EcmLocalEntry" /> for the given <see cref="Entry" />.
        /// </summary>
        public static EcmLocalEntry QueryByEntry(Entry data)
        {
            // Only local entries have a tracking record; a server entry is rejected with
            // StorageException.
            if (!data.IsLocal)
                throw new StorageException("Entry was not created locally. Cannot query EcmLocalEntry.", data);
            return QuerySingleBy(data.Context, "elementId", data.ElementId);
        }

        /// <summary>
        ///     Returns a unique value to insert as local autoincrement value.
        /// </summary>
        /// <returns>A unique value to insert as local autoincrement value.</returns>
        internal static long LocalAutoIncrement(EcmContext context)
        {
            // Decrements the configured counter and returns the new value. A counter at 0 yields
            // -1, then -2 on the next call.
            var c = context.Config;
            return --c.LOCAL_ENTRY_ID;
        }

        /// <summary>
        /// True when the storage table holds no entry under the current elementId.
        /// </summary>
        public bool isUploaded() => IndexDefinition.ToStorageTable().QueryById(elementId) == null;
        /// <summary>
        ///     Queries the entry with which this local entry is associated.
        /// </summary>
        /// <returns>Returns the <see cref="Entry" /> with which this <see cref="EcmLocalEntry" /> is associated.</returns>
        public Entry QueryEntry()
        {
            try
            {
                // Looks up the entry by elementId first. If that finds nothing, an offline query
                // filters the autoincrement field for the elementId with its LOCAL_ prefix removed
                // and takes the first hit.
                var entry = IndexDefinition.ToStorageTable().QueryById(elementId);
                if (entry == null)
                {
                    // Fetches the index definition again by remote id; indexDefinition was already
                    // filled by the IndexDefinition access above.
                    var indexDef = EcmIndexDefinition.QueryBy(Context, new []{"remoteId"}, new object[] {indexDefinition.remoteId}).FirstOrDefault();
                    var filterGroup = new EcmClientFilterGroup(Context)
                    {
                        Filters =
                        {
                            new EcmClientFilter(Context)
                            {
                                fieldId = indexDef.FindAutoincrement().remoteId,
                                compareType = "EQUAL",
                                value1 = elementId.Replace("LOCAL_", "")
                            }
                        }
                    };
                    entry = indexDef.QueryOffline(filterGroup, null, 0, 0).FirstOrDefault();
                }
                // CommitAsync matches this message text to delete orphaned records, so the wording
                // must stay the same.
                if (entry == null)
                    throw new NullReferenceException("Query for elementId '" + elementId +
                                                     "' returned null.");
                return entry;
            }
            catch (Exception e)
            {
                // Every failure is logged together with this record and then rethrown.
                Log.Error(LOG_CHANNEL.CORE, "Could not query local entry!", e, this);
                throw e;
            }
        }

        public Entry QueryParentEntry()
        {
            // With no parent id this returns null. When a parent id is set and no entry matches
            // it, it logs and throws instead.
            if (string.IsNullOrWhiteSpace(parentElementId))
                return null;
            try
            {
                var entry = ParentIndexDefinition.ToStorageTable().QueryById(parentElementId);
                if (entry == null)
                    throw new NullReferenceException("Query for elementId '" + parentElementId +
                                                     "' returned null.");
                return entry;
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.CORE, "Could not query parent of local entry!", e, this);
                throw e;
            }
        }
    }
}
