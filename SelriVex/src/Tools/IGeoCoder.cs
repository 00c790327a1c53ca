/*
 * Asynchronously geocodes a place string into a nullable latitude/longitude pair.
 */
using System.Threading.Tasks;

namespace SelriVex.Tools {
    public interface IGeoCoder {
        Task<(double lat, double lon)?> GeoCodeAsync(string place);
    }
}
