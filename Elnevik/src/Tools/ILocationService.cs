using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Elnevik.Tools
{
    /// <summary>
    /// Interface für Standortinformation
    /// </summary>
    public interface ILocationService
    {
        /// <summary>
        /// Bool, der angibt, ob der Standortdienst aktiviert ist
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Standortdienst starten
        /// </summary>
        void Start();

        /// <summary>
        /// Standortdienst pausieren
        /// </summary>
        void Pause();

        /// <summary>
        /// Standortinformation holen
        /// </summary>
        /// <param name="cacheThreshold">Verzeichnis für Cache</param>
        /// <param name="thresholdTimeout">Timeout für Cache</param>
        /// <param name="token"></param>
        /// <returns></returns>
        Task<LocationInfo> GetLocationInfo(TimeSpan cacheThreshold, TimeSpan? thresholdTimeout = null, CancellationToken? token = null);
    }
}
