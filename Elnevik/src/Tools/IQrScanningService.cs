using System.Threading.Tasks;

namespace Elnevik.Tools
{
    /// <summary>
    /// Service für barcode-Scanner
    /// </summary>
    public interface IQrScanningService
    {
        /// <summary>
        /// Asynchrone Task für den Barcodescanner
        /// </summary>
        /// <returns>zurückgegebener String vom Barcode</returns>
        Task<string> ScanAsync();
    }
}
