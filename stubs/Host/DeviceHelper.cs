// Stand-in for the Android head's DeviceHelper (IDeviceHelper, registered for DependencyService):
// a plain one for a machine without a device. It opens nothing and records the requests.
using Elnevik.Tools;
using Plugin.FilePicker.Abstractions;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Host
{
    /// <summary>
    /// Reports this machine's system and a phone's density; status bar colour, keep-awake and
    /// opened files are only recorded. The camera is refused, since there is none.
    /// </summary>
    public class DeviceHelper : IDeviceHelper
    {
        public string OSVersion => Environment.OSVersion.VersionString;

        public double DPI => 160;

        /// <summary>
        /// Test hook: the colour of the last UpdateStatusBarColor call.
        /// </summary>
        public string StatusBarColor { get; private set; }

        /// <summary>
        /// Test hook: the state of the last SetKeepScreenAwake call.
        /// </summary>
        public bool KeepScreenAwake { get; private set; }

        /// <summary>
        /// Test hook: the file of the last OpenFile call.
        /// </summary>
        public string LastOpenedFile { get; private set; }

        public HttpClient GetNewHttpClient(long timeoutSeconds)
        {
            return new HttpClient { Timeout = TimeSpan.FromSeconds(timeoutSeconds) };
        }

        public void SetKeepScreenAwake(bool keepAwake)
        {
            KeepScreenAwake = keepAwake;
        }

        public void UpdateStatusBarColor(string newColor)
        {
            StatusBarColor = newColor;
        }

        public Task<bool> AuthorizeCamera() => Task.FromResult(false);

        public void OpenFile(string filePath)
        {
            LastOpenedFile = filePath;
        }

        /// <summary>
        /// There is no HEIC decoder here.
        /// </summary>
        public byte[] ConvertHeicToJpg(FileData data) => throw new NotSupportedException("HEIC images cannot be converted on this host.");

        public byte[] ConvertHeicToJpg(byte[] data) => throw new NotSupportedException("HEIC images cannot be converted on this host.");
    }
}
