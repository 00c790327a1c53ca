// Stand-in for the package Xamarin.Essentials (SecureStorage): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it.
// The app keeps no value in it here, so removing them all has nothing to do but count the call.

namespace Xamarin.Essentials
{
    /// <summary>
    /// Key/value store for credentials.
    /// </summary>
    public static class SecureStorage
    {
        public static int RemoveAllCount { get; private set; }

        public static void RemoveAll()
        {
            RemoveAllCount++;
        }
    }
}
