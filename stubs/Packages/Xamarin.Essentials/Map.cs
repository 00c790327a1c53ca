// Stand-in for the package Xamarin.Essentials (Map): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it. It
// opens no map app and records the last request.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the map app at a place. This stand-in only records the request in
    /// <see cref="LastLocation"/> and <see cref="LastOptions"/>.
    /// </summary>
    public static class Map
    {
        /// <summary>
        /// Test hook: the location of the last request.
        /// </summary>
        public static Location LastLocation { get; private set; }

        /// <summary>
        /// Test hook: the options of the last request.
        /// </summary>
        public static MapLaunchOptions LastOptions { get; private set; }

        /// <summary>
        /// As in the real package, a null location or null options throw and are not recorded.
        /// </summary>
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            LastLocation = location;
            LastOptions = options;
            return Task.CompletedTask;
        }
    }
}
