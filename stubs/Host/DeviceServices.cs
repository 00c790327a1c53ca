// Stand-ins for the device services the Android head registers for DependencyService: plain ones
// for a machine without a device.
using Elnevik;
using SelriVex.Tools;
using System.Threading.Tasks;

namespace Host
{
    /// <summary>
    /// The app's base folder is the data folder the host was started with.
    /// </summary>
    internal class BaseUrl : IBaseUrl
    {
        private readonly string folder;

        public BaseUrl(string folder)
        {
            this.folder = folder;
        }

        public string Get() => folder;
    }

    /// <summary>
    /// There is no geocoding service here: no place is found.
    /// </summary>
    internal class GeoCoder : IGeoCoder
    {
        public Task<(double lat, double lon)?> GeoCodeAsync(string place) => Task.FromResult<(double lat, double lon)?>(null);
    }
}
