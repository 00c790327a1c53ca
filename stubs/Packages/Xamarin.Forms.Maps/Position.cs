// Stand-in for the package Xamarin.Forms.Maps (Position), which no registry here serves. Only the
// members that Elnevik uses.
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A latitude and longitude in degrees. As in the real package, the constructor clamps the
    /// latitude to -90..90 and the longitude to -180..180.
    /// </summary>
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }
}
