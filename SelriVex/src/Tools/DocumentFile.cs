using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Tools.Logger;

namespace SelriVex.Tools
{
    /// <summary>
    /// Where the files of <see cref="EcmClientFileInfo"/> records live on the device. Everything
    /// is below the context's document folder (IFileHelper.DocumentFilePath):
    /// <para>
    /// &lt;DocumentFilePath&gt;[/&lt;SubRoot&gt;]/&lt;definitionId&gt;/&lt;elementId&gt;/&lt;name&gt;
    /// </para>
    /// with elementId and name sanitized. The definition and element folders are left out when
    /// the file belongs to no element (definitionId 0, no elementId), and the element folder
    /// alone when only the elementId is missing. Temporary files (<see cref="CreateTempFile"/>)
    /// use the sub root "temp", so they end up in &lt;DocumentFilePath&gt;/temp/&lt;name&gt;.
    /// A BLUEPRINT transfer is a folder at that path holding its parts. Online-cache and
    /// offline files share the layout, so a file downloaded once is found by both.
    /// </summary>
    public static class DocumentFile
    {
        /// <summary>
        /// The sub root of temporary files, such as camera images not yet attached to an entry.
        /// </summary>
        public const string TEMP_SUBROOT = "temp";

        /// <summary>
        /// Longer names are cut (keeping a short extension), well below the usual file system
        /// limit of 255 bytes.
        /// </summary>
        private const int MaxNameLength = 200;

        private static readonly HashSet<char> InvalidChars = new HashSet<char>(
            Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }));

        /// <summary>
        /// A name that is safe as a single file or folder name on every platform: control
        /// characters and &lt; &gt; : " / \ | ? * become '_', surrounding whitespace is trimmed,
        /// a name of dots only ("..") becomes underscores and names longer than 200 characters
        /// are cut, keeping the extension. Null and "" are returned unchanged; a name that is
        /// blank after trimming gives "_". Applying it twice changes nothing.
        /// </summary>
        public static string SanitizeFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            var sb = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                sb.Append(c < ' ' || InvalidChars.Contains(c) ? '_' : c);
            }
            string result = sb.ToString().Trim();
            if (result.Length == 0)
            {
                return "_";
            }
            if (result.Trim('.').Length == 0)
            {
                return new string('_', result.Length);
            }
            if (result.Length > MaxNameLength)
            {
                string extension = Path.GetExtension(result);
                result = extension.Length > 0 && extension.Length <= 20
                    ? result.Substring(0, MaxNameLength - extension.Length).TrimEnd() + extension
                    : result.Substring(0, MaxNameLength).TrimEnd();
            }
            return result;
        }

        /// <summary>
        /// The full path of the file (the folder, for a BLUEPRINT), whether it exists or not. Null
        /// when the file has no name or its context has no document folder.
        /// </summary>
        public static string GetFilePath(EcmClientFileInfo file)
        {
            if (file == null)
            {
                return null;
            }
            return BuildPath(DocumentRoot(file.Context), file.SubRoot, file.definitionId, file.elementId, file.name);
        }

        /// <summary>
        /// Like <see cref="GetFilePath"/>, and creates the folders: for a BLUEPRINT the file's own
        /// folder, otherwise the folder that will hold the file. Returns the path, or null when
        /// there is none.
        /// </summary>
        public static string CreateFilePath(EcmClientFileInfo file)
        {
            string path = GetFilePath(file);
            if (path == null)
            {
                return null;
            }
            if (file.transferType == EcmClientFileInfo.TRANSFERTYPE_BLUEPRINT)
            {
                Directory.CreateDirectory(path);
            }
            else
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            return path;
        }

        /// <summary>
        /// Removes the file (or BLUEPRINT folder) from disk, together with element and definition
        /// folders left empty. The file is kept while another stored record (other Id) of the same
        /// element still refers to the same path, so deleting one of several records for a file
        /// does not take it from the others. Missing files are ignored; I/O errors are logged,
        /// not thrown, so deleting the record still succeeds.
        /// </summary>
        public static void DeleteFile(EcmClientFileInfo file)
        {
            string path = GetFilePath(file);
            if (path == null)
            {
                return;
            }
            try
            {
                if (!Directory.Exists(path) && !File.Exists(path))
                {
                    return;
                }
                if (IsPathShared(file))
                {
                    Log.Info(LOG_CHANNEL.CORE, $"File {path} is kept: another record refers to it.");
                    return;
                }
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else
                {
                    File.Delete(path);
                }
                RemoveEmptyFolders(Path.GetDirectoryName(path), DocumentRoot(file.Context));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Warn(LOG_CHANNEL.CORE, $"Could not delete file {path}.", e);
            }
        }

        /// <summary>
        /// Connects a file description from the server with its stored record: looks for records
        /// of the same element with the same file id (the same name when there is no file id),
        /// preferring one with the same onlineCache flag and then one whose copy is complete, and
        /// takes over its Id and SubRoot, so the object stands for that record and resolves to
        /// where its copy lies. Nothing changes when there is no such record; lookup errors are
        /// logged.
        /// </summary>
        public static void FindFile(EcmClientFileInfo file)
        {
            if (file?.Context?.Database == null || string.IsNullOrEmpty(file.elementId))
            {
                return;
            }
            try
            {
                List<EcmClientFileInfo> candidates = string.IsNullOrEmpty(file.fileid)
                    ? EcmClientFileInfo.QueryBy(file.Context, new[] { "definitionId", "elementId", "name" }, file.definitionId, file.elementId, file.name)
                    : EcmClientFileInfo.QueryBy(file.Context, new[] { "definitionId", "elementId", "fileid" }, file.definitionId, file.elementId, file.fileid);
                var stored = candidates
                    .OrderByDescending(c => c.onlineCache == file.onlineCache)
                    .ThenByDescending(c => c.IsDownloaded)
                    .FirstOrDefault();
                if (stored == null)
                {
                    return;
                }
                file.Id = stored.Id;
                file.SubRoot = stored.SubRoot;
            }
            catch (Exception e)
            {
                Log.Warn(LOG_CHANNEL.CORE, $"Could not look up the stored record of file {file.name}.", e);
            }
        }

        /// <summary>
        /// Moves the file (or BLUEPRINT folder) to the folder of elementId, replacing anything
        /// already there, removes the old folder when it is left empty, then sets the file's
        /// elementId and stores it when the record exists (Id != 0). A file not on disk is only
        /// renamed in the record. I/O errors are thrown before the record is changed.
        /// </summary>
        public static void AlterFileElementId(EcmClientFileInfo file, string elementId)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            string root = DocumentRoot(file.Context);
            string oldPath = GetFilePath(file);
            string newPath = BuildPath(root, file.SubRoot, file.definitionId, elementId, file.name);
            if (oldPath != null && newPath != null && !string.Equals(oldPath, newPath, StringComparison.Ordinal))
            {
                bool moved = false;
                if (Directory.Exists(oldPath))
                {
                    DeleteTarget(newPath);
                    Directory.CreateDirectory(Path.GetDirectoryName(newPath));
                    Directory.Move(oldPath, newPath);
                    moved = true;
                }
                else if (File.Exists(oldPath))
                {
                    DeleteTarget(newPath);
                    Directory.CreateDirectory(Path.GetDirectoryName(newPath));
                    File.Move(oldPath, newPath);
                    moved = true;
                }
                if (moved)
                {
                    RemoveEmptyFolders(Path.GetDirectoryName(oldPath), root);
                }
            }
            file.elementId = elementId;
            if (file.Id != 0)
            {
                file.Update();
            }
        }

        /// <summary>
        /// Writes data as a new file below the temp folder (&lt;DocumentFilePath&gt;/temp/&lt;name&gt;,
        /// replacing a file of that name) and returns its description: a PLAIN, changed file that
        /// needs a commit, not stored in the database (Id 0) and not bound to an element yet.
        /// Throws when the context is missing, data is null, the name is empty or there is no
        /// document folder.
        /// </summary>
        public static async Task<EcmClientFileInfo> CreateTempFile(EcmContext context, string name, byte[] data)
        {
            if (context == null)
            {
                throw new InvalidContextException();
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (string.IsNullOrEmpty(SanitizeFileName(name)))
            {
                throw new ArgumentException("A temporary file needs a name.", nameof(name));
            }
            var file = new EcmClientFileInfo(context)
            {
                SubRoot = TEMP_SUBROOT,
                name = name,
                transferType = EcmClientFileInfo.TRANSFERTYPE_PLAIN,
                size = data.Length,
                partCount = 1,
                partSize = 0,
                changed = true,
                NeedsCommit = true,
                onlineCache = false
            };
            string path = CreateFilePath(file) ?? throw new InvalidOperationException("No document folder to write the temporary file " + name + " to.");
            await File.WriteAllBytesAsync(path, data).ConfigureAwait(false);
            return file;
        }

        #region Helpers

        private static string DocumentRoot(EcmContext context)
        {
            string root = context?.FileHelper?.DocumentFilePath;
            return string.IsNullOrEmpty(root) ? null : root;
        }

        private static string BuildPath(string root, string subRoot, long definitionId, string elementId, string name)
        {
            string fileName = SanitizeFileName(name);
            if (root == null || string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            string folder = root;
            if (!string.IsNullOrWhiteSpace(subRoot))
            {
                foreach (string segment in subRoot.Split('/', '\\'))
                {
                    if (!string.IsNullOrWhiteSpace(segment))
                    {
                        folder = Path.Combine(folder, SanitizeFileName(segment));
                    }
                }
            }
            if (definitionId != 0 || !string.IsNullOrEmpty(elementId))
            {
                folder = Path.Combine(folder, definitionId.ToString(CultureInfo.InvariantCulture));
                if (!string.IsNullOrEmpty(elementId))
                {
                    folder = Path.Combine(folder, SanitizeFileName(elementId));
                }
            }
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// True when another stored record (other Id) of the same element has the same path.
        /// </summary>
        private static bool IsPathShared(EcmClientFileInfo file)
        {
            if (file.Context?.Database == null || string.IsNullOrEmpty(file.elementId))
            {
                return false;
            }
            try
            {
                string path = GetFilePath(file);
                return EcmClientFileInfo
                    .QueryBy(file.Context, new[] { "definitionId", "elementId", "name" }, file.definitionId, file.elementId, file.name)
                    .Any(other => other.Id != file.Id && string.Equals(GetFilePath(other), path, StringComparison.Ordinal));
            }
            catch (Exception e)
            {
                Log.Warn(LOG_CHANNEL.CORE, $"Could not check other records of file {file.name}.", e);
                return false;
            }
        }

        private static void DeleteTarget(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            else if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes folder and then its parents while they are empty, stopping at (and keeping)
        /// the document folder.
        /// </summary>
        private static void RemoveEmptyFolders(string folder, string root)
        {
            if (root == null)
            {
                return;
            }
            string rootFull = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            try
            {
                while (!string.IsNullOrEmpty(folder))
                {
                    string full = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    if (full.Length <= rootFull.Length || !full.StartsWith(rootFull + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                    {
                        return;
                    }
                    if (!Directory.Exists(full) || Directory.EnumerateFileSystemEntries(full).Any())
                    {
                        return;
                    }
                    Directory.Delete(full);
                    folder = Path.GetDirectoryName(full);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Warn(LOG_CHANNEL.CORE, $"Could not remove empty folder {folder}.", e);
            }
        }

        #endregion
    }
}
