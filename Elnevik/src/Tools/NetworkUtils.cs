using Xamarin.Essentials;

namespace Elnevik.Tools
{
    /// <summary>
    /// Whether the device can reach the internet, after Xamarin.Essentials' Connectivity.
    /// </summary>
    public static class NetworkUtils
    {
        public delegate void NetworkChangedDelegate(bool online);

        private static readonly object sync = new object();
        private static NetworkChangedDelegate networkChanged;
        private static bool lastOnline;

        /// <summary>
        /// True while the device has internet access.
        /// </summary>
        public static bool IsOnline => Connectivity.NetworkAccess == NetworkAccess.Internet;

        /// <summary>
        /// Raised with the new state when the device goes online or offline; changes of the
        /// connection that keep the state (e.g. WiFi to mobile) are not reported.
        /// </summary>
        public static event NetworkChangedDelegate NetworkChanged
        {
            add
            {
                lock (sync)
                {
                    // The platform event is listened to only while someone listens here.
                    if (networkChanged == null)
                    {
                        lastOnline = IsOnline;
                        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
                    }
                    networkChanged += value;
                }
            }
            remove
            {
                lock (sync)
                {
                    networkChanged -= value;
                    if (networkChanged == null)
                    {
                        Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
                    }
                }
            }
        }

        private static void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            NetworkChangedDelegate handlers;
            bool online = e.NetworkAccess == NetworkAccess.Internet;
            lock (sync)
            {
                if (online == lastOnline) return;
                lastOnline = online;
                handlers = networkChanged;
            }
            handlers?.Invoke(online);
        }
    }
}
