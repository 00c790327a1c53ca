// Stand-in for the package Xamarin.Essentials (Browser): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it. It
// opens nothing and records the last request.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens a web page. This stand-in only records the request in <see cref="LastUri"/> and
    /// <see cref="LastLaunchMode"/>.
    /// </summary>
    public static class Browser
    {
        /// <summary>
        /// Test hook: the address of the last request, as the caller passed it.
        /// </summary>
        public static string LastUri { get; private set; }

        /// <summary>
        /// Test hook: the launch mode of the last request.
        /// </summary>
        public static BrowserLaunchMode LastLaunchMode { get; private set; }

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// As in the real package, an address that is not an absolute URI throws (ArgumentNullException
        /// for null, UriFormatException otherwise) and is not recorded.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            new Uri(uri);
            LastUri = uri;
            LastLaunchMode = launchMode;
            return Task.CompletedTask;
        }
    }
}
