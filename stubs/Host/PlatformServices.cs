// Stand-in for the Xamarin.Forms platform of the Android head: the services Forms asks the
// platform for, on a machine without a device or a screen. Work for the main thread, timers and
// animation ticks run on MainThread.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    internal class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainThread.IsCurrent;

        /// <summary>
        /// The theme is fixed to Light here, whereas the Android platform takes it from the
        /// system's night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);

        public Ticker CreateTicker() => new PlatformTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        /// <summary>
        /// This stub throws, whereas on Android Forms hands the app an isolated storage file store.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Xamarin.Essentials.Browser.OpenAsync(uri.ToString());

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Delay(interval).ContinueWith(_ => MainThread.Post(() =>
            {
                if (callback()) StartTimer(interval, callback);
            }));
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Without a renderer a view has no native size of its own.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        private class PlatformTicker : Ticker
        {
            private Timer timer;

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }

            protected override void EnableTimer()
            {
                timer = new Timer(_ => MainThread.Post(() => SendSignals()), null, 16, 16);
            }
        }
    }

    internal class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    internal class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => PixelScreenSize;
        public override double ScalingFactor => 1;
    }
}
