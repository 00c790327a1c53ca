using System;

namespace Elnevik.Tools
{
    /// <summary>
    /// A position of the device as the location service (ILocationService) delivers it.
    /// </summary>
    public class LocationInfo
    {
        public LocationInfo(double latitude, double longitude, DateTimeOffset timestamp)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = timestamp;
        }

        /// <summary>
        /// Degrees north (negative: south), WGS84.
        /// </summary>
        public double Latitude { get; }

        /// <summary>
        /// Degrees east (negative: west), WGS84.
        /// </summary>
        public double Longitude { get; }

        /// <summary>
        /// When the position was measured.
        /// </summary>
        public DateTimeOffset Timestamp { get; }
    }
}
