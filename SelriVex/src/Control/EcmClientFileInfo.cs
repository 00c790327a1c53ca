/*
 * Keeps one server file's metadata in a DAO-backed record, maps it to SOAP fields, and fetches its
 * content to local disk. BLUEPRINT files are stored as a folder of numbered part files. PLAIN and
 * MULTIPART files are written as one file, with the parts joined in the order they are requested.
 * AbsolutePath, IsDownloaded and GetPartFileName share the cached path, extension and prefix
 * fields. DownloadFile relies on these to skip work that is already done. It also uses them to
 * decide where each part is written, and it persists the record before and after the transfer.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using static SelriVex.WebService.WebServiceRequests;
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using static SelriVex.Control.EcmClientFileInfo;
using SelriVex.Control;

namespace SelriVex.Control
{
#pragma warning disable CS1591 // Fehlendes XML-Kommentar für öffentlich sichtbaren Typ oder Element.

    /// <summary>
    /// Wraps an EcmClientFileInfoDao: most properties read and write the DAO directly, so the
    /// persisted row changes on each set.
    /// </summary>
    public class EcmClientFileInfo : EcmControl<EcmClientFileInfoDao, EcmClientFileInfo>
    {
        /// <summary>
        /// The three transfer types DownloadFile and IsDownloaded handle; any other transferType
        /// value is logged as unknown.
        /// </summary>
        public const string TRANSFERTYPE_BLUEPRINT = "BLUEPRINT";
        public const string TRANSFERTYPE_PLAIN = "PLAIN";
        public const string TRANSFERTYPE_MULTIPART = "MULTIPART";

        /// <summary>
        /// Uses the given DAO as the backing record.
        /// </summary>
        public EcmClientFileInfo(EcmContext context, EcmClientFileInfoDao dao) : base(context, dao)
        { }

        /// <summary>
        /// Gets a new DAO from the context's provider.
        /// </summary>
        public EcmClientFileInfo(EcmContext context) : base(context, context.DaoProvider.EcmClientFileInfoDaoInstance())
        { }

        /// <summary>
        /// Path last resolved by AbsolutePath, kept only while the file or folder exists.
        /// </summary>
        private string absolutePath;

        /// <summary>
        /// Extension with its leading dot, taken from name on the first GetPartFileName call and
        /// not refreshed afterwards.
        /// </summary>
        private string extension;

        /// <summary>
        /// Name without extension, cached on first use in the same way as extension.
        /// </summary>
        private string file_prefix;

        #region DAO Properties

        public override long Id { get { return DAO.id; } set { DAO.id = value; } }

        /// <summary>
        /// The file id, this is the id which will be sent to the server when field need to be updated
        /// </summary>
        [SOAP("id")]
        public string fileid { get { return DAO.fileid; } set { DAO.fileid = value; } }

        /// <summary>
        /// The setter stores the name after DocumentFile.SanitizeFileName, so reading it back may
        /// differ from what was assigned.
        /// </summary>
        [SOAP]
        public string name { get { return DAO.name; } set { DAO.name = DocumentFile.SanitizeFileName(value); } }

        [SOAP]
        public string transferType { get { return DAO.transferType; } set { DAO.transferType = value; } }

        [SOAP]
        public bool changed { get { return DAO.changed; } set { DAO.changed = value; } }

        [SOAP]
        public long size { get { return DAO.size; } set { DAO.size = value; } }

        [SOAP]
        public int partCount { get { return DAO.partCount; } set { DAO.partCount = value; } }

        [SOAP]
        public int partSize { get { return DAO.partSize; } set { DAO.partSize = value; } }

        #endregion DAO Properties

        #region Extended Properties

        /// <summary>
        /// Gives the extension without its dot: "report.pdf" yields "pdf", a name with no dot
        /// yields an empty string, and a null or empty name yields null.
        /// </summary>
        public string Extension
        {
            get
            {
                if (!string.IsNullOrEmpty(name))
                {
                    string fileExtension = Path.GetExtension(name);
                    return fileExtension.Length > 0 ? fileExtension.Substring(1) : string.Empty;
                }
                return null;
            }
        }

        /// <summary>
        /// Null when there is no extension; otherwise the lookup passes "application/octet-stream"
        /// as the default for extensions it does not know.
        /// </summary>
        public string MimeType
        {
            get
            {
                if (!string.IsNullOrEmpty(Extension))
                {
                    return MimeTypeMap.GetMimeType(Extension, "application/octet-stream");
                }
                return null;
            }
        }

        public bool NeedsCommit { get { return DAO.needsCommit; } set { DAO.needsCommit = value; } }

        public long definitionId { get { return DAO.definitionId; } set { DAO.definitionId = value; } }

        public string elementId { get { return DAO.elementId; } set { DAO.elementId = value; } }

        public string SubRoot { get { return DAO.subRoot; } set { DAO.subRoot = value; } }

        public bool onlineCache { get { return DAO.onlineCache; } set { DAO.onlineCache = value; } }

        /// <summary>
        /// Resolved lazily through DocumentFile.GetFilePath and re-resolved on every read while the
        /// path is blank or nothing exists there yet, so it can point to a new location after files
        /// are moved or deleted.
        /// </summary>
        public virtual string AbsolutePath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(absolutePath) || (!File.Exists(absolutePath) && !Directory.Exists(absolutePath)))
                //If path is empty or file/folder does not exists
                {
                    absolutePath = DocumentFile.GetFilePath(this);
                }
                return absolutePath;
            }
        }

        /// <summary>
        /// Reports whether the local copy is complete, without contacting the server.
        /// </summary>
        public bool IsDownloaded
        {
            get
            {
                if (string.IsNullOrWhiteSpace(AbsolutePath))
                {
                    return false;
                }
                else
                {
                    if (transferType == TRANSFERTYPE_BLUEPRINT)
                    //If this is a blueprint folder, check if all files are downloaded
                    {
                        if (!Directory.Exists(AbsolutePath))
                        {
                            return false;
                        }
                        // Parts are written in ascending order, so the file for the last requested
                        // index (partCount when there are several parts, else partCount - 1)
                        // existing means the loop got that far. GetPartFileName adds
                        // one and pads to three digits, so index 4 becomes "name_005.ext".
                        return File.Exists(GetPartFileName(partCount > 1 ? partCount : partCount - 1));//Check if the last part of the blueprint exists: this tells if the complete blueprint is downloaded
                    }
                    else
                    //Else check if the file is downloaded
                    {
                        // A plain or multipart file counts as present only if it exists on disk,
                        // is not shorter than the recorded size and is not empty. A larger file
                        // still passes, and a recorded size of 0 with an empty file still fails.
                        if (File.Exists(AbsolutePath))
                        {
                            long actualLength = new System.IO.FileInfo(AbsolutePath).Length;
                            if (actualLength < size)
                            {

                                Log.Error(LOG_CHANNEL.CORE, $"File {name} ({AbsolutePath}) has size of {Tools.HRStrings.HRFileSize(actualLength)} bytes while it should have size of {Tools.HRStrings.HRFileSize(size)} bytes");
                                return false;
                            }
                            if (actualLength == 0)
                            {
                                Log.Error(LOG_CHANNEL.CORE, $"File {name} ({AbsolutePath}) zero bytes");
                                return false;
                            }
                            return true;
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the whole local file into memory as base64 and hashes that base64 text, not the
        /// raw bytes. fileId is left null in the result.
        /// </summary>
        public EcmFileData GetFileData()
        {
            string data = Convert.ToBase64String(File.ReadAllBytes(AbsolutePath));
            return new EcmFileData(Context) { fileId = null, md5sum = Extensions.B64MD5(data), data = data, name = name };
        }

        /// <summary>
        /// Builds a part path inside the blueprint folder. For name "plan.dwg", part 0 gives
        /// "plan_001.dwg" and part 12 gives "plan_013.dwg".
        /// </summary>
        private string GetPartFileName(int part)
        {
            if (extension == null)
            {
                extension = Path.GetExtension(name);
            }

            if (file_prefix == null)
            {
                file_prefix = System.IO.Path.GetFileNameWithoutExtension(name);
            }
            return Path.Combine(AbsolutePath, file_prefix + "_" + (part + 1).ToString("D3") + extension);
        }

        #endregion Extended Properties

        #region Methods

        public delegate void ProgressListener(double progress);

        /// <summary>
        /// Returns the milliseconds spent waiting on GetFileData calls summed over all parts, plus
        /// a string of warnings, each ending in ";". Local writes are not counted in the time, and
        /// an empty warning string means nothing was logged.
        /// </summary>
        public async Task<(long, string)> DownloadFile(ProgressListener progress = null, CancellationToken? token = null, EcmSyncLog ecmSyncLog = null)
        {
            // Started and stopped around each web-service call, so its elapsed time accumulates
            // across parts.
            var responseTimer = new Stopwatch();

            string warnings = string.Empty;

            try
            {
                // The record is inserted before any check or transfer; Update at the end saves the
                // state after a completed or skipped download.
                Insert();

                // An already complete copy only reports full progress and skips the network
                // entirely.
                if (IsDownloaded)
                {
                    progress?.Invoke(1);

                    Log.Info(LOG_CHANNEL.WEBSERVICE, $"File {name} already downloaded!");
                }
                else
                {
                    if (transferType == TRANSFERTYPE_BLUEPRINT)
                    //If this is a blueprint folder, we create the folder
                    {
                        // The blueprint folder is created first, because each part is written as
                        // its own file inside it.
                        DocumentFile.CreateFilePath(this);

                        try
                        {
                            // PositiveInfinity is reported before the first part arrives;
                            // fractional values follow once parts are written.
                            progress?.Invoke(double.PositiveInfinity);

                            // With several parts, part indexes run from 1 to partCount, so 3 parts
                            // request 1, 2, 3 and write _002, _003, _004. A single part requests
                            // index 0 and writes _001. IsDownloaded checks for that same last
                            // file.
                            bool multipart = partCount > 1;
                            for (int part = multipart ? 1 : 0; part < (partCount + (multipart ? 1 : 0)); part++)
                            {
                                // The token is refreshed before every part, so a long multi-part
                                // download does not reuse a token that may have expired.
                                await Context.GetValidTokenAsync(false);

                                responseTimer.Start();
                                // Each part gets up to 3 attempts through
                                // ErrorRecovery.TryWebService before its response is inspected.
                                var response = await Tools.ErrorRecovery.TryWebService(
                                    () => WebServiceRequests.GetFileData(Context, definitionId, fileid, part, token),
                                    3, LOG_CHANNEL.SYNC).ConfigureAwait(false);
                                responseTimer.Stop();

                                // Checking, decoding and writing the part run on a thread-pool
                                // thread, and the loop awaits each one before requesting the next
                                // part.
                                await Task.Run(() =>
                                {
                                    if (!response.successful)
                                    {
                                        Log.Error(LOG_CHANNEL.WEBSERVICE, $"Could not download file: {name} (id: {fileid}) Fault: {response.faultcode}: {response.faultstring}");
                                        warnings += $"Could not download file: {name} (id: {fileid}) Fault: {response.faultcode}: {response.faultstring};";

                                        // Throws so the fault reaches the outer catch; the warning
                                        // text added just before is only returned if no exception
                                        // escapes.
                                        response.ThrowOnError();
                                    }

                                    EcmFileData fileData = response.SelectSingle("ecmFileData").ConvertTo<EcmFileData>(Context);

                                    // An MD5 mismatch is only recorded as a warning; the data is
                                    // still written.
                                    if (fileData.md5sum != fileData.data.B64MD5())
                                    {
                                        Log.Warn(LOG_CHANNEL.WEBSERVICE, $"MD5 mismatch for file: {name} (id: {fileid}) WS-MD5: {fileData.md5sum} actual MD5: {fileData.data.B64MD5()}");
                                        warnings += $"MD5 mismatch for file: {name} (id: {fileid}) WS-MD5: {fileData.md5sum} actual MD5: {fileData.data.B64MD5()};";
                                    }
                                    // The folder is checked again because AbsolutePath may have
                                    // been re-resolved since CreateFilePath ran.
                                    if (!Directory.Exists(AbsolutePath))
                                    {
                                        Directory.CreateDirectory(AbsolutePath);
                                    }
                                    using (System.IO.FileStream fileStream = System.IO.File.OpenWrite(GetPartFileName(part)))
                                    {
                                        using (System.IO.BinaryWriter streamWriter = new System.IO.BinaryWriter(fileStream))
                                        {
                                            byte[] decodedBytes = System.Convert.FromBase64String(fileData.data);
                                            streamWriter.Write(decodedBytes);
                                        }
                                    }
                                    progress?.Invoke((part + 1.0) / partCount);
                                    // Cancellation is checked only after a part is fully written,
                                    // so no partly written part file is left behind by it.
                                    token?.ThrowIfCancellationRequested();
                                });
                            }
                        }
                        catch (SyncCanceledException ce)
                        {
                            throw ce;
                        }
                        catch (Exception ex)
                        {
                            Log.Error(LOG_CHANNEL.WEBSERVICE, $"Error while downloading file!", ex);
                            throw ex;
                        }
                    }
                    else if (transferType == TRANSFERTYPE_PLAIN || transferType == TRANSFERTYPE_MULTIPART)
                    //If this is a plain file or a multipart file, download it
                    {
                        // CreateFilePath returns the target file path. Any existing file is
                        // deleted first because File.OpenWrite does not truncate, and an older,
                        // longer file would otherwise keep trailing bytes.
                        string tempOutput = DocumentFile.CreateFilePath(this);
                        if (File.Exists(tempOutput))
                        {
                            File.Delete(tempOutput);
                        }
                        if (!string.IsNullOrEmpty(tempOutput))
                        //If path not empty
                        {
                            // One stream stays open for all parts, so each decoded part is
                            // appended right after the previous one.
                            using (var stream = File.OpenWrite(tempOutput))
                            //Open file stream
                            {
                                using (var streamWriter = new BinaryWriter(stream))
                                {
                                    try
                                    {
                                        progress?.Invoke(double.PositiveInfinity);

                                        // Here a nonzero partSize, not partCount, selects the
                                        // 1-based part numbering used for multipart transfers.
                                        bool multipart = partSize != 0;
                                        for (int part = multipart ? 1 : 0; part < (partCount + (multipart ? 1 : 0)); part++)
                                        {
                                            try
                                            {
                                                await Context.GetValidTokenAsync(false);

                                                responseTimer.Start();
                                                var response = await Tools.ErrorRecovery.TryWebService(
                                                    () => WebServiceRequests.GetFileData(Context, definitionId, fileid, part, token),
                                                    3, LOG_CHANNEL.SYNC).ConfigureAwait(false);
                                                responseTimer.Stop();

                                                if (!response.successful)
                                                {
                                                    Log.Error(LOG_CHANNEL.WEBSERVICE, $"Could not download file: {name} (id: {fileid}) Fault: {response.faultcode}: {response.faultstring}");
                                                    warnings += $"Could not download file: {name} (id: {fileid}) Fault: {response.faultcode}: {response.faultstring};";
                                                    response.ThrowOnError();
                                                }
                                                EcmFileData fileData = response.SelectSingle("ecmFileData").ConvertTo<EcmFileData>(Context);

                                                if (fileData.md5sum != fileData.data.B64MD5())
                                                {
                                                    Log.Warn(LOG_CHANNEL.WEBSERVICE, $"MD5 mismatch for file: {name} (id: {fileid}) WS-MD5: {fileData.md5sum} actual MD5: {fileData.data.B64MD5()}");
                                                    warnings += $"MD5 mismatch for file: {name} (id: {fileid}) WS-MD5: {fileData.md5sum} actual MD5: {fileData.data.B64MD5()};";
                                                }

                                                byte[] decodedBytes = System.Convert.FromBase64String(fileData.data);

                                                streamWriter.Write(decodedBytes);

                                                progress?.Invoke((part + 1.0) / partCount);

                                                token?.ThrowIfCancellationRequested();
                                            }
                                            catch (OperationCanceledException oce)
                                            {
                                                throw oce;
                                            }
                                            catch (Exception e)
                                            {
                                                Log.Warn(LOG_CHANNEL.WEBSERVICE, e.Message);
                                                throw e;
                                            }
                                        }
                                    }
                                    catch (SyncCanceledException ce)
                                    {
                                        throw ce;
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.Error(LOG_CHANNEL.WEBSERVICE, $"Error while downloading file!", ex);
                                        throw ex;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An unknown transfer type does not throw: it is logged, added to the
                        // warnings, and the record is still updated.
                        Log.Error(LOG_CHANNEL.CORE, $"Dont know type: {transferType}");
                        warnings += $"Dont know type: {transferType};";
                    }
                }

                Update();
            }
            catch (SyncCanceledException ce)
            {
                throw ce;
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.WEBSERVICE, $"Error while downloading file!", ex);
                throw ex;
            }
            return (responseTimer.ElapsedMilliseconds, warnings);
        }

        /// <summary>
        /// Throws InvalidContextException for a null context; otherwise it deletes every record
        /// whose elementId matches, passing true to Delete.
        /// </summary>
        public static void DeleteByElementId(EcmContext context, string elementId)
        {
            if (context == null)
            {
                throw new Context.InvalidContextException();
            }
            else
            {
                QueryBy(context, nameof(elementId), elementId).ForEach(e => e.Delete(true));
            }
        }

        #endregion Methods

        /// <summary>
        /// Removing the record also removes its local file or folder through
        /// DocumentFile.DeleteFile.
        /// </summary>
        public override void OnDelete(bool deleteChildren)
        {
            DocumentFile.DeleteFile(this);
        }
    }

#pragma warning restore CS1591 // Fehlendes XML-Kommentar für öffentlich sichtbaren Typ oder Element.
}
