// Stand-in for the package Xamarin.Essentials (MapLaunchOptions): NuGet's Xamarin.Essentials has
// no implementation for this platform, so this plain one replaces it. Only the members that
// Elnevik uses.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Options of <see cref="Map.OpenAsync"/>.
    /// </summary>
    public class MapLaunchOptions
    {
        /// <summary>
        /// Label of the place shown in the map app.
        /// </summary>
        public string Name { get; set; }
    }
}
