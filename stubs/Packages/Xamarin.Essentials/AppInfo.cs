// Stand-in for the package Xamarin.Essentials (AppInfo): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it.
// Only the members that Elnevik uses.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The app as the system knows it.
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// Test hook: how often <see cref="ShowSettingsUI"/> was called.
        /// </summary>
        public static int ShowSettingsUICount { get; private set; }

        /// <summary>
        /// There is no system settings screen here; the request is only counted in
        /// <see cref="ShowSettingsUICount"/>.
        /// </summary>
        public static void ShowSettingsUI()
        {
            ShowSettingsUICount++;
        }
    }
}
