// Stand-in for the package Xamarin.Essentials (Location): NuGet's Xamarin.Essentials has no
// implementation for this platform, so this plain one replaces it. Only the members that
// Elnevik uses, and the two getters a test reads from Map.LastLocation.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A place in degrees.
    /// </summary>
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }
}
