// Stand-in for the package Xamarin.Forms.Maps (Geocoder), which no registry here serves. There is
// no platform geocoder behind it: it finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Address lookup. This stand-in has no geocoding service, so every address yields an empty
    /// list; callers treat that as "not found".
    /// </summary>
    public class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }
            return Task.FromResult(Enumerable.Empty<Position>());
        }
    }
}
