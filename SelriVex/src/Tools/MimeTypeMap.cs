/*
 * Looks up the MIME type for a file extension in a fixed table. GetMimeType normalizes the
 * extension by trimming white space and leading dots, then reads the table, whose comparer ignores
 * case. Anything missing returns the caller's fallback, so the method never returns null unless
 * the fallback is null.
 */
using System;
using System.Collections.Generic;

namespace SelriVex.Tools
{
    /// <summary>
    /// MIME types of common file extensions (images, PDF, office documents, text, archives,
    /// audio and video).
    /// </summary>
    public static class MimeTypeMap
    {
        /// <summary>
        /// OrdinalIgnoreCase makes "JPG" and "jpg" one key. An entry added twice, in any case,
        /// makes the collection initializer throw when the class is first used, and this surfaces
        /// as a TypeInitializationException. Keys are stored without the dot.
        /// </summary>
        private static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            // images
            { "jpg", "image/jpeg" },
            { "jpeg", "image/jpeg" },
            { "jpe", "image/jpeg" },
            { "png", "image/png" },
            { "gif", "image/gif" },
            { "bmp", "image/bmp" },
            { "tif", "image/tiff" },
            { "tiff", "image/tiff" },
            { "webp", "image/webp" },
            { "heic", "image/heic" },
            { "heif", "image/heif" },
            { "svg", "image/svg+xml" },
            { "ico", "image/x-icon" },
            // documents
            { "pdf", "application/pdf" },
            { "rtf", "application/rtf" },
            { "doc", "application/msword" },
            { "dot", "application/msword" },
            { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "xls", "application/vnd.ms-excel" },
            { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "ppt", "application/vnd.ms-powerpoint" },
            { "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "odt", "application/vnd.oasis.opendocument.text" },
            { "ods", "application/vnd.oasis.opendocument.spreadsheet" },
            { "odp", "application/vnd.oasis.opendocument.presentation" },
            { "msg", "application/vnd.ms-outlook" },
            // text
            { "txt", "text/plain" },
            { "log", "text/plain" },
            { "csv", "text/csv" },
            { "htm", "text/html" },
            { "html", "text/html" },
            { "css", "text/css" },
            { "js", "text/javascript" },
            { "xml", "text/xml" },
            { "json", "application/json" },
            { "md", "text/markdown" },
            { "vcf", "text/vcard" },
            { "ics", "text/calendar" },
            { "eml", "message/rfc822" },
            // archives
            { "zip", "application/zip" },
            { "7z", "application/x-7z-compressed" },
            { "rar", "application/vnd.rar" },
            { "gz", "application/gzip" },
            { "tar", "application/x-tar" },
            // audio
            { "mp3", "audio/mpeg" },
            { "wav", "audio/wav" },
            { "m4a", "audio/mp4" },
            { "aac", "audio/aac" },
            { "ogg", "audio/ogg" },
            { "oga", "audio/ogg" },
            { "flac", "audio/flac" },
            { "amr", "audio/amr" },
            // video
            { "mp4", "video/mp4" },
            { "m4v", "video/mp4" },
            { "mov", "video/quicktime" },
            { "avi", "video/x-msvideo" },
            { "wmv", "video/x-ms-wmv" },
            { "mpg", "video/mpeg" },
            { "mpeg", "video/mpeg" },
            { "3gp", "video/3gpp" },
            { "mkv", "video/x-matroska" },
            { "webm", "video/webm" },
        };

        /// <summary>
        /// The MIME type of an extension given with or without its dot, in any case ("pdf",
        /// ".PDF"); fallback when the extension is empty or unknown.
        /// </summary>
        public static string GetMimeType(string extension, string fallback)
        {
            // Null, empty and white-space-only extensions all go straight to the fallback.
            if (string.IsNullOrWhiteSpace(extension))
            {
                return fallback;
            }
            // Trim runs first so that spaces before a dot don't block TrimStart, which removes
            // every leading dot. For example, " .PDF " becomes "PDF" and "..jpg" becomes "jpg". A
            // compound name such as "tar.gz" is kept whole and is not a key, so it yields the
            // fallback; only a single extension matches.
            string key = extension.Trim().TrimStart('.');
            // The lookup is exact after normalization, so a full file name such as "report.pdf" is
            // not a key and returns the fallback.
            return Types.TryGetValue(key, out string type) ? type : fallback;
        }
    }
}
