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

    interface IMediaImport
    {
        Task<List<MediaImportResult>> ImportFilesAsync(bool multi);
    }
}
