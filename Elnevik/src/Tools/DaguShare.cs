using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Elnevik.Tools
{
    /// <summary>
    /// Hands files to other apps through the system's share dialog.
    /// </summary>
    public static class DaguShare
    {
        /// <summary>
        /// Offers the file at path (full path) to other apps; the file name is the dialog's title.
        /// </summary>
        public static Task ShareFile(string path)
        {
            return Share.RequestAsync(new ShareFileRequest
            {
                Title = Path.GetFileName(path),
                File = new ShareFile(path)
            });
        }
    }
}
