// Stand-in for the Android head's location service (ILocationService, App.LocationService): a
// plain one without GPS. The position is a setting: ENTERPRISE_LOCATION="<latitude>,<longitude>"
// in degrees with a dot, e.g. "48.1372,11.5756".
using Elnevik.Tools;
using Elnevik.Tools.Exceptions;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Host
{
    /// <summary>
    /// Enabled when ENTERPRISE_LOCATION holds a position; every request then answers with that
    /// position and the current time. Without it, requests throw LocationDisabledException.
    /// </summary>
    public class LocationService : ILocationService
    {
        public const string Variable = "ENTERPRISE_LOCATION";

        public bool Enabled => ReadPosition() != null;

        /// <summary>
        /// Test hook: whether Start was called after the last Pause.
        /// </summary>
        public bool Running { get; private set; }

        public void Start()
        {
            Running = true;
        }

        public void Pause()
        {
            Running = false;
        }

        public Task<LocationInfo> GetLocationInfo(TimeSpan cacheThreshold, TimeSpan? thresholdTimeout = null, CancellationToken? token = null)
        {
            token?.ThrowIfCancellationRequested();
            var position = ReadPosition() ?? throw new LocationDisabledException();
            return Task.FromResult(new LocationInfo(position.latitude, position.longitude, DateTimeOffset.Now));
        }

        private static (double latitude, double longitude)? ReadPosition()
        {
            string value = Environment.GetEnvironmentVariable(Variable);
            if (string.IsNullOrWhiteSpace(value)) return null;
            string[] parts = value.Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude)
                && Math.Abs(latitude) <= 90 && Math.Abs(longitude) <= 180)
            {
                return (latitude, longitude);
            }
            return null;
        }
    }
}
