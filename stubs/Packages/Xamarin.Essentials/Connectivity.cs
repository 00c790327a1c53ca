// Stand-in for the package Xamarin.Essentials (Connectivity): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it.
// The machine counts as online; a test may set another state, which raises the change event.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown, None, Local, ConstrainedInternet, Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        private static NetworkAccess access = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess
        {
            get => access;
            set
            {
                access = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
            }
        }
    }
}
