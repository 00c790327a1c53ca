/*
 * Downloads one file record, reporting progress on a 0–100 scale, and fails with a SyncException
 * if the file is still not downloaded afterwards.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Control;
using SelriVex.Synchronisation;

namespace SelriVex.Tools.Background.Tasks
{
    public class FileSyncBackgroundTask : BackgroundTask<bool>
    {
        private EcmClientFileInfo File { get; }

        public FileSyncBackgroundTask(EcmClientFileInfo f) : base(MakeName(f))
        {
            File = f;
        }

        private static string MakeName(EcmClientFileInfo f)
        {
            return "Downloading file " + f.name;
        }

        protected override async Task<bool> ExecuteAsync(CancellationToken cancellationToken)
        {
            UpdateMaxProgress(100);
            // The callback value is multiplied by 100 and rounded, so a value of 0.256 reports 26.
            await File.DownloadFile(
                v => UpdateProgress((int) Math.Round(v * 100)),
                cancellationToken)
                .ConfigureAwait(false);

            if (File.IsDownloaded)
            {
                UpdateProgress(100);
            }
            else
            {
                // The message shows the bytes present on disk, or -1 when no file exists, next to
                // the expected size.
                var size = System.IO.File.Exists(File.AbsolutePath) ? new FileInfo(File.AbsolutePath).Length : -1;
                throw new SyncException("Could not download file " + File.name + " " + HRStrings.HRFileSize(size) + " / " + HRStrings.HRFileSize(File.size), null);
            }

            return true;
        }
    }
}
