using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Elnevik.Tools
{
    public enum MediaFileType
    {
        Image,
        Video
    }

    /// <summary>
    /// A struct, so copies are independent. On failure only Success = false is set, and FileDate
    /// stays DateTime.MinValue.
    /// </summary>
    public struct MediaImportResult
    {
        public bool Success;
        public string? Name;
        public byte[]? Content;
        public string? Extension;
        public DateTime FileDate;
    }

    /// <summary>
    /// Image picker of the platform head (DependencyService). Public, because the head may live in
    /// another assembly.
    /// </summary>
    public interface IMediaImport
    {
        Task<List<MediaImportResult>> ImportFilesAsync(bool multi);
    }
}
