/*
 * Builds a newline-separated text for display to the user. It covers the platform and optional OS
 * version, the device idiom, and the screen size with an optional DPI.
 */
using System.Globalization;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Elnevik.Tools
{
    /// <summary>
    /// Readable information about the device, for the information dialog.
    /// </summary>
    public static class DeviceInformation
    {
        /// <summary>
        /// Platform, device type, system version and screen.
        /// </summary>
        public static string GetHRDeviceInformation()
        {
            // This is null when no IDeviceHelper is registered for the platform. In that case the
            // OS version and the dpi part are left out, giving for example "Display: 1080 x 2340
            // px".
            IDeviceHelper deviceHelper = DependencyService.Get<IDeviceHelper>();
            var display = DeviceDisplay.MainDisplayInfo;
            var sb = new StringBuilder();
            sb.Append("Platform: ").Append(Device.RuntimePlatform);
            if (deviceHelper != null)
            {
                sb.Append(' ').Append(deviceHelper.OSVersion);
            }
            sb.Append('\n').Append(Translator.Dic.DeviceType).Append(": ").Append(Device.Idiom);
            // The invariant culture keeps the decimal point a dot whatever the device language.
            // MainDisplayInfo reports sizes in pixels.
            sb.Append('\n').Append("Display: ").Append(display.Width.ToString(CultureInfo.InvariantCulture)).Append(" x ").Append(display.Height.ToString(CultureInfo.InvariantCulture)).Append(" px");
            if (deviceHelper != null)
            {
                sb.Append(", ").Append(deviceHelper.DPI.ToString(CultureInfo.InvariantCulture)).Append(" dpi");
            }
            return sb.ToString();
        }
    }
}
