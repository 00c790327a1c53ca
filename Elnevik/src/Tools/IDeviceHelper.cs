using Plugin.FilePicker.Abstractions;
using System.Net.Http;
using System.Threading.Tasks;

namespace Elnevik.Tools
{
    /// <summary>
    /// Device services of the platform head (DependencyService). Public, because the head may
    /// live in another assembly.
    /// </summary>
    public interface IDeviceHelper
    {
        string OSVersion { get; }
        double DPI { get; }

        /// <summary>
        /// The timeout is given in seconds, e.g. 30 for half a minute.
        /// </summary>
        HttpClient GetNewHttpClient(long timeoutSeconds);

        void SetKeepScreenAwake(bool keepAwake);

        void UpdateStatusBarColor(string newColor);

        Task<bool> AuthorizeCamera();

        void OpenFile(string filePath);

        /// <summary>
        /// Two overloads, for picked file data and for raw bytes.
        /// </summary>
        byte[] ConvertHeicToJpg(FileData data);
        byte[] ConvertHeicToJpg(byte[] data);
    }
}
