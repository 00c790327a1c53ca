/*
 * Fills a latitude or longitude field of an index form from the app's location service.
 * GetFieldValue returns null for NONE; otherwise it waits on a static semaphore, so only one
 * location request runs at a time across all LocationJob instances. It then asks for a location
 * with a three-minute limit and returns either the latitude or the longitude. FieldValueJob writes
 * that value into the field. Failures are thrown, so the job reports them through JobFinished.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Tools.Logger;
using Elnevik.Tools;

namespace Elnevik.UIControl.Presenters.IndexForm
{
    public class LocationJob : FieldValueJob
    {
        /// <summary>
        /// Static, with one slot, so all jobs share it; every path after WaitAsync releases it
        /// exactly once.
        /// </summary>
        static readonly SemaphoreSlim serviceSemaphore = new SemaphoreSlim(1, 1);
        public enum LocationFieldType
        {
            NONE = 0,
            LATITUDE = 1,
            LONGITUDE = 2
        }
        public LocationJob(IndexFormPresenter formPresenter, IndexMaskFieldPresenter fieldPresenter, LocationFieldType locationValue, bool precision = false) : base(formPresenter, fieldPresenter)
        {
            Required = fieldPresenter.Required;
            LocationValue = locationValue;
            Precision = precision;
            WaitMessage = Translator.Dic.WaitingForLocationService;
            Icon = "fa-location";
        }
        public bool Precision { get; set; }
        public LocationFieldType LocationValue { get; set; }
        public override async Task<object> GetFieldValue(CancellationToken token)
        {
            if(LocationValue == LocationFieldType.NONE)
            {
                return null;
            }
            // The wait takes no token, so cancellation cannot cut short the wait for another job's
            // request.
            await serviceSemaphore.WaitAsync();
            if (App.LocationService == null)
            {
                // Released by hand because the try/finally below has not started yet.
                serviceSemaphore.Release();
                Log.Error(LOG_CHANNEL.MISC, "No LocationService found! Cannot retrieve GPS data.");
                throw new Exception("No LocationService found!");
            }
            LocationInfo locationInfo = null;
            try
            {
                // The second argument is 30 seconds unless Precision is set, in which case it is
                // null.
                locationInfo = await App.LocationService.GetLocationInfo(TimeSpan.FromMinutes(3), (Precision) ? null : TimeSpan.FromSeconds(30), token);
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.MISC, "Could not retrieve gps data for mask: " + IndexFormPresenter.IndexMask, e);
                throw;
            }
            finally
            {
                serviceSemaphore.Release();
            }
            if (locationInfo == null)
            {
                Log.Error(LOG_CHANNEL.MISC, "Could not retrieve gps data for mask: " + IndexFormPresenter.IndexMask);
                // Thrown, so the job fails and the form hears of it through JobFinished; the field
                // keeps its value.
                throw new Exception("Could not retrieve gps data.");
            }
            // Any type other than LATITUDE, which here can only be LONGITUDE, returns the
            // longitude.
            return (LocationValue == LocationFieldType.LATITUDE) ? locationInfo.Latitude : locationInfo.Longitude;
        }
    }
}
