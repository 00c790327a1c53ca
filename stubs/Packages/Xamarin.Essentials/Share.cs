// Stand-in for the package Xamarin.Essentials (Share): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it.
// There is no share sheet here: the last request is recorded.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static ShareFileRequest LastRequest { get; private set; }

        public static Task RequestAsync(ShareFileRequest request)
        {
            LastRequest = request;
            return Task.CompletedTask;
        }
    }
}
