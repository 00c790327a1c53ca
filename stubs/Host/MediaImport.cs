// Stand-in for the Android head's MediaImport (src/Droid/Tools/MediaImport.cs), the image picker
// behind IMediaImport: this machine has no gallery, so the "picked" images are the image files of
// a folder that a setting names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Tools;
using Xamarin.Forms;

[assembly: Dependency(typeof(Host.MediaImport))]

namespace Host
{
    /// <summary>
    /// Picks the image files (jpg, jpeg, png, gif, bmp, heic) of <see cref="Folder"/> in name
    /// order: all of them when several may be picked, else the first. Results have the shape of
    /// the Droid ones: Name is the file name, Extension has no dot, FileDate is the last write
    /// time. Like a cancelled pick, a missing or empty folder gives one result with Success false.
    /// </summary>
    public class MediaImport : IMediaImport
    {
        private static readonly string[] ImageExtensions = { "jpg", "jpeg", "png", "gif", "bmp", "heic" };

        /// <summary>
        /// The folder to pick from; by default the environment variable ENTERPRISE_MEDIA_FOLDER.
        /// </summary>
        public static string Folder { get; set; } = Environment.GetEnvironmentVariable("ENTERPRISE_MEDIA_FOLDER");

        public Task<List<MediaImportResult>> ImportFilesAsync(bool multi)
        {
            var folder = Folder;
            var files = string.IsNullOrEmpty(folder) || !Directory.Exists(folder)
                ? new List<string>()
                : Directory.GetFiles(folder)
                    .Where(f => ImageExtensions.Contains(Path.GetExtension(f).TrimStart('.'), StringComparer.OrdinalIgnoreCase))
                    .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                    .ToList();
            if (files.Count == 0)
            {
                return Task.FromResult(new List<MediaImportResult> { new MediaImportResult { Success = false } });
            }
            var picked = multi ? files : files.Take(1);
            return Task.FromResult(picked.Select(f => new MediaImportResult
            {
                Success = true,
                Name = Path.GetFileName(f),
                Content = File.ReadAllBytes(f),
                Extension = Path.GetExtension(f).TrimStart('.'),
                FileDate = File.GetLastWriteTime(f)
            }).ToList());
        }
    }
}
