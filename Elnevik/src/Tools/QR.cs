using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.Tools
{
    /// <summary>
    /// Reads a QR code with the device's scanner (IQrScanningService).
    /// </summary>
    public static class QR
    {
        /// <summary>
        /// The text of the scanned code; null or empty when the user cancels the scan. Throws
        /// NotSupportedException when the platform registered no scanner.
        /// </summary>
        public static Task<string> StringFromQR()
        {
            IQrScanningService scanner = DependencyService.Get<IQrScanningService>() ?? throw new NotSupportedException("No QR scanner is available on this device.");
            return scanner.ScanAsync();
        }
    }
}
