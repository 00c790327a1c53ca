// Stand-in for the Android head's QR scanner (IQrScanningService): a plain one without a camera.
// The "scanned" text is a setting: ENTERPRISE_QR; without it every scan counts as cancelled.
using Elnevik.Tools;
using System;
using System.Threading.Tasks;

namespace Host
{
    /// <summary>
    /// Answers every scan with the text of ENTERPRISE_QR, or null (cancelled) when it is not set.
    /// </summary>
    public class QrScanningService : IQrScanningService
    {
        public const string Variable = "ENTERPRISE_QR";

        public Task<string> ScanAsync()
        {
            string text = Environment.GetEnvironmentVariable(Variable);
            return Task.FromResult(string.IsNullOrEmpty(text) ? null : text);
        }
    }
}
